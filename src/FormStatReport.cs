/*
 * A dialog that sets the report range with two radio choices and two month/year pickers. The
 * constructor limits both pickers to the months that hold visits. startDate and endDate read the
 * pickers back as month/year text without a leading zero.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Colposcopy
{
	/// <summary>
	/// Chooses the visits of the colposcopy statistic report: all of them, or a range of months
	/// inside minVisit..maxVisit given as "m/yyyy" strings (Gregorian years).
	/// </summary>
	public class FormStatReport : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RadioButton rbAll;
		private System.Windows.Forms.RadioButton rbRange;
		private System.Windows.Forms.DateTimePicker dtFrom;
		private System.Windows.Forms.DateTimePicker dtTo;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;

		public bool selectAllVisit { get { return rbAll.Checked; } }
		public bool selectRange { get { return rbRange.Checked; } }
		/// <summary>
		/// For example, March 2021 gives "3/2021", although the picker shows 03/2021.
		/// </summary>
		public string startDate { get { return dtFrom.Value.Month + "/" + dtFrom.Value.Year; } }
		public string endDate { get { return dtTo.Value.Month + "/" + dtTo.Value.Year; } }

		public FormStatReport(DateTime minVisit, DateTime maxVisit)
		{
			InitializeComponent();
			foreach (DateTimePicker dt in new DateTimePicker[] { dtFrom, dtTo })
			{
				// The lower limit moves to the first day of minVisit's month so that the whole
				// month stays selectable; for example, 17 May 2020 gives 1 May 2020.
				dt.MinDate = new DateTime(minVisit.Year, minVisit.Month, 1);
				dt.MaxDate = maxVisit;
			}
			// The pickers open on the widest range, from the first month through maxVisit.
			dtFrom.Value = dtFrom.MinDate;
			dtTo.Value = maxVisit;
		}

		private void InitializeComponent()
		{
			this.rbAll = new System.Windows.Forms.RadioButton();
			this.rbRange = new System.Windows.Forms.RadioButton();
			this.dtFrom = new System.Windows.Forms.DateTimePicker();
			this.dtTo = new System.Windows.Forms.DateTimePicker();
			this.bOK = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.rbAll.Checked = true;
			this.rbAll.Location = new System.Drawing.Point(15, 12);
			this.rbAll.Size = new System.Drawing.Size(250, 24);
			this.rbAll.Text = "All visits";
			this.rbRange.Location = new System.Drawing.Point(15, 42);
			this.rbRange.Size = new System.Drawing.Size(250, 24);
			this.rbRange.Text = "Visits from month/year to month/year:";
			this.dtFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtFrom.CustomFormat = "MM/yyyy";
			this.dtFrom.ShowUpDown = true;
			this.dtFrom.Location = new System.Drawing.Point(35, 72);
			this.dtFrom.Size = new System.Drawing.Size(100, 20);
			this.dtTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtTo.CustomFormat = "MM/yyyy";
			this.dtTo.ShowUpDown = true;
			this.dtTo.Location = new System.Drawing.Point(160, 72);
			this.dtTo.Size = new System.Drawing.Size(100, 20);
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.Location = new System.Drawing.Point(100, 110);
			this.bOK.Text = "OK";
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(190, 110);
			this.bCancel.Text = "Cancel";
			this.AcceptButton = this.bOK;
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(285, 145);
			this.Controls.AddRange(new Control[] { this.rbAll, this.rbRange, this.dtFrom, this.dtTo, this.bOK, this.bCancel });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FormStatReport";
			this.Text = "Procedural Colposcopy Statistic Report";
		}
	}
}
