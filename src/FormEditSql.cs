/*
 * Dialog for the SQL connection and service settings, read by the caller through its properties
 * after OK. The only action taken here is bService_Click, which uses ServiceController to stop the
 * named service if it is running, start it, and report the resulting status or the exception
 * message.
 */
using System;
using System.Drawing;
using System.ServiceProcess;
using System.Windows.Forms;

namespace Colposcopy
{
	/// <summary>
	/// Edits the SQL server name ("Computer\\Instance"), login, password, the SQL service name and
	/// whether the program starts that service, and (re)starts the service. StartSql is set when
	/// the dialog opens because the service could not be started.
	/// </summary>
	public class FormEditSql : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tServer;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tLogin;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox tPassword;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox tService;
		private System.Windows.Forms.CheckBox cbAutoService;
		private System.Windows.Forms.Button bService;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;

		public FormEditSql()
		{
			InitializeComponent();
		}

		public string Server
		{
			get { return tServer.Text; }
			set { tServer.Text = value; }
		}

		public string Login
		{
			get { return tLogin.Text; }
			set { tLogin.Text = value; }
		}

		public string Password
		{
			get { return tPassword.Text; }
			set { tPassword.Text = value; }
		}

		public string SqlServiceName
		{
			get { return tService.Text; }
			set { tService.Text = value; }
		}

		public bool AutoSqlServiceRun
		{
			get { return cbAutoService.Checked; }
			set { cbAutoService.Checked = value; }
		}

		/// <summary>
		/// This property is write-only. True gives the service button focus so the user can act on
		/// it at once; false leaves focus unchanged.
		/// </summary>
		public bool StartSql
		{
			set
			{
				if (value)
					ActiveControl = bService;
			}
		}

		/// <summary>
		/// Stops the service if it runs, then starts it and waits for Running.
		/// </summary>
		private void bService_Click(object sender, EventArgs e)
		{
			try
			{
				// The constructor does not validate the name. Using an unknown service name, or
				// lacking rights to control it, throws on Status, Stop or Start, and the catch
				// shows the message.
				ServiceController svc = new ServiceController(tService.Text);
				if (svc.Status == ServiceControllerStatus.Running)
				{
					svc.Stop();
					// Each wait blocks the UI thread for up to 60 seconds and throws
					// System.ServiceProcess.TimeoutException if the state is not reached.
					svc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(60));
				}
				// This line is also reached when the service was in any state other than Running.
				svc.Start();
				svc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(60));
				MessageBox.Show(tService.Text + ": " + svc.Status);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.tServer = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.tLogin = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.tPassword = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.tService = new System.Windows.Forms.TextBox();
			this.cbAutoService = new System.Windows.Forms.CheckBox();
			this.bService = new System.Windows.Forms.Button();
			this.bOK = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.label1.Location = new System.Drawing.Point(16, 18);
			this.label1.Size = new System.Drawing.Size(110, 20);
			this.label1.Text = "SQL Server";
			this.tServer.Location = new System.Drawing.Point(130, 16);
			this.tServer.Size = new System.Drawing.Size(250, 23);
			this.label2.Location = new System.Drawing.Point(16, 50);
			this.label2.Size = new System.Drawing.Size(110, 20);
			this.label2.Text = "Login";
			this.tLogin.Location = new System.Drawing.Point(130, 48);
			this.tLogin.Size = new System.Drawing.Size(250, 23);
			this.label3.Location = new System.Drawing.Point(16, 82);
			this.label3.Size = new System.Drawing.Size(110, 20);
			this.label3.Text = "Password";
			this.tPassword.Location = new System.Drawing.Point(130, 80);
			this.tPassword.Size = new System.Drawing.Size(250, 23);
			this.tPassword.PasswordChar = '*';
			this.label4.Location = new System.Drawing.Point(16, 122);
			this.label4.Size = new System.Drawing.Size(110, 20);
			this.label4.Text = "SQL service";
			this.tService.Location = new System.Drawing.Point(130, 120);
			this.tService.Size = new System.Drawing.Size(250, 23);
			this.cbAutoService.Location = new System.Drawing.Point(130, 150);
			this.cbAutoService.Size = new System.Drawing.Size(250, 22);
			this.cbAutoService.Text = "Start the service at program start";
			this.bService.Location = new System.Drawing.Point(130, 178);
			this.bService.Size = new System.Drawing.Size(160, 28);
			this.bService.Text = "Start/Restart service";
			this.bService.Click += new System.EventHandler(this.bService_Click);
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.Location = new System.Drawing.Point(200, 222);
			this.bOK.Size = new System.Drawing.Size(86, 28);
			this.bOK.Text = "OK";
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(294, 222);
			this.bCancel.Size = new System.Drawing.Size(86, 28);
			this.bCancel.Text = "Cancel";
			this.AcceptButton = this.bOK;
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(396, 262);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.label1, this.tServer, this.label2, this.tLogin, this.label3, this.tPassword,
				this.label4, this.tService, this.cbAutoService, this.bService, this.bOK, this.bCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FormEditSql";
			this.Text = "Setup SQL Server";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
