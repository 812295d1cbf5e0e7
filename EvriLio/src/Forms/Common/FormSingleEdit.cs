/*
 * Shows a fixed dialog that edits one line of text, with its title, label and description passed
 * through Logic.tr. Word keeps the given text until the dialog closes with OK, when it takes the
 * edit box's contents; Enter presses OK and Escape presses Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EvriLio.Forms.Common
{
	/// <summary>
	/// Edits one line of text; title, label and description are translated.
	/// </summary>
	public partial class FormSingleEdit : Form
	{
		internal BizLogic Logic;

		private IContainer components;

		private TableLayoutPanel tableLayoutPanel1;

		private Label labelWord;

		private TextBox editWord;

		private Label labelDescription;

		private TableLayoutPanel tableLayoutPanel2;

		private Button btnOk;

		private Button btnCancel;

		public string Word { get; private set; }

		public FormSingleEdit(BizLogic logic, string title, string label, string description, string text)
		{
			// Logic must be set before InitializeComponent, which calls Logic.tr for the button
			// texts.
			Logic = logic;
			Word = text;
			InitializeComponent();
			Text = Logic.tr(title);
			labelWord.Text = Logic.tr(label);
			labelDescription.Text = Logic.tr(description);
			editWord.Text = text;
		}

		private void FormSingleEdit_Load(object sender, EventArgs e)
		{
			Logic.OnFormLoad(this, false);
		}

		private void FormSingleEdit_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Cancel or the close box leaves Word at its starting text.
			if (DialogResult == DialogResult.OK)
			{
				Word = editWord.Text;
			}
		}

		private void FormSingleEdit_FormClosed(object sender, FormClosedEventArgs e)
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
			labelWord = new Label();
			editWord = new TextBox();
			labelDescription = new Label();
			tableLayoutPanel2 = new TableLayoutPanel();
			btnOk = new Button();
			btnCancel = new Button();
			tableLayoutPanel1.SuspendLayout();
			tableLayoutPanel2.SuspendLayout();
			SuspendLayout();
			tableLayoutPanel1.ColumnCount = 2;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90f));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanel1.Controls.Add(labelWord, 0, 0);
			tableLayoutPanel1.Controls.Add(editWord, 1, 0);
			tableLayoutPanel1.Controls.Add(labelDescription, 0, 1);
			tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 2);
			tableLayoutPanel1.SetColumnSpan(labelDescription, 2);
			tableLayoutPanel1.SetColumnSpan(tableLayoutPanel2, 2);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 3;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 36f));
			labelWord.AutoSize = true;
			labelWord.Dock = DockStyle.Fill;
			labelWord.Name = "labelWord";
			labelWord.TextAlign = ContentAlignment.MiddleLeft;
			editWord.Dock = DockStyle.Fill;
			editWord.Margin = new Padding(3, 6, 3, 3);
			editWord.Name = "editWord";
			labelDescription.Dock = DockStyle.Fill;
			labelDescription.Name = "labelDescription";
			labelDescription.TextAlign = ContentAlignment.TopLeft;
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
			ClientSize = new Size(400, 110);
			Controls.Add(tableLayoutPanel1);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FormSingleEdit";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			FormClosing += new FormClosingEventHandler(FormSingleEdit_FormClosing);
			FormClosed += new FormClosedEventHandler(FormSingleEdit_FormClosed);
			Load += new EventHandler(FormSingleEdit_Load);
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			tableLayoutPanel2.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
