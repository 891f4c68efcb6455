// Stand-in for Microsoft.Office.Interop.Word, which cannot be had here: there is no Word application
// behind it, so opening a document fails as it does on a machine without Word installed.
// Only the members that TNHtmlToWord uses.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    public enum WdViewType
    {
        wdPrintView = 3
    }

    public enum WdSaveFormat
    {
        wdFormatWebArchive = 9
    }

    public class View
    {
        public WdViewType Type;
    }

    public class Pane
    {
        public View View = new View();
    }

    public class Window
    {
        public Pane ActivePane = new Pane();
    }

    public class Document
    {
        public void SaveAs(ref object fileName, ref object fileFormat, ref object a3, ref object a4, ref object a5, ref object a6,
            ref object a7, ref object a8, ref object a9, ref object a10, ref object a11, ref object a12, ref object a13,
            ref object a14, ref object a15, ref object a16)
        {
            throw new COMException("Microsoft Office Word is not installed.", unchecked((int)0x80040154));
        }
    }

    public class Documents
    {
        public Document Open(ref object fileName, ref object a2, ref object a3, ref object a4, ref object a5, ref object a6,
            ref object a7, ref object a8, ref object a9, ref object a10, ref object a11, ref object a12, ref object a13,
            ref object a14, ref object a15)
        {
            // REGDB_E_CLASSNOTREG: the Word application class is not registered on this machine.
            throw new COMException("Microsoft Office Word is not installed.", unchecked((int)0x80040154));
        }
    }

    public class ApplicationClass
    {
        public Documents Documents = new Documents();
        public Window ActiveWindow = new Window();

        public void Quit(ref object saveChanges, ref object originalFormat, ref object routeDocument)
        {
        }
    }
}
