/*
 * Maps the program's numeric text ids to English strings for the interface, messages and sync
 * progress. The constructor fills the whole table once, and Words then hands out that same
 * dictionary for lookups. The ids are not contiguous: they run in groups such as 0 to 65, 100 to
 * 129 and a few larger single ids. Some strings hold composite format items that the caller fills
 * in. Some look the same, such as Forward and Back, which appear under two ids each.
 */
using System.Collections.Generic;

namespace ZenvaNia.Common.Res
{
    /// <summary>
    /// English; the ids are the same as in TNWord_Zh_Cn
    /// </summary>
    public class TNWord_En_Us : IWord
    {
        /// <summary>
        /// Created in the constructor and filled only by InitWord; it is not replaced afterwards.
        /// </summary>
        private Dictionary<int, string> m_Word;
        /// <summary>
        /// Returns the live dictionary, not a copy, so a caller that changes it changes the text
        /// for every later lookup.
        /// </summary>
        public Dictionary<int, string> Words
        {
            get { return m_Word; }
        }

        /// <summary>
        /// The dictionary must exist before InitWord runs, because InitWord only adds to it.
        /// </summary>
        public TNWord_En_Us()
        {
            m_Word = new Dictionary<int, string>();
            InitWord();
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a key that is already present, so a repeated
        /// id fails the constructor. An id that is missing here, such as 17 or anything from 66 to
        /// 99, makes the dictionary indexer throw KeyNotFoundException; TryGetValue avoids that.
        /// </summary>
        private void InitWord()
        {
            m_Word.Add(0, "Logic error!");
            m_Word.Add(1, "ZenvaNia");
            m_Word.Add(2, "Sync did not complete!");
            m_Word.Add(3, "Upgrading the database failed. Delete the old database and create a new one?");
            m_Word.Add(4, "Signing in");
            m_Word.Add(5, "Upgrading the database failed!");
            m_Word.Add(6, "This version of ZenvaNia is too old, please upgrade it first!");
            m_Word.Add(7, "Upgrading the configuration files failed!");
            // The leading dollar sign is stored as part of the text; nothing in this class strips
            // it.
            m_Word.Add(8, "$Wrong user name or password!");
            m_Word.Add(9, "Please enter the user name!");
            m_Word.Add(10, "Please enter the password!");
            m_Word.Add(11, "The user name is too long!");
            m_Word.Add(12, "Forward");
            m_Word.Add(13, "Back");
            m_Word.Add(14, "New note");
            m_Word.Add(15, "Delete");
            m_Word.Add(16, "New item");
            m_Word.Add(18, "Note");
            m_Word.Add(19, "Edit");
            m_Word.Add(20, "Save");
            m_Word.Add(21, "Minimize");
            m_Word.Add(22, "Maximize");
            m_Word.Add(23, "Restore");
            m_Word.Add(24, "Close");
            m_Word.Add(25, "Overview");
            m_Word.Add(26, "My notes");
            m_Word.Add(27, "Organize");
            m_Word.Add(28, "Groups");
            m_Word.Add(29, "Settings");
            m_Word.Add(30, "Sync");
            m_Word.Add(31, "Browse notes");
            m_Word.Add(32, "Sign in");
            m_Word.Add(33, "Continue trial");
            m_Word.Add(34, "Organize");
            m_Word.Add(35, "Folders");
            m_Word.Add(36, "Tags");
            m_Word.Add(37, "Calendar");
            m_Word.Add(38, "New folder");
            m_Word.Add(39, "New tag");
            m_Word.Add(40, "Forward");
            m_Word.Add(41, "Back");
            m_Word.Add(42, "Up");
            m_Word.Add(43, "More");
            m_Word.Add(44, "Recycle bin");
            // The 50% here is fixed text, not a format item.
            m_Word.Add(45, "Getting push messages (50% done)");
            m_Word.Add(46, "Connecting to the server");
            m_Word.Add(47, "Signing in to the server");
            m_Word.Add(48, "Syncing personal folders...");
            m_Word.Add(49, "Syncing personal tags...");
            m_Word.Add(50, "Syncing personal notes...");
            m_Word.Add(51, "Syncing personal attachments...");
            m_Word.Add(52, "Syncing group folders...");
            m_Word.Add(53, "Syncing group notes...");
            m_Word.Add(54, "Syncing group comments...");
            m_Word.Add(55, "Syncing group logs...");
            m_Word.Add(56, "Syncing group attachments...");
            m_Word.Add(57, "Syncing the group list...");
            m_Word.Add(58, "Downloading attachment...");
            m_Word.Add(59, "Syncing, please try again later!");
            // Like id 8, this text and the next both begin with a dollar sign, kept as it stands.
            m_Word.Add(60, "$Network error, downloading the attachment failed, please retry!");
            m_Word.Add(61, "$No access to the net disk, downloading the attachment failed!");
            // Ids 62 to 65 hold the items {0} and {1}, so they need two arguments when formatted.
            // For example, formatting id 64 with 120 and 35 gives "Syncing 120 notes (35% done)".
            m_Word.Add(62, "Checking {0} data ({1}% done)");
            m_Word.Add(63, "Syncing {0} folders ({1}% done)");
            m_Word.Add(64, "Syncing {0} notes ({1}% done)");
            m_Word.Add(65, "Syncing {0} attachments ({1}% done)");
            // The ids jump from 65 to 100 here; the later groups start at 1000, 1500, 2500, 3500
            // and 4000.
            m_Word.Add(100, "Get the iPhone client");
            m_Word.Add(101, "Open ZenvaNia on the web");
            m_Word.Add(102, "Get the Android client");
            m_Word.Add(103, "Feedback");
            m_Word.Add(104, "Comments");
            m_Word.Add(105, "Show comments");
            m_Word.Add(106, "Hide comments");
            m_Word.Add(107, "Large icons");
            m_Word.Add(108, "Small icons");
            m_Word.Add(109, "Share note");
            m_Word.Add(110, "Please choose another folder");
            m_Word.Add(111, "Name");
            m_Word.Add(112, "Created");
            m_Word.Add(113, "Last updated");
            m_Word.Add(114, "Creator");
            m_Word.Add(115, "The note content is not downloaded yet, loading it for you...");
            m_Word.Add(116, "Details");
            m_Word.Add(117, "Update reminder");
            m_Word.Add(118, "Stop editing");
            m_Word.Add(119, "Sign in with another account");
            m_Word.Add(120, "Back");
            m_Word.Add(121, "Baidu");
            m_Word.Add(122, "360");
            m_Word.Add(123, "Weibo");
            m_Word.Add(124, "QQ");
            m_Word.Add(125, "Renren");
            m_Word.Add(126, "View or edit user info");
            m_Word.Add(127, "Export to Word");
            m_Word.Add(128, "Three-column list");
            m_Word.Add(129, "Lock");
            m_Word.Add(1000, "Auto hide");
            m_Word.Add(1500, "Set favorite folders");
            m_Word.Add(2500, "My public notes");
            m_Word.Add(2501, "Folders");
            m_Word.Add(2502, "Tags");
            m_Word.Add(2503, "Organize");
            m_Word.Add(2504, "Sync this note");
            m_Word.Add(2505, "Sync the notes in this folder");
            // Ids 3500 and 3501 report on a sync in progress, alongside the progress texts at 45
            // to 65.
            m_Word.Add(3500, "Sync will stop soon, please wait!");
            m_Word.Add(3501, "One note synced!");
            m_Word.Add(4000, "Tianyi");
        }
    }
}
