/*
 * Hosts MSHTML inside a WinForms WebBrowser and registers the control as the document's UI
 * handler, so the control decides the host flags, context menus, accelerator handling, the script
 * external object and drag-and-drop. The constructor makes sure a document exists, casts its
 * DomDocument to ICustomDoc and passes itself to SetUIHandler. After that, MSHTML calls the
 * IDocHostUIHandler methods below. GetDropTarget stores MSHTML's own drop target in pDropTarget
 * and returns this control in its place. The drag methods forward to that stored target and raise
 * the drag events, so they need GetDropTarget to have run first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MsHtmHstInterop;
using IDataObject = MsHtmHstInterop.IDataObject;
using IDropTarget = MsHtmHstInterop.IDropTarget;
namespace ZenvaNia.HtmlEditor
{
    /// <summary>
    /// Single-bit values, so any set can be ORed together; GetHostInfo combines four of them into
    /// DOCHOSTUIINFO.dwFlags.
    /// </summary>
    [Flags]
    public enum DOCHOSTUIFLAG
    {
        DOCHOSTUIFLAG_DIALOG = 0x00000001,
        DOCHOSTUIFLAG_DISABLE_HELP_MENU = 0x00000002,
        DOCHOSTUIFLAG_NO3DBORDER = 0x00000004,
        DOCHOSTUIFLAG_SCROLL_NO = 0x00000008,
        DOCHOSTUIFLAG_DISABLE_SCRIPT_INACTIVE = 0x00000010,
        DOCHOSTUIFLAG_OPENNEWWIN = 0x00000020,
        DOCHOSTUIFLAG_DISABLE_OFFSCREEN = 0x00000040,
        DOCHOSTUIFLAG_FLAT_SCROLLBAR = 0x00000080,
        DOCHOSTUIFLAG_DIV_BLOCKDEFAULT = 0x00000100,
        DOCHOSTUIFLAG_ACTIVATE_CLIENTHIT_ONLY = 0x00000200,
        DOCHOSTUIFLAG_OVERRIDEBEHAVIORFACTORY = 0x00000400,
        DOCHOSTUIFLAG_CODEPAGELINKEDFONTS = 0x00000800,
        DOCHOSTUIFLAG_URL_ENCODING_DISABLE_UTF8 = 0x00001000,
        DOCHOSTUIFLAG_URL_ENCODING_ENABLE_UTF8 = 0x00002000,
        DOCHOSTUIFLAG_ENABLE_FORMS_AUTOCOMPLETE = 0x00004000,
        DOCHOSTUIFLAG_ENABLE_INPLACE_NAVIGATION = 0x00010000,
        DOCHOSTUIFLAG_IME_ENABLE_RECONVERSION = 0x00020000,
        DOCHOSTUIFLAG_THEME = 0x00040000,
        DOCHOSTUIFLAG_NOTHEME = 0x00080000,
        DOCHOSTUIFLAG_NOPICS = 0x00100000,
        DOCHOSTUIFLAG_NO3DOUTERBORDER = 0x00200000,
        DOCHOSTUIFLAG_DISABLE_EDIT_NS_FIXUP = 0x00400000,
        DOCHOSTUIFLAG_LOCAL_MACHINE_ACCESS_CHECK = 0x00800000,
        DOCHOSTUIFLAG_DISABLE_UNTRUSTEDPROTOCOL = 0x01000000
    };

    /// <summary>
    /// Choices for DOCHOSTUIINFO.dwDoubleClick; GetHostInfo writes only dwFlags, so this field
    /// keeps whatever value MSHTML passed in.
    /// </summary>
    public enum DOCHOSTUIDBLCLK
    {
        DOCHOSTUIDBLCLK_DEFAULT = 0x00000000,
        DOCHOSTUIDBLCLK_SHOWPROPERTIES = 0x00000001,
        DOCHOSTUIDBLCLK_SHOWCODE = 0x00000002
    };

    public enum DOCHOSTUITYPE
    {
        DOCHOSTUITYPE_BROWSE = 0,
        DOCHOSTUITYPE_AUTHOR = 1
    };
    /// <summary>
    /// Message record passed by reference to TranslateAccelerator; fields are laid out in
    /// declaration order, so they must not be reordered.
    /// </summary>
    public struct tagMSG
    {
        public IntPtr hwnd;
        public uint message;
        public uint wParam;
        public int lParam;
        public uint time;
        public tagPOINT pt;
    };
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct tagPOINT
    {
        public int x;
        public int y;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct tagRECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
    /// <summary>
    /// Obtained by casting the document's DomDocument; its one method installs the host UI handler.
    /// </summary>
    [Guid("3050F3F0-98B5-11CF-BB82-00AA00BDCE0B"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICustomDoc
    {
        void SetUIHandler(IDocHostUIHandler pUIHandler);
    }
    /// <summary>
    /// Filled in by GetHostInfo; the two string fields cross to native code as BSTRs.
    /// </summary>
    public struct DOCHOSTUIINFO
    {
        public uint cbSize;
        public uint dwFlags;
        public uint dwDoubleClick;
        [MarshalAs(UnmanagedType.BStr)]
        public string pchHostCss;
        [MarshalAs(UnmanagedType.BStr)]
        public string pchHostNS;
    }
    public delegate object GetExternalHandler();
    /// <summary>
    /// COM builds the vtable from declaration order, so methods must not be reordered; PreserveSig
    /// members return their value as the raw result instead of converting exceptions.
    /// </summary>
    [Guid("bd3f23c0-d43e-11cf-893b-00aa00bdce1a"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDocHostUIHandler
    {
        [PreserveSig]
        uint ShowContextMenu(uint dwID, ref tagPOINT ppt, [MarshalAs(UnmanagedType.IUnknown)] object pcmdtReserved, [MarshalAs(UnmanagedType.IDispatch)] object pdispReserved);

        void GetHostInfo(ref DOCHOSTUIINFO pInfo);

        void ShowUI(uint dwID, IOleInPlaceActiveObject pActiveObject, IOleCommandTarget pCommandTarget, IOleInPlaceFrame pFrame, IOleInPlaceUIWindow pDoc);

        void HideUI();

        void UpdateUI();

        void EnableModeless(int fEnable);

        void OnDocWindowActivate(int fActivate);

        void OnFrameWindowActivate(int fActivate);

        void ResizeBorder(ref tagRECT prcBorder, IOleInPlaceUIWindow pUIWindow, int fRameWindow);

        [PreserveSig]
        uint TranslateAccelerator(ref tagMSG lpMsg, ref Guid pguidCmdGroup, uint nCmdID);

        uint GetOptionKeyPath(out string pchKey, uint dw);

        void GetDropTarget(IDropTarget pDropTarget, out IDropTarget ppDropTarget);

        [PreserveSig]
        void GetExternal([MarshalAs(UnmanagedType.IDispatch)] out object ppDispatch);

        [PreserveSig]
        void TranslateUrl(uint dwTranslate, ref ushort pchURLIn, IntPtr ppchURLOut);

        void FilterDataObject(IDataObject pDO, out IDataObject ppDORet);
    }
    [ComConversionLoss]
    public struct tagFORMATETC
    {
        [ComAliasName("MsHtmHstInterop.wireCLIPFORMAT"), ComConversionLoss]
        public IntPtr cfFormat;
        public uint dwAspect;
        public int lindex;
        [ComConversionLoss]
        public IntPtr ptd;
        public uint tymed;
    }
    /// <summary>
    /// Acts as both the UI handler and the drop target that MSHTML sees, wrapping the document's
    /// own drop target.
    /// </summary>
    public class TNWebBrowser : WebBrowser, IDocHostUIHandler, IDropTarget
    {
        private System.ComponentModel.IContainer components;
        public event DragEventHandler DragEnterEvent;
        public event DragEventHandler DragDropEvent;
        public event Action<Point> ShowContextMenuStripEvent;
        /// <summary>
        /// Called by GetExternal; when it is null, scripts get a null external object.
        /// </summary>
        public GetExternalHandler GetExternalH;
        /// <summary>
        /// MSHTML's original drop target, assigned only in GetDropTarget and used by every drag
        /// method.
        /// </summary>
        private IDropTarget pDropTarget;
        public TNWebBrowser()
        {
            this.InitializeComponent();
            // A fresh control may have no document yet; loading empty text creates one so
            // DomDocument can be queried.
            if (this.Document == null)
                this.DocumentText = string.Empty;
            ICustomDoc icreateContainer = this.Document.DomDocument as ICustomDoc;
            icreateContainer.SetUIHandler(this);
        }

        public void DragEnter(IDataObject pDataObj, uint grfKeyState, _POINTL pt, ref uint pdwEffect)
        {
            // Forwarding first lets MSHTML set its own effect, which the event handler then sees
            // and may override.
            this.pDropTarget.DragEnter(pDataObj, grfKeyState, pt, ref pdwEffect);
            DragEventHandler handler = this.DragEnterEvent;
            if (handler != null && pDataObj != null)
            {
                DataObject data = new DataObject(pDataObj);

                // All effects are allowed, and the current effect comes from pdwEffect; whatever
                // the handler puts in e.Effect is written back to MSHTML.
                var e = new DragEventArgs(data, (Int32)grfKeyState, (Int32)pt.x, (Int32)pt.y, DragDropEffects.All, (DragDropEffects)pdwEffect);
                handler(this, e);
                pdwEffect = (uint)e.Effect;
            }

        }

        public void DragOver(uint grfKeyState, _POINTL pt, ref uint pdwEffect)
        {
            this.pDropTarget.DragOver(grfKeyState, pt, ref pdwEffect);
            // Replaces MSHTML's answer on every move with Copy|Move|Link (1|2|4 = 7), so the drag
            // cursor never shows "no drop".
            pdwEffect = (uint)(DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);

        }

        public void Drop(IDataObject pDataObj, uint grfKeyState, _POINTL pt, ref uint pdwEffect)
        {
            // The event runs before forwarding, so an effect changed by the handler reaches
            // MSHTML's Drop through the ref parameter.
            if (this.DragDropEvent != null && pDataObj != null)
            {
                DataObject data = new DataObject(pDataObj);
                var e = new DragEventArgs(data, (Int32)grfKeyState, (Int32)pt.x, (Int32)pt.y, DragDropEffects.All, (DragDropEffects)pdwEffect);
                this.DragDropEvent(this, e);
                pdwEffect = (uint)e.Effect;
            }
            this.pDropTarget.Drop(pDataObj, grfKeyState, pt, ref pdwEffect);

        }

        public void GetDropTarget(IDropTarget pDropTarget, out IDropTarget ppDropTarget)
        {
            // Returning this makes MSHTML send drag calls here instead of to its own target.
            this.pDropTarget = pDropTarget; ppDropTarget = this;
        }


        public void DragLeave()
        {
            this.pDropTarget.DragLeave();
        }

        public uint ShowContextMenu(uint dwID, ref tagPOINT ppt, object pcmdtReserved, object pdispReserved)
        {
            if (this.ShowContextMenuStripEvent != null)
            {
                this.ShowContextMenuStripEvent(new Point(ppt.x, ppt.y));
            }
            // Returning 0 (S_OK) tells MSHTML that the host showed the menu, so MSHTML shows none
            // of its own, even when no handler is attached.
            return 0;
        }


        public void ResizeBorder(ref tagRECT prcBorder, IOleInPlaceUIWindow pUIWindow, int fRameWindow)
        {

        }

        public void ShowUI(uint dwID, IOleInPlaceActiveObject pActiveObject, IOleCommandTarget pCommandTarget, IOleInPlaceFrame pFrame, IOleInPlaceUIWindow pDoc)
        {

        }

        /// <summary>
        /// Returning 1 (S_FALSE) means the host did not handle the key, so MSHTML processes it
        /// normally.
        /// </summary>
        public uint TranslateAccelerator(ref tagMSG lpmsg, ref Guid pguidCmdGroup, uint nCmdID)
        {
            return 1;
        }

        public void GetHostInfo(ref DOCHOSTUIINFO pInfo)
        {
            // Only dwFlags is written; cbSize, dwDoubleClick and the CSS and namespace strings
            // keep what MSHTML supplied.
            pInfo.dwFlags = (uint)(DOCHOSTUIFLAG.DOCHOSTUIFLAG_NO3DBORDER
                | DOCHOSTUIFLAG.DOCHOSTUIFLAG_DISABLE_SCRIPT_INACTIVE
                | DOCHOSTUIFLAG.DOCHOSTUIFLAG_IME_ENABLE_RECONVERSION
                | DOCHOSTUIFLAG.DOCHOSTUIFLAG_NO3DOUTERBORDER);
        }

        public void EnableModeless(int fEnable)
        {

        }

        public void FilterDataObject(IDataObject pDO, out IDataObject ppDORet)
        {
            // No replacement data object is supplied.
            ppDORet = null;
        }

        public void GetExternal(out object ppDispatch)
        {
            ppDispatch = null;
            if (this.GetExternalH != null)
            {
                // Whatever the delegate returns becomes the object that page script reaches as
                // window.external.
                ppDispatch = this.GetExternalH();
            }
        }

        public uint GetOptionKeyPath(out string pchKey, uint dw)
        {
            // An empty key with a 0 result gives MSHTML no registry path of its own.
            pchKey = "";
            return 0;
        }

        public void HideUI()
        {

        }

        public void OnDocWindowActivate(int fActivate)
        {

        }

        public void OnFrameWindowActivate(int fActivate)
        {

        }
        public void TranslateUrl(uint dwTranslate, ref ushort pchURLIn, IntPtr ppchURLOut)
        {

        }

        public void UpdateUI()
        {

        }



        protected override void Dispose(bool disposing)
        {
            // Only the container built in InitializeComponent is disposed here; the base class
            // then releases the browser itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
