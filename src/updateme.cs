/*
 * Loads the saved registration through read_data in the constructor. User name, subdomain and IP
 * are shown as fixed text, and only the password, email and auto-update flag can be edited. Save
 * writes the same DataSet back through the same reader and closes. Cancel closes without writing,
 * so the file is left as it was.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace DynamicIPUpdate
{
	/// <summary>
	/// Shows the saved registration and changes its password, email and automatic IP update.
	/// </summary>
	public class updateme : System.Windows.Forms.Form
	{
		private Label lbl_registration;
		private Label lbl_password;
		private Label lbl_email;
		private TextBox txt_password;
		private TextBox txt_email;
		private CheckBox chk_auto_ip_update;
		private Button btn_save;
		private Button btn_cancel;
		private read_data reader;
		private reg_info registration;

		public updateme()
		{
			InitializeComponent();
			this.reader = new read_data();
			this.registration = this.reader.read();
			// The constructor reads row 0, so this form can only be opened once a registration has
			// been saved.
			DataRow dr = this.registration.registration.Rows[0];
			this.lbl_registration.Text = "User name: " + dr["user_name"] + "\r\nSubdomain: " + dr["subdomain"] + "\r\nIP: " + dr["ip"];
			this.txt_password.Text = dr["password"].ToString();
			this.txt_email.Text = dr["email"].ToString();
			this.chk_auto_ip_update.Checked = Convert.ToBoolean(dr["auto_ip_update"]);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lbl_registration = new System.Windows.Forms.Label();
			this.lbl_password = new System.Windows.Forms.Label();
			this.lbl_email = new System.Windows.Forms.Label();
			this.txt_password = new System.Windows.Forms.TextBox();
			this.txt_email = new System.Windows.Forms.TextBox();
			this.chk_auto_ip_update = new System.Windows.Forms.CheckBox();
			this.btn_save = new System.Windows.Forms.Button();
			this.btn_cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labels
			// 
			this.lbl_registration.Location = new System.Drawing.Point(12, 12);
			this.lbl_registration.Size = new System.Drawing.Size(288, 45);
			this.lbl_password.Location = new System.Drawing.Point(12, 67);
			this.lbl_password.Text = "Password";
			this.lbl_email.Location = new System.Drawing.Point(12, 93);
			this.lbl_email.Text = "Email";
			// 
			// text boxes
			// 
			this.txt_password.Location = new System.Drawing.Point(120, 64);
			this.txt_password.PasswordChar = '*';
			this.txt_password.Size = new System.Drawing.Size(180, 20);
			this.txt_email.Location = new System.Drawing.Point(120, 90);
			this.txt_email.Size = new System.Drawing.Size(180, 20);
			// 
			// chk_auto_ip_update
			// 
			this.chk_auto_ip_update.Location = new System.Drawing.Point(120, 116);
			this.chk_auto_ip_update.Size = new System.Drawing.Size(180, 20);
			this.chk_auto_ip_update.Text = "Update IP automatically";
			// 
			// btn_save
			// 
			this.btn_save.Location = new System.Drawing.Point(144, 145);
			this.btn_save.Text = "Save";
			this.btn_save.Click += new System.EventHandler(this.btn_save_Click);
			// 
			// btn_cancel
			// 
			this.btn_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btn_cancel.Location = new System.Drawing.Point(225, 145);
			this.btn_cancel.Text = "Cancel";
			// 
			// updateme
			// 
			this.AcceptButton = this.btn_save;
			this.CancelButton = this.btn_cancel;
			this.ClientSize = new System.Drawing.Size(312, 180);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.lbl_registration, this.lbl_password, this.lbl_email, this.txt_password, this.txt_email,
			this.chk_auto_ip_update, this.btn_save, this.btn_cancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "updateme";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Update registration";
			this.ResumeLayout(false);
		}
		#endregion

		private void btn_save_Click(object sender, System.EventArgs e)
		{
			DataRow dr = this.registration.registration.Rows[0];
			dr["password"]       = this.txt_password.Text.Trim();
			dr["email"]          = this.txt_email.Text.Trim();
			dr["auto_ip_update"] = this.chk_auto_ip_update.Checked;
			// The whole DataSet is written back, so the fields not shown for editing keep their
			// loaded values.
			this.reader.write(this.registration);
			this.Close();
		}
	}
}
