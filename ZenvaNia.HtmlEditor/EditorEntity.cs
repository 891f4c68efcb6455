/*
 * Declares the option enums and callback delegates the HTML editor shares: status notifications
 * carry a tip kind plus text, and three attachment delegates each produce a TNDataAttachment, with
 * no argument, from a file path, or from a byte buffer with a file name.
 */
using ZenvaNia.Common.Entity;

namespace ZenvaNia.HtmlEditor
{
    public enum EInfoTipType
    {
        None,
        Att,
        Image,
        Link
    }
    public delegate void StatusValueChangedHandler(EInfoTipType type, string str);

    public delegate TNDataAttachment InsertAttPromptHandler();
    public delegate TNDataAttachment InsertAttFirstHandler(string strFilePathName);
    public delegate TNDataAttachment InsertAttSecondHandler(byte[] buffer, string strFileName);
    public enum DisplayScrollBarOption
    {
        Yes,
        No,
        Auto
    }
    public enum MeasurementOption
    {
        Pixel,
        Percent
    }
    public enum VerticalAlignOption
    {
        Top,
        Bottom
    }
    public enum HorizontalAlignOption
    {
        Left,
        Center,
        Right
    }
    public enum ImageAlignOption
    {
        AbsBottom,
        AbsMiddle,
        Baseline,
        Bottom,
        Left,
        Middle,
        Right,
        TextTop,
        Top
    }
    public enum HtmlListType
    {
        Ordered = 0,
        Unordered
    }
    public enum HtmlHeadingType
    {
        /// <summary>
        /// H1 starts at 1 so each value equals its heading level, for example H3 is 3.
        /// </summary>
        H1 = 1,
        H2,
        H3,
        H4,
        H5
    }
}
