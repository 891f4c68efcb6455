/*
 * Declares a delegate that may rewrite an HTML tag string in place, plus a parent-node operation
 * enum.
 */
namespace ZenvaNia.Base.Tools
{
    public delegate void TransformTimeoutHandler(ref string strHtmlTag);

    public enum EParentNodeOperateType
    {
        Normal,
        ReGetNodeList
    }
}
