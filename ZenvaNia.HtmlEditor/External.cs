/*
 * Exposes a COM-visible object whose public methods script in the hosted browser can call,
 * relaying each call to the HtmlEditorControl given to the constructor, its only state. Callbacks
 * log a tag to the console before forwarding. The init callback makes the editor set its content,
 * and the change callback reports an edit. The Set methods store the link, table or image context
 * that script reports.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

namespace ZenvaNia.HtmlEditor
{
    /// <summary>
    ///     This class is responsible for providing the "DOM side" Javascript object for the web browser to work with. 
    /// The functions within this class are directly addressable via Javascript. 
    /// Attention: C++ ComVisiable Attribute
    /// </summary>
    [ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class External
    {
        private HtmlEditorControl m_Editor;

        public External(HtmlEditorControl browser)
        {
            m_Editor = browser;
        }

        public void ClickLink(string href)
        {
            m_Editor.ClickLink(href);
        }

        public void AddAtt()
        {
            m_Editor.AddAtt();
        }

        public void Log(String message)
        {
            Console.WriteLine(message);
        }

        public void DoubleClickImg(string id)
        {
            m_Editor.OpenAtt(id);
        }

        public void Init_Callback()
        {
            Log("Tinymce_Init");
            // Runs after the log line, so the editor's content is set only once script signals
            // initialisation.
            m_Editor.SetContent();
        }

        public void Pageload_Callback()
        {
            Log("Tinymce_Pageload");
        }

        public void Change_Callback()
        {
            Log("Tinymce_Change");
            m_Editor.HtmlChanged();
        }

        public int GetHeight()
        {
            return m_Editor.WebBrowserControl.Height;
        }

        public bool GetReadonly()
        {
            return m_Editor.ReadonlyMode;
        }

        public void PasteAsText()
        {
            m_Editor.PasteAsText();
        }

        public void PasteAsHtml()
        {
            m_Editor.PasteAsHtml();
        }

        /// <summary>
        /// Script passes flags as ints, so any nonzero value means true, and a null or empty href
        /// is stored as "".
        /// </summary>
        public void SetIsLink(int bo, String href)
        {
            m_Editor.IsLink = bo != 0;
            m_Editor.LinkHref = String.IsNullOrEmpty(href) ? "" : href;
        }

        public void SetIsTable(int bo)
        {
            m_Editor.IsTable = bo != 0;
        }

        public void SetIsImg(int bo, String id)
        {
            m_Editor.IsImg = bo != 0;
            
            m_Editor.ImgId = String.IsNullOrEmpty(id) ? "" : id;
        }

        public void ShowMenu()
        {
            m_Editor.ShowMenu();
        }

        public string GetCssFile()
        {
            // Handlers of the GetContentCssFile event fill this list. A URL is returned only when
            // exactly one was added, and zero or several give "".
            List<string> fileUrls = new List<string>();
            TNEditorEventArgs ex = new TNEditorEventArgs(ETNEditorEventType.GetContentCssFile, fileUrls);
            m_Editor.OnTNEditorEvent(ex);
            if (fileUrls.Count == 1)
            {
                return fileUrls[0];
            }
            return "";
        }
    }
}
