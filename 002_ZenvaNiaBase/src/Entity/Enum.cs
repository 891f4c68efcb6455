namespace ZenvaNia.Base.Entity
{
	public enum EAuthType
	{
		None,
		Login,
		Use,
		UseAndLogin
	}
	public enum EPasteType
	{
		Attachment,
		Content
	}
	public enum ELoginType
	{
		/// <summary>
		/// Starts at 1, so a default value of 0 matches no login type.
		/// </summary>
		PasswordLogin = 1,
		AutoLogin,
		SyncLogin
	}
	public enum EBType
	{
		Note,
		Baidu,
		SinaWeibo
	}
	public enum ESyncType
	{
		LoginSync,
		FullSync,
		SyncSingleTask
	}
	public enum ETaskType
	{
		SyncSingleNote
	}
	/// <summary>
	/// Member order sets the numbers; inserting one shifts those after it.
	/// </summary>
	public enum EClient
	{
		Win_Other,
		Win_2000,
		Win_Xp,
		Win_2003,
		Win_Vista,
		Win_7,
		Win_Slate
	}
}
