/*
 * End-to-end tests that run the whole tray program through the Program harness against a local
 * service process, with each step waiting until its window or condition appears. The constructor
 * gives each test a fresh temporary working folder, so the program's XML files start absent. It
 * also makes sure the Run key exists and starts the service. Helpers seed the service and the
 * saved registration file, so a test can begin registered, or with details the service does not
 * know.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using DynamicIPUpdate;
using Microsoft.Win32;
using Xunit;
using static DynamicDns.Tests.Program;

namespace DynamicDns.Tests
{
	// Each test starts the program in a new working folder, with the stand-in service as its proxy.
	public sealed class JobTests : IDisposable
	{
		private const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
		// a password with reserved form characters, which the program must post encoded
		private const string Password = "p&w+";
		private readonly Service service;
		/// <summary>
		/// Most runs begin by answering the start notice with OK.
		/// </summary>
		private readonly Func<System.Windows.Forms.Form[], bool> started = Answer("DynamicDns is now running", "OK");
		/// <summary>
		/// Declines the registration offer that appears when nothing is saved; runs need this
		/// before menu steps, because Do waits until Form1 is the only open window.
		/// </summary>
		private readonly Func<System.Windows.Forms.Form[], bool> not_now = In<pre_registration>("btn_no");

		public JobTests()
		{
			// Creates the Run key if it is absent, so the start-up tests can open it for writing.
			Registry.CurrentUser.CreateSubKey(RunKey).Close();
			// The program's files and the tests' relative file checks share this new folder, so no
			// test sees another test's files.
			Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName);
			// Service also replaces the process-wide default proxy, which the program's requests
			// then use, and waits until the service answers.
			service = new Service();
		}

		public void Dispose()
		{
			service.Dispose();
		}

		private static DataRow Saved()
		{
			// Returns null when nothing is saved; SingleOrDefault also fails the test if more than
			// one row was written.
			return new read_data().read().registration.Rows.Cast<DataRow>().SingleOrDefault();
		}

		// Registers ann, password Password, with the service.
		private bool Known()
		{
			// The password is escaped the same way the program escapes it, so the service stores
			// it exactly rather than a form split at &.
			return service.Post("remote_register.php", "remote_register=1&user_name=ann&password=" + Uri.EscapeDataString(Password) + "&email=ann@example.org&subdomain=ann").StartsWith("Successfull");
		}

		// Saves a registration of ann whose ip is 10.0.0.1; known, the service has ann with password Password.
		private void Registered(string password, bool auto_ip_update, bool known = true)
		{
			// With known false, the service has no such account, which makes the first removal
			// attempt in the remove test fail.
			if (known) Assert.True(Known());
			reg_info registration = new reg_info();
			// The values are positional, in reg_info's column order: user_name, password,
			// subdomain, email, ip, auto_ip_update.
			registration.registration.Rows.Add("ann", password, "ann", "ann@example.org", "10.0.0.1", auto_ip_update);
			new read_data().write(registration);
		}

		[Fact]
		public void Start_with_the_service_up_runs_in_the_tray_and_offers_registration()
		{
			Run(started, not_now);

			Assert.True(Field<System.Windows.Forms.NotifyIcon>(Form, "notifyIcon1").Visible);
			Assert.NotNull(Field<System.Windows.Forms.NotifyIcon>(Form, "notifyIcon1").Icon);
			Assert.Equal(1, service.Count("remote_home.php?remote_home=1.0.0.0"));
			Assert.Equal(1, service.Count("remote_version.php"));
			Assert.DoesNotContain(Messages, m => m.StartsWith("Update"));
			Assert.True(File.Exists("version_info.xml"));
			Assert.Null(Saved());
			Assert.True(Field<System.Windows.Forms.MenuItem>(Form, "mnRegister").Enabled);
			Assert.False(Field<System.Windows.Forms.MenuItem>(Form, "mnUpdateIp").Enabled);
		}

		[Fact]
		public void Start_with_the_service_down_says_so_and_opens_no_window()
		{
			// A proxy on a port with no listener makes every request fail, so the program finds no
			// connection.
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", Service.FreePort());

			Run(Answer("No active internet connection was detected.", "OK"));

			// Form stays null because the harness never saw a Form1: the program quits after the
			// message.
			Assert.Null(Form);
			Assert.False(File.Exists("version_info.xml"));
		}

		[Fact]
		public void Register_shows_the_service_reason_then_saves_the_subdomain()
		{
			// Another account claims the subdomain "taken" first, so the program's first attempt
			// is refused with the service's reason.
			service.Post("remote_register.php", "remote_register=1&user_name=bob&password=pw&email=bob@example.org&subdomain=taken");

			// Until(Saved() == null) confirms that the refused attempt wrote nothing. The
			// still-open dialog is then retried with only the changed fields set.
			Run(started, In<pre_registration>("btn_yes"),
				In<registerme>("btn_register", "txt_user_name=ann", "txt_password=pw", "txt_email=ann@example.org", "txt_subdomain=taken"),
				Answer("Subdomain is already taken", "OK"),
				Until(() => Saved() == null),
				In<registerme>("btn_register", "txt_subdomain=ann", "txt_password=" + Password),
				Until(() => Field<System.Windows.Forms.MenuItem>(Form, "mnUpdateIp").Enabled),
				Menu("mnUpdateIp"), Answer("Successfull", "OK"));

			DataRow saved = Saved();
			Assert.Equal(new object[] { "ann", Password, "ann", "ann@example.org", "127.0.0.1", true }, saved.ItemArray);
			Assert.False(Field<System.Windows.Forms.MenuItem>(Form, "mnRegister").Enabled);
			Assert.True(Field<System.Windows.Forms.MenuItem>(Form, "mnRemRegistration").Enabled);
			Assert.True(Field<System.Windows.Forms.MenuItem>(Form, "mnUpdate").Enabled);
		}

		[Fact]
		public void Update_IP_shows_the_service_answer_and_Update_corrects_the_saved_password()
		{
			// The saved password differs from the service's, so the first IP update is refused.
			Registered("wrong", true);

			Run(started, Menu("mnUpdateIp"), Answer("Incorrect user name or password", "OK"),
				Until(() => (string)Saved()["ip"] == "10.0.0.1"),
				Menu("mnUpdate"), In<updateme>("btn_save", "txt_password=" + Password),
				Menu("mnUpdateIp"), Answer("Successfull", "OK"));

			Assert.Equal("127.0.0.1", Saved()["ip"]);
			Assert.Equal(Password, Saved()["password"]);
		}

		[Fact]
		public void Timer_updates_the_ip_without_a_message_only_while_auto_update_is_saved()
		{
			Registered(Password, true);
			string before_cancel = null, after_cancel = null;

			// Tick runs the timer's handler at once instead of waiting out its interval.
			// Cancelling after edits must leave the file byte-identical. After auto-update is
			// saved off, the second tick must add no remote_update.php request to the log.
			Run(started, Tick("timer_ip_update"), Until(() => (string)Saved()["ip"] == "127.0.0.1"),
				Menu("mnUpdate"), Until(() => (before_cancel = File.ReadAllText("registration_info.xml")) != null),
				In<updateme>("btn_cancel", "chk_auto_ip_update=false", "txt_password=changed"),
				Do(() => after_cancel = File.ReadAllText("registration_info.xml")), Menu("mnUpdate"), In<updateme>("btn_save", "chk_auto_ip_update=false"),
				Tick("timer_ip_update"), Until(() => service.Count("remote_update.php") == 1));

			Assert.Equal(300000, Field<System.Windows.Forms.Timer>(Form, "timer_ip_update").Interval);
			Assert.DoesNotContain(Messages, m => m.Contains("Successfull"));
			Assert.Equal(before_cancel, after_cancel);
			Assert.False((bool)Saved()["auto_ip_update"]);
		}

		[Fact]
		public void Remove_registration_keeps_unknown_details_and_removes_known_ones_then_Register_works_again()
		{
			Registered(Password, true, known: false);

			// The first removal is refused and must keep the file. Known then registers the
			// account on the service, so the second removal succeeds, deletes the file and enables
			// Register again.
			Run(started, Menu("mnRemRegistration"), Answer("Incorrect registration information", "OK"),
				Until(() => Saved() != null && Known()),
				Menu("mnRemRegistration"), Answer("Registration removed", "OK"),
				Until(() => !File.Exists("registration_info.xml") && Field<System.Windows.Forms.MenuItem>(Form, "mnRegister").Enabled),
				Menu("mnRegister"), In<pre_registration>("btn_yes"),
				In<registerme>("btn_register", "txt_user_name=ann", "txt_password=pw", "txt_email=ann@example.org", "txt_subdomain=ann"),
				Until(() => Saved() != null));

			// Counts only successful removals, so the refused first attempt is not included.
			Assert.Equal(1, service.Count("remote_remove_registration.php 200 Successfull"));
		}

		[Fact]
		public void Update_check_runs_at_start_and_hourly_as_version_info_records()
		{
			// The second service takes over the proxy, so the program's requests go to it and it
			// reports 9.9.9.9.
			using (Service newer = new Service("9.9.9.9"))
			{
				// With no version_info.xml yet, the check runs at start and the newer version is
				// announced.
				Run(started, Answer("9.9.9.9", "OK"), not_now);
				Assert.Contains(Messages, m => m.StartsWith("Update: ") && m.Contains("9.9.9.9"));
				Assert.Equal(3600000, Field<System.Windows.Forms.Timer>(Form, "timer_update_check").Interval);

				// checked a moment ago: no check at start, until the record is an hour old and the timer runs out
				Run(started, not_now, Until(() => newer.Count("remote_version.php") == 1), Until(() =>
				{
					// The count still at one shows that the second start made no check; the record
					// is then backdated by an hour so the tick checks again.
					version_info record = new version_info();
					record.version.Rows.Add(DateTime.Now.AddHours(-1).ToString());
					record.WriteXml("version_info.xml");
					return true;
				}), Tick("timer_update_check"), Answer("9.9.9.9", "OK"));
				// Two checks in total: one from the first start and one from the tick.
				Assert.Equal(2, newer.Count("remote_version.php"));
			}
		}

		[Fact]
		public void About_shows_the_assembly_version()
		{
			Run(started, not_now, Menu("mnAbout"), Answer("Version: " + typeof(Form1).Assembly.GetName().Version, "OK"));
		}

		[Fact]
		public void Run_at_start_up_adds_and_removes_the_run_value()
		{
			// Reads the program's value under the current user's Run key, where null means it is
			// not set to start at login.
			Func<object> value = () => Registry.CurrentUser.OpenSubKey(RunKey).GetValue("Mivato_DynamicDns");
			Func<string, bool> enabled = item => Field<System.Windows.Forms.MenuItem>(Form, item).Enabled;
			// Deleted first, with no error if it is absent, so the enable item starts active.
			Registry.CurrentUser.OpenSubKey(RunKey, true).DeleteValue("Mivato_DynamicDns", false);

			Run(started, not_now, Until(() => enabled("mn_run_at_startup_enable") && !enabled("mn_run_at_startup_disable")),
				Menu("mn_run_at_startup_enable"), Until(() => value() != null && !enabled("mn_run_at_startup_enable") && enabled("mn_run_at_startup_disable")),
				Menu("mn_run_at_startup_disable"), Until(() => value() == null && enabled("mn_run_at_startup_enable") && !enabled("mn_run_at_startup_disable")));
		}

		[Fact]
		public void Exit_asks_first()
		{
			Run(started, not_now, Menu("mnExit"), Answer("Do you wan't to exit DynamicDns?", "No"),
				Menu("mnExit"), Answer("Do you wan't to exit DynamicDns?", "Yes"));

			// ClosedByTest being false shows that the Yes answer ended the program itself, not the
			// harness's Application.Exit.
			Assert.False(ClosedByTest);
		}

		[Fact]
		public void Installer_starts_the_program_and_adds_the_run_value()
		{
			string folder = Directory.GetCurrentDirectory();
			// Copies the built program and its libraries into the test folder, so installutil
			// finds them there.
			foreach (string file in Directory.GetFiles(Path.GetDirectoryName(typeof(Form1).Assembly.Location), "*.*"))
				File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
			RegistryKey run = Registry.CurrentUser.OpenSubKey(RunKey, true);
			run.DeleteValue("Mivato_DynamicDns", false);
			// Flush writes the deletion to Mono's registry files, which the installer process
			// reads.
			run.Flush();
			// Home-page visits counted so far; a later increase shows the installed program
			// started and probed the connection.
			int visits = service.Count("GET http://ddns-service.example/ ");
			ProcessStartInfo install = new ProcessStartInfo("mono", "/usr/lib/mono/4.5/installutil.exe DynamicDns.exe") { UseShellExecute = false };
			install.EnvironmentVariables["MONO_IOMAP"] = "all";
			install.EnvironmentVariables["MONO_PATH"] = folder;
			// Routes the installed program's requests to this test's service.
			install.EnvironmentVariables["http_proxy"] = "http://127.0.0.1:" + service.Port;
			try
			{
				Process installutil = Process.Start(install);
				Assert.True(installutil.WaitForExit(60000));
				// this process keeps its own copy of the key, so read what the installer wrote to Mono's registry
				string values = File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".mono/registry/CurrentUser", RunKey.Replace('\\', '/').ToLower(), "values.xml"));
				Assert.Contains(">" + Path.Combine(folder, "DynamicDns.exe") + "<", values);
				// Each Count call sleeps 300 ms, so 50 tries wait about 15 seconds for a new
				// visit.
				for (int i = 0; i < 50 && service.Count("GET http://ddns-service.example/ ") == visits; i++) { }
				Assert.True(service.Count("GET http://ddns-service.example/ ") > visits, "the installed program did not start");
			}
			finally
			{
				// Kills every process whose command line contains the folder, which ends the
				// installed program even when an assertion fails.
				Process.Start("pkill", "-f " + folder).WaitForExit();
			}
		}
	}
}
