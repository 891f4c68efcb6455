// Stand-in for the mshtml COM interop assembly (Microsoft.mshtml), which cannot be had outside
// Windows. Only the interfaces and members that TNMonitorTools and TNSinaLoginControl use.
namespace mshtml
{
    public interface IHTMLChangeSink
    {
        void Notify();
    }

    public interface IMarkupContainer2
    {
        void RegisterForDirtyRange(IHTMLChangeSink pChangeSink, out uint pdwCookie);
    }

    public interface IHTMLElement
    {
        IHTMLElement parentElement { get; }
        string outerHTML { get; set; }
    }
}
