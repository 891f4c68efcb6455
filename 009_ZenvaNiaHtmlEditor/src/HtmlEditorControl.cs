using System;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Security.Cryptography;
using ZenvaNia.HtmlEngine;

namespace ZenvaNia.HtmlEditor
{
    /// <summary>
    /// Carries the event kind plus a tag whose type depends on the event, such as a string list for
    /// stylesheet lookup.
    /// </summary>
    public class TNEditorEventArgs : EventArgs
    {

        public ETNEditorEventType EventType;
        public object EventTag;

        public TNEditorEventArgs(ETNEditorEventType type, object tag)
        {
            EventType = type;
            EventTag = tag;
        }
    }

    /// <summary>
    /// Kinds of requests and notices the editor raises to its host.
    /// </summary>
    public enum ETNEditorEventType
    {
        OpenAtt,
        DownloadAtt,
        AttProperty,
        NoteProperty,
        DownloadAllAtt,
        NoteSaveAs,
        AddImage,
        AddAtt,
        OpenLink,
        CopyLink,
        OpenNoteLink,
        CopyNoteLink,
        Paste,
        PasteAsText,
        HtmlChanged,
        SetHtmlError,
        GetContentCssFile,
        RenameAtt,

        // TNNoteEditor 中使用的名称
        AttDoubleClick = OpenAtt,
        AttDownload = DownloadAtt,
        ExportAllAtt = DownloadAllAtt,
        SaveWebPage = NoteSaveAs,
        AddAttImg = AddImage,
        AddAttFile = AddAtt,
        OpenUrl = OpenLink,
        PasteClipboardContent = Paste,
        PasteClipboardContentWithNonFormat = PasteAsText,
        HtmlChange = HtmlChanged,
        HtmlLoaded = SetHtmlError,
        GetCSS = GetContentCssFile,
    }

    /// <summary>
    /// 笔记编辑器：在浏览器中载入 TinyMCE 编辑页（editorPath），页面通过 window.external（External）回调本控件，
    /// 本控件通过页面脚本函数读写内容，并把页面上的操作以 TNEditorEvent 交给宿主。
    /// </summary>
    public class HtmlEditorControl : UserControl
    {
        private readonly TNEditorPage mBrowser;
        private readonly ContextMenuStrip mMenu = new ContextMenuStrip();
        private string mHtml = "";
        private bool mReadonly = true;
        private bool mLoaded;

        public event EventHandler<TNEditorEventArgs> TNEditorEvent;

        public string ImgId { get; set; }
        public bool IsImg { get; set; }
        public bool IsLink { get; set; }
        public bool IsTable { get; set; }
        public string LinkHref { get; set; }

        public bool ReadonlyMode
        {
            get { return mReadonly; }
        }

        public Control WebBrowserControl
        {
            get { return mBrowser; }
        }

        public HtmlEditorControl()
        {
            mBrowser = new TNEditorPage();
            mBrowser.Dock = DockStyle.Fill;
            mBrowser.ObjectForScripting = new External(this);
            Controls.Add(mBrowser);
        }

        /// <summary>
        /// 载入编辑页；页面初始化完成后回调 Init_Callback，再由 SetContent 写入 html
        /// </summary>
        public void Init(string editorPath, bool readOnly, string html)
        {
            mReadonly = readOnly;
            mHtml = html ?? "";
            mLoaded = false;
            mBrowser.Navigate(editorPath);
        }

        public void SetContent()
        {
            try
            {
                mBrowser.InvokeScript("setContent", mHtml);
                mLoaded = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                OnTNEditorEvent(new TNEditorEventArgs(ETNEditorEventType.SetHtmlError, ex.Message));
            }
        }

        /// <summary>
        /// 页面未载入完成时返回交给 Init 的内容
        /// </summary>
        public string GetHtml()
        {
            return mLoaded ? mBrowser.InvokeScript("getContent") as string : mHtml;
        }

        public void InsertHtml(string html)
        {
            mBrowser.InvokeScript("execMCECommand", "mceInsertContent", html);
        }

