/*
 * Builds the main window's three-pane layout, made of a left control, a note list and a note
 * editor, inside two nested SplitContainers under one Panel, and rebuilds it when panes are hidden
 * or the layout flips. Init must run first, because it creates the containers and panes and marks
 * all panes visible. GetUIControl then assembles the full tree and returns the panel, FillData
 * loads the left pane, and SetDefaultData clears the editor, selects the default category and
 * starts saving splitter moves. Each visibility or layout setter records its flag, writes it to
 * TNAppParam.UserSetting and rebuilds the tree through SetUIByVisible.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 编辑器管理器
    /// </summary>
    public class TNUIManager
    {
        /// <summary>
        /// Remark:应用程序容器
        /// </summary>
        private Panel mMainPanel;

        /// <summary>
        /// Remark:左侧控件
        /// </summary>
        private TNLeftControl mLeftManager;

        /// <summary>
        /// Remark:笔记列表控件
        /// </summary>
        private TNLVNoteListControl mNoteListManager;

        /// <summary>
        /// Remark:笔记编辑器
        /// </summary>
        private TNNoteEditManager mNoteEditManager;

        /// <summary>
        /// Remark:左右分割器
        /// </summary>
        private SplitContainer mSplitLeftRight;

        /// <summary>
        /// Remark:上下分割器
        /// </summary>
        private SplitContainer mSplitUpDown;

        /// <summary>
        /// Remark:是否显示左侧区域
        /// </summary>
        private bool mIsLeftVisible;

        /// <summary>
        /// Remark:是否显示笔记编辑区域
        /// </summary>
        private bool mIsNoteEditVisible;

        /// <summary>
        /// Remark:是否显示笔记列表区域
        /// </summary>
        private bool mIsNoteListVisible;

        /// <summary>
        /// Remark:是否为左右布局
        /// </summary>
        private bool mIsLeftRightLayout;

        /// <summary>
        /// 左侧控件区域
        /// </summary>
        public TNLeftControl LeftManager
        {
            // Returns null until Init has run, as do the other two pane properties.
            get { return mLeftManager; }
        }

        /// <summary>
        /// 笔记列表控件区域
        /// </summary>
        public TNLVNoteListControl NoteListManager
        {
            get { return mNoteListManager; }
        }

        /// <summary>
        /// 笔记编辑区域
        /// </summary>
        public TNNoteEditManager NoteEditManager
        {
            get { return mNoteEditManager; }
        }

        /// <summary>
        /// 初始化区域
        /// </summary>
        public void Init()
        {
            // The outer splitter holds the left pane in Panel1 and everything else in Panel2; with
            // FixedPanel.Panel1 the left pane keeps its width when the window is resized.
            mSplitLeftRight = new SplitContainer();
            mSplitLeftRight.Dock = DockStyle.Fill;
            mSplitLeftRight.Orientation = Orientation.Vertical;
            mSplitLeftRight.SplitterDistance = 190;
            mSplitLeftRight.FixedPanel = FixedPanel.Panel1;

            // The inner splitter holds the note list in Panel1 and the editor in Panel2; the
            // orientation set here is replaced whenever GetUIControl or SetUIByVisible runs.
            mSplitUpDown = new SplitContainer();
            mSplitUpDown.Dock = DockStyle.Fill;
            mSplitUpDown.SplitterDistance = 260;
            mSplitUpDown.FixedPanel = FixedPanel.Panel1;
            mSplitUpDown.Orientation = Orientation.Horizontal;

            // This one panel is what GetUIControl hands out and what every rebuild refills, so the
            // host adds it only once.
            mMainPanel = new Panel();
            mMainPanel.Location = new Point(0, 0);
            mMainPanel.Dock = DockStyle.Fill;

            mLeftManager = new TNLeftControl();
            mNoteListManager = new TNLVNoteListControl();
            mNoteEditManager = new TNNoteEditManager();

            mNoteListManager.Instantiate();
            mNoteEditManager.Instantiate();

            mLeftManager.Dock = DockStyle.Fill;
            mNoteListManager.Dock = DockStyle.Fill;

            mNoteEditManager.NoteEditor.BorderStyle = BorderStyle.FixedSingle;

            // All flags start true, matching the full three-pane tree that GetUIControl builds.
            mIsLeftVisible = true;
            mIsNoteEditVisible = true;
            mIsNoteListVisible = true;
            mIsLeftRightLayout = true;
        }


        /// <summary>
        /// 分割栏移动监听
        /// </summary>
        private void mSplitUpDown_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // Stores the new distance in the user settings on each move; this handler is attached
            // only in SetDefaultData.
            TNAppParam.UserSetting.SplitUpDownDistance = mSplitUpDown.SplitterDistance;
        }


        /// <summary>
        /// 分割栏移动监听
        /// </summary>
        private void mSplitLeftRight_SplitterMoved(object sender, SplitterEventArgs e)
        {
            TNAppParam.UserSetting.SplitLeftRightDistance = mSplitLeftRight.SplitterDistance;
        }


        /// <summary>
        /// 填充区域数据
        /// </summary>
        public void FillData()
        {
            //赋值给左侧工具栏
            mLeftManager.User = TNApp.Singleton().UserCurrent;

            //显示分类数据
            mLeftManager.AddCategoryList();
            //显示标签数据
            mLeftManager.AddTagList();
            //回收列表
            mLeftManager.AddRecycleList();

            //展开标签和分类
            mLeftManager.ExpandTag();
            mLeftManager.ExpandCat();
        }

        /// <summary>
        /// 获取用户界面
        /// </summary>
        public Control GetUIControl()
        {
            // Vertical orientation places the two panels side by side, so the left-right layout
            // puts the list beside the editor; otherwise the list sits above it.
            if (mIsLeftRightLayout)
            {
                mSplitUpDown.Orientation = Orientation.Vertical;
            }
            else
            {
                mSplitUpDown.Orientation = Orientation.Horizontal;
            }

            // Builds the full tree regardless of the visibility flags; hidden panes take effect
            // only when a setter calls SetUIByVisible.
            mSplitUpDown.Panel1.Controls.Add(mNoteListManager);
            mSplitUpDown.Panel2.Controls.Add(mNoteEditManager.NoteEditor);

            mSplitLeftRight.Panel1.Controls.Add(mLeftManager);
            mSplitLeftRight.Panel2.Controls.Add(mSplitUpDown);
            mMainPanel.Controls.Add(mSplitLeftRight);

            return mMainPanel;
        }


        /// <summary>
        /// 设置缺省数据
        /// </summary>
        public void SetDefaultData()
        {
            mNoteEditManager.NoteEditor.SetNoteCurrent(null);
            mLeftManager.SelectDefaultCat();

            // The handlers are attached only after the defaults are applied, so splitter changes
            // made before this call are not saved.
            mSplitUpDown.SplitterMoved += new SplitterEventHandler(mSplitUpDown_SplitterMoved);
            mSplitLeftRight.SplitterMoved += new SplitterEventHandler(mSplitLeftRight_SplitterMoved);
        }


        /// <summary>
        /// 设置左侧面板是否可见
        /// </summary>
        public void SetPanelLeftVisible(bool bo)
        {
            // Requesting the current state returns without saving the setting or rebuilding the
            // layout; the other setters behave the same way.
            if (mIsLeftVisible == bo)
            {
                return;
            }

            mIsLeftVisible = bo;
            TNAppParam.UserSetting.LeftListVisible = bo;
            SetUIByVisible();
        }


        /// <summary>
        /// 设置笔记编辑器是否可见
        /// </summary>
        public void SetPanelNoteEditVisilbe(bool bo)
        {
            if (mIsNoteEditVisible == bo)
            {
                return;
            }

            mIsNoteEditVisible = bo;
            TNAppParam.UserSetting.NoteEditorVisible = bo;
            SetUIByVisible();
        }


        /// <summary>
        /// 设置笔记列表是否可见
        /// </summary>
        public void SetPanelNoteListVisible(bool bo)
        {
            if (mIsNoteListVisible == bo)
            {
                return;
            }

            mIsNoteListVisible = bo;
            TNAppParam.UserSetting.NoteListVisible = bo;
            SetUIByVisible();
        }


        /// <summary>
        /// 设置笔记列表左右布局
        /// </summary>
        /// <param name="bo">左右布局</param>
        public void SetLeftRightLayout(bool bo)
        {
            if (bo != mIsLeftRightLayout)
            {
                mIsLeftRightLayout = bo;
                TNAppParam.UserSetting.LeftRightLayout = bo;

                SetUIByVisible();
            }
        }


        /// <summary>
        /// 根据是否可见设置区域布局
        /// </summary>
        private void SetUIByVisible()
        {
            if (mIsLeftRightLayout)
            {
                mSplitUpDown.Orientation = Orientation.Vertical;
            }
            else
            {
                mSplitUpDown.Orientation = Orientation.Horizontal;
            }

            // Layout is suspended while the tree is torn down and rebuilt, so the panel lays out
            // once at ResumeLayout.
            mMainPanel.SuspendLayout();

            // Every container is emptied first so that panes left out of the new combination are
            // detached. For example, hiding the editor moves the list straight into the outer
            // splitter's Panel2 and leaves the inner splitter out of the tree.
            mMainPanel.Controls.Clear();
            mSplitLeftRight.Panel1.Controls.Clear();
            mSplitLeftRight.Panel2.Controls.Clear();

            mSplitUpDown.Panel1.Controls.Clear();
            mSplitUpDown.Panel2.Controls.Clear();

            if (mIsLeftVisible && mIsNoteEditVisible && mIsNoteListVisible)
            {
                mSplitUpDown.Panel1.Controls.Add(mNoteListManager);
                mSplitUpDown.Panel2.Controls.Add(mNoteEditManager.NoteEditor);

                mSplitLeftRight.Panel1.Controls.Add(mLeftManager);
                mSplitLeftRight.Panel2.Controls.Add(mSplitUpDown);

                mMainPanel.Controls.Add(mSplitLeftRight);
            }
            else if (!mIsLeftVisible && mIsNoteEditVisible && mIsNoteListVisible)
            {
                // Without the left pane, the inner splitter fills the main panel directly and the
                // outer splitter is left out of the tree.
                mSplitUpDown.Panel1.Controls.Add(mNoteListManager);
                mSplitUpDown.Panel2.Controls.Add(mNoteEditManager.NoteEditor);

                mMainPanel.Controls.Add(mSplitUpDown);
            }
            else if (mIsLeftVisible && !mIsNoteEditVisible && mIsNoteListVisible)
            {
                mSplitLeftRight.Panel1.Controls.Add(mLeftManager);
                mSplitLeftRight.Panel2.Controls.Add(mNoteListManager);

                mMainPanel.Controls.Add(mSplitLeftRight);

            }
            else if (mIsLeftVisible && mIsNoteEditVisible && !mIsNoteListVisible)
            {
                mSplitLeftRight.Panel1.Controls.Add(mLeftManager);
                mSplitLeftRight.Panel2.Controls.Add(mNoteEditManager.NoteEditor);

                mMainPanel.Controls.Add(mSplitLeftRight);
            }
            else if (!mIsLeftVisible && !mIsNoteEditVisible && mIsNoteListVisible)
            {
                // With a single pane visible, it goes straight into the main panel without any
                // splitter.
                mMainPanel.Controls.Add(mNoteListManager);
            }
            else if (!mIsLeftVisible && mIsNoteEditVisible && !mIsNoteListVisible)
            {
                mMainPanel.Controls.Add(mNoteEditManager.NoteEditor);
            }
            else if (mIsLeftVisible && !mIsNoteEditVisible && !mIsNoteListVisible)
            {
                mMainPanel.Controls.Add(mLeftManager);
            }
            // When all three flags are false no branch matches and the main panel is left empty.
            mMainPanel.ResumeLayout();
        }


        /// <summary>
        /// 改变大小
        /// </summary>
        public void ChangeSize(Point po)
        {
            // Applies X to the outer splitter and Y to the inner one. A value equal to the current
            // distance is skipped, as is an X of 50 or less or a Y of 60 or less. For example,
            // (40, 300) leaves the outer splitter alone and moves the inner one to 300.
            try
            {
                if (mSplitLeftRight.SplitterDistance != po.X && po.X > 50)
                {
                    mSplitLeftRight.SplitterDistance = po.X;
                }

                if (mSplitUpDown.SplitterDistance != po.Y && po.Y > 60)
                {
                    mSplitUpDown.SplitterDistance = po.Y;
                }
            }
            catch (InvalidOperationException ex)
            {
                // Only InvalidOperationException is caught; it is written to the console, and an X
                // distance already applied stays.
                Console.WriteLine(ex.Message);
            }
        }
    }
}
