/*
 * Declares user lookups: an existence check, and fetching by local id or credentials.
 */
using ZenvaNia.Base.Entity;
using ZenvaNia.DB;

namespace ZenvaNia.Local
{
    public interface IUser
    {
        bool CheckExist(TNDataUser User);

        TNDataUser GetUser(long userLocalId);

        TNDataUser GetUser(string username, string PassWord);
    }
}
