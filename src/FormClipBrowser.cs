/*
 * Lists a patient's video clip files from the capture folder, with each clip's creation time
 * parsed from its file name and the visit dates that reference it. Clips can be played, referenced
 * or deleted. On Load the patient's clip list is fetched from the database into dvClip, then
 * updateListViewClip rebuilds the rows from the files on disk and filters dvClip once per file.
 * Clicking a row plays the clip in the shared FormMediaPlay. Checked rows are either passed to
 * OnAddRefListEvent subscribers or, if unreferenced, deleted from disk. The third column's "No
 * Reference" text is the marker that the select and delete buttons test.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.ServiceProcess;
using System.Data.OleDb;
using System.Data.SqlClient;
using MediaPlayer;
using DbAgent;

namespace Colposcopy
{
	public class FormClipBrowser : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listViewClip;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tPatient;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button bBrowserAddList;
		private System.Windows.Forms.Button bBrowserDelete;
		private System.Windows.Forms.Button bBrowserExit;
		private FormMediaPlay m_playMedia;
		private CDbAgent m_dbAgent;
		private System.Windows.Forms.Button bSelectNoRef;
		private System.Windows.Forms.Button bUnselect;
		private System.Data.DataSet dsClipList;
		/// <summary>
		/// View over the PatientClipList table. It is created in Load, so updateListViewClip can
		/// only run after Load has filled it.
		/// </summary>
		private DataView dvClip;
        private System.Windows.Forms.ToolTip toolTip1;
		private string m_patient_id;
		private string setupVideoPath;
		/// <summary>
		/// Lower-case extensions with their leading dot, such as ".avi". An entry of ".*" turns off
		/// extension filtering.
		/// </summary>
		private string[] arrayVideoFilter;

		public FormClipBrowser(string patient_id, string patientName, FormMediaPlay playMedia, CDbAgent dbA, string videoPath, string videoFilter)
		{
			InitializeComponent();
			arrayVideoFilter = videoFilter.Split(',');
			this.m_playMedia = playMedia;
			this.setupVideoPath = videoPath;
			this.m_dbAgent = dbA;

			this.tPatient.Text = patientName;
			
			listViewClip.View = System.Windows.Forms.View.Details;
			listViewClip.CheckBoxes = true;
			listViewClip.LabelEdit = false;
			listViewClip.AllowColumnReorder = false;
			listViewClip.GridLines = true;
			listViewClip.FullRowSelect = true;		
			listViewClip.Scrollable = true;
			listViewClip.Columns.Add("[/] Mark for row selection", 196, HorizontalAlignment.Left);
			listViewClip.Columns.Add("Created Date of V.Clip", 120, HorizontalAlignment.Left);
			listViewClip.Columns.Add("Reference to Visit date", 200, HorizontalAlignment.Left);

            toolTip1.SetToolTip(this.listViewClip, "Click at any row to play video clip");
            listViewClip.SelectedIndexChanged += listViewClip_SelectedIndexChanged;

            this.Load += FormClipBrowser_Load;
			m_patient_id = patient_id;
		}

		/// <summary>
		/// Rows come from the files on disk, not from the database, so a clip with no database row
		/// still appears, marked "No Reference".
		/// </summary>
		private void updateListViewClip()
		{
			string lookFor = "ClipLog" + m_patient_id + "_*.*";
			string[] arrayClips;
			// With ".*" every matching file is taken and the window title shows the search
			// pattern; otherwise a file is kept only if its lowercased extension is in the filter.
			if (arrayVideoFilter.Contains(".*"))
			{
				arrayClips = Directory.GetFiles(setupVideoPath, lookFor);
				this.Text = this.setupVideoPath + @"\" + lookFor;
			}
			else
			{
				arrayClips = Directory.GetFiles(setupVideoPath, lookFor)
					.Where(f => arrayVideoFilter.Contains(new System.IO.FileInfo(f).Extension.ToLower()))
					.ToArray();
			}

			this.listViewClip.Items.Clear();
			foreach (var clip in arrayClips)
			{
				string file = Path.GetFileName(clip);
				
				ListViewItem item = new ListViewItem();
				item.Text = file;
				int underscore = file.IndexOf("_", 0);
				// Takes the text between the first underscore and the last four characters, which
				// are the extension with its dot. For ClipLog7_A-B-C-D-E-F.avi this gives
				// A-B-C-D-E-F, shown below as C/B/A D:E:F. A name with fewer than six
				// dash-separated parts throws here.
				string[] dateParts = file.Substring(underscore + 1, file.Length - underscore - 5).Split('-');

				item.SubItems.Add(dateParts[2] + @"/" + dateParts[1] + @"/" + dateParts[0] + @" " + dateParts[3] + @":" + dateParts[4] + @":" + dateParts[5]);

				// Single quotes are doubled so the file name stays a valid string literal in the
				// RowFilter expression.
				dvClip.RowFilter = "ClipFileName = '" + file.Replace("'", "''") + "'";
				
				if (dvClip.Count > 0)
				{
					string visitDates = "";
					for (int k = 0; k < dvClip.Count; k++)
					{
						// With several referencing visits, each date gets a " *" prefix; a single
						// visit date is shown bare.
						if (dvClip.Count > 1)
						{
							visitDates += " *";
						}
						visitDates += dvClip[k].Row["VisitDateTime"].ToString();
					}
					item.SubItems.Add(visitDates);
				}
				else
				{
					item.SubItems.Add("No Reference");
				}
				listViewClip.Items.Add(item);
			}
			listViewClip.Refresh();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.listViewClip = new System.Windows.Forms.ListView();
			this.label1 = new System.Windows.Forms.Label();
			this.tPatient = new System.Windows.Forms.TextBox();
			this.bBrowserAddList = new System.Windows.Forms.Button();
			this.bBrowserDelete = new System.Windows.Forms.Button();
			this.bBrowserExit = new System.Windows.Forms.Button();
			this.bSelectNoRef = new System.Windows.Forms.Button();
			this.bUnselect = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// listViewClip
			// 
			this.listViewClip.Location = new System.Drawing.Point(13, 105);
			this.listViewClip.Name = "listViewClip";
			this.listViewClip.Size = new System.Drawing.Size(819, 269);
			this.listViewClip.TabIndex = 0;
			this.listViewClip.UseCompatibleStateImageBehavior = false;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(25, 23);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(192, 24);
			this.label1.TabIndex = 1;
			this.label1.Text = "All Clip file for Patient:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tPatient
			// 
			this.tPatient.BackColor = System.Drawing.Color.DarkKhaki;
			this.tPatient.Location = new System.Drawing.Point(231, 23);
			this.tPatient.Name = "tPatient";
			this.tPatient.Size = new System.Drawing.Size(601, 26);
			this.tPatient.TabIndex = 2;
			// 
			// bBrowserAddList
			// 
			this.bBrowserAddList.Location = new System.Drawing.Point(25, 386);
			this.bBrowserAddList.Name = "bBrowserAddList";
			this.bBrowserAddList.Size = new System.Drawing.Size(346, 33);
			this.bBrowserAddList.TabIndex = 3;
			this.bBrowserAddList.Text = "Add to Today Visit V.Clip reference List";
			this.bBrowserAddList.Click += new System.EventHandler(this.bBrowserAddList_Click);
			// 
			// bBrowserDelete
			// 
			this.bBrowserDelete.Location = new System.Drawing.Point(397, 386);
			this.bBrowserDelete.Name = "bBrowserDelete";
			this.bBrowserDelete.Size = new System.Drawing.Size(268, 33);
			this.bBrowserDelete.TabIndex = 4;
			this.bBrowserDelete.Text = "Permanently Delete V.Clip file";
			this.bBrowserDelete.Click += new System.EventHandler(this.bBrowserDelete_Click);
			// 
			// bBrowserExit
			// 
			this.bBrowserExit.Location = new System.Drawing.Point(691, 386);
			this.bBrowserExit.Name = "bBrowserExit";
			this.bBrowserExit.Size = new System.Drawing.Size(120, 33);
			this.bBrowserExit.TabIndex = 5;
			this.bBrowserExit.Text = "Exit";
			this.bBrowserExit.Click += new System.EventHandler(this.bBrowserExit_Click);
			// 
			// bSelectNoRef
			// 
			this.bSelectNoRef.Location = new System.Drawing.Point(13, 70);
			this.bSelectNoRef.Name = "bSelectNoRef";
			this.bSelectNoRef.Size = new System.Drawing.Size(230, 34);
			this.bSelectNoRef.TabIndex = 6;
			this.bSelectNoRef.Text = "Select No Reference Row";
			this.bSelectNoRef.Click += new System.EventHandler(this.bSelectNoRef_Click);
			// 
			// bUnselect
			// 
			this.bUnselect.Location = new System.Drawing.Point(256, 70);
			this.bUnselect.Name = "bUnselect";
			this.bUnselect.Size = new System.Drawing.Size(167, 34);
			this.bUnselect.TabIndex = 7;
			this.bUnselect.Text = "Unselect All Row";
			this.bUnselect.Click += new System.EventHandler(this.bUnselect_Click);
			// 
			// FormClipBrowser
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 19);
			this.ClientSize = new System.Drawing.Size(925, 443);
			this.ControlBox = false;
			this.Controls.Add(this.bUnselect);
			this.Controls.Add(this.bSelectNoRef);
			this.Controls.Add(this.bBrowserExit);
			this.Controls.Add(this.bBrowserDelete);
			this.Controls.Add(this.bBrowserAddList);
			this.Controls.Add(this.tPatient);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.listViewClip);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FormClipBrowser";
			this.Text = "Video Clip Browser";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		private void bBrowserExit_Click(object sender, System.EventArgs e)
		{
			m_playMedia.Hide();
			this.Close();
		}

		/// <summary>
		/// Fires on both selection and deselection. When there is no focused item, the exception is
		/// caught and shown instead of playing.
		/// </summary>
		private void listViewClip_SelectedIndexChanged(object sender, System.EventArgs e)
		{	
			try
			{
				m_playMedia.PlayClip(setupVideoPath + @"\" 
					+ listViewClip.Items[listViewClip.FocusedItem.Index].Text);	
			}
			catch (Exception err)
			{
				MessageBox.Show(err.Message);
			}
		}

        public class AddRefListEventArgs : EventArgs
		{
			private string[] file;

			public AddRefListEventArgs(string[] FileName)
			{
				this.file = FileName;
			}
			public string[] ClipFileName
			{
				get{ return this.file; }
			}
		}

		public delegate void OnAddRefListEventHandler(object sender,AddRefListEventArgs e);
		public event OnAddRefListEventHandler OnAddRefListEvent;

		/// <summary>
		/// Checked rows are counted first so the array passed to subscribers has exactly that size.
		/// The event is raised only after the user confirms with OK, and only if something has
		/// subscribed.
		/// </summary>
		private void bBrowserAddList_Click(object sender, System.EventArgs e)
		{
			int i;
			int ncheck = 0;
			for (i = 0; i < listViewClip.Items.Count; i++)
			{
				if (listViewClip.Items[i].Checked  == true)
				{
					ncheck++;
				}	
			}
			if (ncheck > 0)
			{
				if (MessageBox.Show("There are " + ncheck.ToString() + " Video Clip to be refered in Today Visit V.Clip list.\n\n" +
									"Click OK to confirm to add reference!",
					" CAUTION !",  MessageBoxButtons.OKCancel) == DialogResult.OK)
				{
					string[] cleanFileList = new string[ncheck];
					ncheck = 0;
					for (i = 0; i < listViewClip.Items.Count; i++)
					{
						
						if (listViewClip.Items[i].Checked  == true)
						{
							try
							{
								cleanFileList[ncheck++] = listViewClip.Items[i].Text;
							}
							catch (Exception ex)
							{
								MessageBox.Show(ex.Message);
							}
						}
					}
					if (OnAddRefListEvent != null)
					{
						OnAddRefListEvent(this,new AddRefListEventArgs(cleanFileList));
					}
				}
			}
			else
			{
				MessageBox.Show("There is no video clip to be deleted");
			}
		}

		/// <summary>
		/// Only unreferenced clips can be deleted. The first pass unchecks each referenced row with
		/// a message and counts only "No Reference" rows.
		/// </summary>
		private void bBrowserDelete_Click(object sender, System.EventArgs e)
		{
			int nDelete = 0;
			for (int i = 0; i < listViewClip.Items.Count; i++)
			{
				if (listViewClip.Items[i].Checked  == true)
				{
					if (listViewClip.Items[i].SubItems[2].Text == "No Reference")
					{
						nDelete ++;
					}
					else
					{
						MessageBox.Show("You can not delete clipFile that beeing refered by Patient record.\n Program will do an un-checked for you!");
						listViewClip.Items[i].Checked = false;
					}
				}
			}

			if (nDelete > 0)
			{
				if (MessageBox.Show("There are " + nDelete.ToString() + " Video Clip to be permanently deleted from the ..\\capture folder.\n\n" +
									"Click OK to confirm delete!",
										" CAUTION !",  MessageBoxButtons.OKCancel) == DialogResult.OK)
				{
					// If the player has a file loaded, it is switched to ClipLogBlank.avi and
					// cleaned up before anything is deleted. The 1 s and 4 s pauses block the UI
					// thread.
					if (m_playMedia.PlayFileName != string.Empty)
					{

						m_playMedia.PlayClip(setupVideoPath + @"\ClipLogBlank.avi");
						System.Threading.Thread.Sleep(1000);
						m_playMedia.PlayerCleanUp();
						System.Threading.Thread.Sleep(4000);

					}
					// A failed delete is reported, and the loop goes on with the next row. The
					// "Deleted" text does not last, because the list is rebuilt from disk right
					// after.
					for (int i = listViewClip.Items.Count - 1; i >= 0; i--)
					{
						if (listViewClip.Items[i].Checked  == true)
						{
							if (listViewClip.Items[i].SubItems[2].Text == "No Reference")
							{
								//delete file from hard disk
								try
								{
									System.IO.File.Delete(setupVideoPath + @"\" + listViewClip.Items[i].Text);
									listViewClip.Items[i].Text = "Deleted";
								}
								catch (Exception ex)
								{
									MessageBox.Show(ex.Message);
								}
							}
						}
					}
					updateListViewClip();
				}
			}
			else
			{
				MessageBox.Show("There is no video clip to be deleted");
			}
		}

		private void bSelectNoRef_Click(object sender, System.EventArgs e)
		{
			for (int i = 0; i < listViewClip.Items.Count; i++)
			{
				if (listViewClip.Items[i].SubItems[2].Text  == "No Reference")
				{
					listViewClip.Items[i].Checked = true;
				}
			}		
		}

		private void bUnselect_Click(object sender, System.EventArgs e)
		{
			for (int i = 0; i < listViewClip.Items.Count; i++)
			{
				listViewClip.Items[i].Checked = false;
			}		
		}

		/// <summary>
		/// The patient id must convert to Int32. If the fetch fails, the two database creation
		/// calls run, their results are shown, and Close is called. The method still goes on, and
		/// the second block's message covers the missing data set. Any error while building the
		/// list, including a badly named clip file, also ends there.
		/// </summary>
		private void FormClipBrowser_Load(object sender, System.EventArgs e)
		{
			try
			{
				this.dsClipList = m_dbAgent.Get_PatientClipList(Convert.ToInt32(m_patient_id));
			}

			catch (Exception err)
			{
				MessageBox.Show(err.Message + "\r\nIf you had used the version older than V.1.3.4, \r\n" +
					"then application will run an automatic SQL upgraded program for you.");
				MessageBox.Show(this.m_dbAgent.CreatViewClipList() + "\nPlease try again!");
				MessageBox.Show(this.m_dbAgent.CreatGetPatientClipList() + "\nPlease try again!");
				this.Close();
			}
			
			try
			{
				dvClip = new DataView(dsClipList.Tables["PatientClipList"]);
				updateListViewClip();
			}
			catch
			{
				MessageBox.Show("        Please try again.          ");
			}
		}
	}
}
