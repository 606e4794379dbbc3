/*
 * Typed DataSet with one table of five string columns and a bool auto_ip_update; positional
 * Rows.Add values fill the columns in the order they are added here.
 */
using System.Data;

namespace DynamicIPUpdate
{
	/// <summary>
	/// The saved registration, kept in registration_info.xml by read_data.
	/// </summary>
	public class reg_info : DataSet
	{
		public DataTable registration;

		public reg_info()
		{
			this.DataSetName = "reg_info";
			this.registration = this.Tables.Add("registration");
			foreach(string column in new string[] {"user_name", "password", "subdomain", "email", "ip"})
			{
				this.registration.Columns.Add(column, typeof(string));
			}
			this.registration.Columns.Add("auto_ip_update", typeof(bool));
		}
	}
}
