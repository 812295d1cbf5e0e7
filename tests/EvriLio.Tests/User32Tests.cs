/*
 * Checks that a PostMessageW call from OnLoad reaches the form's WndProc while ShowDialog runs,
 * the path FormCompressor uses. The handler stores wParam (7) and closes the dialog with OK. A
 * 10-second Timer sets Cancel instead, so a lost message fails the test rather than hanging it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace EvriLio.Tests
{
	public class User32Tests
	{
		class PostingForm : Form
		{
			const int MSG = 2832;   // as FormCompressor's MSG_COMPRESS_START
			public IntPtr Received = IntPtr.Zero;

			[DllImport("user32.dll", EntryPoint = "PostMessageW", CharSet = CharSet.Auto)]
			static extern int PostMessage(IntPtr handle, int msg, IntPtr wParam, IntPtr lParam);

			protected override void OnLoad(EventArgs e)
			{
				base.OnLoad(e);
				// Posted rather than sent, so the message arrives through the dialog's message
				// loop after loading.
				PostMessage(Handle, MSG, (IntPtr)7, IntPtr.Zero);
			}

			protected override void WndProc(ref Message m)
			{
				if (m.Msg == MSG)
				{
					Received = m.WParam;
					DialogResult = DialogResult.OK;   // as FormCompressor.endCompress
				}
				else
				{
					base.WndProc(ref m);
				}
			}
		}

		[Fact]
		public void PostMessageW_ReachesTheFormsWndProc()
		{
			Microsoft.Office.Interop.Outlook.OutlookStandIn.Start("me@example.com");
			var form = new PostingForm();
			var timeout = new Timer { Interval = 10000 };
			timeout.Tick += (s, e) => form.DialogResult = DialogResult.Cancel;
			timeout.Start();
			DialogResult result = form.ShowDialog();
			timeout.Dispose();

			Assert.Equal(DialogResult.OK, result);
			Assert.Equal((IntPtr)7, form.Received);
		}
	}
}
