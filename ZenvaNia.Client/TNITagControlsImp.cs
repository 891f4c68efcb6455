/*
 * Implements ITagControls by passing tag and note-tag changes to data-access objects from a
 * TNFactory, then raising events so listeners can react. Adding a tag stores it, appends it to
 * TNDataUser.S.UserTagList and raises AddTagEvent with the tag as sender. Changes to note-tag
 * links raise SaveNoteEvent with the note once the storage calls return. A TNException from those
 * calls is shown in a message box and then rethrown.
 */
using System;
using System.Collections.Generic;
using ZenvaNia.Common.Entity;
using ZenvaNia.TagControlsList;
using ZenvaNia.Db;
using System.Windows.Forms;


namespace ZenvaNia.Client
{
    public class TNITagControlsImp : ITagControls
    {
        public event EventHandler AddTagEvent;
        public event SaveNoteHandler SaveNoteEvent;

        /// <summary>
        /// Created once in the constructor and shared by every method, which fetches its tag or
        /// note-tag accessor from it on each call.
        /// </summary>
        private TNFactory m_Factory;


        public TNITagControlsImp()
        {
            m_Factory = new TNFactory();
        }


        /// <summary>
        /// 添加标签
        /// </summary>
        public void InsertintoTag(TNDataTag tag)
        {
            m_Factory.GetITag().AddTag(tag);

            // Runs only after AddTag returns, so a failed store leaves the in-memory list and
            // AddTagEvent untouched; this method has no catch, so that failure reaches the caller
            // without a message box.
            TNDataUser.S.UserTagList.Add(tag);

            if (AddTagEvent != null)
            {
                AddTagEvent(tag, EventArgs.Empty);
            }
        }


        /// <summary>
        /// 插入标签和笔记关系
        /// </summary>
        public void InsertintoNoteTag(TNDataTag tag, TNDataNote note)
        {
            try
            {
                m_Factory.GetINoteTag().AddNotaTag(note, tag);

                if (SaveNoteEvent != null)
                {
                    SaveNoteEvent(note, ETNDataType.Note);
                }
            }
            catch (TNException ex)
            {
                MessageBox.Show(ex.ShowMsg, "轻笔记", MessageBoxButtons.OK,
                     MessageBoxIcon.Asterisk);
                throw ex;
            }
        }


        /// <summary>
        /// 在标签和笔记表删除关系
        /// </summary>
        public void DeletefromNoteTag(TNDataTag tag, TNDataNote note)
        {
            try
            {

                m_Factory.GetINoteTag().DelNoteTag(note, tag);

                if (SaveNoteEvent != null)
                {
                    SaveNoteEvent(note, ETNDataType.Note);
                }
            }
            catch (TNException ex)
            {
                MessageBox.Show(ex.ShowMsg, "轻笔记", MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                throw ex;
            }
        }


        /// <summary>
        /// 插入标签和笔记关系以及删除其他标签和笔记关系
        /// </summary>
        public void InsertAndDeleteNoteTag(List<TNDataTag> tagDelList, List<TNDataTag> tagAddList, TNDataNote note)
        {
            try
            {
                // Adds run before deletes, so a tag in both lists is linked and then unlinked. If
                // a call throws partway, the earlier calls are not undone and no event fires.
                if (tagAddList != null && tagAddList.Count != 0)
                {
                    foreach (TNDataTag tag in tagAddList)
                    {
                        m_Factory.GetINoteTag().AddNotaTag(note, tag);
                    }
                }

                if (tagDelList != null && tagDelList.Count != 0)
                {
                    foreach (TNDataTag tag in tagDelList)
                    {
                        m_Factory.GetINoteTag().DelNoteTag(note, tag);
                    }
                }


                // Fires once for the whole batch, even when both lists are null or empty.
                if (SaveNoteEvent != null)
                {
                    SaveNoteEvent(note, ETNDataType.Note);
                }
            }
            catch (TNException ex)
            {
                MessageBox.Show(ex.ShowMsg, "轻笔记", MessageBoxButtons.OK,
                     MessageBoxIcon.Asterisk);
                throw ex;
            }
        }


    }
}
