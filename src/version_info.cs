using System.Data;

namespace DynamicIPUpdate
{
	/// <summary>
	/// When the last update check ran, kept in version_info.xml by Form1.
	/// </summary>
	public class version_info : DataSet
	{
		public DataTable version;

		public version_info()
		{
			this.DataSetName = "version_info";
			this.version = this.Tables.Add("version");
			this.version.Columns.Add("update_check", typeof(string));
		}
	}
}
