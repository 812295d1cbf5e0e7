/*
 * Lets the user build a list of files to pack into one archive and choose the archive's name. The
 * list starts from the files passed in, and grows through the Add dialog or shrinks through
 * Remove. On OK, FormClosing checks the list and the name, and only a valid result updates
 * FileName and FileNames. The folder last chosen in the dialog is written back into the shared
 * local option object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Sealed;
using EvriLio.Settings.Attacher.Local;

namespace EvriLio.Forms.Attacher
{
	/// <summary>
	/// The files to attach as one archive, and the archive's name.
	/// </summary>
	public partial class FormAttachFiles : Form
	{
		internal BizLogic Logic;

		private ELicenseType RunType;

		private bool GlobalLocked;

		private SecAttacherOption AttacherLocalOption;

		// Opens the file dialog as soon as the form is shown.
		private bool SelectOnLoad;

		private IContainer components;

		private TableLayoutPanel tableLayoutPanel1;

		private ListBox lbFiles;

		private TableLayoutPanel tableLayoutPanel2;

		private Button btnAdd;

		private Button btnRemove;

		private Label labelFileName;

		private TextBox editFileName;

		private TableLayoutPanel tableLayoutPanel3;

		private Button btnOk;

		private Button btnCancel;

		public string FileName { get; private set; }

		public List<string> FileNames { get; private set; }

		/// <summary>
		/// FileName and FileNames are filled from the initial list here, so a caller that reads
		/// them after Cancel gets the starting values rather than null.
		/// </summary>
		public FormAttachFiles(BizLogic logic, ELicenseType run_type, bool locked, SecAttacherOption attacher_local, bool select_on_load, List<string> files)
		{
			Logic = logic;
			RunType = run_type;
			GlobalLocked = locked;
			AttacherLocalOption = attacher_local;
			SelectOnLoad = select_on_load;
			InitializeComponent();
			addFiles(files);
			FileName = editFileName.Text;
			FileNames = listedFiles();
		}

		private List<string> listedFiles()
		{
			List<string> files = new List<string>();
			foreach (object item in lbFiles.Items)
			{
				files.Add((string)item);
			}
			return files;
		}

		/// <summary>
		/// Exact string matches are skipped, so the same path is never listed twice. The archive
		/// name is filled in only while it is empty, from the first listed file: "report.pdf" gives
		/// "report".
		/// </summary>
		private void addFiles(IEnumerable<string> files)
		{
			if (files == null)
			{
				return;
			}
			foreach (string file in files)
			{
				if (!lbFiles.Items.Contains(file))
				{
					lbFiles.Items.Add(file);
				}
			}
			if (string.IsNullOrEmpty(editFileName.Text) && 0 < lbFiles.Items.Count)
			{
				editFileName.Text = Path.GetFileNameWithoutExtension((string)lbFiles.Items[0]);
			}
		}

		private void FormAttachFiles_Load(object sender, EventArgs e)
		{
			Logic.OnFormLoad(this, false);
			if (SelectOnLoad)
			{
				// BeginInvoke defers the file dialog until Load has returned, so the form is on
				// screen before the dialog opens over it.
				BeginInvoke(new Action(() => btnAdd_Click(btnAdd, EventArgs.Empty)));
			}
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Multiselect = true;
				dlg.CheckFileExists = true;
				// The starting folder is the last folder picked, then the attachment save folder,
				// and it is used only if it still exists.
				string folder = AttacherLocalOption?.PreviousSelectFolder;
				if (string.IsNullOrEmpty(folder))
				{
					folder = AttacherLocalOption?.AttachSaveFolder;
				}
				if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
				{
					dlg.InitialDirectory = folder;
				}
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					addFiles(dlg.FileNames);
					if (AttacherLocalOption != null && 0 < dlg.FileNames.Length)
					{
						// Only the first picked file's folder is remembered, and it is stored in
						// the option object shared with the caller.
						AttacherLocalOption.PreviousSelectFolder = Path.GetDirectoryName(dlg.FileNames[0]);
					}
				}
			}
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			// The selected items are copied first, because removing items while enumerating
			// SelectedItems would change that collection during the loop.
			List<object> selected = new List<object>();
			foreach (object item in lbFiles.SelectedItems)
			{
				selected.Add(item);
			}
			foreach (object item in selected)
			{
				lbFiles.Items.Remove(item);
			}
		}

		private void FormAttachFiles_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing by Cancel or by the window's close box skips validation and leaves the
			// results as they were.
			if (DialogResult != DialogResult.OK)
			{
				return;
			}
			string name = editFileName.Text.Trim();
			string message = null;
			if (lbFiles.Items.Count == 0)
			{
				message = "No file is selected";
			}
			else if (name.Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
			{
				message = "Invalid archive file name";
			}
			if (message != null)
			{
				MessageBox.Show(Logic.tr(message), Logic.Title, MessageBoxButtons.OK);
				// Setting e.Cancel keeps the form open so the user can correct the list or the
				// name.
				e.Cancel = true;
				return;
			}
			FileName = name;
			FileNames = listedFiles();
		}

		private void FormAttachFiles_FormClosed(object sender, FormClosedEventArgs e)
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
			lbFiles = new ListBox();
			tableLayoutPanel2 = new TableLayoutPanel();
			btnAdd = new Button();
			btnRemove = new Button();
			labelFileName = new Label();
			editFileName = new TextBox();
			tableLayoutPanel3 = new TableLayoutPanel();
			btnOk = new Button();
			btnCancel = new Button();
			tableLayoutPanel1.SuspendLayout();
			tableLayoutPanel2.SuspendLayout();
			tableLayoutPanel3.SuspendLayout();
			SuspendLayout();
			tableLayoutPanel1.ColumnCount = 2;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 86f));
			tableLayoutPanel1.Controls.Add(lbFiles, 0, 0);
			tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 1, 0);
			tableLayoutPanel1.Controls.Add(labelFileName, 0, 1);
			tableLayoutPanel1.Controls.Add(editFileName, 0, 2);
			tableLayoutPanel1.Controls.Add(tableLayoutPanel3, 0, 3);
			tableLayoutPanel1.SetColumnSpan(labelFileName, 2);
			tableLayoutPanel1.SetColumnSpan(editFileName, 2);
			tableLayoutPanel1.SetColumnSpan(tableLayoutPanel3, 2);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 4;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 28f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 36f));
			lbFiles.Dock = DockStyle.Fill;
			lbFiles.HorizontalScrollbar = true;
			lbFiles.IntegralHeight = false;
			lbFiles.Name = "lbFiles";
			lbFiles.SelectionMode = SelectionMode.MultiExtended;
			tableLayoutPanel2.ColumnCount = 1;
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanel2.Controls.Add(btnAdd, 0, 0);
			tableLayoutPanel2.Controls.Add(btnRemove, 0, 1);
			tableLayoutPanel2.Dock = DockStyle.Fill;
			tableLayoutPanel2.Margin = new Padding(0);
			tableLayoutPanel2.Name = "tableLayoutPanel2";
			tableLayoutPanel2.RowCount = 3;
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			btnAdd.Name = "btnAdd";
			btnAdd.Size = new Size(80, 23);
			btnAdd.Text = Logic.tr("Add");
			btnAdd.UseVisualStyleBackColor = true;
			btnAdd.Click += new EventHandler(btnAdd_Click);
			btnRemove.Name = "btnRemove";
			btnRemove.Size = new Size(80, 23);
			btnRemove.Text = Logic.tr("Remove");
			btnRemove.UseVisualStyleBackColor = true;
			btnRemove.Click += new EventHandler(btnRemove_Click);
			labelFileName.AutoSize = true;
			labelFileName.Dock = DockStyle.Fill;
			labelFileName.Name = "labelFileName";
			labelFileName.Text = Logic.tr("Archive file name");
			labelFileName.TextAlign = ContentAlignment.BottomLeft;
			editFileName.Dock = DockStyle.Fill;
			editFileName.Name = "editFileName";
			tableLayoutPanel3.ColumnCount = 3;
			tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80f));
			tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80f));
			tableLayoutPanel3.Controls.Add(btnOk, 1, 0);
			tableLayoutPanel3.Controls.Add(btnCancel, 2, 0);
			tableLayoutPanel3.Dock = DockStyle.Fill;
			tableLayoutPanel3.Margin = new Padding(0);
			tableLayoutPanel3.Name = "tableLayoutPanel3";
			tableLayoutPanel3.RowCount = 1;
			tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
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
			ClientSize = new Size(440, 260);
			Controls.Add(tableLayoutPanel1);
			MaximizeBox = false;
			MinimizeBox = false;
			MinimumSize = new Size(300, 200);
			Name = "FormAttachFiles";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = Logic.tr("Attach files");
			FormClosing += new FormClosingEventHandler(FormAttachFiles_FormClosing);
			FormClosed += new FormClosedEventHandler(FormAttachFiles_FormClosed);
			Load += new EventHandler(FormAttachFiles_Load);
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			tableLayoutPanel2.ResumeLayout(false);
			tableLayoutPanel3.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
