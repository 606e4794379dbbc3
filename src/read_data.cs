/*
 * Persists registration data as registration_info.xml in the current directory through the
 * reg_info dataset. It also declares an installer that, once installation is committed, starts the
 * program from the installed folder and adds it to the current user's Run key.
 */
using System;
using System.IO;
using System.Configuration.Install;

namespace DynamicIPUpdate
{
	/// <summary>
	/// Summary description for read_data.
	/// </summary>
	internal class read_data
	{
		private string file_name;
		public read_data()
		{
			this.file_name = "registration_info.xml";
		}

		/// <summary>
		/// Returns an empty dataset when the file is absent, so callers always get an object;
		/// ReadXml errors are not caught.
		/// </summary>
		public reg_info read()
		{
			reg_info registration = new reg_info();
			if(File.Exists(this.file_name))
			{
				registration.ReadXml(this.file_name);
			}
			return registration;
		}

		/// <summary>
		/// Reports a failed WriteXml as false instead of throwing; updateme does not look at the
		/// result.
		/// </summary>
		public bool write(reg_info registration)
		{
			bool write_status;

			try
			{
				registration.WriteXml(this.file_name);
				write_status = true;
			}
			catch(Exception)
			{
				write_status = false;
			}

			return write_status;
		}
		
		public void delete()
		{
			File.Delete(this.file_name);
		}
	}
	
	
	[System.ComponentModel.RunInstaller(true)]
	public class installer : System.Configuration.Install.Installer
	{
		public installer()
		{
			this.Committed += new InstallEventHandler(MyInstaller_Committed);
			this.Committing += new InstallEventHandler(MyInstaller_Committing);
		}

		private void MyInstaller_Committing(object sender, InstallEventArgs e)
		{
			

		}


		/// <summary>
		/// Sets the current directory to the install folder before starting the executable, so the
		/// relative data file names resolve there for the launched process. Any failure, including
		/// a missing Run key, is swallowed so the commit still completes.
		/// </summary>
		private void MyInstaller_Committed(object sender, InstallEventArgs e)
		{
			try
			{
				System.IO.Directory.SetCurrentDirectory(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location));
				System.Diagnostics.Process.Start(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)+"\\DynamicDns.exe");

				Microsoft.Win32.RegistryKey runKey;
				runKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
				if (runKey.GetValue("Mivato_DynamicDns") == null)
				{
					// Stores the assembly location; the menu's enable handler leaves this value in
					// place because it writes only when no value exists.
					runKey.SetValue("Mivato_DynamicDns", System.Reflection.Assembly.GetExecutingAssembly().Location);
				}
				runKey.Close();
			}
			catch
			{ 
			
			}
		}

		public override void Install(System.Collections.IDictionary savedState)
		{
			base.Install(savedState);			
		}

		public override void Commit(System.Collections.IDictionary savedState)
		{
			base.Commit(savedState);
		}

		public override void Rollback(System.Collections.IDictionary savedState)
		{
			base.Rollback(savedState);
		}



	}
}
