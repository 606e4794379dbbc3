/*
 * Collects a user name, password, email and subdomain, trims them and posts them URL-encoded to
 * the service's register page through web_data. The reply is read as text and split on '|'. When
 * its first field is Successfull, one registration row is saved through read_data, with the IP
 * taken from the second field, and the form closes. Any other reply is shown as it stands, and the
 * form stays open for another try.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace DynamicIPUpdate
{
	/// <summary>
	/// Registers a subdomain with the service and saves it in registration_info.xml.
	/// </summary>
	public class registerme : System.Windows.Forms.Form
	{
		private Label lbl_user_name;
		private Label lbl_password;
		private Label lbl_email;
		private Label lbl_subdomain;
		private TextBox txt_user_name;
		private TextBox txt_password;
		private TextBox txt_email;
		private TextBox txt_subdomain;
		private CheckBox chk_auto_ip_update;
		private Button btn_register;

		public registerme()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lbl_user_name = new System.Windows.Forms.Label();
			this.lbl_password = new System.Windows.Forms.Label();
			this.lbl_email = new System.Windows.Forms.Label();
			this.lbl_subdomain = new System.Windows.Forms.Label();
			this.txt_user_name = new System.Windows.Forms.TextBox();
			this.txt_password = new System.Windows.Forms.TextBox();
			this.txt_email = new System.Windows.Forms.TextBox();
			this.txt_subdomain = new System.Windows.Forms.TextBox();
			this.chk_auto_ip_update = new System.Windows.Forms.CheckBox();
			this.btn_register = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labels
			// 
			this.lbl_user_name.Location = new System.Drawing.Point(12, 15);
			this.lbl_user_name.Text = "User name";
			this.lbl_password.Location = new System.Drawing.Point(12, 41);
			this.lbl_password.Text = "Password";
			this.lbl_email.Location = new System.Drawing.Point(12, 67);
			this.lbl_email.Text = "Email";
			this.lbl_subdomain.Location = new System.Drawing.Point(12, 93);
			this.lbl_subdomain.Text = "Subdomain";
			// 
			// text boxes
			// 
			this.txt_user_name.Location = new System.Drawing.Point(120, 12);
			this.txt_user_name.Size = new System.Drawing.Size(180, 20);
			this.txt_password.Location = new System.Drawing.Point(120, 38);
			this.txt_password.PasswordChar = '*';
			this.txt_password.Size = new System.Drawing.Size(180, 20);
			this.txt_email.Location = new System.Drawing.Point(120, 64);
			this.txt_email.Size = new System.Drawing.Size(180, 20);
			this.txt_subdomain.Location = new System.Drawing.Point(120, 90);
			this.txt_subdomain.Size = new System.Drawing.Size(180, 20);
			// 
			// chk_auto_ip_update
			// 
			this.chk_auto_ip_update.Checked = true;
			this.chk_auto_ip_update.Location = new System.Drawing.Point(120, 116);
			this.chk_auto_ip_update.Size = new System.Drawing.Size(180, 20);
			this.chk_auto_ip_update.Text = "Update IP automatically";
			// 
			// btn_register
			// 
			this.btn_register.Location = new System.Drawing.Point(225, 145);
			this.btn_register.Text = "Register";
			this.btn_register.Click += new System.EventHandler(this.btn_register_Click);
			// 
			// registerme
			// 
			this.AcceptButton = this.btn_register;
			this.ClientSize = new System.Drawing.Size(312, 180);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.lbl_user_name, this.lbl_password, this.lbl_email, this.lbl_subdomain,
			this.txt_user_name, this.txt_password, this.txt_email, this.txt_subdomain,
			this.chk_auto_ip_update, this.btn_register});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "registerme";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Register subdomain";
			this.ResumeLayout(false);
		}
		#endregion

		private void btn_register_Click(object sender, System.EventArgs e)
		{
			web_data web = new web_data();
			// Each value is escaped, so characters such as & or + in a password reach the service
			// intact instead of splitting or changing form fields.
			WebResponse response = web.getPage("http://ddns-service.example/remote_register.php", "remote_register=1&user_name="+Uri.EscapeDataString(this.txt_user_name.Text.Trim())+"&password="+Uri.EscapeDataString(this.txt_password.Text.Trim())+"&email="+Uri.EscapeDataString(this.txt_email.Text.Trim())+"&subdomain="+Uri.EscapeDataString(this.txt_subdomain.Text.Trim()));
			string str_response = "";
			// A failed request gives null, which leaves an empty reply; that fails the check below
			// and shows an empty message.
			if(response != null)
			{
				str_response = new StreamReader(response.GetResponseStream()).ReadToEnd();
				response.Close();
			}
			string[] str_response_info = str_response.Split(new Char [] {'|'});
			if(str_response_info[0].Trim() == "Successfull")
			{
				reg_info registration = new reg_info();
				DataRow dr = registration.registration.NewRow();
				dr["user_name"]      = this.txt_user_name.Text.Trim();
				dr["password"]       = this.txt_password.Text.Trim();
				dr["email"]          = this.txt_email.Text.Trim();
				dr["subdomain"]      = this.txt_subdomain.Text.Trim();
				dr["ip"]             = str_response_info[1].Trim();
				dr["auto_ip_update"] = this.chk_auto_ip_update.Checked;
				registration.registration.Rows.Add(dr);
				new read_data().write(registration);
				this.Close();
			}
			else
			{
				MessageBox.Show(this, str_response, "Register");
			}
		}
	}
}
