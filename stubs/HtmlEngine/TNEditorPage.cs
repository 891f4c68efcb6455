// Stand-in for the HTML engine (IE's WebBrowser/MSHTML, SHDocVw) with the TinyMCE editor page
// (TNAppParam.EditorPath) loaded in it: Mono's WebBrowser has no engine, so Document stays null.
// It holds the document's HTML, shows it as HTML source in a text box the user can edit, calls the
// host's window.external object the way the page does, and carries out the page's script functions
// (setContent, getContent, replaceAttId, replaceImgSrc, execMCECommand, resetHeight) on the held HTML.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using HtmlAgilityPack;
using HtmlDocument = HtmlAgilityPack.HtmlDocument;

namespace ZenvaNia.HtmlEngine
{
    public class TNEditorPage : UserControl
    {
        private readonly TextBox mText = new TextBox();
        private bool mLoading;
        private string mFindText = "";

        /// <summary>
        /// window.external
        /// </summary>
        public object ObjectForScripting { get; set; }

        public TNEditorPage()
        {
            // Same window nesting as IE (control, Shell Embedding, Shell DocObject View, Internet
            // Explorer_Server), so key filters registered on this control see the keys of the text box.
            Panel embedding = new Panel { Dock = DockStyle.Fill };
            Panel view = new Panel { Dock = DockStyle.Fill };
            mText.Multiline = true;
            mText.ScrollBars = ScrollBars.Vertical;
            mText.Dock = DockStyle.Fill;
            mText.ContextMenu = new ContextMenu();
            view.Controls.Add(mText);
            embedding.Controls.Add(view);
            Controls.Add(embedding);

            mText.TextChanged += (s, e) =>
            {
                if (!mLoading)
                {
                    CallExternal("Change_Callback");
                }
            };
            mText.KeyDown += Text_KeyDown;
            mText.MouseUp += Text_MouseUp;
            mText.DoubleClick += (s, e) =>
            {
                string id = AttributeAt(mText.SelectionStart, "img", "id");
                if (id != null)
                {
                    CallExternal("DoubleClickImg", id);
                    return;
                }
                string href = AttributeAt(mText.SelectionStart, "a", "href");
                if (href != null)
                {
                    CallExternal("ClickLink", href);
                }
            };
        }

        /// <summary>
        /// Loads the editor page: the page reads its mode from the host, then reports it is ready.
        /// </summary>
        public void Navigate(string url)
        {
            CallExternal("Pageload_Callback");
            mText.ReadOnly = true.Equals(CallExternal("GetReadonly"));
            CallExternal("GetCssFile");
            CallExternal("Init_Callback");
        }

        public object InvokeScript(string name, params object[] args)
        {
            switch (name)
            {
                case "setContent":
                    SetText(Arg(args, 0));
                    mText.ClearUndo();
                    mText.Select(0, 0);
                    return null;
                case "getContent":
                    return mText.Text;
                case "replaceAttId":
                    return EditImg(Arg(args, 0), "id", Arg(args, 1));
                case "replaceImgSrc":
                    return EditImg(Arg(args, 0), "src", Arg(args, 1));
                case "execMCECommand":
                    ExecCommand(Arg(args, 0), Arg(args, 1));
                    return null;
                case "resetHeight":
                    return CallExternal("GetHeight");
            }
            return null;
        }

