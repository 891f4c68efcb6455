/*
 * Enumerations for paste kinds and login kinds; login values start at one.
 */
namespace ZenvaNia.Base.Entity
{
	public enum EPasteType
	{
		Attachment,
		Content
	}
	public enum ELoginType
	{
		PasswordLogin = 1,
		AutoLogin,
		SyncLogin
	}
}
