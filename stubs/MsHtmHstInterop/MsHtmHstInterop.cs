// Stand-in for the MsHtmHstInterop COM interop assembly (MSHTML host interfaces), which cannot be had
// outside Windows. Only the types and members that TNWebBrowser uses.
using System.Runtime.InteropServices;

namespace MsHtmHstInterop
{
    public struct _POINTL
    {
        public int x;
        public int y;
    }

    public interface IDataObject
    {
    }

    public interface IDropTarget
    {
        void DragEnter(IDataObject pDataObj, uint grfKeyState, _POINTL pt, ref uint pdwEffect);
        void DragOver(uint grfKeyState, _POINTL pt, ref uint pdwEffect);
        void DragLeave();
        void Drop(IDataObject pDataObj, uint grfKeyState, _POINTL pt, ref uint pdwEffect);
    }

    public interface IOleInPlaceActiveObject
    {
    }

    public interface IOleCommandTarget
    {
    }

    public interface IOleInPlaceFrame
    {
    }

    public interface IOleInPlaceUIWindow
    {
    }
}