        public object InvokeScript(string fn, params object[] args)
        {
            return mBrowser.InvokeScript(fn, args);
        }

        public void ResetHeight()
        {
            if (mLoaded)
            {
                mBrowser.InvokeScript("resetHeight");
            }
        }

        public void ClickLink(string href)
        {
            bool noteLink = href.IndexOf("www.notes-home.example/note/", StringComparison.CurrentCultureIgnoreCase) > -1
                || href.IndexOf("www.notes-home.example/showNote/", StringComparison.CurrentCultureIgnoreCase) > -1;
            OnTNEditorEvent(new TNEditorEventArgs(noteLink ? ETNEditorEventType.OpenNoteLink : ETNEditorEventType.OpenLink, href));
        }

        public void AddAtt()
        {
            OnTNEditorEvent(new TNEditorEventArgs(ETNEditorEventType.AddAtt, null));
        }

        public void OpenAtt(string id)
        {
            OnTNEditorEvent(new TNEditorEventArgs(ETNEditorEventType.OpenAtt, id));
        }

        public void HtmlChanged()
        {
            OnTNEditorEvent(new TNEditorEventArgs(ETNEditorEventType.HtmlChanged, null));
        }

        public void PasteAsText()
        {
            OnTNEditorEvent(new TNEditorEventArgs(ETNEditorEventType.PasteAsText, null));
        }

        public void PasteAsHtml()
        {
            OnTNEditorEvent(new TNEditorEventArgs(ETNEditorEventType.Paste, null));
        }

        /// <summary>
        /// 右键菜单：页面先通过 SetIsImg/SetIsLink/SetIsTable 告知点击处的内容
        /// </summary>
        public void ShowMenu()
        {
            mMenu.Items.Clear();
            if (IsImg && !string.IsNullOrEmpty(ImgId))
            {
                AddMenuItem("打开附件", ETNEditorEventType.OpenAtt, ImgId);
                AddMenuItem("下载附件", ETNEditorEventType.DownloadAtt, ImgId);
                if (!mReadonly)
                {
                    AddMenuItem("重命名附件", ETNEditorEventType.RenameAtt, ImgId);
                }
                AddMenuItem("附件属性", ETNEditorEventType.AttProperty, ImgId);
                mMenu.Items.Add(new ToolStripSeparator());
            }
            if (IsLink && !string.IsNullOrEmpty(LinkHref))
            {
                string href = LinkHref;
                mMenu.Items.Add("打开链接", null, (s, e) => ClickLink(href));
                AddMenuItem("复制链接", ETNEditorEventType.CopyLink, href);
                mMenu.Items.Add(new ToolStripSeparator());
            }
            if (!mReadonly)
            {
                AddMenuItem("插入附件", ETNEditorEventType.AddAtt, null);
                AddMenuItem("插入图片", ETNEditorEventType.AddImage, null);
                AddMenuItem("粘贴", ETNEditorEventType.Paste, null);
                AddMenuItem("粘贴为纯文本", ETNEditorEventType.PasteAsText, null);
                mMenu.Items.Add(new ToolStripSeparator());
            }
            AddMenuItem("导出全部附件", ETNEditorEventType.DownloadAllAtt, null);
            AddMenuItem("笔记另存为", ETNEditorEventType.NoteSaveAs, null);
            AddMenuItem("复制笔记链接", ETNEditorEventType.CopyNoteLink, null);
            AddMenuItem("笔记属性", ETNEditorEventType.NoteProperty, null);
            mMenu.Show(Cursor.Position);
        }

        private void AddMenuItem(string text, ETNEditorEventType type, object tag)
        {
            mMenu.Items.Add(text, null, (s, e) => OnTNEditorEvent(new TNEditorEventArgs(type, tag)));
        }

        public void OnTNEditorEvent(TNEditorEventArgs e)
        {
            if (TNEditorEvent != null)
            {
                TNEditorEvent(this, e);
            }
        }
    }
}
