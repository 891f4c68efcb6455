/*
 * Command tagged "JOIN_PROJECT" carrying a project id and join message; unlike the others, it
 * lacks [Serializable].
 */
namespace ZenvaNia.Common.Entity
{
    public class TNCmd_JOIN_PROJECT
    {
        public string CMD;
        public long PROJECT_ID;
        public string JOIN_MSG;

        public TNCmd_JOIN_PROJECT(long projectId, string msg)
        {
            CMD = "JOIN_PROJECT";
            PROJECT_ID = projectId;
            JOIN_MSG = msg;
        }
    }
}
