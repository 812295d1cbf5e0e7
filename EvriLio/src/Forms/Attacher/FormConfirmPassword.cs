/*
 * Collects a password in a modal dialog and exposes it through Password only after the dialog
 * closes with OK and the input passes validation. The constructor sets the masking and shows or
 * hides the second box and the Generate button. Generate fills both boxes with the same value. On
 * closing with OK, an empty or mismatched entry shows a message and keeps the dialog open. Load
 * and FormClosed hand the form to Logic.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Sealed;
using EvriLio.Logic.Attacher;

namespace EvriLio.Forms.Attacher
{
	/// <summary>
	/// Asks for the password of an encrypted archive, typed twice when confirm_again is set.
	/// </summary>
	public partial class FormConfirmPassword : Form
	{
		internal BizLogic Logic;

		private ELicenseType RunType;

		private bool GlobalLocked;

		private bool ConfirmAgain;

		private IContainer components;

		private TableLayoutPanel tableLayoutPanel1;

		private Label labelPassword;

		private TextBox editPassword;

		private Label labelPasswordAgain;

		private TextBox editPasswordAgain;

		private Button btnGenerate;

		private TableLayoutPanel tableLayoutPanel2;

		private Button btnOk;

		private Button btnCancel;

		public string Password { get; private set; }

		public FormConfirmPassword(BizLogic logic, ELicenseType run_type, bool locked, bool mask, bool confirm_again, bool gen_button)
		{
			Logic = logic;
			RunType = run_type;
			GlobalLocked = locked;
			ConfirmAgain = confirm_again;
			// InitializeComponent translates its captions through Logic.tr, so Logic must be
			// assigned first, and the control settings below must follow it because the controls
			// are created there.
			InitializeComponent();
			editPassword.UseSystemPasswordChar = mask;
			editPasswordAgain.UseSystemPasswordChar = mask;
			labelPasswordAgain.Visible = confirm_again;
			editPasswordAgain.Visible = confirm_again;
			btnGenerate.Visible = gen_button;
		}

		private void FormConfirmPassword_Load(object sender, EventArgs e)
		{
			Logic.OnFormLoad(this, false);
		}

		private void btnGenerate_Click(object sender, EventArgs e)
		{
			TemplatePasswordBuilder builder = new TemplatePasswordBuilder(new CryptAttachProperty(Logic, null));
			// Both boxes get the same text, so the mismatch check passes whether or not the second
			// box is visible.
			string password = builder.Create("$RV").FullPassword;
			editPassword.Text = password;
			editPasswordAgain.Text = password;
		}

		private void FormConfirmPassword_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Cancel, Escape or the close box skip validation and leave Password null.
			if (DialogResult != DialogResult.OK)
			{
				return;
			}
			string message = null;
			if (string.IsNullOrEmpty(editPassword.Text))
			{
				message = "Password is empty";
			}
			else if (ConfirmAgain && editPassword.Text != editPasswordAgain.Text)
			{
				message = "The passwords do not match";
			}
			// The mismatch check only runs when ConfirmAgain is set, so the hidden second box is
			// ignored otherwise.
			if (message != null)
			{
				MessageBox.Show(Logic.tr(message), Logic.Title, MessageBoxButtons.OK);
				// Cancelling the close keeps the dialog open so the user can correct the input,
				// and Password keeps its earlier value.
				e.Cancel = true;
				return;
			}
			Password = editPassword.Text;
		}

		private void FormConfirmPassword_FormClosed(object sender, FormClosedEventArgs e)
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
			labelPassword = new Label();
			editPassword = new TextBox();
			labelPasswordAgain = new Label();
			editPasswordAgain = new TextBox();
			btnGenerate = new Button();
			tableLayoutPanel2 = new TableLayoutPanel();
			btnOk = new Button();
			btnCancel = new Button();
			tableLayoutPanel1.SuspendLayout();
			tableLayoutPanel2.SuspendLayout();
			SuspendLayout();
			tableLayoutPanel1.ColumnCount = 3;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110f));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80f));
			tableLayoutPanel1.Controls.Add(labelPassword, 0, 0);
			tableLayoutPanel1.Controls.Add(editPassword, 1, 0);
			tableLayoutPanel1.Controls.Add(btnGenerate, 2, 0);
			tableLayoutPanel1.Controls.Add(labelPasswordAgain, 0, 1);
			tableLayoutPanel1.Controls.Add(editPasswordAgain, 1, 1);
			tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 3);
			tableLayoutPanel1.SetColumnSpan(tableLayoutPanel2, 3);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 4;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 36f));
			labelPassword.AutoSize = true;
			labelPassword.Dock = DockStyle.Fill;
			labelPassword.Name = "labelPassword";
			labelPassword.Text = Logic.tr("Password");
			labelPassword.TextAlign = ContentAlignment.MiddleLeft;
			editPassword.Dock = DockStyle.Fill;
			editPassword.Margin = new Padding(3, 6, 3, 3);
			editPassword.Name = "editPassword";
			labelPasswordAgain.AutoSize = true;
			labelPasswordAgain.Dock = DockStyle.Fill;
			labelPasswordAgain.Name = "labelPasswordAgain";
			labelPasswordAgain.Text = Logic.tr("Confirm password");
			labelPasswordAgain.TextAlign = ContentAlignment.MiddleLeft;
			editPasswordAgain.Dock = DockStyle.Fill;
			editPasswordAgain.Margin = new Padding(3, 6, 3, 3);
			editPasswordAgain.Name = "editPasswordAgain";
			btnGenerate.Name = "btnGenerate";
			btnGenerate.Size = new Size(74, 23);
			btnGenerate.Text = Logic.tr("Generate");
			btnGenerate.UseVisualStyleBackColor = true;
			btnGenerate.Click += new EventHandler(btnGenerate_Click);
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
			ClientSize = new Size(380, 110);
			Controls.Add(tableLayoutPanel1);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FormConfirmPassword";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = Logic.tr("Password of the attachment");
			FormClosing += new FormClosingEventHandler(FormConfirmPassword_FormClosing);
			FormClosed += new FormClosedEventHandler(FormConfirmPassword_FormClosed);
			Load += new EventHandler(FormConfirmPassword_Load);
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			tableLayoutPanel2.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
