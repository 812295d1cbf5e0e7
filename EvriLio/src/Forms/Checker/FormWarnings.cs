/*
 * Lists the inspection limits a mail exceeds, one row per set bit, with the configured limit and a
 * message. LimitCount, LimitName and LimitMessage are shared with FormConfirmSending, which shows
 * the same messages as labels. The two string arrays and the limitSetting switch are all indexed
 * by the same bit number. ok_cancel chooses between a continue-sending question with OK and
 * Cancel, or OK alone.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Sealed;
using EvriLio.Settings.Checker.Global;

namespace EvriLio.Forms.Checker
{
	/// <summary>
	/// Lists the limits a mail exceeds. Bit n of the bits is limit n: 0 total addresses, 1 outside
	/// addresses, 2 outside domains, 3 attachment count, 4 mail size.
	/// </summary>
	public partial class FormWarnings : Form
	{
		internal BizLogic Logic;

		private ELicenseType RunType;

		private uint Bits;

		private IContainer components;

		private TableLayoutPanel tableLayoutPanel1;

		private Label labelMessage;

		private ListView lvWarnings;

		private TableLayoutPanel tableLayoutPanel2;

		private Button btnOk;

		private Button btnCancel;

		/// <summary>
		/// This is the length of both arrays and the number of cases in limitSetting, so a new
		/// limit needs all three extended together.
		/// </summary>
		internal const int LimitCount = 5;

		// The item labels are those of the inspection settings.
		private static readonly string[] LimitNames = new string[] {
			"Total addresses", "Addresses outside of group", "Domains outside of group", "Attachment files", "Maximum mail size (KB)" };

		private static readonly string[] LimitMessages = new string[] {
			"Total addresses are over the limit.", "Addresses outside of group are over the limit.",
			"Domains outside of group are over the limit.", "Attachment files are over the maximum count.", "Mail size is over the limit." };

		public FormWarnings(BizLogic logic, ELicenseType run_type, uint bits, bool ok_cancel)
		{
			Logic = logic;
			RunType = run_type;
			Bits = bits;
			InitializeComponent();
			// When only OK is shown, Escape is mapped to OK through CancelButton, so closing with
			// Escape also returns OK.
			btnCancel.Visible = ok_cancel;
			if (ok_cancel)
			{
				labelMessage.Text += Environment.NewLine + Logic.tr("Are you sure to continue sending this mail?");
			}
			else
			{
				CancelButton = btnOk;
			}
		}

		internal static string LimitName(BizLogic logic, int bit)
		{
			// The name is translated inside the FormInspectionSettings group, so it matches that
			// form's labels. The group is skipped when there is no translator and is closed again
			// after the lookup.
			logic.LanguageTranslator?.beginGroup("FormInspectionSettings");
			string name = logic.tr(LimitNames[bit]);
			logic.LanguageTranslator?.endGroup();
			return name;
		}

		internal static string LimitMessage(BizLogic logic, int bit)
		{
			return logic.tr(LimitMessages[bit]);
		}

		private static SecInspection.SWarningSet limitSetting(BizLogic logic, int bit)
		{
			SecInspection inspection = logic.globalSettings.Data.Inspection;
			switch (bit)
			{
				case 0: return inspection.TotalAddresses.Value;
				case 1: return inspection.OuterAddresses.Value;
				case 2: return inspection.OuterDomains.Value;
				case 3: return inspection.AttachmentFiles.Value;
				// The default case covers bit 4, the mail size.
				default: return inspection.MailSize.Value;
			}
		}

		private void FormWarnings_Load(object sender, EventArgs e)
		{
			Logic.OnFormLoad(this, false);
			lvWarnings.Columns.Add(Logic.tr("Setting item"), 160);
			lvWarnings.Columns.Add(Logic.tr("Limit"), 60);
			lvWarnings.Columns.Add(Logic.tr("Message"), 260);
			for (int bit = 0; bit < LimitCount; ++bit)
			{
				// Unset bits are skipped, so Bits = 5 (binary 101) lists total addresses and
				// outside domains.
				if ((Bits & (1u << bit)) == 0)
				{
					continue;
				}
				// A null setting leaves the Limit cell empty in the row added below.
				SecInspection.SWarningSet setting = limitSetting(Logic, bit);
				lvWarnings.Items.Add(new ListViewItem(new string[] {
					LimitName(Logic, bit), (setting != null) ? setting.Limit.ToString() : "", LimitMessage(Logic, bit) }));
			}
		}

		private void FormWarnings_FormClosed(object sender, FormClosedEventArgs e)
		{
			Logic.OnFormClosed(this, false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			tableLayoutPanel1 = new TableLayoutPanel();
			labelMessage = new Label();
			lvWarnings = new ListView();
			tableLayoutPanel2 = new TableLayoutPanel();
			btnOk = new Button();
			btnCancel = new Button();
			tableLayoutPanel1.SuspendLayout();
			tableLayoutPanel2.SuspendLayout();
			SuspendLayout();
			tableLayoutPanel1.ColumnCount = 1;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanel1.Controls.Add(labelMessage, 0, 0);
			tableLayoutPanel1.Controls.Add(lvWarnings, 0, 1);
			tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 2);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 3;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 36f));
			labelMessage.Dock = DockStyle.Fill;
			labelMessage.Name = "labelMessage";
			labelMessage.Text = Logic.tr("The mail is over these limits.");
			labelMessage.TextAlign = ContentAlignment.MiddleLeft;
			lvWarnings.Dock = DockStyle.Fill;
			lvWarnings.FullRowSelect = true;
			lvWarnings.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			lvWarnings.Name = "lvWarnings";
			lvWarnings.UseCompatibleStateImageBehavior = false;
			lvWarnings.View = View.Details;
			tableLayoutPanel2.ColumnCount = 3;
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80f));
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80f));
			tableLayoutPanel2.Controls.Add(btnOk, 1, 0);
			tableLayoutPanel2.Controls.Add(btnCancel, 2, 0);
			tableLayoutPanel2.Dock = DockStyle.Fill;
			tableLayoutPanel2.Margin = new Padding(0);
			tableLayoutPanel2.Name = "tableLayoutPanel2";
			tableLayoutPanel2.RowCount = 1;
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			btnOk.DialogResult = DialogResult.OK;
			btnOk.Name = "btnOk";
			btnOk.Size = new Size(74, 23);
			btnOk.Text = Logic.tr("OK");
			btnOk.UseVisualStyleBackColor = true;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(74, 23);
			btnCancel.Text = Logic.tr("Cancel");
			btnCancel.UseVisualStyleBackColor = true;
			AcceptButton = btnOk;
			AutoScaleDimensions = new SizeF(6f, 12f);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			ClientSize = new Size(500, 220);
			Controls.Add(tableLayoutPanel1);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FormWarnings";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = Logic.tr("Warnings");
			FormClosed += new FormClosedEventHandler(FormWarnings_FormClosed);
			Load += new EventHandler(FormWarnings_Load);
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel2.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
