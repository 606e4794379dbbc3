/*
 * Runs a hidden tray application that keeps a registered subdomain's IP address current with a
 * remote web service. Main starts the form only when no other process has this process's name and
 * web_data reports a connection. Form1_Load then hides the window, schedules update checks, loads
 * a page in the embedded browser, and offers registration when the registration file holds no row.
 * The registered flag, set through update_registration_button, gates the five-minute IP timer's
 * requests and enables or disables the menu items. read_data supplies the stored registration,
 * which updateme and delete_registration post to the service, and the tray menu switches the
 * current user's Run registry value on or off.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Configuration.Install;
using System.Runtime.InteropServices;
using System.Reflection;
using Microsoft.Win32;
using System.Diagnostics;


namespace DynamicIPUpdate
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
        /// <summary>
        /// user32 imports for showing a window with a command, bringing it to the foreground, and
        /// testing whether it is minimized.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int ShowWindow(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")]
        private static extern int SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern int IsIconic(IntPtr hWnd);
		private System.Windows.Forms.NotifyIcon notifyIcon1;
		private System.Windows.Forms.Timer timer_ip_update;
        private ContextMenu contextMenu1;
        private MenuItem mnHide;
        private MenuItem mnShow;
        private MenuItem mnExit; 
        private MenuItem mnUpdateIp;
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// True only after update_registration_button finds at least one row in the registration
        /// file; updateme sends nothing while it is false.
        /// </summary>
        private bool registered = false;
        private string str_register;
        private MenuItem mnRegister;
        private MenuItem mnUpdate;
        private MenuItem mnRemRegistration;
        private AxSHDocVw.AxWebBrowser webMain;
        private MenuItem mnAbout;
        private MenuItem mn_forgot_password;
        private Timer timer_update_check;
        private string str_delete;
        private MenuItem mn_run_at_startup;
        private MenuItem mn_run_at_startup_enable;
        private MenuItem mn_run_at_startup_disable;
        /// <summary>
        /// Milliseconds between update checks; Form1_Load sets it to 3,600,000 (one hour) before
        /// update_check first reads it.
        /// </summary>
        private int update_check_interval;

		public Form1()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Disposes the designer container, which owns the tray icon and both timers, before the
		/// base form releases itself.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.mnRegister = new System.Windows.Forms.MenuItem();
            this.mnRemRegistration = new System.Windows.Forms.MenuItem();
            this.mnUpdate = new System.Windows.Forms.MenuItem();
            this.mnUpdateIp = new System.Windows.Forms.MenuItem();
            this.mnHide = new System.Windows.Forms.MenuItem();
            this.mnShow = new System.Windows.Forms.MenuItem();
            this.mnAbout = new System.Windows.Forms.MenuItem();
            this.mn_forgot_password = new System.Windows.Forms.MenuItem();
            this.mnExit = new System.Windows.Forms.MenuItem();
            this.timer_ip_update = new System.Windows.Forms.Timer(this.components);
            this.timer_update_check = new System.Windows.Forms.Timer(this.components);
            this.webMain = new AxSHDocVw.AxWebBrowser();
            this.mn_run_at_startup = new System.Windows.Forms.MenuItem();
            this.mn_run_at_startup_enable = new System.Windows.Forms.MenuItem();
            this.mn_run_at_startup_disable = new System.Windows.Forms.MenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.webMain)).BeginInit();
            this.SuspendLayout();
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenu = this.contextMenu1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "DynamicIPUpdate";
            this.notifyIcon1.Visible = true;
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnRegister,
            this.mnRemRegistration,
            this.mnUpdate,
            this.mnUpdateIp,
            this.mnHide,
            this.mnShow,
            this.mnAbout,
            this.mn_forgot_password,
            this.mn_run_at_startup,
            this.mnExit});
            // 
            // mnRegister
            // 
            this.mnRegister.Index = 0;
            this.mnRegister.Text = "Register";
            this.mnRegister.Click += new System.EventHandler(this.mnRegister_Click);
            // 
            // mnRemRegistration
            // 
            this.mnRemRegistration.Index = 1;
            this.mnRemRegistration.Text = "Remove Registration";
            this.mnRemRegistration.Click += new System.EventHandler(this.mnRemRegistration_Click);
            // 
            // mnUpdate
            // 
            this.mnUpdate.Index = 2;
            this.mnUpdate.Text = "Update";
            this.mnUpdate.Click += new System.EventHandler(this.mnUpdate_Click);
            // 
            // mnUpdateIp
            // 
            this.mnUpdateIp.Index = 3;
            this.mnUpdateIp.Text = "Update IP";
            this.mnUpdateIp.Click += new System.EventHandler(this.mnUpdateIp_Click);
            // 
            // mnHide
            // 
            this.mnHide.Index = 4;
            this.mnHide.Text = "Hide";
            this.mnHide.Visible = false;
            this.mnHide.Click += new System.EventHandler(this.mnHide_Click);
            // 
            // mnShow
            // 
            this.mnShow.Index = 5;
            this.mnShow.Text = "Show";
            this.mnShow.Visible = false;
            this.mnShow.Click += new System.EventHandler(this.mnShow_Click);
            // 
            // mnAbout
            // 
            this.mnAbout.Index = 6;
            this.mnAbout.Text = "About";
            this.mnAbout.Click += new System.EventHandler(this.mnAbout_Click);
            // 
            // mn_forgot_password
            // 
            this.mn_forgot_password.Index = 7;
            this.mn_forgot_password.Text = "Forgot password";
            this.mn_forgot_password.Click += new System.EventHandler(this.mn_forgot_password_Click);
            // 
            // mnExit
            // 
            this.mnExit.Index = 9;
            this.mnExit.Text = "Exit";
            this.mnExit.Click += new System.EventHandler(this.mnExit_Click);
            // 
            // timer_update_check
            // 
            this.timer_update_check.Tick += new System.EventHandler(this.timer_update_check_Tick);
            // 
            // webMain
            // 
            this.webMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webMain.Enabled = true;
            this.webMain.Location = new System.Drawing.Point(0, 0);
            this.webMain.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("webMain.OcxState")));
            this.webMain.Size = new System.Drawing.Size(775, 137);
            this.webMain.TabIndex = 1;
            // 
            // mn_run_at_startup
            // 
            this.mn_run_at_startup.Index = 8;
            this.mn_run_at_startup.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mn_run_at_startup_enable,
            this.mn_run_at_startup_disable});
            this.mn_run_at_startup.Text = "Run at start up";
            // 
            // mn_run_at_startup_enable
            // 
            this.mn_run_at_startup_enable.Index = 0;
            this.mn_run_at_startup_enable.Text = "Enable";
            this.mn_run_at_startup_enable.Click += new System.EventHandler(this.mn_run_at_startup_enable_Click);
            // 
            // mn_run_at_startup_disable
            // 
            this.mn_run_at_startup_disable.Index = 1;
            this.mn_run_at_startup_disable.Text = "Disable";
            this.mn_run_at_startup_disable.Click += new System.EventHandler(this.mn_run_at_startup_disable_Click);
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(775, 137);
            this.ContextMenu = this.contextMenu1;
            this.ControlBox = false;
            this.Controls.Add(this.webMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ddns-service.example";
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.webMain)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
            //alow only single instance to run
            if (!IsAppAlreadyRunning())
            {
                // The connection probe decides whether the form starts at all; without a
                // connection the process shows an error and ends.
                web_data web = new web_data();
                if (web.is_connection_available())
                {
                    Application.Run(new Form1());
                }
                else
                {
                    MessageBox.Show("No active internet connection was detected.\r\nThis application requires an active internet connection to run","Error");
                }
            }
            else
                MessageBox.Show("Applicaton already running", "Error");
		}

        /// <summary>
        /// Returns true when any other process has the same process name as this one, which is how
        /// Main keeps a second copy from starting; a copy run under a different executable name is
        /// not matched.
        /// </summary>
        public static bool IsAppAlreadyRunning()
        {
            bool boolReturn = false;

            Process proCurrent = Process.GetCurrentProcess();
            Process[] proProceses = Process.GetProcessesByName(proCurrent.ProcessName);

            foreach (Process proProcess in proProceses)
            {
                // Skipping our own Id is needed because GetProcessesByName includes the current
                // process.
                if(proCurrent.Id != proProcess.Id)
                {
                    if (proCurrent.ProcessName == proProcess.ProcessName)
                        boolReturn = true;
                }
            }
            return boolReturn;
        }

        #region close
        private void mnExit_Click(object sender, EventArgs e)
        {
            // The message loop ends only after the user confirms; choosing No leaves the tray icon
            // and timers running.
            DialogResult userchoice = MessageBox.Show(this, "If you exit DynamicDns, your webserver may lose access from outside world. \r\nDo you wan't to exit DynamicDns?", "Exit DynamicDns?", MessageBoxButtons.YesNo);
            if (userchoice == DialogResult.Yes)
            {
                Application.Exit();
            }
        }

        private void mnShow_Click(object sender, EventArgs e)
        {
            // Shows the hidden form again and sets Normal to undo the minimized state applied by
            // hideme.
            this.Show();
            WindowState = FormWindowState.Normal;
            this.Focus();
        }
        #endregion

        private void mnHide_Click(object sender, System.EventArgs e)
		{
			hideme();
		}

		/// <summary>
		/// Minimizes the form, removes it from the taskbar, makes it fully transparent and hides
		/// it, so only the tray icon remains; Form1_Load calls this first so the window does not
		/// appear at startup.
		/// </summary>
		private void hideme()
		{
			WindowState = FormWindowState.Minimized;
			ShowInTaskbar = false;
			Opacity = 0;
			this.Hide();
		}


		private void Navigate(string url)
		{
			// Missing.Value fills the four optional COM arguments of the browser's Navigate:
			// flags, target frame, post data and headers.
			object m = System.Reflection.Missing.Value;
			webMain.Navigate(url,ref m, ref m, ref m, ref m);
		}


		/// <summary>
		/// Order matters here: the interval must be set before update_check reads it, and
		/// update_registration_button must run before the registered test so that registerme is
		/// offered only when the file has no row.
		/// </summary>
		private void Form1_Load(object sender, System.EventArgs e)
		{
			hideme();
            MessageBox.Show("DynamicDns is now running");
            this.update_check_interval = 3600000;
            update_check();

            //set button text
            this.str_register   = "Register subdomain";
            this.str_delete     = "Remove registration information";
			// The page request carries the executing assembly's version as a query value.
			Navigate("http://ddns-service.example/remote_home.php?remote_home="+Assembly.GetExecutingAssembly().GetName().Version.ToString());
            
			this.update_registration_button();
			if(!this.registered)
			{
				registerme();
			}
			// The IP timer is wired up and started last, firing every 300,000 ms (5 × 60 × 1000,
			// five minutes); each tick calls updateme without showing a message.
			this.timer_ip_update.Tick += new EventHandler(timer_ip_update_Tick);
			this.timer_ip_update.Interval = 5 * 60 * 1000;
			this.timer_ip_update.Start();
		}

        /// <summary>
        /// Decides from the time stored in version_info.xml whether an update check is due, and
        /// arms timer_update_check for the next one. With a one-hour interval, a last check at
        /// 10:00 gives a due time of 11:00. At 10:20 no check runs and the timer is set to the
        /// remaining 2,400,000 ms. At 11:30 the check runs, and because the due time has passed,
        /// the timer falls back to the full hour.
        /// </summary>
        private void update_check()
        {
            string update_caption   = "Update";
            string update_message   = "Check for update?";
            bool perform_check      = true;
            string str_update_info  = "";
            DateTime dt_update_info;
            DateTime compare_time;
            int compare_result;
            web_data web;
            DataRow dr;
            
            version_info update_info = new version_info();

            if (File.Exists(@"version_info.xml"))
            {
                update_info.ReadXml(@"version_info.xml");
                if (update_info.version.Rows.Count > 0)
                {
                    try
                    {
                        // A missing column or unparsable text throws here and lands in the catch,
                        // which clears the rows and forces a fresh check below.
                        str_update_info = update_info.version.Rows[0]["update_check"].ToString();
                        dt_update_info = Convert.ToDateTime(str_update_info);

                        compare_time = dt_update_info.AddMilliseconds(this.update_check_interval);

                        //time has elasped perform check update
                        compare_result = DateTime.Compare(compare_time, System.DateTime.Now);
                        // A due time equal to or earlier than now means the interval has elapsed.
                        if ( compare_result == 0 || compare_result < 0 )
                        {
                            web = new web_data();
                            web.check_update();

                            // A new dataset replaces the loaded one, so the file is rewritten with
                            // only the fresh timestamp row.
                            update_info = new version_info();
                            dr = update_info.version.NewRow();
                            dr["update_check"] = DateTime.Now.ToString();
                            update_info.version.Rows.Add(dr);
                            update_info.AcceptChanges();
                            update_info.WriteXml(@"version_info.xml");
                        }
                        // Stopping and then starting again restarts the countdown from now with
                        // the new interval.
                        timer_update_check.Stop();
                        TimeSpan ts = compare_time - System.DateTime.Now;
                        if (ts.TotalMilliseconds > 0)
                            timer_update_check.Interval = (int)ts.TotalMilliseconds;
                        else
                            timer_update_check.Interval = this.update_check_interval;
                        timer_update_check.Start();

                        perform_check = false;
                    }
                    catch
                    {
                        perform_check = true;
                        update_info.version.Rows.Clear();
                    }
                }
            }

            // Reached when the file is missing, has no rows, or could not be parsed: the code
            // checks now, records the time and waits a full interval.
            if(perform_check)
            {
                web = new web_data();
                web.check_update();
                
                dr = update_info.version.NewRow();
                dr["update_check"] = DateTime.Now.ToString();
                update_info.version.Rows.Add(dr);
                update_info.AcceptChanges();
                update_info.WriteXml(@"version_info.xml");
                timer_update_check.Interval = this.update_check_interval;//1hrs
                timer_update_check.Start();
            }
        }

 
		private void timer_ip_update_Tick(object sender, System.EventArgs e)
		{
			this.updateme(false);
		}

		/// <summary>
		/// Shows the pre_registration dialog first; only a Yes result opens the registerme form,
		/// after which the file is re-read to refresh the menus and the registered flag.
		/// </summary>
		private void registerme()
		{
			pre_registration preregister = new pre_registration();
			DialogResult user_choice = preregister.ShowDialog(this);
			if(user_choice == DialogResult.Yes)
			{
				registerme register = new registerme();
				register.ShowDialog();
				update_registration_button();
			}
		}

		/// <summary>
		/// When the app is registered and the first row's auto_ip_update is true, this posts the
		/// trimmed, URL-escaped user name and password to the update endpoint. The reply is split
		/// on '|'. If the first field is "Successfull", the second field is saved as the row's ip
		/// and the message shrinks to that first word; otherwise the reply text is kept as it is.
		/// It is shown only when show_message is true, so the menu shows it and the timer does not.
		/// Any exception is shown in a message box, even during timer calls.
		/// </summary>
		private void updateme(bool show_message)
		{
			try
			{
				if(this.registered)
				{
					read_data reader = new read_data();
					reg_info registration = reader.read();
					if(Convert.ToBoolean(registration.registration.Rows[0]["auto_ip_update"]))
					{
						web_data web = new web_data();
						System.Net.WebResponse response = web.getPage("http://ddns-service.example/remote_update.php","remote_update=1&user_name="+Uri.EscapeDataString(registration.registration.Rows[0]["user_name"].ToString().Trim())+"&password="+Uri.EscapeDataString(registration.registration.Rows[0]["password"].ToString().Trim()));
						string str_response = "";
						if(response != null)
						{
							System.IO.Stream stream = response.GetResponseStream();
							System.IO.StreamReader sr = new System.IO.StreamReader(stream);
							str_response = sr.ReadToEnd();
							string[] str_response_info = str_response.Split(new Char [] {'|'});
							if(str_response_info.Length > 0)
							{
								if(str_response_info[0].Trim() == "Successfull")
								{
									// The file is re-read before ip is changed, so the write
									// starts from the file's current contents.
									registration = reader.read();
									registration.registration.Rows[0]["ip"]= str_response_info[1].Trim();
									reader.write(registration);
									str_response = str_response_info[0].Trim();
								}
							}

							response.Close();
                            if (show_message)
                                MessageBox.Show(str_response, "Message");
						}
					}

				}

			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}

		}

		/// <summary>
		/// Recomputes the registration state from the file. set_not_registered always runs first,
		/// clearing the flag and setting the registration and startup menu items. set_registered
		/// then overrides the registration items and the flag when the file has at least one row.
		/// </summary>
		private void update_registration_button()
		{
			this.registered		= true;
			read_data reader	= new read_data();
			reg_info registration = reader.read();
			this.set_not_registered();
		 
			if(registration != null)
			{
				if(registration.registration.Rows.Count > 0)
				{
					this.set_registered();
				}
			}
		}

		/// <summary>
		/// Besides the registration menus, this is the only place at load time where the startup
		/// submenu is matched to whether the Run value exists, so only one of Enable and Disable is
		/// active.
		/// </summary>
		private void set_not_registered()
		{
			this.registered = false;
			this.mnRemRegistration.Enabled = false;
			this.mnUpdate.Enabled = false;
            this.mnUpdateIp.Enabled = false;
			this.mnRegister.Enabled = true;

            RegistryKey runKey;
            // Opens the current user's Run key for writing; the value name checked here must match
            // the one written by the enable handler and by the installer.
            runKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
            if (runKey.GetValue("Mivato_DynamicDns") == null)
            {
                this.mn_run_at_startup_enable.Enabled = true;
                this.mn_run_at_startup_disable.Enabled = false;
            }
            else
            {
                this.mn_run_at_startup_enable.Enabled = false;
                this.mn_run_at_startup_disable.Enabled = true;
            }
            runKey.Close();
		}

		private void set_registered()
		{
			this.registered = true;
			this.mnRegister.Enabled = false;
			this.mnRemRegistration.Enabled = true;
			this.mnUpdate.Enabled = true;
            this.mnUpdateIp.Enabled = true;
		}

		#region Button event handler
		private void button1_Click(object sender, System.EventArgs e)
		{
			hideme();
		}		

		private void mnUpdateIp_Click(object sender, System.EventArgs e)
		{
			updateme(true);
		}

		/// <summary>
		/// Sends every stored field of the first registration row to the removal endpoint; only an
		/// exact reply of "Successfull" deletes the local file. Any other reply, no response, or an
		/// empty file shows the error message and keeps the file.
		/// </summary>
		private void delete_registration()
		{
			read_data reader = new read_data();
			reg_info registration = reader.read();
			bool removed = false;
			if(registration != null)
			{
				if(registration.registration.Rows.Count > 0)
				{
					web_data web = new web_data();
                    System.Net.WebResponse response = web.getPage("http://www.ddns-service.example/remote_remove_registration.php", "remote_register_remove=1&user_name=" + Uri.EscapeDataString(registration.registration.Rows[0]["user_name"].ToString().Trim())+"&subdomain="+Uri.EscapeDataString(registration.registration.Rows[0]["subdomain"].ToString().Trim())+"&password="+Uri.EscapeDataString(registration.registration.Rows[0]["password"].ToString().Trim())+"&email="+Uri.EscapeDataString(registration.registration.Rows[0]["email"].ToString().Trim())+"&ip="+Uri.EscapeDataString(registration.registration.Rows[0]["ip"].ToString().Trim()));
					string str_response = "";
					if(response != null)
					{
						System.IO.Stream stream = response.GetResponseStream();
						System.IO.StreamReader sr = new System.IO.StreamReader(stream);
						str_response = sr.ReadToEnd();
						response.Close();
					}
					if(str_response == "Successfull")
					{
						reader.delete();
						removed = true;
						MessageBox.Show("Registration removed","Success");
					}
				}
			}
			if(!removed)
				MessageBox.Show("Incorrect registration information","Error");
		}
        #endregion
        #region menu handlers

		private void mnRegister_Click(object sender, System.EventArgs e)
		{
			registerme();
		}

		private void mnRemRegistration_Click(object sender, System.EventArgs e)
		{
			// The state is recomputed afterwards so the menus reflect whether the registration
			// file still exists.
			delete_registration();
			update_registration_button();
		}

		private void mnUpdate_Click(object sender, System.EventArgs e)
		{
			updateme update = new updateme();
			update.ShowDialog();
		}
        #endregion
		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Process p = new Process();
            p.StartInfo.FileName = "http://www.ddns-service.example";
			p.StartInfo.UseShellExecute = true;
			p.StartInfo.RedirectStandardOutput = false;
			p.StartInfo.Arguments = "";
			p.Start();
		}


        private void mnAbout_Click(object sender, EventArgs e)
        {
            string str_about = "Version: " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            MessageBox.Show(str_about);
        }

        private void mn_forgot_password_Click(object sender, EventArgs e)
        {
            Process.Start("http://ddns-service.example/password");
        }

        private void timer_update_check_Tick(object sender, EventArgs e)
        {
            // Each tick runs update_check again, and update_check resets this timer's interval
            // itself.
            update_check();
        }

        /// <summary>
        /// Writes the executable path as the Run value only when no value exists, so an existing
        /// entry, such as the installer's, is kept.
        /// </summary>
        private void mn_run_at_startup_enable_Click(object sender, EventArgs e)
        {
            RegistryKey runKey;
            runKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
            if (runKey.GetValue("Mivato_DynamicDns") == null)
            {
                runKey.SetValue("Mivato_DynamicDns", Application.ExecutablePath);
            }
            runKey.Close();
            this.mn_run_at_startup_enable.Enabled = false;
            this.mn_run_at_startup_disable.Enabled = true;
        }

        /// <summary>
        /// Deletes the Run value if it is present; the menu items are switched in either case.
        /// </summary>
        private void mn_run_at_startup_disable_Click(object sender, EventArgs e)
        {
            RegistryKey runKey;
            runKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
            if (runKey.GetValue("Mivato_DynamicDns") != null)
            {
                 runKey.DeleteValue("Mivato_DynamicDns");
            }
            runKey.Close();
            this.mn_run_at_startup_enable.Enabled = true;
            this.mn_run_at_startup_disable.Enabled = false;
        }


	}
}
