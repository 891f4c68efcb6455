/*
 * Hands out the sync implementations, creating each on its first request and returning that same
 * cached instance on every later call to the same getter of the same factory. Separate
 * TNSyncFactory objects keep separate caches, so for the attachment and note-tag implementations
 * they also end up with separate TNDbTools helpers.
 */
namespace ZenvaNia.Sync
{
    public class TNSyncFactory
    {
        /// <summary>
        /// Each of these fields stays null until its getter first runs; nothing else assigns them.
        /// </summary>
        private ISyncUser iSyncUser;

        private ISyncCategory iSyncCategory;

        private ISyncTag iSyncTag;

        private ISyncNote iSyncNote;

        private ISyncNoteTag iSyncNoteTag;

        private ISyncAttachment iSyncAttachment;

        private ISyncNoteConflict iSyncNoteConflict;

        public ISyncNoteConflict GetISyncNoteConflict()
        {
            if (iSyncNoteConflict == null)
            {
                // The instance created here is the one all later callers of this factory share.
                iSyncNoteConflict = new TNISyncNoteConflictImp();
            }
            return iSyncNoteConflict;
        }

        public ISyncUser GetISyncUser()
        {
            if (iSyncUser == null)
            {
                iSyncUser = new TNISyncUserImp();
            }
            return iSyncUser;
        }

        public ISyncCategory GetISyncCategory()
        {
            if (iSyncCategory == null)
            {
                iSyncCategory = new TNISyncCategoryImp();
            }
            return iSyncCategory;
        }

        public ISyncTag GetISyncTag()
        {
            if (iSyncTag == null)
            {
                iSyncTag = new TNISyncTagImp();
            }
            return iSyncTag;
        }

        public ISyncNote GetISyncNote()
        {
            if (iSyncNote == null)
            {
                iSyncNote = new TNISyncNoteImp();
            }
            return iSyncNote;
        }

        public ISyncNoteTag GetISyncNoteTag()
        {
            if (iSyncNoteTag == null)
            {
                iSyncNoteTag = new TNISyncNoteTagImp();
            }
            return iSyncNoteTag;
        }

        public ISyncAttachment GetISyncAttachment()
        {
            if (iSyncAttachment == null)
            {
                iSyncAttachment = new TNISyncAttachmentImp();
            }
            return iSyncAttachment;
        }

    }
}
