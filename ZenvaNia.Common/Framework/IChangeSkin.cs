/*
 * Declares a single parameterless ChangeSkin method that implementers must supply.
 */
namespace ZenvaNia.Common.Framework
{
    public interface IChangeSkin
    {
        void ChangeSkin();
    }
}
