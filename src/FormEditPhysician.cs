/*
 * Edits one physician DataRow in a dialog: Load copies the row's columns into the controls, and
 * bOK_Click writes them back into the same row, which the caller reads through Record. The HisOwn
 * flag splits the fields: editing one's own row shows and saves password and authorize code, while
 * the role checkboxes are saved only when HisOwn is false. Changing the password disables Save
 * until it is retyped to match in a second box. Initials come from a lookup table, and a typed
 * initial missing from it is added there and saved through the db agent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;

namespace Colposcopy
{
	/// <summary>
	/// Summary description for FormEditPhysician.
	/// </summary>
	public class FormEditPhysician : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox comboInitial;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tFirstName;
		private System.Windows.Forms.TextBox tLastName;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox tPosition;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox tAddr;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckBox cbAdmin;
		private System.Windows.Forms.CheckBox cbHide;
		private System.Windows.Forms.TextBox tHomeTel;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox tMobile;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox tOfficeTel;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox tEmail;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox tAuthorize;
		private System.Windows.Forms.TextBox tLogin;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.TextBox tPassword;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;
		private System.Windows.Forms.Label l1;
		private System.Windows.Forms.Label l2;
		private System.Windows.Forms.TextBox tRePassword;
		private System.Windows.Forms.Label lRetype;
		private System.Windows.Forms.Label l3;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Edited in place, so Save changes the caller's own row object.
		/// </summary>
		private DataRow dr;
		public DataRow Record
		{
			get
			{
				return dr;
			}
		}

		private bool hisOwn = false;
		private System.Windows.Forms.CheckBox cbHideList;
		/// <summary>
		/// Set by every change to the password text; while true, leaving the password box demands a
		/// retype.
		/// </summary>
		private bool bPassWordChange;
		private System.Data.DataSet dsInitial;
		private DbAgent.CDbAgent m_dbAgent;

		/// <summary>
		/// Load reads m_dbAgent and dr, so both are set here before the form is shown.
		/// </summary>
		public FormEditPhysician( bool HisOwn, DataRow Record,DbAgent.CDbAgent cDbAgent )
		{
			// Required for Windows Form Designer support
			InitializeComponent();

			m_dbAgent = cDbAgent;
			hisOwn=HisOwn;
			dr=Record;	
			tPassword.TextChanged+=new EventHandler(tPassword_TextChanged);
			tPassword.LostFocus+=new EventHandler(tPassword_LostFocus);
			tRePassword.LostFocus+=new EventHandler(tRePassword_LostFocus);
			this.Load+=new EventHandler(FormEditPhysician_Load);
		}
		private void FormEditPhysician_Load(object sender, System.EventArgs e)
		{
			dsInitial = m_dbAgent.Get_Initial();
			comboInitial.DataSource = dsInitial.Tables[0];

			comboInitial.DisplayMember = "Initial";
			comboInitial.ValueMember = "Initial";

			string initial=dr["Initial"].ToString().Trim();

			// FindStringExact ignores case, so a stored "dr" selects a list item "Dr".
			int index = comboInitial.FindStringExact(initial);
			if( index >=0 )
			{                      
				comboInitial.SelectedIndex=index;
			}
			else
			{
				// An initial not in the list is still shown as free text, so Save writes it back
				// unchanged.
				comboInitial.SelectedIndex=-1;
				comboInitial.Text = initial;
			}


			tFirstName.Text=dr["FirstName"].ToString().Trim();
			tLastName.Text=dr["LastName"].ToString().Trim();
			tPosition.Text=dr["PositionDes"].ToString().Trim();

			// If a flag fails to convert, the boxes after it keep their designer defaults.
			try
			{
				// A null flag, as in a new physician row, reads as unticked.
				cbAdmin.Checked=dr["bAdmin"]!=DBNull.Value&&Convert.ToBoolean(dr["bAdmin"]);
				cbHide.Checked=dr["bHideProcess"]!=DBNull.Value&&Convert.ToBoolean(dr["bHideProcess"]);
				cbHideList.Checked=dr["bHideList"]!=DBNull.Value&&Convert.ToBoolean(dr["bHideList"]);
			}
			catch{}

			tLogin.Text=dr["Login"].ToString().Trim();
			if(hisOwn)
			{
				tPassword.Text=dr["Password"].ToString().Trim();
				tAuthorize.Text=dr["AuthorizeCode"].ToString().Trim();
			}
			// Showing the stored password raised TextChanged: that is no change of the user's.
			bPassWordChange=false;
			tAddr.Text=dr["HomeAddr"].ToString().Trim();
			tHomeTel.Text=dr["HomeTel"].ToString().Trim();
			tMobile.Text=dr["MobileTel"].ToString().Trim();
			tOfficeTel.Text=dr["OfficeTel"].ToString().Trim();
			tEmail.Text=dr["Email"].ToString().Trim();

			// Because cbAdmin is disabled when HisOwn is true, these visibility settings cannot
			// change while the dialog is open.
			tAuthorize.Visible=hisOwn&cbAdmin.Checked;
			tPassword.Visible=hisOwn;
			cbAdmin.Enabled=!hisOwn;
			cbHide.Enabled=!hisOwn;
			l1.Visible=hisOwn&cbAdmin.Checked;
			l2.Visible=hisOwn;
			l3.Visible=hisOwn&cbAdmin.Checked;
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
			this.comboInitial = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.tFirstName = new System.Windows.Forms.TextBox();
			this.tLastName = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.tPosition = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.tAddr = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.cbAdmin = new System.Windows.Forms.CheckBox();
			this.cbHide = new System.Windows.Forms.CheckBox();
			this.tHomeTel = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.tMobile = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.tOfficeTel = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.tEmail = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.tAuthorize = new System.Windows.Forms.TextBox();
			this.l1 = new System.Windows.Forms.Label();
			this.tLogin = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.tPassword = new System.Windows.Forms.TextBox();
			this.l2 = new System.Windows.Forms.Label();
			this.bOK = new System.Windows.Forms.Button();
			this.tRePassword = new System.Windows.Forms.TextBox();
			this.lRetype = new System.Windows.Forms.Label();
			this.bCancel = new System.Windows.Forms.Button();
			this.l3 = new System.Windows.Forms.Label();
			this.cbHideList = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// comboInitial
			// 
			this.comboInitial.Location = new System.Drawing.Point(115, 18);
			this.comboInitial.MaxLength = 30;
			this.comboInitial.Name = "comboInitial";
			this.comboInitial.Size = new System.Drawing.Size(136, 24);
			this.comboInitial.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(29, 18);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(77, 27);
			this.label1.TabIndex = 1;
			this.label1.Text = "Initial:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(29, 46);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(77, 27);
			this.label2.TabIndex = 2;
			this.label2.Text = "First Name:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tFirstName
			// 
			this.tFirstName.Location = new System.Drawing.Point(115, 46);
			this.tFirstName.MaxLength = 50;
			this.tFirstName.Name = "tFirstName";
			this.tFirstName.Size = new System.Drawing.Size(365, 22);
			this.tFirstName.TabIndex = 3;
			// 
			// tLastName
			// 
			this.tLastName.Location = new System.Drawing.Point(115, 74);
			this.tLastName.MaxLength = 50;
			this.tLastName.Name = "tLastName";
			this.tLastName.Size = new System.Drawing.Size(365, 22);
			this.tLastName.TabIndex = 5;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(29, 74);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(77, 26);
			this.label3.TabIndex = 4;
			this.label3.Text = "Last Name:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tPosition
			// 
			this.tPosition.Location = new System.Drawing.Point(115, 102);
			this.tPosition.MaxLength = 50;
			this.tPosition.Name = "tPosition";
			this.tPosition.Size = new System.Drawing.Size(365, 22);
			this.tPosition.TabIndex = 7;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(29, 102);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(77, 26);
			this.label4.TabIndex = 6;
			this.label4.Text = "Position:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tAddr
			// 
			this.tAddr.Location = new System.Drawing.Point(115, 329);
			this.tAddr.MaxLength = 100;
			this.tAddr.Name = "tAddr";
			this.tAddr.Size = new System.Drawing.Size(365, 22);
			this.tAddr.TabIndex = 17;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(-10, 329);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(116, 26);
			this.label5.TabIndex = 8;
			this.label5.Text = "Home Address:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cbAdmin
			// 
			this.cbAdmin.Location = new System.Drawing.Point(115, 129);
			this.cbAdmin.Name = "cbAdmin";
			this.cbAdmin.Size = new System.Drawing.Size(202, 24);
			this.cbAdmin.TabIndex = 10;
			this.cbAdmin.Text = "Enable Administration Role";
			// 
			// cbHide
			// 
			this.cbHide.Location = new System.Drawing.Point(115, 157);
			this.cbHide.Name = "cbHide";
			this.cbHide.Size = new System.Drawing.Size(183, 24);
			this.cbHide.TabIndex = 11;
			this.cbHide.Text = "Disable Colposcopy Screen";
			// 
			// tHomeTel
			// 
			this.tHomeTel.Location = new System.Drawing.Point(115, 357);
			this.tHomeTel.MaxLength = 20;
			this.tHomeTel.Name = "tHomeTel";
			this.tHomeTel.Size = new System.Drawing.Size(154, 22);
			this.tHomeTel.TabIndex = 18;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(29, 357);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(77, 27);
			this.label6.TabIndex = 13;
			this.label6.Text = "Home Tel:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tMobile
			// 
			this.tMobile.Location = new System.Drawing.Point(115, 385);
			this.tMobile.MaxLength = 20;
			this.tMobile.Name = "tMobile";
			this.tMobile.Size = new System.Drawing.Size(154, 22);
			this.tMobile.TabIndex = 19;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(29, 385);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(77, 26);
			this.label7.TabIndex = 15;
			this.label7.Text = "Mobile Tel:";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tOfficeTel
			// 
			this.tOfficeTel.Location = new System.Drawing.Point(115, 412);
			this.tOfficeTel.MaxLength = 20;
			this.tOfficeTel.Name = "tOfficeTel";
			this.tOfficeTel.Size = new System.Drawing.Size(154, 22);
			this.tOfficeTel.TabIndex = 20;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(29, 412);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(77, 27);
			this.label8.TabIndex = 17;
			this.label8.Text = "Office Tel:";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tEmail
			// 
			this.tEmail.Location = new System.Drawing.Point(115, 440);
			this.tEmail.MaxLength = 50;
			this.tEmail.Name = "tEmail";
			this.tEmail.Size = new System.Drawing.Size(365, 22);
			this.tEmail.TabIndex = 21;
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(29, 440);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(77, 27);
			this.label9.TabIndex = 19;
			this.label9.Text = "Email:";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tAuthorize
			// 
			this.tAuthorize.Location = new System.Drawing.Point(115, 297);
			this.tAuthorize.MaxLength = 10;
			this.tAuthorize.Name = "tAuthorize";
			this.tAuthorize.Size = new System.Drawing.Size(96, 22);
			this.tAuthorize.TabIndex = 16;
			// 
			// l1
			// 
			this.l1.Location = new System.Drawing.Point(0, 297);
			this.l1.Name = "l1";
			this.l1.Size = new System.Drawing.Size(106, 27);
			this.l1.TabIndex = 21;
			this.l1.Text = "Authorize Code:";
			this.l1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tLogin
			// 
			this.tLogin.Location = new System.Drawing.Point(115, 219);
			this.tLogin.MaxLength = 20;
			this.tLogin.Name = "tLogin";
			this.tLogin.Size = new System.Drawing.Size(154, 22);
			this.tLogin.TabIndex = 13;
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(10, 219);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(96, 26);
			this.label11.TabIndex = 23;
			this.label11.Text = "Login Name:";
			this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tPassword
			// 
			this.tPassword.Location = new System.Drawing.Point(115, 246);
			this.tPassword.MaxLength = 10;
			this.tPassword.Name = "tPassword";
			this.tPassword.PasswordChar = '*';
			this.tPassword.Size = new System.Drawing.Size(96, 22);
			this.tPassword.TabIndex = 14;
			// 
			// l2
			// 
			this.l2.Location = new System.Drawing.Point(29, 246);
			this.l2.Name = "l2";
			this.l2.Size = new System.Drawing.Size(77, 27);
			this.l2.TabIndex = 25;
			this.l2.Text = "Password:";
			this.l2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// bOK
			// 
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.Location = new System.Drawing.Point(163, 486);
			this.bOK.Name = "bOK";
			this.bOK.Size = new System.Drawing.Size(77, 28);
			this.bOK.TabIndex = 27;
			this.bOK.Text = "Save";
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// tRePassword
			// 
			this.tRePassword.Location = new System.Drawing.Point(269, 246);
			this.tRePassword.MaxLength = 10;
			this.tRePassword.Name = "tRePassword";
			this.tRePassword.PasswordChar = '*';
			this.tRePassword.Size = new System.Drawing.Size(96, 22);
			this.tRePassword.TabIndex = 15;
			this.tRePassword.Visible = false;
			// 
			// lRetype
			// 
			this.lRetype.ForeColor = System.Drawing.Color.OrangeRed;
			this.lRetype.Location = new System.Drawing.Point(115, 272);
			this.lRetype.Name = "lRetype";
			this.lRetype.Size = new System.Drawing.Size(250, 26);
			this.lRetype.TabIndex = 29;
			this.lRetype.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// bCancel
			// 
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(326, 486);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(77, 28);
			this.bCancel.TabIndex = 30;
			this.bCancel.Text = "Cancel";
			// 
			// l3
			// 
			this.l3.Location = new System.Drawing.Point(218, 297);
			this.l3.Name = "l3";
			this.l3.Size = new System.Drawing.Size(329, 28);
			this.l3.TabIndex = 31;
			this.l3.Text = "Hint: Double password check to access admin menu";
			this.l3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbHideList
			// 
			this.cbHideList.Location = new System.Drawing.Point(115, 186);
			this.cbHideList.Name = "cbHideList";
			this.cbHideList.Size = new System.Drawing.Size(327, 24);
			this.cbHideList.TabIndex = 32;
			this.cbHideList.Text = "Hide From Login DrobDown List";
			// 
			// FormEditPhysician
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(537, 553);
			this.Controls.Add(this.cbHideList);
			this.Controls.Add(this.l3);
			this.Controls.Add(this.bCancel);
			this.Controls.Add(this.lRetype);
			this.Controls.Add(this.tRePassword);
			this.Controls.Add(this.bOK);
			this.Controls.Add(this.tPassword);
			this.Controls.Add(this.l2);
			this.Controls.Add(this.tLogin);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.tAuthorize);
			this.Controls.Add(this.l1);
			this.Controls.Add(this.tEmail);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.tOfficeTel);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.tMobile);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.tHomeTel);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.cbHide);
			this.Controls.Add(this.cbAdmin);
			this.Controls.Add(this.tAddr);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.tPosition);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.tLastName);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.tFirstName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboInitial);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FormEditPhysician";
			this.Text = "Edit/Add Physician";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void tPassword_TextChanged(object sender,EventArgs e)
		{
			bPassWordChange=true;
		}
		/// <summary>
		/// Example: the user types "abc" and tabs away, so Save is disabled and the empty retype
		/// box takes focus.
		/// </summary>
		private void tPassword_LostFocus(object sender,EventArgs e)
		{
			if( bPassWordChange)
			{
				bOK.Enabled=false;
				lRetype.Text="Please retry your password again!";
				tRePassword.Visible=true;
				tRePassword.Text="";
				tRePassword.Focus();
			}
		}
		/// <summary>
		/// A match re-enables Save and clears the flag, so no further retype is asked until the
		/// password is edited again; a mismatch keeps Save disabled.
		/// </summary>
		private void tRePassword_LostFocus(object sender,EventArgs e)
		{
			if( tPassword.Text==tRePassword.Text)
			{
				lRetype.Text="Password accepted";
				bOK.Enabled=true;
				bPassWordChange=false;
			}
			else
			{
				lRetype.Text="It's differ, Please try again!";
				tRePassword.Text="";
				tRePassword.Focus();
			}
		}
		/// <summary>
		/// Runs before the dialog closes, because bOK's DialogResult is OK.
		/// </summary>
		private void bOK_Click(object sender, System.EventArgs e)
		{
			string initial=comboInitial.Text;

			dr["Initial"]=initial;
			dr["FirstName"]=tFirstName.Text;
			dr["LastName"]=tLastName.Text;
			dr["PositionDes"]=tPosition.Text;
			// Role flags are kept as stored when a physician edits their own row.
			if( !hisOwn)
			{
				dr["bAdmin"]=cbAdmin.Checked;
				dr["bHideProcess"]=cbHide.Checked;
				dr["bHideList"]=cbHideList.Checked;
			}
			dr["Login"]=tLogin.Text;
			// Password and authorize code are saved only in own-row mode, the only mode where
			// their boxes are filled.
			if( hisOwn)
			{
				dr["Password"]=tPassword.Text;
				dr["AuthorizeCode"]=tAuthorize.Text;
			}
			dr["HomeAddr"]=tAddr.Text;
			dr["HomeTel"]=tHomeTel.Text;
			dr["MobileTel"]=tMobile.Text;
			dr["OfficeTel"]=tOfficeTel.Text;
			dr["Email"]=tEmail.Text;

			// Empty text adds nothing. The new row appears in the combo because the combo is bound
			// to this table, and the message shows the initial with Update_Initial's result.
			if( comboInitial.FindStringExact(initial)==-1&&comboInitial.Text!="")
			{
				DataRow newInitial = dsInitial.Tables[0].NewRow();
				newInitial["Initial"]= initial;
				dsInitial.Tables[0].Rows.Add(newInitial);
				MessageBox.Show("คุณได้กรอกข้อมูล Initial ใหม่ ("+initial+")\n\nโปรแกรมจะทำการเพิ่มข้อมูลนี้ลงในฐานข้อมูล Master File โดยอัตโนมัติ\n\nInsert Initial:"+m_dbAgent.Update_Initial(dsInitial).ToString());
			}
        }
    }
}
