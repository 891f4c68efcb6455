/*
 * Hosts a browser-based note editor. Init navigates the page and stores the html, SetContent
 * pushes it in through the setContent script, and GetHtml reads it back with getContent once
 * loaded, or returns the stored copy before then. Methods such as ClickLink, OpenAtt and
 * HtmlChanged raise events through OnTNEditorEvent, which notifies TNEditorEvent subscribers and
 * then CallHandler, and CallHandler routes some kinds to delegate callbacks set by older hosts.
 * ShowMenu builds a context menu from the IsImg, IsLink, ImgId and LinkHref state set beforehand,
 * and each item raises an event. Content changes also notify the optional Monitor unless it is
 * stopped.
 */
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
        /// <summary>
        /// The tag's type varies by kind: an attachment id string for OpenAtt, DownloadAtt,
        /// RenameAtt and AttProperty, the href for link events, the exception message for
        /// SetHtmlError, and null for AddAtt and the other menu actions that have no target.
        /// </summary>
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
        /// <summary>
        /// Holds the html given to Init or rebuilt by DelAttAndPic and RefreshBodyHtml; SetContent
        /// sends it, and GetHtml returns it before the page is loaded. After Init it is never null,
        /// because Init turns null into an empty string.
        /// </summary>
        private string mHtml = "";
        /// <summary>
        /// Starts true, so before Init the menu leaves out the editing items; Init overwrites it.
        /// </summary>
        private bool mReadonly = true;
        /// <summary>
        /// Reset to false by Init and set to true only after setContent succeeds; GetHtml and
        /// ResetHeight check it before calling page scripts.
        /// </summary>
        private bool mLoaded;

        public event EventHandler<TNEditorEventArgs> TNEditorEvent;

        /// <summary>
        /// ShowMenu, SelectedImgAndAtt and RaiseStatusValueChanged read ImgId, IsImg, IsLink and
        /// LinkHref, and DelAttAndPic clears IsImg and ImgId after removing an image.
        /// </summary>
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
            // Exposes this control to page script as window.external through the External wrapper.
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
            // mLoaded stays false until SetContent succeeds, so until then GetHtml returns the
            // html given here.
            mBrowser.Navigate(editorPath);
        }

        public void SetContent()
        {
            // If the script fails, mLoaded keeps its old value and the message is sent as a
            // SetHtmlError event instead of being thrown.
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
            // The 'as string' gives null when the script returns a non-string, which is why
            // DelAttAndPic applies ?? "".
            return mLoaded ? mBrowser.InvokeScript("getContent") as string : mHtml;
        }

        public void InsertHtml(string html)
        {
            // Uses the TinyMCE mceInsertContent command, so the html goes in at the editor's
            // current selection.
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
            // Matches the substring anywhere in the href, ignoring case, against either of two
            // note-page paths. A hit raises OpenNoteLink and anything else raises OpenLink, with
            // the href as the tag in both cases.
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
            // The event fires first. The monitor is told only if it exists and is not stopped, and
            // SetHtml stops it so that its own load is not counted as an edit.
            if (Monitor != null && !Monitor.IsStopMonitor)
            {
                Monitor.MustNotify();
            }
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
            // Status listeners hear about the current target before the menu opens.
            RaiseStatusValueChanged();
            // Rebuilt on each call, so the menu follows the current target and read-only mode.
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
                // Copied into a local so the lambda keeps this href even if LinkHref changes
                // before the item is clicked.
                string href = LinkHref;
                // Goes through ClickLink so that note links become OpenNoteLink rather than
                // OpenLink.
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
            if (SendEmailHanlder != null)
            {
                mMenu.Items.Add("发送邮件", null, (s, e) => SendEmailHanlder());
            }
            mMenu.Show(Cursor.Position);
        }

        private void AddMenuItem(string text, ETNEditorEventType type, object tag)
        {
            // The lambda captures this call's type and tag, so each item raises its own event when
            // clicked.
            mMenu.Items.Add(text, null, (s, e) => OnTNEditorEvent(new TNEditorEventArgs(type, tag)));
        }

        public void OnTNEditorEvent(TNEditorEventArgs e)
        {
            // Subscribers run first, then CallHandler, so a host using both the event and the
            // legacy callbacks gets both.
            if (TNEditorEvent != null)
            {
                TNEditorEvent(this, e);
            }
            CallHandler(e);
        }

        #region 旧一代编辑器（TNNoteEditorControl）使用的成员：以回调代替 TNEditorEvent，命令交给编辑页的 execMCECommand

        public bool IsRefreshToolBar { get; set; }
        public bool IsHighlight { get; set; }
        /// <summary>
        /// 内容变化监视：停止监视（IsStopMonitor）时页面的修改不通知
        /// </summary>
        public ZenvaNia.Common.Tools.TNMonitorTools Monitor { get; set; }
        public InsertAttPromptHandler InsertAttachmentPrompt;
        public InsertAttFirstHandler InsertAttachmentFirst;
        public InsertAttSecondHandler InsertAttachmentSecond;
        public System.Action<string> DownLoadAttByMd5Handler;
        public ZenvaNia.Common.Tools.Action<string, bool> OpenAttByMd5Handler;
        public System.Action<string> ShowAttPropertyHandler;
        public ZenvaNia.Common.Tools.Action SendEmailHanlder;
        public ZenvaNia.Common.Tools.Action PasteContentHandler;
        public ZenvaNia.Common.Tools.Action ShowNotePropertyHandler;
        public ZenvaNia.Common.Tools.Action DownLoadAllAttHandler;
        public event StatusValueChangedHandler StatusValueChangedEvent;

        private string mHighlightKey;

        /// <summary>
        /// 点中的是附件（图片）
        /// </summary>
        public bool SelectedImgAndAtt
        {
            get { return IsImg && !string.IsNullOrEmpty(ImgId); }
        }

        /// <summary>
        /// 载入笔记内容；trash 不为 0（回收站中的笔记）时只读
        /// </summary>
        public void SetHtml(string html, int trash)
        {
            // The monitor is stopped while Init loads the note so the load is not reported as a
            // change, and AddEvent restarts it.
            if (Monitor != null)
            {
                Monitor.IsStopMonitor = true;
            }
            // Any nonzero trash value, e.g. 1 or -1, makes the editor read-only.
            Init(ZenvaNia.Common.Entity.TNAppParam.EditorPath, trash != 0, html);
            AddEvent();
        }

        /// <summary>
        /// 开始监视内容变化（载入或保存之后）
        /// </summary>
        public void AddEvent()
        {
            if (Monitor != null)
            {
                Monitor.IsStopMonitor = false;
            }
        }

        public string GetDocumentHtml()
        {
            // A null from GetHtml is formatted as an empty body.
            return string.Format("<html><body>{0}</body></html>", GetHtml());
        }

        /// <summary>
        /// 以当前内容重新载入（附件下载后刷新显示）
        /// </summary>
        public void RefreshBodyHtml()
        {
            // Reads the page's current content first so edits survive the reload; before the page
            // is loaded this is simply the stored html.
            mHtml = GetHtml();
            SetContent();
        }

        public void SetHighlight(string key)
        {
            mHighlightKey = key;
            // IsHighlight is true only for a non-empty key; null or "" turns it off.
            IsHighlight = !string.IsNullOrEmpty(key);
        }

        public void ReplaceAttachment(string oldDigest, string newDigest)
        {
            InvokeScript("replaceAttId", oldDigest, newDigest);
        }

        public void InsertAttPrompt()
        {
            if (InsertAttachmentPrompt != null)
            {
                // The callback may return null, in which case InsertAtt inserts nothing.
                InsertAtt(InsertAttachmentPrompt());
            }
        }

        public void InsertAttachment(string strFilePathName)
        {
            if (InsertAttachmentFirst != null)
            {
                InsertAtt(InsertAttachmentFirst(strFilePathName));
            }
        }

        public void InsertAttachment(byte[] buffer, string strFileName)
        {
            if (InsertAttachmentSecond != null)
            {
                InsertAtt(InsertAttachmentSecond(buffer, strFileName));
            }
        }

        /// <summary>
        /// 插入附件：显示格式的 img（id 为附件 md5）
        /// </summary>
        private void InsertAtt(ZenvaNia.Common.Entity.TNDataAttachment att)
        {
            if (att != null)
            {
                // The img id is the attachment digest, which DelAttAndPic later compares with
                // ImgId.
                InsertHtml(string.Format("<img id=\"{0}\" src=\"{1}\" ondblclick=\"window.external.DoubleClickImg(id);\" />", att.Digest, att.GetSrcPath()));
            }
        }

        /// <summary>
        /// 删除点中的附件（图片）；没有点中附件时返回 false
        /// </summary>
        public bool DelAttAndPic()
        {
            if (!SelectedImgAndAtt)
            {
                return false;
            }
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            // Makes the saved markup write empty elements such as img in self-closing form.
            doc.OptionWriteEmptyNodes = true;
            doc.LoadHtml(GetHtml() ?? "");
            bool removed = false;
            // Iterates a copy of the matches because Remove changes the tree being walked. Every
            // img whose id equals ImgId is removed, so repeated copies of one attachment all go.
            foreach (HtmlAgilityPack.HtmlNode img in new System.Collections.Generic.List<HtmlAgilityPack.HtmlNode>(doc.DocumentNode.Descendants("img")))
            {
                if (img.GetAttributeValue("id", "") == ImgId)
                {
                    img.Remove();
                    removed = true;
                }
            }
            if (removed)
            {
                // The edited markup replaces mHtml and is pushed back to the page. The selection
                // is then cleared, and HtmlChanged raises the change event and notifies the
                // monitor.
                mHtml = doc.DocumentNode.OuterHtml;
                SetContent();
                IsImg = false;
                ImgId = "";
                HtmlChanged();
            }
            return removed;
        }

        /// <summary>
        /// 粘贴剪贴板中的纯文本
        /// </summary>
        public void PasteNormal()
        {
            if (Clipboard.ContainsText())
            {
                // Text is HTML-encoded first. CRLF is replaced before lone LF, so "a\r\nb" becomes
                // "a<br />b" with a single break and no stray carriage return.
                InsertHtml(System.Web.HttpUtility.HtmlEncode(Clipboard.GetText()).Replace("\r\n", "<br />").Replace("\n", "<br />"));
            }
        }

        public void Bold() { ExecCommand("Bold"); }
        public void Italic() { ExecCommand("Italic"); }
        public void Underline() { ExecCommand("Underline"); }
        public void Undo() { ExecCommand("Undo"); }
        public void Redo() { ExecCommand("Redo"); }
        public void Cut() { ExecCommand("Cut"); }
        public void Copy() { ExecCommand("Copy"); }
        public void Delete() { ExecCommand("Delete"); }
        public void SelectAll() { ExecCommand("SelectAll"); }
        /// <summary>
        /// Tab right maps to the Indent command.
        /// </summary>
        public void FormatTabRight() { ExecCommand("Indent"); }
        public void FindText() { ExecCommand("mceSearch"); }
        public void InsertLinkPrompt() { ExecCommand("mceLink"); }
        public void PrePrint() { ExecCommand("mcePrint"); }

        private void ExecCommand(string cmd)
        {
            // These commands take no value, so null is passed as the second argument.
            InvokeScript("execMCECommand", cmd, null);
        }

        private void RaiseStatusValueChanged()
        {
            if (StatusValueChangedEvent == null)
            {
                return;
            }
            // Uses the same precedence as the menu: an attachment wins over a link; otherwise None
            // is sent with a null value.
            if (SelectedImgAndAtt)
            {
                StatusValueChangedEvent(EInfoTipType.Att, ImgId);
            }
            else if (IsLink && !string.IsNullOrEmpty(LinkHref))
            {
                StatusValueChangedEvent(EInfoTipType.Link, LinkHref);
            }
            else
            {
                StatusValueChangedEvent(EInfoTipType.None, null);
            }
        }

        /// <summary>
        /// 页面上的操作交给旧一代宿主设置的回调（未设置的不处理）
        /// </summary>
        private void CallHandler(TNEditorEventArgs e)
        {
            // Non-string tags give null here; only the attachment cases use the id.
            string id = e.EventTag as string;
            switch (e.EventType)
            {
                case ETNEditorEventType.OpenAtt:
                    // Passes true as the second argument on every OpenAtt, including the
                    // AttDoubleClick alias.
                    if (OpenAttByMd5Handler != null) OpenAttByMd5Handler(id, true);
                    break;
                case ETNEditorEventType.DownloadAtt:
                    if (DownLoadAttByMd5Handler != null) DownLoadAttByMd5Handler(id);
                    break;
                case ETNEditorEventType.AttProperty:
                    if (ShowAttPropertyHandler != null) ShowAttPropertyHandler(id);
                    break;
                case ETNEditorEventType.NoteProperty:
                    if (ShowNotePropertyHandler != null) ShowNotePropertyHandler();
                    break;
                case ETNEditorEventType.DownloadAllAtt:
                    if (DownLoadAllAttHandler != null) DownLoadAllAttHandler();
                    break;
                case ETNEditorEventType.Paste:
                    if (PasteContentHandler != null) PasteContentHandler();
                    break;
                case ETNEditorEventType.AddAtt:
                    // AddAtt is handled inside the control: the prompt callback supplies an
                    // attachment, which is then inserted as an img.
                    InsertAttPrompt();
                    break;
            }
        }

        #endregion
    }
}