        private void ExecCommand(string cmd, string value)
        {
            switch (cmd)
            {
                case "mceInsertContent":
                    mText.SelectedText = value;
                    break;
                case "Unselect":
                    mText.Select(mText.SelectionStart + mText.SelectionLength, 0);
                    break;
                case "mceSearch":
                    using (Form frm = new Form())
                    {
                        TextBox txt = new TextBox { Text = mFindText, Dock = DockStyle.Top };
                        Button btn = new Button { Text = "查找下一个", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                        frm.Text = "查找";
                        frm.ClientSize = new System.Drawing.Size(260, 50);
                        frm.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                        frm.StartPosition = FormStartPosition.CenterParent;
                        frm.Controls.Add(txt);
                        frm.Controls.Add(btn);
                        frm.AcceptButton = btn;
                        if (frm.ShowDialog(this) == DialogResult.OK && txt.Text != "")
                        {
                            mFindText = txt.Text;
                            int index = mText.Text.IndexOf(mFindText, mText.SelectionStart + mText.SelectionLength, StringComparison.CurrentCultureIgnoreCase);
                            if (index < 0)
                            {
                                index = mText.Text.IndexOf(mFindText, StringComparison.CurrentCultureIgnoreCase);
                            }
                            if (index > -1)
                            {
                                mText.Select(index, mFindText.Length);
                                mText.ScrollToCaret();
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets one attribute on every img whose id is imgId; returns 1 when one was found, else 0.
        /// </summary>
        private int EditImg(string imgId, string attribute, string value)
        {
            HtmlDocument doc = new HtmlDocument();
            doc.OptionWriteEmptyNodes = true;
            doc.LoadHtml(mText.Text);
            var imgs = doc.DocumentNode.Descendants("img").Where(n => n.GetAttributeValue("id", "") == imgId).ToList();
            foreach (HtmlNode img in imgs)
            {
                img.SetAttributeValue(attribute, value);
            }
            if (imgs.Count == 0)
            {
                return 0;
            }
            int caret = mText.SelectionStart;
            SetText(doc.DocumentNode.OuterHtml);
            mText.SelectionStart = Math.Min(caret, mText.TextLength);
            return 1;
        }

        private void SetText(string html)
        {
            mLoading = true;
            mText.Text = html ?? "";
            mLoading = false;
        }

        private void Text_KeyDown(object sender, KeyEventArgs e)
        {
            // The paste plugin hands pasting over to the host.
            if (e.KeyCode == Keys.V && e.Control && !mText.ReadOnly)
            {
                CallExternal(e.Shift ? "PasteAsText" : "PasteAsHtml");
                e.SuppressKeyPress = true;
            }
        }

        private void Text_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            int index = mText.GetCharIndexFromPosition(e.Location);
            string id = AttributeAt(index, "img", "id");
            string href = AttributeAt(index, "a", "href");
            CallExternal("SetIsImg", id != null ? 1 : 0, id);
            CallExternal("SetIsLink", href != null ? 1 : 0, href);
            CallExternal("SetIsTable", AttributeAt(index, "table", "") != null ? 1 : 0);
            CallExternal("ShowMenu");
        }

        /// <summary>
        /// The attribute of the element (img: its tag; a, table: up to its end tag) around a text
        /// position; null when the position is not inside one.
        /// </summary>
        private string AttributeAt(int index, string tag, string attribute)
        {
            string text = mText.Text;
            int start = text.Length > 0 ? text.LastIndexOf("<" + tag, Math.Min(text.Length - 1, index + tag.Length), StringComparison.OrdinalIgnoreCase) : -1;
            if (start < 0 || (text.Length > start + tag.Length + 1 && char.IsLetterOrDigit(text[start + tag.Length + 1])))
            {
                return null;
            }
            int end = tag == "img" ? text.IndexOf('>', start) : text.IndexOf("</" + tag, start, StringComparison.OrdinalIgnoreCase);
            if (end > -1 && end < index)
            {
                return null;
            }
            int tagEnd = text.IndexOf('>', start);
            string startTag = tagEnd > -1 ? text.Substring(start, tagEnd - start) : text.Substring(start);
            Match match = Regex.Match(startTag, @"\s" + attribute + @"\s*=\s*[""']?([^""'\s>]*)", RegexOptions.IgnoreCase);
            return match.Success ? HtmlEntity.DeEntitize(match.Groups[1].Value) : attribute == "" ? "" : null;
        }

        /// <summary>
        /// A call the page makes on window.external (dispatched by name, like IDispatch).
        /// </summary>
        private object CallExternal(string name, params object[] args)
        {
            if (ObjectForScripting == null)
            {
                return null;
            }
            var method = ObjectForScripting.GetType().GetMethod(name);
            return method == null ? null : method.Invoke(ObjectForScripting, args);
        }

        private static string Arg(object[] args, int index)
        {
            return args != null && args.Length > index && args[index] != null ? args[index].ToString() : null;
        }
    }
}
