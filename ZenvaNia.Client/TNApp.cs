/*
 * Holds client-wide state. A single lazily created TNApp instance carries the UI manager, the
 * logged-in user and the sync client. Static properties reach UI pieces through that instance and
 * build the factories on first read. Exit, logout and immediate sync each first save all notes
 * through the note edit manager; if saving fails they stop and show the error. The sync client is
 * built on first read and receives whatever mCurrentUser holds at that time, which is null before
 * SetBaseUser has run.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.TNControl;
using ZenvaNia.Db;
using ZenvaNia.ComplexOperation.ComplexSync;
using ZenvaNia.ComplexOperation.ComplexLocal;
namespace ZenvaNia.Client
{
    public class TNApp
    {
        #region 静态属性
        public static string HighlightKey;
        /// <summary>
        /// Each UI shortcut goes through Singleton().UIManager, so the first read also creates the
        /// instance and the UI manager.
        /// </summary>
        public static TNNoteEditManager NoteEditManager
        {
            get { return TNApp.Singleton().UIManager.NoteEditManager; }
        }
        public static TNLVNoteListControl NoteListManager
        {
            get { return TNApp.Singleton().UIManager.NoteListManager; }
        }
        public static TNLeftControl LeftManager
        {
            get { return TNApp.Singleton().UIManager.LeftManager; }
        }
        public static TNNoteEditorControl NoteEditor 
        {
            get { return TNApp.Singleton().UIManager.NoteEditManager.NoteEditor; } 
        }
        /// <summary>
        /// Created on first read and then reused for the rest of the process.
        /// </summary>
        public static TNFactory Factory
        {
            get
            {
                if (mFactory == null)
                {
                    mFactory = new TNFactory();
                }
                return TNApp.mFactory;
            }
        }
        public static TNDownloadFactory DownloadFactory
        {
            get
            {
                if (mDownloadFactory == null)
                {
                    mDownloadFactory = new TNDownloadFactory();
                }
                return TNApp.mDownloadFactory;
            }
        }
        #endregion
        /// <summary>
        /// 界面管理器
        /// </summary>
        public TNUIManager UIManager
        {
            get
            {
                if (mUIManager == null)
                {
                    mUIManager = new TNUIManager();
                }
                return mUIManager;
            }
        }
        /// <summary>
        /// 当前登录用户
        /// </summary>
        public TNDataUser UserCurrent
        {
            get { return mCurrentUser; }
        }
        /// <summary>
        /// 在线同步操作
        /// </summary>
        public TNSync Sync
        {
            get
            {
                if (mSync == null)
                {
                    // Host and port come from TNAppParam.
                    mSync = new TNSync(TNAppParam.HostName, TNAppParam.Port, 30);
                    // Passes 60000 and 8000 in the same order that ResetSocketASyncParam below
                    // forwards its receive and connect timeouts. It also passes the current user,
                    // which is null if SetBaseUser hasn't run yet.
                    mSync.ResetSocketASyncParam(60000, 8000, mCurrentUser);
                }
                return mSync;
            }
        }
        /// <summary>
        /// Private, so the only way to get an instance is Singleton().
        /// </summary>
        private TNApp()
        {
        }
        public static TNApp Singleton()
        {
            if (mSingleton == null)
            {
                mSingleton = new TNApp();
            }
            return mSingleton;
        }

        /// <summary>
        /// 重新设置异步Socket参数
        /// </summary>
        public void ResetSocketASyncParam(int intReceiveTimeout, int intConnectTimeout)
        {
            // Does nothing until Sync has been read once. The values aren't kept for a client
            // built later, which still starts with 60000 and 8000.
            if (mSync != null)
            {
                mSync.ResetSocketASyncParam(intReceiveTimeout, intConnectTimeout, mCurrentUser);
            }
        }

        /// <summary>
        /// 设置登录用户
        /// </summary>
        public void SetBaseUser(TNDataUser user)
        {
            // Copies each field into a TNDataUser owned here instead of keeping the caller's
            // object. After the first call the same object is reused and overwritten. The user
            // argument must not be null, since its fields are read directly.
            if (mCurrentUser == null)
            {
                mCurrentUser = new TNDataUser();
            }

            mCurrentUser.UserLocalId = user.UserLocalId;
            mCurrentUser.Username = user.Username;
            mCurrentUser.Password = user.Password;
            mCurrentUser.UserEmail = user.UserEmail;
            mCurrentUser.Nickname = user.Nickname;
            mCurrentUser.UserId = user.UserId;
            mCurrentUser.DefaultCatLocalId = user.DefaultCatLocalId;
            mCurrentUser.State = user.State;
            mCurrentUser.Revision = user.Revision;
            mCurrentUser.SyncRevision = user.SyncRevision;
            mCurrentUser.Status = user.Status;
            mCurrentUser.EmailVerify = user.EmailVerify;
        }

        /// <summary>
        /// 保存笔记，退出行客记事
        /// </summary>
        public bool ExitZenvaNia()
        {
            string strError = "";
            // Application.Exit is reached only if every note saves. Otherwise the save error is
            // shown with a notice that exit was stopped, and false is returned.
            if (TNApp.NoteEditManager.SaveAllNote(ref strError))
            {
                //退出应用程序
                Application.Exit();
                return true;
            }

            FrmMsg.ShowNormal(string.Format("{0}\r\n行客记事停止退出！", strError));
            return false;
        }

        /// <summary>
        /// 保存笔记，登出行客记事
        /// </summary>
        public bool LogoutZenvaNia()
        {
            // While a sync is running, the user must answer Yes to go on; No has the focus by
            // default.
            if (TNApp.Singleton().Sync.IsSyncing)
            {
                DialogResult dr = FrmMsg.ShowYesNo("正在同步笔记,您是否要立即登出?", EFocusButton.BtnNo);
                if (dr != DialogResult.Yes)
                {
                    return false;
                }
            }

            string strError = "";
            if (TNApp.NoteEditManager.SaveAllNote(ref strError))
            {
                try
                {
                    // Removes the stored login configuration before the restart. An IOException
                    // writes its message to the console and returns false without restarting.
                    if (File.Exists(TNAppParam.LoginConfigFile))
                    {
                        File.Delete(TNAppParam.LoginConfigFile);
                    }
                }
                catch (IOException exIO)
                {
                    Console.WriteLine(exIO.Message);
                    return false;
                }

                //重新启动应用程序
                Application.Restart();
                return true;
            }

            FrmMsg.ShowNormal(string.Format("{0}\r\n应用程序停止登出!", strError));
            return false;
        }

        /// <summary>
        /// 从服务器上获取最新笔记
        /// </summary>
        public void SyncAtOnce()
        {
            string strError = "";
            if (TNApp.NoteEditManager.SaveAllNote(ref strError))
            {
                // Sync starts only after a successful save. If saving fails, only the error text
                // is shown and no sync runs.
                TNApp.Singleton().Sync.SyncAtOnce();
            }
            else
            {
                FrmMsg.ShowNormal(strError);
            }
        }

        #region 数据成员
        private static readonly object mLock = new object();
        private static TNFactory mFactory = null;
        private static TNDownloadFactory mDownloadFactory = null;
        private TNUIManager mUIManager = null;
        private static TNApp mSingleton = null;
        private TNDataUser mCurrentUser = null;
        /// <summary>
        /// Stays null until the Sync property is first read.
        /// </summary>
        private TNSync mSync;

        #endregion
    }
}
