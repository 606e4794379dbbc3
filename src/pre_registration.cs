/*
 * Fixed, centered question dialog; Enter presses Yes and Escape presses No, and each button's
 * DialogResult ends a modal showing with its value.
 */
using System;
using System.Windows.Forms;

namespace DynamicIPUpdate
{
	/// <summary>
	/// Asks whether to register a subdomain now: Yes returns DialogResult.Yes, No returns DialogResult.No.
	/// </summary>
	public class pre_registration : System.Windows.Forms.Form
	{
		private Label lbl_question;
		private Button btn_yes;
		private Button btn_no;

		public pre_registration()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lbl_question = new System.Windows.Forms.Label();
			this.btn_yes = new System.Windows.Forms.Button();
			this.btn_no = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lbl_question
			// 
			this.lbl_question.Location = new System.Drawing.Point(12, 12);
			this.lbl_question.Size = new System.Drawing.Size(300, 40);
			this.lbl_question.Text = "No subdomain is registered on this computer.\r\nDo you want to register a subdomain now?";
			// 
			// btn_yes
			// 
			this.btn_yes.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.btn_yes.Location = new System.Drawing.Point(156, 60);
			this.btn_yes.Text = "Yes";
			// 
			// btn_no
			// 
			this.btn_no.DialogResult = System.Windows.Forms.DialogResult.No;
			this.btn_no.Location = new System.Drawing.Point(237, 60);
			this.btn_no.Text = "No";
			// 
			// pre_registration
			// 
			this.AcceptButton = this.btn_yes;
			this.CancelButton = this.btn_no;
			this.ClientSize = new System.Drawing.Size(324, 95);
			this.Controls.Add(this.lbl_question);
			this.Controls.Add(this.btn_yes);
			this.Controls.Add(this.btn_no);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "pre_registration";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Register";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
