/*
 * Checks at startup that the SQL Server service is running, that the server accepts the configured
 * login on master, and that the Colposcopy database is reachable. When that database is not
 * reachable, it is attached from the application's data folder. Settings are read from and written
 * back to a ClassConfigureFile under /colposcopy/config/, and FormEditSql dialogs collect
 * corrected values. Each connection test opens on a worker thread while the UI thread polls the
 * shared bFinished and bConnectionSuccess flags and animates a marker in tStatus. Callers run
 * CheckDB and then read the settings back from the properties.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.ServiceProcess;
using LibConfigureFile;
using DbAgent;
using System.Data.SqlClient;
using System.Threading;

namespace Colposcopy
{
	public class FormConfigureDB : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tStatus;
		private System.ComponentModel.Container components = null;


		private string m_server;
		private string m_login;
		private string m_password;
		private System.Windows.Forms.Button bCheck;
		
		private DbAgent.CDbAgent m_dbMaster;
		/// <summary>
		/// Set when the user cancels the attach prompt or an attach throws; CheckDB then returns
		/// false.
		/// </summary>
		private bool exitClick;
		/// <summary>
		/// Written by the worker thread once Open has returned or failed. testSqlConnection polls
		/// it and resets it after each test.
		/// </summary>
		private bool bFinished;
		
		private SqlConnection sqlCon;
		/// <summary>
		/// Result of the last Open on the worker thread, reset to false before each thread starts.
		/// </summary>
		private bool bConnectionSuccess;
		private System.Windows.Forms.Button bCancel;
		private Thread sqlOpenThread;

		private string serviceName;
		private bool bAutoSqlService = true;

		/// <summary>
		/// for check connection result, true mean success
		/// </summary>
		public bool ConnectionSuccess
		{
			get{ return bConnectionSuccess;}
		}
		/// <summary>
		/// sql server name as "Computer name\\instance name"
		/// </summary>
		public string Server
		{
			get{ return m_server;}
		}
		/// <summary>
		/// sql login id
		/// </summary>
		public string Login
		{
			get
			{
				return m_login;
			}
		}
		/// <summary>
		/// sql login password
		/// </summary>
		public string Password
		{
			get
			{
				return m_password;
			}
		}
		/// <summary>
		/// sql service name
		/// </summary>
		public string SqlServiceName
		{
			get
			{
				return serviceName;
			}
			set
			{
				serviceName = value;
			}
		}
		/// <summary>
		/// if the sql service is stopped, try to start it
		/// </summary>
		public bool AutoSqlService
		{
			get
			{
				return bAutoSqlService;
			}
			set
			{
				bAutoSqlService = value;
			}
		}

		public FormConfigureDB()
		{
			InitializeComponent();
			this.Load += FormConfigureDB_Load;
		}

		private void FormConfigureDB_Load(object sender,EventArgs e)
		{
		}
		/// <summary>
		/// Clean up any resources being used.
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
			this.label1 = new System.Windows.Forms.Label();
			this.tStatus = new System.Windows.Forms.TextBox();
			this.bCheck = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 46);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(153, 19);
			this.label1.TabIndex = 0;
			this.label1.Text = "Database action  status:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tStatus
			// 
			this.tStatus.AcceptsReturn = true;
			this.tStatus.BackColor = System.Drawing.Color.DarkKhaki;
			this.tStatus.Location = new System.Drawing.Point(0, 68);
			this.tStatus.Multiline = true;
			this.tStatus.Name = "tStatus";
			this.tStatus.Size = new System.Drawing.Size(586, 220);
			this.tStatus.TabIndex = 1;
			// 
			// bCheck
			// 
			this.bCheck.Enabled = false;
			this.bCheck.Location = new System.Drawing.Point(340, 3);
			this.bCheck.Name = "bCheck";
			this.bCheck.Size = new System.Drawing.Size(99, 58);
			this.bCheck.TabIndex = 5;
			this.bCheck.Text = "Check Database connection";
			this.bCheck.Visible = false;
			this.bCheck.Click += new System.EventHandler(this.bCheck_Click);
			// 
			// bCancel
			// 
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Enabled = false;
			this.bCancel.Location = new System.Drawing.Point(481, 3);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(90, 58);
			this.bCancel.TabIndex = 6;
			this.bCancel.Text = "Cancel";
			this.bCancel.UseVisualStyleBackColor = true;
			this.bCancel.Visible = false;
			this.bCancel.Click += new System.EventHandler(this.bCancel_Click_1);
			// 
			// FormConfigureDB
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(591, 295);
			this.ControlBox = false;
			this.Controls.Add(this.bCancel);
			this.Controls.Add(this.bCheck);
			this.Controls.Add(this.tStatus);
			this.Controls.Add(this.label1);
			this.Name = "FormConfigureDB";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Check SQL MSDE & Colpocopy Database";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Returns false when the user declines setup, cancels the edit dialog or the attach
		/// prompt, or an attach throws. Returns true when both connection tests pass, or when the
		/// user declines to retry the Colposcopy connection. The form is shown modeless so tStatus
		/// can report progress while this runs on the UI thread.
		/// </summary>
		public bool CheckDB(ClassConfigureFile reader, IWin32Window owner)
		{
			this.StartPosition = FormStartPosition.CenterParent;
			this.Show(owner);
			
			this.exitClick = false;

			try
			{
				//#A2.8.19#, auto sql Service, sql service name
				bAutoSqlService = Mainform.ConvertToBoolean(reader.read("/colposcopy/config/autoSqlService"));
				serviceName = reader.read("/colposcopy/config/sqlServiceName");
				
				if (bAutoSqlService)
				{
					
					// Only the Stopped and StopPending states trigger a start; a service in any
					// other state is left as it is.
					using (ServiceController svc = new ServiceController(serviceName))
					{
						tStatus.Text = "Check SQL service status: " + svc.Status.ToString() + "\r\n";
						if (svc.Status.Equals(ServiceControllerStatus.Stopped)
							|| svc.Status.Equals(ServiceControllerStatus.StopPending))
						{
							MessageBox.Show(serviceName + " service had stop, Thaicolpo will try to start it");
							svc.Start();
							tStatus.Text += serviceName + " status: " + svc.Status.ToString();
							// A service still not Running after 30 s throws a TimeoutException, which
							// leads to the service editor below.
							svc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
							tStatus.Text += " -> " + svc.Status.ToString() + "\r\n";
						}
					}
					
				}
			
			}
			catch(Exception ex)
			{
				// Any failure above, such as an unknown service name or a start timeout, opens the
				// service editor. Its values are saved only on OK, and the checks carry on either
				// way.
				MessageBox.Show(ex.Message);

				FormEditSql form = new FormEditSql();
				form.StartSql = true;
				form.SqlServiceName = serviceName;
				form.AutoSqlServiceRun = bAutoSqlService;
				if (form.ShowDialog() == DialogResult.OK)
				{
					reader.update("/colposcopy/config/sqlServiceName",form.SqlServiceName);
					reader.update("/colposcopy/config/autoSqlService",form.AutoSqlServiceRun.ToString());
					serviceName = form.SqlServiceName;
					bAutoSqlService = form.AutoSqlServiceRun;
				}
				
			}
			

			m_server = reader.read("/colposcopy/config/server");
			m_login = reader.read("/colposcopy/config/login");
			m_password = reader.read("/colposcopy/config/password");
			tStatus.Text += "1.Check SQL:" + m_server + " service\r\n";
			this.Refresh();

            // A failure on master means the server or login setting is wrong, so the user is
            // offered the settings editor. A missing Colposcopy database is handled separately
            // below.
            if (!this.testSqlConnection(m_server, m_login, m_password, "master")) 
			{
                //connection fail.
                if (MessageBox.Show("ไม่สามารถติดต่อกับ SQL server ตามที่ระบุไว้ได้ ท่านจะเข้าหน้าจอ Setup ข้อมูล หรือไม่?", 
					"SQL connection fail", MessageBoxButtons.YesNo) == DialogResult.No) 
				{
					return false;
				}

				FormEditSql fConfigure = new FormEditSql();
				fConfigure.Server = m_server;
				fConfigure.Login = m_login;
				fConfigure.Password = m_password;
				//#A2.8.19# 3 field configuration adder 
				fConfigure.SqlServiceName = serviceName;
				fConfigure.AutoSqlServiceRun = bAutoSqlService;
				// Cancel ends the check. On OK, all five settings are saved, and the edited values
				// go straight to the Colposcopy test without retesting master.
				if (fConfigure.ShowDialog() == DialogResult.Cancel)
				{
					this.exitClick = true;
					return false;
				}

				m_server = fConfigure.Server;
				m_login = fConfigure.Login;
				m_password = fConfigure.Password;

				//#A2.8.19# - change sql Service & auto config
				serviceName = fConfigure.SqlServiceName;
				bAutoSqlService = fConfigure.AutoSqlServiceRun;


				reader.update("/colposcopy/config/server",m_server);
				reader.update("/colposcopy/config/login",m_login);
				reader.update("/colposcopy/config/password",m_password);
				//#A2.8.19# - change sql Service
				reader.update("/colposcopy/config/sqlServiceName",serviceName);
				reader.update("/colposcopy/config/autoSqlService",bAutoSqlService.ToString());
				fConfigure.Close();
				fConfigure.Dispose();

				this.tStatus.Text = "\r\nRecheck...\r\n";
				this.tStatus.Text = "1.Check SQL:" + m_server + " service available?\r\n";
			}

			if (!exitClick)
			{
				this.tStatus.Text += "2.Check DataBase: Colposcopy available?\r\n";
				if (!this.testSqlConnection(m_server,m_login,m_password,"Colposcopy")) 
				{

					if (MessageBox.Show("ไม่สามารถติดต่อกับไฟล์ฐานข้อมูล Colposcopy ได้ ท่านจะลองเชื่อมต่อใหม่อีกครั้ง หรือไม่?", 
						"Connect database Colposcolpy Fail", MessageBoxButtons.YesNo) == DialogResult.No) 
					{
						// Declining the retry still returns true, so the caller continues without
						// the Colposcopy database.
						return true;
					}
					tStatus.Text += "RETRY AGAIN!";
                //database not available
                this.Refresh();//#4.5.8.21
                tStatus.Text += "WAITING AND RETRY AGAIN!";
                // Loops until the Colposcopy connection succeeds or the user cancels the attach
                // prompt. Each pass attaches Colposcopy_data.mdf and Colposcopy_Log.LDF from the
                // data folder under StartupPath, then waits 4 s before retesting.
                while (!this.testSqlConnection(m_server, m_login, m_password, "Colposcopy"))
                {
                    tStatus.Text += "  - Database not available" + "\r\n";
                    tStatus.Text += "  - Begin to attach Colposcopy database, please wait...";
					m_dbMaster = new DbAgent.CDbAgent(m_server, m_login, m_password, "master");

					try
					{
						if ((MessageBox.Show("Begin to attached Colposcopy database",
							"WARNNING!", MessageBoxButtons.OKCancel) == DialogResult.Cancel))
						{

							this.exitClick = true;
							break;
						}

                        m_dbMaster.AttachedDB("Colposcopy",
                       System.Windows.Forms.Application.StartupPath + @"\data\" + @"Colposcopy_data.mdf",
                       System.Windows.Forms.Application.StartupPath + @"\data\" + @"Colposcopy_Log.LDF");
                    }
                        
					catch(Exception ex)
					{
						MessageBox.Show(ex.Message + "Please check Colposcopy_Data.MDF file\n\r"); 
						// An attach error does not leave the loop. The wait and retest still
						// follow, but exitClick makes CheckDB return false even if a later test
						// connects.
						this.exitClick = true;
						
					}
					System.Threading.Thread.Sleep(4000);
					this.tStatus.Text = "2.Check DataBase: Colposcopy available?\r\n";
                  }//while
                    
					

                }
			}
			if(this.exitClick)
			{				
				return false;
			}

			return true;
		}

		/// <summary>
		/// Uses SQL Server authentication with the given login, and null arguments become empty
		/// strings. The UI thread is blocked until the worker reports, and the result is whether
		/// Open succeeded.
		/// </summary>
		private bool testSqlConnection(string Server, string Login, string Password,string catalog)
		{
            SqlConnectionStringBuilder cnnBuilder = new SqlConnectionStringBuilder();
			cnnBuilder.DataSource = Server ?? "";
			cnnBuilder.InitialCatalog = catalog ?? "";
			cnnBuilder.UserID = Login ?? "";
			cnnBuilder.Password = Password ?? "";
			sqlCon = new SqlConnection(cnnBuilder.ConnectionString);
			
			tStatus.Text += "  -Test connection to " + catalog + ",Please Wait...";
			this.Refresh();

			sqlOpenThread = new Thread(new ThreadStart(this.openConnection));
			this.bConnectionSuccess = false;
			sqlOpenThread.Start();
			int i = 0;
			tStatus.Text += "#\\";
			// Every 500 ms the "#\" marker is swapped with "#/" and back, giving a spinning mark
			// at the end of the status text until the worker sets bFinished.
			while (!bFinished)
			{
				if (i % 2 > 0)
				{
					tStatus.Text = tStatus.Text.Replace("#\\","#/");
				}
				else
				{
					tStatus.Text = tStatus.Text.Replace("#/","#\\");
				}
				tStatus.Refresh();
				Thread.Sleep(500);
				i++;
			}


			tStatus.Text = tStatus.Text.Replace("#\\","");
			tStatus.Text = tStatus.Text.Replace("#/","");
			tStatus.Refresh();
			this.bFinished = false;
			this.sqlOpenThread = null;
			if(this.bConnectionSuccess)
			{
                tStatus.Text += "OK! Connection state:";
                if (sqlCon.State == ConnectionState.Open)
                {
                    tStatus.Text += "Success!\r\n";
                }
                else
                {
                    tStatus.Text += "Fail!\r\n";
                }
                sqlCon.Close();
			    this.Refresh();
                return true;
			}

            tStatus.Text += "Connection Fail!\r\n";
            this.Refresh();
            return false;
        }

		/// <summary>
		/// Runs on sqlOpenThread. An Open failure is shown in a message box from this thread and
		/// reported through bConnectionSuccess. bFinished is set last, so the poller sees the final
		/// result.
		/// </summary>
		private void openConnection()
		{
		
			this.bFinished = false;
			try
			{
				sqlCon.Open();
				this.bConnectionSuccess = true;
			}
			catch (Exception err)
			{
				this.bConnectionSuccess = false;
				MessageBox.Show(err.Message);
			}
			this.bFinished = true;
			
		}

		/// <summary>
		/// Disabled and hidden in the designer; reruns the Colposcopy test with the stored
		/// settings.
		/// </summary>
		private void bCheck_Click(object sender, System.EventArgs e)
		{
			tStatus.Text = "";
			if( !this.testSqlConnection(m_server,m_login,m_password,"Colposcopy")) 
			{
				MessageBox.Show("Colposcopy_Data.MDF file may error!.\n\r" + "Please check the file at [ApplicationFolder]\\data\n\r" +
					"Or Database is still attaching the file, please Click [Check connection] again.\n\r");
			}
		}

		/// <summary>
		/// Disabled and hidden in the designer. Aborts a running test thread, logs the cancellation
		/// and closes the form.
		/// </summary>
		private void bCancel_Click_1(object sender, System.EventArgs e)
		{
			try
			{
				if(sqlOpenThread.ThreadState == System.Threading.ThreadState.Running)
				{
					sqlOpenThread.Abort();
				}
			}
			catch (Exception err)
			{
				System.Windows.Forms.MessageBox.Show(err.Message);
			}
			this.tStatus.Text += "\r\nTest connection Terminated by USER\r\n";
			Refresh();
			this.Close();
		}


	}
}
