/*
 * Asks whether a file is attached as it is, as a zip or as an encrypted zip, and returns the
 * choice as an EArchiveType in Type. Type starts from the global setting, and a caller may
 * override it with SetAttachmentTypes before showing the form. Load then checks the matching radio
 * button. OK stores the checked button's index as the new Type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Sealed;

namespace EvriLio.Forms.Attacher
{
	/// <summary>
	/// Asks how the file being attached is sent: as it is, as a zip or as an encrypted zip.
	/// </summary>
	public partial class FormAttachmentType : Form
	{
		internal BizLogic Logic;

		private ELicenseType RunType;

		private bool GlobalLocked;

		// The position in this list is the EArchiveType value.
		private List<RadioButton> RbTypes;

		private IContainer components;

		private TableLayoutPanel tableLayoutPanel1;

		private GroupBox groupBox1;

		private RadioButton rbNormal;

		private RadioButton rbZip;

		private RadioButton rbCryptZip;

		private TableLayoutPanel tableLayoutPanel2;

		private Button btnOk;

		private Button btnCancel;

		public EArchiveType Type { get; private set; }

		public FormAttachmentType(BizLogic logic, ELicenseType run_type, bool locked)
		{
			Logic = logic;
			RunType = run_type;
			GlobalLocked = locked;
			InitializeComponent();
			// The buttons must stay in this order to match the EArchiveType values.
			RbTypes = new List<RadioButton>() { rbNormal, rbZip, rbCryptZip };
			Type = Logic.globalSettings.Data.Attachment.ArchiveType.Value;
		}

		/// <summary>
		/// Call this before the form is shown, because Load reads Type to check a button.
		/// </summary>
		public void SetAttachmentTypes(EArchiveType type)
		{
			Type = type;
		}

		private void FormAttachmentType_Load(object sender, EventArgs e)
		{
			Logic.OnFormLoad(this, false);
			BizLogic.SetRadioGroup(RbTypes, (int)Type);
			// The choice is disabled only when the settings are locked and the global archive type
			// is marked Fixed.
			BizLogic.SetRadioGroupEnabled(RbTypes, !GlobalLocked || !Logic.globalSettings.Data.Attachment.ArchiveType.Fixed);
		}

		private void FormAttachmentType_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (DialogResult != DialogResult.OK)
			{
				return;
			}
			int sel = BizLogic.RadioGroupValue(RbTypes);
			// A negative result means no button is checked, so the form stays open until one is
			// chosen.
			if (sel < 0)
			{
				MessageBox.Show(Logic.tr("Select the attachment type"), Logic.Title, MessageBoxButtons.OK);
				e.Cancel = true;
				return;
			}
			Type = (EArchiveType)sel;
		}

		private void FormAttachmentType_FormClosed(object sender, FormClosedEventArgs e)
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
			groupBox1 = new GroupBox();
			rbNormal = new RadioButton();
			rbZip = new RadioButton();
			rbCryptZip = new RadioButton();
			tableLayoutPanel2 = new TableLayoutPanel();
			btnOk = new Button();
			btnCancel = new Button();
			tableLayoutPanel1.SuspendLayout();
			groupBox1.SuspendLayout();
			tableLayoutPanel2.SuspendLayout();
			SuspendLayout();
			tableLayoutPanel1.ColumnCount = 1;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanel1.Controls.Add(groupBox1, 0, 0);
			tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 1);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 2;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 36f));
			groupBox1.Controls.Add(rbCryptZip);
			groupBox1.Controls.Add(rbZip);
			groupBox1.Controls.Add(rbNormal);
			groupBox1.Dock = DockStyle.Fill;
			groupBox1.Name = "groupBox1";
			groupBox1.Text = Logic.tr("Attachment type");
			rbNormal.AutoSize = true;
			rbNormal.Location = new Point(12, 20);
			rbNormal.Name = "rbNormal";
			rbNormal.Text = Logic.tr("Normal attachment");
			rbZip.AutoSize = true;
			rbZip.Location = new Point(12, 44);
			rbZip.Name = "rbZip";
			rbZip.Text = Logic.tr("Zip archive");
			rbCryptZip.AutoSize = true;
			rbCryptZip.Location = new Point(12, 68);
			rbCryptZip.Name = "rbCryptZip";
			rbCryptZip.Text = Logic.tr("Encrypted zip archive");
			tableLayoutPanel2.ColumnCount = 3;
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80f));
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80f));
			tableLayoutPanel2.Controls.Add(btnOk, 1, 0);
			tableLayoutPanel2.Controls.Add(btnCancel, 2, 0);
			tableLayoutPanel2.Dock = DockStyle.Fill;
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
			ClientSize = new Size(300, 150);
			Controls.Add(tableLayoutPanel1);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FormAttachmentType";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = Logic.tr("Attachment type");
			FormClosing += new FormClosingEventHandler(FormAttachmentType_FormClosing);
			FormClosed += new FormClosedEventHandler(FormAttachmentType_FormClosed);
			Load += new EventHandler(FormAttachmentType_Load);
			tableLayoutPanel1.ResumeLayout(false);
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			tableLayoutPanel2.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
