/*
 * Relays note-editor events through one app-wide hub and sends commands to every open note editor
 * window. Each editor passed to RegisterEditor has its save, category-change and add-tag events
 * forwarded to the hub's own events, so subscribers attach once rather than to each window. The
 * static helpers walk Application.OpenForms, skip forms that are disposing or disposed, and call a
 * method on each matching FrmNoteEditor, filtered by data type or note id. Exit and logout first
 * ask every editor to save through SaveNote(ref msg) and only then write settings and end or
 * restart the application. CanSync blocks syncing behind a confirmation while the current user's
 * NewDataPathFlag is 1.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenvaNia.Common;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Common.Tools;
using ZenvaNia.Db;
using System.Text;
using ZenvaNia.Sync;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 所有笔记编辑器容器
    /// </summary>
    public class TNAllNoteEidtor
    {
        /// <summary>
        /// Shared lock object guarding the lazy creation of the single instance.
        /// </summary>
        private static readonly object m_Lock = new object(); 

        /// <summary>
        /// Private constructor, so instances come only from S.
        /// </summary>
        private TNAllNoteEidtor() { }

        /// <summary>
        /// Cached single instance; null until S is first read.
        /// </summary>
        private static TNAllNoteEidtor m_AllEidtor;

        /// <summary>
        /// 获取单例
        /// </summary>
        public static TNAllNoteEidtor S
        {
            // Creation happens while m_Lock is held, so concurrent first reads still produce one
            // instance; later reads return the cached reference.
            get
            {
                lock (m_Lock)
                {
                    if (m_AllEidtor == null)
                    {
                        lock (m_Lock)
                        {
                            if (m_AllEidtor == null)
                            {
                                m_AllEidtor = new TNAllNoteEidtor();
                            }
                        }
                    }
                }

                return m_AllEidtor;
            }

        }


        /// <summary>
        /// 保存笔记
        /// </summary>
        public event SaveNoteHandler SaveNoteEvent;


        /// <summary>
        /// 更改分类
        /// </summary>
        public event ChangeCategoryHandler ChangeCategoryEvent;


        /// <summary>
        /// 添加标签
        /// </summary>
        public event EventHandler AddTagEvent;


        /// <summary>
        /// 注册编辑器
        /// </summary>
        /// <param name="editor">需要注册的编辑器</param>
        public void RegisterEditor(FrmNoteEditor editor)
        {
            // Each registered editor's events are forwarded to the hub event of the same kind; the
            // null check means an event raised while the hub has no subscribers is dropped.
            editor.SaveNoteEvent += (TNDataNote note,ETNDataType dataType) =>
            {
                if (this.SaveNoteEvent != null)
                {
                    this.SaveNoteEvent(note,dataType);
                }                
            };

            // The note list and both category ids pass through unchanged, so subscribers see which
            // category the notes moved from and to.
            editor.ChangeCategoryEvent += (List<TNDataNote> lsNote, long fromCatLocalId, long toCatLocalId
                ,ETNDataType dataType) =>
            {
                if (this.ChangeCategoryEvent != null)
                {
                    this.ChangeCategoryEvent(lsNote, fromCatLocalId
                        , toCatLocalId,dataType);
                }
            };

            // The original sender is kept, so handlers see the editor, not the hub, as sender.
            editor.AddTagEvent += (object sender, EventArgs e) =>
                {
                    if (this.AddTagEvent != null)
                    {
                        this.AddTagEvent(sender, e);
                    }
                };
        }


        /// <summary>
        /// 保存笔记
        /// </summary>
        /// <param name="note">需要保存的笔记</param>
        /// <param name="dataType">数据类型</param>
        public void SaveNote(TNDataNote note,ETNDataType dataType)
        {
            // Lets code other than an editor raise the same save notification that registered
            // editors raise.
            if (this.SaveNoteEvent != null)
            {
                this.SaveNoteEvent(note, dataType);
            }
        }


        /// <summary>
        /// 刷新分类列表
        /// </summary>
        /// <param name="dataType">数据类型</param>
        public static void RefreshCatList(ETNDataType dataType)
        {
            Form frmTemp = null;

            // Indexed loop over open forms; disposing or disposed forms are skipped so no method
            // is called on a closing window. Only editors whose DataType equals the given type
            // rebind their category list.
            for (int i = 0; i < Application.OpenForms.Count; i++)
            {
                frmTemp = Application.OpenForms[i];
                if (frmTemp.Disposing || frmTemp.IsDisposed) continue;
                if (frmTemp is FrmNoteEditor && (frmTemp as FrmNoteEditor).DataType == dataType)
                {
                    (frmTemp as FrmNoteEditor).BandingCatList();
                }
            }
        }


        /// <summary>
        /// 刷新用户标签信息
        /// </summary>
        public static void RefreshUserTagList()
        {
            Form frmTemp = null;

            for (int i = 0; i < Application.OpenForms.Count; i++)
            {
                frmTemp = Application.OpenForms[i];
                if (frmTemp.Disposing || frmTemp.IsDisposed) continue;
                // Tag lists are rebound only in editors of type Note; editors for other data types
                // are left untouched.
                if (frmTemp is FrmNoteEditor && (frmTemp as FrmNoteEditor).DataType == ETNDataType.Note)
                {
                    (frmTemp as FrmNoteEditor).BandingUserTagList();
                }
            }
        }


        /// <summary>
        /// 笔记集合更改分类
        /// </summary>
        /// <param name="cat">分类</param>
        /// <param name="lsNote">笔记集合</param>
        public static void NoteListChangeCat(TNDataCategory cat, List<TNDataNote> lsNote)
        {
            // A null category, a null list or an empty list returns early, leaving every editor
            // unchanged.
            if (cat == null || lsNote == null || lsNote.Count == 0)
            {
                return;
            }
            
            // Local ids are collected first so each open editor can be matched by the note it
            // shows; for example, ids [3, 7] move the editors showing note 3 or note 7 and no
            // others.
            List<long> lsNoteId = lsNote.ConvertAll<long>((TNDataNote note) => { return note.NoteLocalId; });

            Form frmTemp = null;

            for (int i = 0; i < Application.OpenForms.Count; i++)
            {
                frmTemp = Application.OpenForms[i];
                if (frmTemp.Disposing || frmTemp.IsDisposed) continue;
                // Contains is a linear search of the id list for each open form.
                if (frmTemp is FrmNoteEditor && lsNoteId.Contains((frmTemp as FrmNoteEditor).NoteLocalId))
                {
                    (frmTemp as FrmNoteEditor).ChangeCat(cat.CatLocalId);
                }
            }
        }

        /// <summary>
        /// 删除当前的标签
        /// </summary>
        /// <param name="tag">删除的标签</param>
        public static void RemoveTag(TNDataTag tag)
        {
            Form frmTemp = null;

            for (int i = 0; i < Application.OpenForms.Count; i++)
            {
                frmTemp = Application.OpenForms[i];
                if (frmTemp.Disposing || frmTemp.IsDisposed) continue;
                // As in RefreshUserTagList, removal reaches only editors of type Note.
                if (frmTemp is FrmNoteEditor && (frmTemp as FrmNoteEditor).DataType==ETNDataType.Note)
                {
                    (frmTemp as FrmNoteEditor).RemoveTagFromTagControlsList(tag);
                }
            }
        }

        /// <summary>
        /// 编辑当前标签
        /// </summary>
        public static void UpdateTag(TNDataTag tag)
        {
            Form frmTemp = null;

            for (int i = 0; i < Application.OpenForms.Count; i++)
            {
                frmTemp = Application.OpenForms[i];
                if (frmTemp.Disposing || frmTemp.IsDisposed) continue;
                // Each Note-type editor updates its own tag controls from the passed tag.
                if (frmTemp is FrmNoteEditor && (frmTemp as FrmNoteEditor).DataType == ETNDataType.Note)
                {
                    (frmTemp as FrmNoteEditor).UpdateTagFromTagControlsList(tag);
                }
            }
        }

        /// <summary>
        /// 删除笔记
        /// </summary>
        public static void DeleteNoteList()
        {
            Form frmTemp = null;

            for (int i = 0; i < Application.OpenForms.Count; i++)
            {
                frmTemp = Application.OpenForms[i];
                if (frmTemp.Disposing || frmTemp.IsDisposed) continue;
            }
        }


        /// <summary>
        /// 保存笔记
        /// </summary>
        public static bool SaveNote(ref string msg)
        {
            Form frmTemp = null;

            // Asks each live editor in form order to save its current note. The first failure
            // stops the scan and returns false with msg as set by that editor, so later editors
            // are not saved. True means every editor saved or none was open.
            for (int i = 0; i < Application.OpenForms.Count; i++)
            {
                frmTemp = Application.OpenForms[i];
                if (frmTemp.Disposing || frmTemp.IsDisposed) continue;
                if (frmTemp is FrmNoteEditor && !(frmTemp as FrmNoteEditor).SaveCurrentNote(ref msg))
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// 退出当钱应用程序
        /// </summary>
        public static bool ExitZenvaNia(bool boDelFiel=true)
        {
            string msg = "";
            // Settings are written, the log line added and the login state changed only after all
            // editors saved; otherwise nothing is written and the failing editor's message is
            // shown above a notice that exit was halted.
            if (SaveNote(ref msg))
            {
                TNAppParam.UserSetting.WriteUserSetting(TNDataUser.S.Username);
                new TNUtils().WriteLog("轻笔记 正常退出!");
                TNAppParam.UserLogins.ChangeTNUserLogin(false);

                // boDelFiel defaults to true; passing false exits without starting the background
                // file deletion.
                if (boDelFiel)
                {
                    TNSyncCenter.S.BackgroundDelFile();
                }               

                Application.Exit();

                return true;
            }
            else
            {
                FrmMsg.ShowNormal(string.Format("{0}\r\n轻笔记停止退出！", msg));
                return false;
            }

        }


        /// <summary>
        /// 切换用户
        /// </summary>
        public static bool LogoutZenvaNia(bool flagMustLogout = false)
        {
            // When a sync is running and logout is not forced, the user must answer Yes; any other
            // answer returns false before anything is saved.
            if (!flagMustLogout && TNDataSync.S.IsSyncing)
            {
                DialogResult result = FrmMsg.ShowYesNo("正在同步笔记,您是否要立即切换用户?", EFocusButton.Yes);

                if (result != System.Windows.Forms.DialogResult.Yes)
                {
                    return false;
                }
            }


            string msg = "";
            // flagMustLogout takes the logout path even when an editor failed to save, in which
            // case msg is ignored.
            if (SaveNote(ref msg) || flagMustLogout)
            {

                // Auto-login is cleared and the login list written before the restart.
                TNAppParam.UserLogins.AutoLogin = false;
                TNLoginTools.WriteUserLogins();
                new TNFileTools().DelFile(TNAppParam.ConfigFilePath + "Login2.tn");
                TNAppParam.UserSetting.WriteUserSetting(TNDataUser.S.Username);
                new TNUtils().WriteLog("轻笔记 切换用户!");

                // The wait form, if one exists, is closed before Application.Restart.
                if (TNMain.Wait != null)
                {
                    TNMain.Wait.Close();
                }

                Application.Restart();

                return true;
            }
            else
            {
                FrmMsg.ShowNormal(string.Format("{0}\r\n应用程序停止切换用户!", msg));
                return false;
            }
        }

        /// <summary>
        /// 是否能同步
        /// </summary>
        /// <returns>true 可以同步，false 不能同步</returns>
        public static bool CanSync()
        {
            // Only a NewDataPathFlag of 1 needs confirmation; any other value returns true at
            // once.
            if (TNDataUser.S.NewDataPathFlag == 1)
            {
                foreach (Form currentFrm in Application.OpenForms)
                {
                    if (currentFrm.Disposing || currentFrm.IsDisposed) continue;

                    // If any message dialog is already open, sync is refused without touching the
                    // timer, so this prompt never stacks on another dialog.
                    if (currentFrm is FrmMsg)
                    {
                        return false;
                    }
                }


                // The sync timer is switched off before asking, so if the user declines it stays
                // off and the method returns false.
                TNSyncCenter.S.SetTimerEnableToSync(false);


                StringBuilder strTip = new StringBuilder();


                strTip.AppendLine("警告：您当前打开的是备份数据库，日期可能早于云端数据库，");
                strTip.AppendLine("如果选择“是”本地数据将会被云端数据覆盖；");
                strTip.AppendLine("如果您希望恢复备份数据库中的部分笔记，建议将其手动备份到第三方软件中。");
                strTip.AppendLine("当前“同步”功能已被禁用，您是否希望打开同步功能？");
                

                // The top-most dialog warns that a backup database is open, that choosing Yes lets
                // cloud data overwrite local data, and that sync stays disabled until the user
                // agrees.
                using (FrmMsg frm = new FrmMsg())
                {
                    frm.DialogType = EDialogType.YesNo;
                    frm.FocusButton = EFocusButton.Yes;
                    frm.TopMost = true;
                    frm.StartPosition = FormStartPosition.CenterScreen;
                    frm.Tip = strTip.ToString(); 
                    DialogResult dResult= frm.ShowDialog();                                     

                    if (dResult != DialogResult.Yes)
                    {
                        return false;
                    }
                }



                // On Yes the timer returns to the user's AutoSync setting, and the flag is cleared
                // both in memory and through the user store, so later calls return true without
                // asking.
                TNSyncCenter.S.SetTimerEnableToSync(TNAppParam.UserSetting.AutoSync);

                TNDataUser.S.NewDataPathFlag = 0;
                new TNFactory().GetIUser().ResetNewDataPathFlag(TNDataUser.S.UserLocalId);
            }


            return true;
        }

    }
}
