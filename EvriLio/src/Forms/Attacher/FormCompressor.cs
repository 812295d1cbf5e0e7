/*
 * Runs one zip compression of a list of files as a small progress dialog, using the
 * SevenZipCompressor that Logic shares. The constructor sets every archive option. Load then posts
 * MSG_COMPRESS_START to the form's own window, so the work starts in WndProc once the message loop
 * reaches it. startCompress hooks the compressor's events before calling it. Progress events drive
 * the bar and label, CompressionFinished posts MSG_COMPRESS_END, and endCompress ends with OK, or
 * with Cancel after deleting the archive if Cancel was pressed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Sealed;
using SevenZip;
using SsOutlook;
using Exception = System.Exception;

namespace EvriLio.Forms.Attacher
{
	public partial class FormCompressor : Form
	{
		internal BizLogic Logic;
		private string ZipFileName;

		private string[] Filenames;

		private EArchiveType ArchiveType;

		private string Password;

		/// <summary>
		/// Shared with Logic, not owned here: the constructor rewrites its options and FormClosed
		/// detaches this form's handlers from it.
		/// </summary>
		private SevenZipCompressor Archiver;

		/// <summary>
		/// Set only by the Cancel button and read only at the next per-file start event, so the
		/// file in progress is not interrupted.
		/// </summary>
		private bool Canceled;

		public const int WM_USER = 1024;

		public const int MSG_COMPRESS_START = 2832;

		public const int MSG_COMPRESS_END = 2833;

		/// <summary>
		/// True only after startCompress attached all four handlers, so FormClosed detaches them
		/// only in that case.
		/// </summary>
		private bool EventsHandled;

		private IContainer components;

		private TableLayoutPanel tableLayoutPanel1;

		private TableLayoutPanel tableLayoutPanel2;

		private Button btnCancel;

		private Label labelStatus;

		private ProgressBar ProgressBar;

		[DllImport("user32.dll", EntryPoint = "PostMessageW", CharSet = CharSet.Auto)]
		public static extern int PostMessage(IntPtr handle, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Every option on the shared compressor is written here so that values from an earlier use
		/// do not carry over.
		/// </summary>
		public FormCompressor(BizLogic logic, string zip_filename, string[] filenames, EArchiveType archive_type, string password = null)
		{
			Logic = logic;
			ZipFileName = zip_filename;
			Filenames = filenames;
			ArchiveType = archive_type;
			Password = password;
			Archiver = Logic.Archiver;
			Archiver.ArchiveFormat = OutArchiveFormat.Zip;
			Archiver.CompressionLevel = SevenZip.CompressionLevel.Fast;
			Archiver.CompressionMethod = SevenZip.CompressionMethod.Deflate;
			Archiver.CompressionMode = SevenZip.CompressionMode.Create;
			Archiver.DirectoryStructure = false;
			Archiver.ZipEncryptionMethod = SevenZip.ZipEncryptionMethod.ZipCrypto;
			Archiver.EncryptHeaders = false;
			Archiver.IncludeEmptyDirectories = false;
			Archiver.PreserveDirectoryRoot = false;
			InitializeComponent();
			ProgressBar.Maximum = 100;
			ProgressBar.Minimum = 0;
			ProgressBar.Value = 0;
			Canceled = false;
			EventsHandled = false;

		}

		private void FormCompressor_Load(object sender, System.EventArgs e)
		{
			Logic.OnFormLoad(this, false);
			// Posted rather than called, so compression starts after Load returns and the form can
			// appear first.
			PostMessage(this.Handle, MSG_COMPRESS_START, (IntPtr)0, (IntPtr)0);
		}


		private void FormCompressor_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (EventsHandled)
			{
				try
				{
					Archiver.FileCompressionFinished -= OnFileCompressionFinished;
					Archiver.FileCompressionStarted -= OnFileCompressionStarted;
					Archiver.CompressionFinished -= OnCompressionFinished;
					Archiver.Compressing -= OnCompressing;
					EventsHandled = false;
				}
				catch (System.Exception ex)
				{
					Logic.ErrorLog(ex.Message);
				}
			}
			Logic.OnFormClosed(this, false);
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == MSG_COMPRESS_START)
			{
				startCompress();
			}
			else if (m.Msg == MSG_COMPRESS_END)
			{
				endCompress();
			}
			else
			{
				base.WndProc(ref m);
			}
		}

		private void startCompress()
		{
			try
			{
				Archiver.Compressing += OnCompressing;
				Archiver.CompressionFinished += OnCompressionFinished;
				Archiver.FileCompressionStarted += OnFileCompressionStarted;
				Archiver.FileCompressionFinished += OnFileCompressionFinished;
				EventsHandled = true;
				// The password applies only to CRYPT_ZIP; a null or empty password produces a
				// plain archive.
				if (ArchiveType == EArchiveType.CRYPT_ZIP && !string.IsNullOrEmpty(Password))
				{
					Archiver.ZipEncryptionMethod = SevenZip.ZipEncryptionMethod.ZipCrypto;
					if (BizLogic.ASYNC_SEVENZIP_SHARP)
					{
						Archiver.CompressFilesEncryptedAsync(ZipFileName, Password, Filenames);
					}
					else
					{
						Archiver.CompressFilesEncrypted(ZipFileName, Password, Filenames);
					}
				}
				else if (BizLogic.ASYNC_SEVENZIP_SHARP)
				{
					Archiver.CompressFilesAsync(ZipFileName, Filenames);
				}
				else
				{
					Archiver.CompressFiles(ZipFileName, Filenames);
				}
			}
			catch (System.Exception ex)
			{
				Logic.ErrorLog("Failed to compress archive :" + ex.Message);
				// Setting DialogResult closes a form shown as a dialog, so a failed start ends the
				// dialog as Cancel.
				DialogResult = DialogResult.Cancel;
				return;
			}
		}

		private void endCompress()
		{
			if (!Canceled)
			{
				DialogResult = DialogResult.OK;
				return;
			}
			try
			{
				// On cancel the output file is removed because it holds only part of the input.
				System.IO.File.Delete(ZipFileName);
			}
			catch (Exception ex)
			{
				Logic.ErrorLog(ex.Message);
			}
			DialogResult = DialogResult.Cancel;
		}

		private void OnFileCompressionStarted(object sender, FileNameEventArgs e)
		{
			if (Canceled)
			{
				e.Cancel = true;
				return;
			}
			// PercentDone is truncated, so 42.7 shows as 42.
			ProgressBar.Value = (int)e.PercentDone;
			ProgressBar.Invalidate();
			labelStatus.Text = System.IO.Path.GetFileName(e.FileName);
			labelStatus.Invalidate();
		}

		private void OnFileCompressionFinished(object sender, System.EventArgs e)
		{
			labelStatus.Text = "";
			labelStatus.Invalidate();
		}

		private void OnCompressing(object sender, ProgressEventArgs e)
		{
			ProgressBar.Value = (int)e.PercentDone;
			ProgressBar.Invalidate();
		}
		private void OnCompressionFinished(object sender, System.EventArgs e)
		{
			ProgressBar.Value = 100;
			ProgressBar.Invalidate();
			// Posted so that endCompress runs from the form's message loop after this handler
			// returns.
			PostMessage(this.Handle, MSG_COMPRESS_END, (IntPtr)0, (IntPtr)0);
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Canceled = true;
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EvriLio.Forms.Attacher.FormCompressor));
			tableLayoutPanel1 = new TableLayoutPanel();
			tableLayoutPanel2 = new TableLayoutPanel();
			btnCancel = new Button();
			labelStatus = new Label();
			ProgressBar = new ProgressBar();
			tableLayoutPanel1.SuspendLayout();
			tableLayoutPanel2.SuspendLayout();
			SuspendLayout();
			tableLayoutPanel1.ColumnCount = 1;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
			tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 1);
			tableLayoutPanel1.Controls.Add(ProgressBar, 0, 0);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Location = new Point(0, 0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 2;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 36f));
			tableLayoutPanel1.Size = new Size(372, 71);
			tableLayoutPanel1.TabIndex = 0;
			tableLayoutPanel2.ColumnCount = 2;
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80f));
			tableLayoutPanel2.Controls.Add(btnCancel, 1, 0);
			tableLayoutPanel2.Controls.Add(labelStatus, 0, 0);
			tableLayoutPanel2.Dock = DockStyle.Fill;
			tableLayoutPanel2.Location = new Point(3, 38);
			tableLayoutPanel2.Name = "tableLayoutPanel2";
			tableLayoutPanel2.RowCount = 1;
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
			tableLayoutPanel2.Size = new Size(366, 30);
			tableLayoutPanel2.TabIndex = 0;
			btnCancel.Location = new Point(289, 3);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(74, 23);
			btnCancel.TabIndex = 0;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += new System.EventHandler(btnCancel_Click);
			labelStatus.AutoSize = true;
			labelStatus.Dock = DockStyle.Fill;
			labelStatus.Location = new Point(3, 0);
			labelStatus.Name = "labelStatus";
			labelStatus.Size = new Size(280, 30);
			labelStatus.TabIndex = 1;
			labelStatus.TextAlign = ContentAlignment.MiddleLeft;
			ProgressBar.Dock = DockStyle.Fill;
			ProgressBar.Location = new Point(3, 3);
			ProgressBar.Name = "ProgressBar";
			ProgressBar.Size = new Size(366, 29);
			ProgressBar.Step = 1;
			ProgressBar.TabIndex = 1;
			AutoScaleDimensions = new SizeF(6f, 12f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(372, 71);
			ControlBox = false;
			Controls.Add(tableLayoutPanel1);
			Icon = (Icon)resources.GetObject("$this.Icon");
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FormCompressor";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Compressing files";
			FormClosed += new FormClosedEventHandler(FormCompressor_FormClosed);
			Load += new System.EventHandler(FormCompressor_Load);
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel2.ResumeLayout(false);
			tableLayoutPanel2.PerformLayout();
			ResumeLayout(false);
		}
	}
}
