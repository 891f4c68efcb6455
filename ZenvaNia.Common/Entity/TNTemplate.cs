/*
 * Holds a template's file name and full path; ToString returns the name so list controls display
 * it.
 */
namespace ZenvaNia.Common.Entity
{
	public class TNTemplate
	{
		private string mTemplateName;
		private string mTemplatePath;
		public string TemplateName
		{
			get
			{
				return this.mTemplateName;
			}
			set
			{
				this.mTemplateName = value;
			}
		}
		public string TemplatePath
		{
			get
			{
				return this.mTemplatePath;
			}
			set
			{
				this.mTemplatePath = value;
			}
		}
		public TNTemplate()
		{
		}
		public TNTemplate(string strFilePath)
		{
			// The name is the file-name part of the path, e.g. "C:\t\a.htm" gives "a.htm".
			this.mTemplateName = System.IO.Path.GetFileName(strFilePath);
			this.mTemplatePath = strFilePath;
		}
		public override string ToString()
		{
			return this.mTemplateName;
		}
	}
}
