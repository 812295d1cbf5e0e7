/*
 * Shows a small, always-on-top drop target at the lower-right corner of the Outlook inspector or
 * explorer window, and attaches files dropped on it to the item reached through ItemAccessor. Load
 * registers the form with Logic and then moves it. getParentRectangle reads the window bounds
 * through Outlook COM objects and releases the inspector it fetched. A single dropped file is
 * added directly to the attachments, while several open FormAttachFiles, whose chosen name and
 * list go to Logic.attachFileList.
 */
using EvriLio.Properties;

using SsOutlook;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Sealed;
using EvriLio.Accessor;
using EvriLio.Settings.Attacher.Local;

namespace EvriLio.Forms.Attacher
{
    public partial class FormDropFiles : Form
    {
        internal BizLogic Logic;
        private ELicenseType RunType;

        private bool GlobalLocked;

        private SecAttacherOption AttacherLocalOption;

        private ItemInterfaceAccessor ItemAccessor;

        private IContainer components;

        private PictureBox imgDrop;

        private ContextMenuStrip contextMenuDropTarget;

        private ToolStripMenuItem closeToolStripMenuItem;

        public FormDropFiles(SsOutlook.AddinLogic logic, ELicenseType run_type, bool locked,
            SecAttacherOption attacher_local, ItemInterfaceAccessor accessor)
		{
            
			this.Logic = logic as BizLogic;
			RunType = run_type;
			GlobalLocked = locked;
			AttacherLocalOption = attacher_local;
			ItemAccessor = accessor;
			InitializeComponent();
		}

		/// <summary>
		/// Aligns the form's bottom-right corner with the parent's. For a parent at (100, 50) sized
		/// 800 by 600 and a form of 173 by 162, x = 100 + 800 - 173 = 727 and y = 50 + 600 - 162 =
		/// 488. An empty rectangle leaves the form where it is.
		/// </summary>
		private void moveToRightBootom()
		{
			System.Drawing.Rectangle parentRectangle = getParentRectangle();
			if (parentRectangle.Width != 0 && parentRectangle.Height != 0)
			{
				int x = parentRectangle.Left + parentRectangle.Width - Width;
				int y = parentRectangle.Top + parentRectangle.Height - Height;
				DesktopBounds = new Rectangle(x, y, Width, Height);
			}
		}

		/// <summary>
		/// Returns an all-zero rectangle when no window was found or a COM call threw. The explorer
		/// comes from Logic and is not released here.
		/// </summary>
		private System.Drawing.Rectangle getParentRectangle()
		{
			Microsoft.Office.Interop.Outlook.Inspector inspector = null;
			System.Drawing.Rectangle result = default(System.Drawing.Rectangle);
			try
			{
				if (ItemAccessor.InspectorChild)
				{
					inspector = ItemAccessor.getInspector();
					if (inspector != null)
					{
						result.X = inspector.Left;
						result.Y = inspector.Top;
						result.Width = inspector.Width;
						result.Height = inspector.Height;
					}
				}
				else
				{
					Microsoft.Office.Interop.Outlook.Explorer explorer = Logic.CurrentExplorer.Explorer;
					if (explorer != null)
					{
						result.X = explorer.Left;
						result.Y = explorer.Top;
						result.Width = explorer.Width;
						result.Height = explorer.Height;
					}
				}
			}
			catch (System.Exception ex)
			{
				Logic.ErrorLog(ex.Message);
			}
			finally
            {
				if (inspector != null)
				{
					System.Runtime.InteropServices.Marshal.ReleaseComObject(inspector);
				}
			}
			return result;
		}

		private void FormDropFiles_Load(object sender, System.EventArgs e)
		{
			Logic.OnFormLoad(this, false);
			moveToRightBootom();
		}


		private void FormDropFiles_FormClosed(object sender, FormClosedEventArgs e)
		{
			Logic.OnFormClosed(this, false);
		}

		private void onCloseClick(object sender, System.EventArgs e)
		{
			Close();
		}

