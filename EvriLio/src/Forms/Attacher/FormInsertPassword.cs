/*
 * Edits a copy of the password-insertion settings, so the caller's object is untouched unless it
 * reads SecToSendPassword after OK. Load decodes the stored UTF-8 byte arrays into the text boxes
 * and ticks each radio group by its enum value as a list index. Closing with OK requires $p in the
 * format, writes both texts back through the Set methods, and maps the ticked indices back to
 * EInsertPasswordPosition. The radio lists are built in the constructor after InitializeComponent
 * and must keep the enum's order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using EPosition = EvriLio.Settings.Attacher.Local.SecToSendPassword.EInsertPasswordPosition;

namespace EvriLio.Forms.Attacher
{
	/// <summary>
	/// Edits a copy of the local password-insertion settings: the insert format ($p is the
	/// password), where it goes, where it goes when the body has no signature, and the signature.
	/// </summary>
	public partial class FormInsertPassword : Form
	{
		internal BizLogic Logic;

		// The position in these lists is the EInsertPasswordPosition value.
		private List<RadioButton> RbPositions;

		/// <summary>
		/// Uses the same indexing as RbPositions but has no signature entry, so only values 0 and 1
		/// can be picked here.
		/// </summary>
		private List<RadioButton> RbNoSignaturePositions;

		private IContainer components;

		private TableLayoutPanel tableLayoutPanel1;

		private Label labelInsertFormat;

		private TextBox editInsertFormat;

		private GroupBox groupPosition;

		private RadioButton rbTop;

		private RadioButton rbBottom;

		private RadioButton rbSignature;

		private GroupBox groupNoSignature;

		private RadioButton rbNoSignatureTop;

		private RadioButton rbNoSignatureBottom;

		private Label labelSignature;

		private TextBox editSignature;

		private TableLayoutPanel tableLayoutPanel2;

		private Button btnOk;

		private Button btnCancel;

		public Settings.Attacher.Local.SecToSendPassword SecToSendPassword { get; private set; }

		public FormInsertPassword(BizLogic logic, Settings.Attacher.Local.SecToSendPassword sec_to_send_password)
		{
			Logic = logic;
			// The copy is what the form edits, so Cancel leaves the caller's settings unchanged.
			SecToSendPassword = new Settings.Attacher.Local.SecToSendPassword(sec_to_send_password);
			InitializeComponent();
			// These lists must be built after InitializeComponent, because the radio buttons do
			// not exist before it.
			RbPositions = new List<RadioButton>() { rbTop, rbBottom, rbSignature };
			RbNoSignaturePositions = new List<RadioButton>() { rbNoSignatureTop, rbNoSignatureBottom };
		}

		private void FormInsertPassword_Load(object sender, EventArgs e)
		{
			Logic.OnFormLoad(this, false);
			// The format and signature are stored as bytes and decoded as UTF-8 for editing; the
			// Set methods below take the edited strings back.
			editInsertFormat.Text = Encoding.UTF8.GetString(SecToSendPassword.InsertFormat);
			editSignature.Text = Encoding.UTF8.GetString(SecToSendPassword.Signature);
			BizLogic.SetRadioGroup(RbPositions, (int)SecToSendPassword.InsertPasswordPosition);
			BizLogic.SetRadioGroup(RbNoSignaturePositions, (int)SecToSendPassword.InsertPasswordNoSigunature);
		}

		private void FormInsertPassword_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (DialogResult != DialogResult.OK)
			{
				return;
			}
			// Only the presence of $p is checked, so a format may hold it more than once.
			if (editInsertFormat.Text.IndexOf("$p") < 0)
			{
				MessageBox.Show(Logic.tr("The insert format needs '$p' for the password"), Logic.Title, MessageBoxButtons.OK);
				e.Cancel = true;
				return;
			}
			SecToSendPassword.SetInsertFormat(editInsertFormat.Text);
			SecToSendPassword.SetSignature(editSignature.Text);
			int position = BizLogic.RadioGroupValue(RbPositions);
			int no_signature = BizLogic.RadioGroupValue(RbNoSignaturePositions);
			// A negative value from RadioGroupValue falls back to EIPP_TOP; otherwise the index is
			// cast directly, so a ticked rbBottom (index 1) becomes enum value 1.
			SecToSendPassword.InsertPasswordPosition = (position < 0) ? EPosition.EIPP_TOP : (EPosition)position;
			SecToSendPassword.InsertPasswordNoSigunature = (no_signature < 0) ? EPosition.EIPP_TOP : (EPosition)no_signature;
		}

		private void FormInsertPassword_FormClosed(object sender, FormClosedEventArgs e)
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
			labelInsertFormat = new Label();
			editInsertFormat = new TextBox();
			groupPosition = new GroupBox();
			rbTop = new RadioButton();
			rbBottom = new RadioButton();
			rbSignature = new RadioButton();
			groupNoSignature = new GroupBox();
			rbNoSignatureTop = new RadioButton();
			rbNoSignatureBottom = new RadioButton();
			labelSignature = new Label();
			editSignature = new TextBox();
			tableLayoutPanel2 = new TableLayoutPanel();
			btnOk = new Button();
			btnCancel = new Button();
			tableLayoutPanel1.SuspendLayout();
			groupPosition.SuspendLayout();
			groupNoSignature.SuspendLayout();
			tableLayoutPanel2.SuspendLayout();
			SuspendLayout();
			tableLayoutPanel1.ColumnCount = 2;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			tableLayoutPanel1.Controls.Add(labelInsertFormat, 0, 0);
			tableLayoutPanel1.Controls.Add(editInsertFormat, 0, 1);
			tableLayoutPanel1.Controls.Add(groupPosition, 0, 2);
			tableLayoutPanel1.Controls.Add(groupNoSignature, 1, 2);
			tableLayoutPanel1.Controls.Add(labelSignature, 0, 3);
			tableLayoutPanel1.Controls.Add(editSignature, 0, 4);
			tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 5);
			tableLayoutPanel1.SetColumnSpan(labelInsertFormat, 2);
			tableLayoutPanel1.SetColumnSpan(editInsertFormat, 2);
			tableLayoutPanel1.SetColumnSpan(labelSignature, 2);
			tableLayoutPanel1.SetColumnSpan(editSignature, 2);
			tableLayoutPanel1.SetColumnSpan(tableLayoutPanel2, 2);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 6;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 110f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 36f));
			labelInsertFormat.AutoSize = true;
			labelInsertFormat.Dock = DockStyle.Fill;
			labelInsertFormat.Name = "labelInsertFormat";
			labelInsertFormat.Text = Logic.tr("Insert format ($p is the password)");
			labelInsertFormat.TextAlign = ContentAlignment.BottomLeft;
			editInsertFormat.AcceptsReturn = true;
			editInsertFormat.Dock = DockStyle.Fill;
			editInsertFormat.Multiline = true;
			editInsertFormat.Name = "editInsertFormat";
			editInsertFormat.ScrollBars = ScrollBars.Vertical;
			groupPosition.Controls.Add(rbTop);
			groupPosition.Controls.Add(rbBottom);
			groupPosition.Controls.Add(rbSignature);
			groupPosition.Dock = DockStyle.Fill;
			groupPosition.Name = "groupPosition";
			groupPosition.Text = Logic.tr("Insert position");
			rbTop.AutoSize = true;
			rbTop.Location = new Point(12, 18);
			rbTop.Name = "rbTop";
			rbTop.Text = Logic.tr("Top of the body");
			rbBottom.AutoSize = true;
			rbBottom.Location = new Point(12, 40);
			rbBottom.Name = "rbBottom";
			rbBottom.Text = Logic.tr("Bottom of the body");
			rbSignature.AutoSize = true;
			rbSignature.Location = new Point(12, 62);
			rbSignature.Name = "rbSignature";
			rbSignature.Text = Logic.tr("Before the signature");
			groupNoSignature.Controls.Add(rbNoSignatureTop);
			groupNoSignature.Controls.Add(rbNoSignatureBottom);
			groupNoSignature.Dock = DockStyle.Fill;
			groupNoSignature.Name = "groupNoSignature";
			groupNoSignature.Text = Logic.tr("When there is no signature");
			rbNoSignatureTop.AutoSize = true;
			rbNoSignatureTop.Location = new Point(12, 18);
			rbNoSignatureTop.Name = "rbNoSignatureTop";
			rbNoSignatureTop.Text = Logic.tr("Top of the body");
			rbNoSignatureBottom.AutoSize = true;
			rbNoSignatureBottom.Location = new Point(12, 40);
			rbNoSignatureBottom.Name = "rbNoSignatureBottom";
			rbNoSignatureBottom.Text = Logic.tr("Bottom of the body");
			labelSignature.AutoSize = true;
			labelSignature.Dock = DockStyle.Fill;
			labelSignature.Name = "labelSignature";
			labelSignature.Text = Logic.tr("Signature");
			labelSignature.TextAlign = ContentAlignment.BottomLeft;
			editSignature.AcceptsReturn = true;
			editSignature.Dock = DockStyle.Fill;
			editSignature.Multiline = true;
			editSignature.Name = "editSignature";
			editSignature.ScrollBars = ScrollBars.Vertical;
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
			AutoScaleDimensions = new SizeF(6f, 12f);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			ClientSize = new Size(420, 360);
			Controls.Add(tableLayoutPanel1);
			MaximizeBox = false;
			MinimizeBox = false;
			MinimumSize = new Size(360, 320);
			Name = "FormInsertPassword";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = Logic.tr("Insert password");
			FormClosing += new FormClosingEventHandler(FormInsertPassword_FormClosing);
			FormClosed += new FormClosedEventHandler(FormInsertPassword_FormClosed);
			Load += new EventHandler(FormInsertPassword_Load);
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			groupPosition.ResumeLayout(false);
			groupPosition.PerformLayout();
			groupNoSignature.ResumeLayout(false);
			groupNoSignature.PerformLayout();
			tableLayoutPanel2.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
