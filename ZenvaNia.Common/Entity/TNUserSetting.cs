/*
 * Keeps per-user application settings and persists them in one file shared by every user on the
 * machine. ReadInfo loads the file into mDic. There, each user's settings dictionary sits under
 * "@" plus the username, and a shared "@@Default" entry holds LastRevision. ReadUserSetting copies
 * one user's entry into the public fields, and ReadAllUersData reads the shared entry.
 * WriteUserSetting rebuilds the current user's and the shared entries and rewrites the whole file,
 * so other users' entries survive only if ReadInfo loaded them first and nothing reset mDic since.
 * Range-checked properties fall back to fixed defaults on out-of-range values, and Init restores
 * defaults and drops mDic.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Common.Entity
{
    [Serializable]
    public class TNUserSetting
    {
        #region beLocal

        #region default

        /// <summary>
        /// Top-level key of the shared entry; user keys get a single "@" prefix in WriteUserSetting
        /// and ReadUserSetting.
        /// </summary>
        private const string AllUser = "@@Default";
        private int mSyncInterval = 20;
        private int mAutoSaveInterval = 60;
        private int mAutoLockInterval = 5;
        /// <summary>
        /// Whole contents of the settings file as loaded by ReadInfo: top-level key to that entry's
        /// settings. It stays null until ReadInfo or WriteUserSetting fills it.
        /// </summary>
        private Dictionary<string, object> mDic;
        private List<TNTemplate> mlsTemplate;
        private string mLastSelectedPath;

        #endregion

        #region user

        public int UpDown = 0;
        public int UpDownComment = 0;
        public int IconMode = 3;
        public int IconMode1 = 1;
        public int SplitterDistance = 361;
        public int SplitterDistance1 = 221;
        public int TNPanelExUpDown = 1;
        public bool AppExitTip = true;
        public int WindowState;
        public bool LastSelectedExit;
        public bool LastSelectedSyncOverExit = true;
        public bool AppBootAutoStart = false;
        public bool AppLoginByPwd = true;
        public bool AutoSync;

        public Color BackgroundColor;
        public string DefaultFont;
        public int DefaultSize;
        public int DefaultMargin;

        public bool IsNeedLink = false;
        public bool AutoSave;
        /// <summary>
        /// Values outside 30 to 1800 are replaced by 60, so 10 becomes 60 while 1800 is kept.
        /// ReadUserSetting and Init both assign through this setter, so the check also applies to
        /// stored values.
        /// </summary>
        public int AutoSaveInterval 
        { 
            get { return mAutoSaveInterval; } 
            set 
            {
                mAutoSaveInterval = value;
                if (mAutoSaveInterval < 30 || mAutoSaveInterval > 1800)
                {
                    mAutoSaveInterval = 60;
                }
            } 
        }
        public bool AutoEditor = false;
        public bool AutoEdit = true;
        public bool IsAutoLock = false;
        public bool IsAutoLoginAutoLock = false;
        /// <summary>
        /// Values outside 1 to 120 are replaced by 5; for example 0 or 200 both become 5.
        /// </summary>
        public int AutoLockInterval 
        { 
            get { return mAutoLockInterval; } 
            set 
            {
                mAutoLockInterval = value;
                if (mAutoLockInterval < 1 || mAutoLockInterval > 120)
                {
                    mAutoLockInterval = 5;
                }
            } 
        }
        public bool AutoMsg;
        public int MsgInterval;
        public string LastOpenNoteList;
        public string QuickCatList;
        public string OffsetRevision;
        public string LastRevision;
        public int ConnectServerFailureReSyncMin;
        public int SyncFailureReSyncMin;
        public int AutoLockTipTimes = 0;

        public Dictionary<long, int> CatIndex;
        public Dictionary<long, int> TagIndex;

        public ESortField SortFieldNoteList;
        public ESortType SortTypeNoteList;

        public EPasteType PasteType;

        /// <summary>
        /// Values outside 10 to 120 are replaced by 20; for example 5 becomes 20.
        /// </summary>
        public int SyncInterval
        {
            get { return mSyncInterval; }
            set
            {
                mSyncInterval = value;
                if (mSyncInterval < 10 || mSyncInterval > 120)
                {
                    mSyncInterval = 20;
                }
            }
        }

        /// <summary>
        /// The getter fills an empty path with the user's Personal folder on first read, so callers
        /// never get null or empty. The setter keeps a value only if that directory exists; null or
        /// a missing folder falls back to Personal.
        /// </summary>
        public string LastSelectedPath
        {
            get
            {
                if (string.IsNullOrEmpty(mLastSelectedPath))
                {
                    mLastSelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                return mLastSelectedPath;
            }
            set
            {
                if (Directory.Exists(value))
                {
                    mLastSelectedPath = value;
                }
                else
                {
                    mLastSelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
            }
        }

        /// <summary>
        /// Created on first access, so callers can add to it even before Init or ReadTemplates has
        /// run.
        /// </summary>
        public List<TNTemplate> LsTemplate
        {
            get
            {
                if (mlsTemplate == null)
                {
                    mlsTemplate = new List<TNTemplate>();
                }
                return mlsTemplate;
            }
        }

        public string LKM;

        public bool UsePage;
        public int PageNum;

        //旧一代界面（TNLeftControl、笔记列表、TNUIManager）：未获焦点时选中项的颜色、背景色、布局与文件夹/标签排序（不存盘）
        public Color ColorLow = Color.FromArgb(229, 229, 229);
        public Color ColorBack = Color.White;
        public bool LeftListVisible = true;
        public bool NoteListVisible = true;
        public bool NoteEditorVisible = true;
        public bool LeftRightLayout = true;
        public int SplitLeftRightDistance;
        public int SplitUpDownDistance;
        public ESortField SortFieldCatList;
        public ESortType SortTypeCatList;
        public ESortField SortFieldTagList;
        public ESortType SortTypeTagList;

        public bool AutoSyncNoteContent;
        public bool AutoSyncAttachment;
        public bool AutoSyncComment;
        public bool AutoSyncProNoteContent;
        public bool AutoSyncProAttachment;
        public bool AutoSyncProComment;
        #endregion

        #region FUNC

        /// <summary>
        /// Every new instance starts from the defaults set in Init, with mDic null until ReadInfo
        /// runs.
        /// </summary>
        public TNUserSetting()
        {
            this.Init();
        }

        /// <summary>
        /// Saves the current fields as this user's entry and returns whether the file was written.
        /// ReadInfo should run first; otherwise mDic is null and the file ends up holding only this
        /// user and the shared entry.
        /// </summary>
        public bool WriteUserSetting(string strUsername)
        {
            // Same prefixing as ReadUserSetting, so "user1" is stored under "@user1".
            strUsername = string.Format("@{0}",strUsername);
            
            Dictionary<string, object> tmpDic = new Dictionary<string, object>();
            // Booleans are stored as their ToString text ("True"/"False"), which bool.Parse and
            // TryParse accept when read back. Integers are stored as values.
            tmpDic.Add("AutoMsg", AutoMsg.ToString());
            tmpDic.Add("MsgInterval", MsgInterval);
            //同步信息
            tmpDic.Add("AutoSyncNoteContent", AutoSyncNoteContent.ToString());
            tmpDic.Add("AutoSyncAttachment", AutoSyncAttachment.ToString());
            tmpDic.Add("AutoSyncComment", AutoSyncComment.ToString());
            tmpDic.Add("AutoSyncProNoteContent", AutoSyncProNoteContent.ToString());
            tmpDic.Add("AutoSyncProAttachment", AutoSyncProAttachment.ToString());
            tmpDic.Add("AutoSyncProComment", AutoSyncProComment.ToString());
            tmpDic.Add("PageNum", PageNum);
            tmpDic.Add("UsePage", UsePage.ToString());
            
            tmpDic.Add("AutoEdit", AutoEdit.ToString());
            tmpDic.Add("OffsetRevision", OffsetRevision);
            // Goes through the getter, so an empty path is saved as the Personal folder.
            tmpDic.Add("LastSelectedPath", LastSelectedPath);
            tmpDic.Add("UpDown", UpDown);
            tmpDic.Add("UpDownComment", UpDownComment);
            tmpDic.Add("IconMode", IconMode);
            tmpDic.Add("IconMode1", IconMode1);
            tmpDic.Add("SplitterDistance", SplitterDistance);
            tmpDic.Add("SplitterDistance1", SplitterDistance1);
            tmpDic.Add("TNPanelExUpDown", TNPanelExUpDown);
            tmpDic.Add("WindowState", WindowState);
            tmpDic.Add("AutoSync", AutoSync.ToString());
            tmpDic.Add("AutoSave", AutoSave.ToString());
            tmpDic.Add("IsAutoLock", IsAutoLock.ToString());
            tmpDic.Add("IsAutoLoginAutoLock", IsAutoLoginAutoLock.ToString());
            tmpDic.Add("AutoLockInterval", AutoLockInterval);
            tmpDic.Add("SyncInterval", this.SyncInterval);
            tmpDic.Add("AutoSaveInterval", AutoSaveInterval);
            tmpDic.Add("IsNeedLink", IsNeedLink.ToString());
            tmpDic.Add("LastOpenNoteList", LastOpenNoteList);
            tmpDic.Add("QuickCatList", QuickCatList);

            // Enums are stored as ints because ReadUserSetting reads them with int.Parse and casts
            // back.
            tmpDic.Add("SortFieldNoteList", (int)SortFieldNoteList);
            tmpDic.Add("SortTypeNoteList", (int)SortTypeNoteList);
            // A null index is left out, and ReadUserSetting then keeps whatever CatIndex or
            // TagIndex already holds.
            if (CatIndex != null)
            {
                tmpDic.Add("CatIndex", CatIndex);
            }
            if (TagIndex != null)
            {
                tmpDic.Add("TagIndex", TagIndex);
            }

            tmpDic.Add("LastSelectedExit", LastSelectedExit.ToString());
            tmpDic.Add("LastSelectedSyncOverExit",LastSelectedSyncOverExit.ToString());
            tmpDic.Add("AppExitTip", AppExitTip.ToString());
            tmpDic.Add("PasteType", PasteType);
            tmpDic.Add("DefaultFont", DefaultFont);
            tmpDic.Add("DefaultSize", DefaultSize);
            tmpDic.Add("DefaultMargin", DefaultMargin);
            // Saved as "R#G#B"; white is "255#255#255". Alpha is not saved.
            tmpDic.Add("BackgroundColor",string.Format("{0}#{1}#{2}",BackgroundColor.R,BackgroundColor.G,BackgroundColor.B));
            tmpDic.Add("AutoLockTipTimes", AutoLockTipTimes);

            // LKM is written only in its encoded form, and only if encoding returns a value;
            // otherwise the key is left out.
            if (!string.IsNullOrEmpty(LKM))
            {
                string t = TNDataConverter.TNAESEncode(LKM);
                if (t != null)
                {
                    tmpDic.Add("LKM", t);
                }
            }

            // The shared entry is rebuilt with only LastRevision, replacing any other keys it
            // held.
            Dictionary<string, object> allUserDic = new Dictionary<string, object>();
            allUserDic.Add("LastRevision", LastRevision);

            if (mDic == null)
            {
                mDic = new Dictionary<string, object>();
            }

            if (!mDic.ContainsKey(AllUser))
            {
                mDic.Add(AllUser, allUserDic);
            }
            else
            {
                mDic[AllUser] = allUserDic;
            }

            // Replacing the whole entry means a key dropped above, such as a null CatIndex, also
            // disappears from the file.
            if (!mDic.ContainsKey(strUsername))
            {
                mDic.Add(strUsername, tmpDic);
            }
            else
            {
                mDic[strUsername] = tmpDic;
            }

            // A serialization failure returns false without touching the file; otherwise the
            // result is whatever WriteFileCreate reports.
            byte[] param = TNDataConverter.SerializeToBuffer(mDic);
            if (param == null)
            {
                return false;
            }
            return (new TNFileTools()).WriteFileCreate(TNAppParam.UserSettingFile, param);
        }

        /// <summary>
        /// Copies one user's stored settings into the fields; ReadInfo must have run, otherwise
        /// mDic is null and nothing changes. A missing key keeps the field's current value, so call
        /// Init first for a clean default base.
        /// </summary>
        public void ReadUserSetting(string strUsername)
        {
            strUsername = string.Format("@{0}", strUsername);

            if (mDic == null)
            {
                return;
            }

            try
            {
                Dictionary<string, object> tmpDic = null;

                if (mDic.ContainsKey(strUsername))
                {
                    object v = mDic[strUsername];
                    if (v == null)
                    {
                        return;
                    }
                    // Entries are held as plain objects after loading, so each user's entry is
                    // converted back into a dictionary here.
                    tmpDic = TNDataConverter.Deserialize(v);
                }
                
                // When the file has neither a shared entry nor this user's entry, the whole
                // top-level dictionary is read as one flat set of settings. mDic is then dropped,
                // so the next WriteUserSetting starts a new file with only this user and the
                // shared entry.
                if (!mDic.ContainsKey("@@Default") && tmpDic == null)
                {
                    tmpDic = mDic;
                    mDic = null;
                }
                if (tmpDic == null || tmpDic.Count == 0)
                {
                    return;
                }
                if (tmpDic.ContainsKey("AutoMsg"))
                {
                    // A value that fails to parse sets AutoMsg to false rather than keeping the
                    // default true, since TryParse writes false on failure.
                    bool.TryParse(tmpDic["AutoMsg"].ToString(), out AutoMsg);
                }
                if (tmpDic.ContainsKey("MsgInterval"))
                {
                    // Anything below 3, including unparsable text that TryParse turns into 0,
                    // becomes 5; for example "2" gives 5 and "7" stays 7.
                    int.TryParse(tmpDic["MsgInterval"].ToString().Trim(), out MsgInterval);
                    if (MsgInterval < 3)
                    {
                        MsgInterval = 5;
                    }
                }

                if (tmpDic.ContainsKey("AutoSyncNoteContent"))
                {
                    // bool.Parse throws on bad text, and the catch below then ends the whole read.
                    // Every key checked after this one keeps its earlier value.
                    AutoSyncNoteContent = bool.Parse(tmpDic["AutoSyncNoteContent"].ToString());
                }

                if (tmpDic.ContainsKey("AutoSyncAttachment"))
                {
                    AutoSyncAttachment = bool.Parse(tmpDic["AutoSyncAttachment"].ToString());
                }

                if (tmpDic.ContainsKey("AutoSyncComment"))
                {
                    bool.TryParse(tmpDic["AutoSyncComment"].ToString(), out AutoSyncComment);
                }

                if (tmpDic.ContainsKey("AutoSyncProNoteContent"))
                {
                    AutoSyncProNoteContent = bool.Parse(tmpDic["AutoSyncProNoteContent"].ToString());
                }

                if (tmpDic.ContainsKey("AutoSyncProAttachment"))
                {
                    AutoSyncProAttachment = bool.Parse(tmpDic["AutoSyncProAttachment"].ToString());
                }

                if (tmpDic.ContainsKey("AutoSyncProComment"))
                {
                    bool.TryParse(tmpDic["AutoSyncProComment"].ToString(), out AutoSyncProComment);
                }
                if (tmpDic.ContainsKey("UsePage"))
                {
                    bool.TryParse(tmpDic["UsePage"].ToString().Trim(), out UsePage);
                }
                // Only an unparsable stored value falls back to 30; a missing key leaves PageNum
                // unchanged.
                if (tmpDic.ContainsKey("PageNum") && !int.TryParse(tmpDic["PageNum"].ToString().Trim(), out PageNum))
                {
                    PageNum = 30;
                }
                if (tmpDic.ContainsKey("AutoSync"))
                {
                    bool.TryParse(tmpDic["AutoSync"].ToString().Trim(), out AutoSync);
                }

                if (tmpDic.ContainsKey("IsAutoLock"))
                {
                    bool.TryParse(tmpDic["IsAutoLock"].ToString().Trim(), out IsAutoLock);
                }

                if (tmpDic.ContainsKey("IsAutoLoginAutoLock"))
                {
                    bool.TryParse(tmpDic["IsAutoLoginAutoLock"].ToString().Trim(), out IsAutoLoginAutoLock);
                }

                if (tmpDic.ContainsKey("AutoSave"))
                {
                    bool.TryParse(tmpDic["AutoSave"].ToString().Trim(), out AutoSave);
                }

                if (tmpDic.ContainsKey("SyncInterval"))
                {
                    // Assigning through the property applies its 10 to 120 range check, while
                    // non-numeric text throws and ends the read.
                    SyncInterval = int.Parse(tmpDic["SyncInterval"].ToString().Trim());
                }

                if (tmpDic.ContainsKey("AutoLockInterval"))
                {
                    AutoLockInterval = int.Parse(tmpDic["AutoLockInterval"].ToString().Trim());
                }

                if (tmpDic.ContainsKey("AutoSaveInterval"))
                {
                    AutoSaveInterval = int.Parse(tmpDic["AutoSaveInterval"].ToString().Trim());
                }

                if (tmpDic.ContainsKey("IsNeedLink"))
                {
                    IsNeedLink = bool.Parse(tmpDic["IsNeedLink"].ToString());
                }

                if (tmpDic.ContainsKey("AutoEdit"))
                {
                    bool.TryParse(tmpDic["AutoEdit"].ToString().Trim(), out AutoEdit);
                }
                // The same pattern repeats for the layout ints below: a stored value that does not
                // parse is replaced by that field's Init default.
                if (tmpDic.ContainsKey("UpDown") && !int.TryParse(tmpDic["UpDown"].ToString().Trim(), out UpDown))
                {
                    UpDown = 0;
                }

                if (tmpDic.ContainsKey("UpDownComment") && !int.TryParse(tmpDic["UpDownComment"].ToString().Trim(), out UpDownComment))
                {
                    UpDownComment = 0;
                }

                if (tmpDic.ContainsKey("IconMode") && !int.TryParse(tmpDic["IconMode"].ToString().Trim(), out IconMode))
                {
                    IconMode = 3;
                }

                if (tmpDic.ContainsKey("IconMode1") && !int.TryParse(tmpDic["IconMode1"].ToString().Trim(), out IconMode1))
                {
                    IconMode1 = 1;
                }

                if (tmpDic.ContainsKey("SplitterDistance") && !int.TryParse(tmpDic["SplitterDistance"].ToString().Trim(), out SplitterDistance))
                {
                    SplitterDistance = 361;
                }

                if (tmpDic.ContainsKey("SplitterDistance1") && !int.TryParse(tmpDic["SplitterDistance1"].ToString().Trim(), out SplitterDistance1))
                {
                    SplitterDistance1 = 221;
                }

                if (tmpDic.ContainsKey("TNPanelExUpDown") && !int.TryParse(tmpDic["TNPanelExUpDown"].ToString().Trim(), out TNPanelExUpDown))
                {
                    TNPanelExUpDown = 1;
                }

                // An unparsable value falls back to maximized, stored as the int of
                // FormWindowState.Maximized.
                if (tmpDic.ContainsKey("WindowState") && !int.TryParse(tmpDic["WindowState"].ToString().Trim(), out WindowState))
                {
                    WindowState = (int)FormWindowState.Maximized;
                }

                if (tmpDic.ContainsKey("LastOpenNoteList"))
                {
                    LastOpenNoteList = tmpDic["LastOpenNoteList"].ToString().Trim();
                }

                if (tmpDic.ContainsKey("QuickCatList"))
                {
                    QuickCatList = tmpDic["QuickCatList"].ToString().Trim();
                }

                if (tmpDic.ContainsKey("OffsetRevision"))
                {
                    OffsetRevision = tmpDic["OffsetRevision"].ToString();
                }

                if (tmpDic.ContainsKey("LastSelectedPath"))
                {
                    // Goes through the setter, so a folder that no longer exists becomes the
                    // Personal folder.
                    LastSelectedPath = tmpDic["LastSelectedPath"].ToString();
                }

                if (tmpDic.ContainsKey("PasteType"))
                {
                    // Stored as an int in text form and cast back; non-numeric text throws and
                    // ends the read.
                    PasteType = (EPasteType)int.Parse(tmpDic["PasteType"].ToString());
                }

                if (tmpDic.ContainsKey("SortFieldNoteList"))
                {
                    SortFieldNoteList = (ESortField)int.Parse(tmpDic["SortFieldNoteList"].ToString());
                }

                if (tmpDic.ContainsKey("SortTypeNoteList"))
                {
                    SortTypeNoteList = (ESortType)int.Parse(tmpDic["SortTypeNoteList"].ToString());
                }

                if (tmpDic.ContainsKey("CatIndex"))
                {
                    // The stored object is converted back into the long-to-int map that
                    // WriteUserSetting saved.
                    CatIndex = TNDataConverter.JsonConverterToTFromObject<Dictionary<long, int>>(tmpDic["CatIndex"]);
                }

                if (tmpDic.ContainsKey("TagIndex"))
                {
                    TagIndex = TNDataConverter.JsonConverterToTFromObject<Dictionary<long, int>>(tmpDic["TagIndex"]);
                }

                if (tmpDic.ContainsKey("AppExitTip"))
                {
                    AppExitTip = bool.Parse(tmpDic["AppExitTip"].ToString());
                }

                if (tmpDic.ContainsKey("LastSelectedExit"))
                {
                    LastSelectedExit = bool.Parse(tmpDic["LastSelectedExit"].ToString());
                }

                if (tmpDic.ContainsKey("LastSelectedSyncOverExit"))
                {
                    LastSelectedSyncOverExit = bool.Parse(tmpDic["LastSelectedSyncOverExit"].ToString());
                }

                if (tmpDic.ContainsKey("LKM"))
                {
                    // Reverses the encoding applied by WriteUserSetting.
                    LKM = TNDataConverter.TNAESDecode(tmpDic["LKM"].ToString());
                }

                if (tmpDic.ContainsKey("AutoLockTipTimes"))
                {
                    // Unparsable text leaves the count at 0.
                    int.TryParse(tmpDic["AutoLockTipTimes"].ToString().Trim(), out AutoLockTipTimes);
                }

                if (tmpDic.ContainsKey("DefaultSize"))
                {
                    // Sizes outside 10 to 36 become 12; for example 40 becomes 12.
                    DefaultSize = int.Parse(tmpDic["DefaultSize"].ToString().Trim());
                    if (DefaultSize < 10 || DefaultSize > 36)
                    {
                        DefaultSize = 12;
                    }
                }
                if (tmpDic.ContainsKey("DefaultMargin"))
                {
                    DefaultMargin = int.Parse(tmpDic["DefaultMargin"].ToString().Trim());
                    // Margins outside 0 to 32 become 3.
                    if (DefaultMargin < 0 || DefaultMargin > 32)
                    {
                        DefaultMargin = 3;
                    }
                }
                if (tmpDic.ContainsKey("DefaultFont"))
                {
                    DefaultFont = tmpDic["DefaultFont"].ToString().Trim();
                }
                if (tmpDic.ContainsKey("BackgroundColor"))
                {
                    int r = 0;
                    int g = 0;
                    int b = 0;
                    // "255#255#255" gives white. Anything other than three numeric parts leaves
                    // BackgroundColor unchanged. A part above 255 makes Color.FromArgb throw,
                    // which the catch below handles.
                    string[] arr = tmpDic["BackgroundColor"].ToString().Trim().Split('#');
                    if (arr != null && arr.Length == 3)
                    {
                        if (int.TryParse(arr[0], out r)
                            && int.TryParse(arr[1], out g)
                            && int.TryParse(arr[2], out b)
                            )
                        {
                            BackgroundColor = Color.FromArgb(r, g, b);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Fields already assigned before the failure keep their new values; the exception
                // is only logged.
                new TNUtils().WriteLog(ex as object, ELogType.EXCEPTION,"ReadUserSetting");
            }
        }

        /// <summary>
        /// Loads the whole settings file into mDic. A null result from ReadFile leaves mDic as it
        /// was, so after a fresh Init it stays null.
        /// </summary>
        public void ReadInfo()
        {
            byte[] tmpBuf = (new TNFileTools()).ReadFile(TNAppParam.UserSettingFile);
            if (tmpBuf == null)
            {
                return;
            }
            mDic = TNDataConverter.Deserialize(tmpBuf);
        }

        public void ReadAllUersData()
        {
            if (mDic == null || mDic.Count == 0)
            {
                return;
            }
            Dictionary<string,object> allUserDic = null;

            if (mDic.ContainsKey(AllUser))
            {
                object temp = mDic[AllUser];
                if (temp == null)
                {
                    return;
                }
                allUserDic = TNDataConverter.Deserialize(temp);
            }

            if (allUserDic == null || allUserDic.Count == 0)
            {
                return;
            }
            try
            {
                if (allUserDic.ContainsKey("LastRevision"))
                {
                    LastRevision = allUserDic["LastRevision"].ToString();
                }
            }
            catch(Exception ex)
            {
                // A failure is printed to the console and LastRevision keeps its previous value.
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Restores defaults for most fields and sets mDic to null. Calling it after ReadInfo means
        /// the next WriteUserSetting writes a file holding only the current user and the shared
        /// entry. The interval properties are assigned through their setters with in-range values.
        /// </summary>
        public void Init()
        {
            mDic = null;
            AutoEditor = false;
            AutoMsg = true;
            MsgInterval = 10;
            AutoLockTipTimes = 0;
            AutoSyncNoteContent = true;
            AutoSyncAttachment = true;
            AutoSyncComment = true;
            AutoSyncProNoteContent = true;
            AutoSyncProAttachment = true;
            AutoSyncProComment = true;
            BackgroundColor = Color.White;
            DefaultFont = "微软雅黑";
            DefaultSize = 12;
            DefaultMargin = 3;
            
            // Both lists start as the text of an empty JSON array rather than null.
            LastOpenNoteList = "[]";
            QuickCatList = "[]";
            AutoEdit = true;
            UsePage = false;
            PageNum = 30;
            AutoSync = true;
            AutoSave = true;
            IsAutoLock = false;
            IsAutoLoginAutoLock = false;
            AutoLockInterval = 5;
            SyncInterval = 20;
            AutoSaveInterval = 60;
            IsNeedLink = false;
            UpDown = 0;
            UpDownComment = 0;
            IconMode = 3;
            IconMode1 = 1;
            SplitterDistance = 361;
            SplitterDistance1 = 221;
            TNPanelExUpDown = 1;
            WindowState = (int)FormWindowState.Maximized;
            ConnectServerFailureReSyncMin = 3;
            SyncFailureReSyncMin = 5;
            // Both revisions start at "0.0.0".
            OffsetRevision = "0.0.0";
            LastRevision = "0.0.0";

            SortFieldNoteList = ESortField.LastUpdate;
            SortTypeNoteList = ESortType.Desc;
            AppExitTip = true;
            LastSelectedExit = false;
            PasteType = EPasteType.Attachment;

            // Replaces the template list with an empty one; ReadTemplates fills it.
            mlsTemplate = new List<TNTemplate>();
            LKM = null;
            CatIndex = null;
            TagIndex = null;
        }

        /// <summary>
        /// Rebuilds the template list from the template folder only when that folder exists;
        /// otherwise the list is left unchanged. Only files ending in ".html" in any letter case,
        /// such as "a.HTML", are added, and subfolders are not searched.
        /// </summary>
        public void ReadTemplates()
        {
            if (Directory.Exists(TNAppParam.TemplatePath))
            {
                mlsTemplate.Clear();
                string[] files = Directory.GetFiles(TNAppParam.TemplatePath);
                if (files != null && files.GetLength(0) > 0)
                {
                    foreach (string filePath in files)
                    {
                        if (filePath.EndsWith(".html", StringComparison.CurrentCultureIgnoreCase))
                        {
                            mlsTemplate.Add(new TNTemplate(filePath));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets one key to a new value in every top-level entry of mDic that already contains it,
        /// including the shared entry. Nothing is written to disk until WriteUserSetting runs.
        /// Entries that do not convert to a dictionary, or lack the key, are left untouched.
        /// </summary>
        public void UpdateAllUserParam(string key, object value)
        {
            try
            {
                if (mDic == null || mDic.Keys.Count == 0)
                {
                    return;
                }
                if (string.IsNullOrEmpty(key))
                {
                    return;
                }
                Dictionary<string, object> temp = null;
                Dictionary<string, object> updateDic = new Dictionary<string, object>();
                // Changes are gathered in updateDic and written back in a second loop, because
                // assigning into mDic while it is being enumerated would throw.
                foreach (KeyValuePair<string, object> kvp in mDic)
                {
                    temp = TNDataConverter.JsonConverterToTFromObject<Dictionary<string, object>>(kvp.Value);
                    if (temp != null && temp.ContainsKey(key))
                    {
                        temp[key] = value;
                        if (!updateDic.ContainsKey(kvp.Key))
                        {
                            updateDic.Add(kvp.Key, temp);
                        }
                    }
                }
                foreach (string k in updateDic.Keys)
                {
                    if (mDic.ContainsKey(k))
                    {
                        // The entry is replaced by the converted dictionary that holds the new
                        // value.
                        mDic[k] = updateDic[k];
                    }
                }
            }
            catch (Exception ex)
            {
                // On any exception the error is only printed, and mDic keeps whatever updates were
                // already written back before the failure.
                Console.WriteLine(ex.Message);
            }
        }

        #endregion

        #endregion
    }
}
