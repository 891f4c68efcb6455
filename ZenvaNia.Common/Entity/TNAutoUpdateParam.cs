/*
 * Holds the result of an update check: success, whether a newer revision exists, and its change
 * log, MD5, size and error type. BigRevision decides what counts as newer by comparing a dotted
 * revision string with the running app's major, minor and internal revision in TNAppParam.
 */
namespace ZenvaNia.Common.Entity
{
    using System;
    using System.Runtime.CompilerServices;

    public class TNAutoUpdateParam
    {
        public bool CheckSuccessed;
        public string ChangeLog;
        public ECheckRevisionErrorType ErrorType;
        public int FileSize;
        public bool HaveNewRevision;
        public string Md5;
        public string Msg;
        public string NewRevision;
        public string NewRevisionTime;

        public TNAutoUpdateParam()
        {
            this.HaveNewRevision = false;
            // Defaults describe a successful check that found no new revision.
            this.CheckSuccessed = true;
            this.Msg = "";
            this.Md5 = "";
            this.ChangeLog = "";
            this.NewRevision = "0.0.0";
            this.NewRevisionTime = "";
            this.ErrorType = ECheckRevisionErrorType.None;
            this.FileSize = 0;
        }

        public bool BigRevision(string revision)
        {
            try
            {
                string[] strArray = revision.Split('.');
                // Only a string with exactly three integer parts is compared; anything else, such
                // as "1.2" or "1.x.3", returns false.
                if (((strArray != null) && (strArray.Length == 3)) && ((int.TryParse(strArray[0], out int num) && int.TryParse(strArray[1], out int num2)) && int.TryParse(strArray[2], out int num3)))
                {
                    // Parts are compared in order: with the app at 1.2.3, "1.3.0" is newer at the
                    // minor step, while "1.2.3" matches every part and returns false.
                    if (num > TNAppParam.MajorRevision)
                    {
                        return true;
                    }
                    if ((num == TNAppParam.MajorRevision) && (num2 > TNAppParam.MinorRevision))
                    {
                        return true;
                    }
                    if (((num == TNAppParam.MajorRevision) && (num2 == TNAppParam.MinorRevision)) && (num3 > TNAppParam.InternalRevision))
                    {
                        return true;
                    }
                }
            }
            catch (Exception exception)
            {
                // A null revision makes Split throw; the message is written out and the method
                // returns false.
                Console.WriteLine(exception.Message);
            }
            return false;
        }
    }
}
