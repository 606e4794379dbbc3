// Stand-in for AxSHDocVw.AxWebBrowser, Internet Explorer's ActiveX control, which runs only on Windows.
// It has what Form1 uses: OcxState, ISupportInitialize and Navigate, which fetches the page over HTTP
// (so the service sees the visit) and keeps the page's text as the control's Text.
using System;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public class AxWebBrowser : Control, ISupportInitialize
	{
		public AxHost.State OcxState { get; set; }

		public void BeginInit() { }

		public void EndInit() { }

		public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			try
			{
				using (WebClient client = new WebClient())
					this.Text = client.DownloadString(URL);
			}
			catch (WebException ex)
			{
				this.Text = ex.Message;
			}
		}
	}
}
