/*
 * Plain holder for font name, font size and margin settings.
 */
namespace ZenvaNia.HtmlEditor
{
    public class TNEditorParam
    {
        public string FontName;
        public int FontSize;
        public int Margin;
    }
}
