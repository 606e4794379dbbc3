using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DynamicIPUpdate;
using Xunit;

namespace DynamicDns.Tests
{
	// stubs/ddns_server.py on a free port, set as the HTTP proxy; Log holds the lines it prints, one a request.
	public sealed class Service : IDisposable
	{
		public readonly List<string> Log = new List<string>();
		public readonly int Port = FreePort();
		private readonly Process process;

		public Service(string newest = "1.0.0.0")
		{
			string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/ddns_server.py");
			process = Process.Start(new ProcessStartInfo("python3", "\"" + script + "\" " + Port + " " + newest) { UseShellExecute = false, RedirectStandardOutput = true });
			process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (Log) Log.Add(e.Data); };
			process.BeginOutputReadLine();
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", Port);
			for (int i = 0; !new web_data().is_connection_available(); i++)
			{
				Assert.True(i < 100, "the stand-in service did not start");
				Thread.Sleep(100);
			}
		}

		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public int Count(string text)
		{
			Thread.Sleep(300);
			lock (Log) return Log.Count(line => line.Contains(text));
		}

		public string Post(string page, string form)
		{
			return new StreamReader(new web_data().getPage("http://ddns-service.example/" + page, form).GetResponseStream()).ReadToEnd();
		}

		public void Dispose()
		{
			process.Kill();
		}
	}

	// Runs Form1.Main as the program starts; a WinForms timer on its thread takes the steps in order,
	// each one when what it waits for is there, and closes the program when the steps are done.
	public static class Program
	{
		public static List<string> Messages;
		public static Form1 Form;
		public static bool ClosedByTest;

		public static void Run(params Func<Form[], bool>[] steps)
		{
			Messages = new List<string>();
			Form = null;
			ClosedByTest = false;
			int next = 0;
			Exception failure = null;
			HashSet<Form> seen = new HashSet<Form>();
			Thread thread = new Thread(() =>
			{
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
				Stopwatch clock = Stopwatch.StartNew();
				timer.Tick += (s, e) =>
				{
					Form[] forms = Application.OpenForms.Cast<Form>().ToArray();
					foreach (Form f in forms.Where(seen.Add))
					{
						Form = f as Form1 ?? Form;
						if (Message(f) != null) Messages.Add(f.Text + ": " + Message(f));
					}
					try
					{
						if (next == steps.Length || clock.Elapsed.TotalSeconds > 30)
						{
							timer.Stop();
							ClosedByTest = true;
							Application.Exit();
						}
						else if (steps[next](forms))
							next++;
					}
					catch (Exception ex)
					{
						failure = ex;
						timer.Stop();
						Application.Exit();
					}
				};
				timer.Start();
				typeof(Form1).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
				timer.Dispose();
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(60000), "the program did not end");
			if (failure != null) throw new Exception("a step failed", failure);
			Assert.True(next == steps.Length, "stopped before step " + next + "; messages: " + string.Join(" | ", Messages));
		}

		public static string Message(Form form)
		{
			FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
			return text == null ? null : (string)text.GetValue(form);
		}

		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		// Answers the message box that says text with its button.
		public static Func<Form[], bool> Answer(string text, string button)
		{
			return forms =>
			{
				Form box = forms.FirstOrDefault(f => (Message(f) ?? "").Contains(text));
				if (box == null) return false;
				box.BeginInvoke((Action)box.Controls.OfType<Button>().First(b => b.Text == button).PerformClick);
				return true;
			};
		}

		// Does work on Form1 once it has started and no other window is open.
		public static Func<Form[], bool> Do(Action work)
		{
			return forms =>
			{
				if (forms.Length != 1 || Form == null || !Field<System.Windows.Forms.Timer>(Form, "timer_ip_update").Enabled) return false;
				Form.BeginInvoke(work);
				return true;
			};
		}

		public static Func<Form[], bool> Menu(string item)
		{
			return Do(() => Field<MenuItem>(Form, item).PerformClick());
		}

		// Fires one of Form1's timers, as its interval running out does.
		public static Func<Form[], bool> Tick(string timer)
		{
			MethodInfo on_tick = typeof(System.Windows.Forms.Timer).GetMethod("OnTick", BindingFlags.NonPublic | BindingFlags.Instance);
			return Do(() => on_tick.Invoke(Field<System.Windows.Forms.Timer>(Form, timer), new object[] { EventArgs.Empty }));
		}

		// Works in a dialog of type T once it is open: sets its text boxes and check box from field=value pairs, then presses a button.
		public static Func<Form[], bool> In<T>(string button, params string[] settings) where T : Form
		{
			return forms =>
			{
				T dialog = forms.OfType<T>().FirstOrDefault();
				if (dialog == null) return false;
				dialog.BeginInvoke((Action)(() =>
				{
					foreach (string[] setting in settings.Select(pair => pair.Split('=')))
					{
						Control control = Field<Control>(dialog, setting[0]);
						if (control is CheckBox) ((CheckBox)control).Checked = bool.Parse(setting[1]);
						else control.Text = setting[1];
					}
					Field<Button>(dialog, button).PerformClick();
				}));
				return true;
			};
		}

		public static Func<Form[], bool> Until(Func<bool> condition)
		{
			return forms => condition();
		}
	}
}
