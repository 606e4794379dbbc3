/*
 * Wraps the service's HTTP calls. getPage sends form data as a URL-encoded POST and turns a
 * WebException into null. is_connection_available probes the home page with a plain request.
 * check_update posts to the version page and compares the reply with the running assembly's
 * version.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace DynamicIPUpdate
{
	/// <summary>
	/// Talks to the service by HTTP.
	/// </summary>
	internal class web_data
	{
		private string home = "http://ddns-service.example/";

		/// <summary>
		/// Posts the form fields in post_data to url; null when the request fails.
		/// </summary>
		public WebResponse getPage(string url, string post_data)
		{
			try
			{
				WebRequest request = WebRequest.Create(url);
				request.Method = "POST";
				request.ContentType = "application/x-www-form-urlencoded";
				byte[] data = Encoding.UTF8.GetBytes(post_data);
				// ContentLength has to be the byte count, not the string length, so it is taken
				// from the UTF-8 bytes.
				request.ContentLength = data.Length;
				using(Stream stream = request.GetRequestStream())
				{
					stream.Write(data, 0, data.Length);
				}
				return request.GetResponse();
			}
			catch(WebException)
			{
				return null;
			}
		}

		public bool is_connection_available()
		{
			try
			{
				WebRequest.Create(this.home).GetResponse().Close();
				return true;
			}
			catch(WebException)
			{
				return false;
			}
		}

		public void check_update()
		{
			WebResponse response = this.getPage(this.home + "remote_version.php", "remote_version=1");
			if(response != null)
			{
				string str_version = new StreamReader(response.GetResponseStream()).ReadToEnd().Trim();
				response.Close();
				Version newest;
				if(Version.TryParse(str_version, out newest) && newest > Assembly.GetExecutingAssembly().GetName().Version)
				{
					MessageBox.Show("DynamicDns " + str_version + " is available.\r\nDownload it from http://www.ddns-service.example", "Update");
				}
			}
		}
	}
}
