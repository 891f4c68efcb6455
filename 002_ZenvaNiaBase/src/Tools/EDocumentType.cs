namespace ZenvaNia.Base.Tools
{
    public enum EOperateType
    {
        Normal,
        RemoveAllAttribute,
        Img,
        Table,
        IFrame
    }

    /// <summary>
    /// The tag is passed by ref so the handler may change it in place.
    /// </summary>
    public delegate void TransformTimeoutHandler(ref string strHtmlTag);

    public enum EParentNodeOperateType
    {
        Normal,
        ReGetNodeList
    }
}