		private void onDragDrop(object sender, DragEventArgs e)
		{
			Microsoft.Office.Interop.Outlook.Attachments attachments = null;
			try
			{
				attachments = ItemAccessor.getAttachments();
				string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
				// One file needs no choices and is attached as is; an empty list attaches nothing.
				if (files.Length == 1)
				{
					attachments.Add(files[0], Type.Missing, Type.Missing, Type.Missing);
					return;
				}
				if (1 < files.Length)
				{
					List<string> fileList = new List<string>(files);
					FormAttachFiles formAttachFiles = new FormAttachFiles(Logic, RunType, GlobalLocked, AttacherLocalOption, false, fileList);
					if (formAttachFiles.ShowDialog() == DialogResult.OK)
					{
						// Read when the dialog closes: holding Ctrl at that moment passes isSecure
						// as true.
						bool isSecure = (ModifierKeys & Keys.Control) == Keys.Control;
						string fileName = formAttachFiles.FileName;
						if (0 < formAttachFiles.FileNames.Count)
                        {
                            Logic.attachFileList(ItemAccessor, isSecure, fileName, formAttachFiles.FileNames);
						}
					}
					// Disposed whatever the dialog result, since the form was created for this
					// drop only.
					formAttachFiles.Dispose();
				}
			}
			catch (System.Exception ex)
			{
				Logic.ErrorLog(ex.Message);
			}
			finally
			{
				if (attachments != null)
				{
					// Attachments is fetched before the dropped data is read, so it is released on
					// every path, including a single file or an exception.
					Logic.ReleaseComObject(attachments, false);
				}
			}
		}

		private void onDragEnter(object sender, DragEventArgs e)
		{
			// Only file drops get a drop cursor; any other data is refused.
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				e.Effect = DragDropEffects.All;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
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
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDropFiles));
			imgDrop = new System.Windows.Forms.PictureBox();
			contextMenuDropTarget = new System.Windows.Forms.ContextMenuStrip(components);
			closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			((System.ComponentModel.ISupportInitialize)imgDrop).BeginInit();
			contextMenuDropTarget.SuspendLayout();
			SuspendLayout();
			imgDrop.ContextMenuStrip = contextMenuDropTarget;
			imgDrop.Dock = System.Windows.Forms.DockStyle.Fill;
			imgDrop.ErrorImage = null;
			imgDrop.Image = global::EvriLio.Properties.Resources.drop;
			imgDrop.InitialImage = null;
			imgDrop.Location = new System.Drawing.Point(0, 0);
			imgDrop.Name = "imgDrop";
			imgDrop.Size = new System.Drawing.Size(173, 162);
			imgDrop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			imgDrop.TabIndex = 0;
			imgDrop.TabStop = false;
			contextMenuDropTarget.Items.AddRange(new System.Windows.Forms.ToolStripItem[1] { closeToolStripMenuItem });
			contextMenuDropTarget.Name = "contextMenuStrip1";
			contextMenuDropTarget.Size = new System.Drawing.Size(118, 26);
			closeToolStripMenuItem.Name = "closeToolStripMenuItem";
			closeToolStripMenuItem.Size = new System.Drawing.Size(117, 22);
			closeToolStripMenuItem.Text = "Close(&X)";
			closeToolStripMenuItem.Click += new System.EventHandler(onCloseClick);
			AllowDrop = true;
			AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			ClientSize = new System.Drawing.Size(173, 162);
			ControlBox = false;
			Controls.Add(imgDrop);
			Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FormDropFiles";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "Drop files here";
			TopMost = true;
			FormClosed += new System.Windows.Forms.FormClosedEventHandler(FormDropFiles_FormClosed);
			Load += new System.EventHandler(FormDropFiles_Load);
			DragDrop += new System.Windows.Forms.DragEventHandler(onDragDrop);
			DragEnter += new System.Windows.Forms.DragEventHandler(onDragEnter);
			((System.ComponentModel.ISupportInitialize)imgDrop).EndInit();
			contextMenuDropTarget.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
