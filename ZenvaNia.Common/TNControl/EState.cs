/*
 * Tile states, used in this order as frame indexes into three-frame skin images.
 */
namespace ZenvaNia.Common.TNControl
{
    public enum EState
    {
        Normal,
        MouserEnter,
        Pressed,
        UnEnable,
    }
}
