/*
 * Builds the send-confirmation dialog at load time from the global confirmation settings and the
 * accessor's data about the mail. Load appends rows to tableLayoutPanel1 through addRow in a fixed
 * order: the summary label, one label per set inhibit bit and then per warning bit, the optional
 * sections (each a header row and a content row), an optional single check box, and the button row
 * last. Every check box comes from newCheck, which records it in ConfirmChecks and re-runs
 * updateOk when it changes. OK is therefore enabled only when all boxes are ticked, and
 * FormClosing enforces the same rule. The recipient and attachment lists take their columns from
 * the local settings, or from the defaults in BizLogic, and fill each cell according to the
 * column's BaseTitle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Sealed;
using SsCommon;
using SsOutlook;
using EvriLio.Accessor;
using EvriLio.Settings;
using EvriLio.Settings.Checker.Global;
using CheckerColors = EvriLio.Settings.Checker.Local.SecCheckerOption;

namespace EvriLio.Forms.Checker
{
	/// <summary>
	/// Shows the mail about to be sent (recipients, subject, body, attachments, as the confirmation
	/// settings ask) and sends it on OK. With CHECK_ITEMS every shown item has a check box, with
	/// CHECKBOX there is one, and OK is enabled once all are ticked.
	/// </summary>
	public partial class FormConfirmSending : Form
	{
		internal BizLogic Logic;

		private ELicenseType RunType;

		private bool GlobalLocked;

		private ItemInterfaceAccessor ItemAccessor;

		/// <summary>
		/// Holds every check box made by newCheck; when ConfirmCheck is neither CHECK_ITEMS nor
		/// CHECKBOX it stays empty and OK stays enabled.
		/// </summary>
		private List<CheckBox> ConfirmChecks = new List<CheckBox>();

		private CheckerColors Colors;

		private IContainer components;

		private TableLayoutPanel tableLayoutPanel1;

		private Label labelSummary;

		private TableLayoutPanel tableLayoutPanel2;

		private Button btnOk;

		private Button btnCancel;

		public FormConfirmSending(BizLogic logic, ELicenseType run_type, bool locked, ItemInterfaceAccessor accessor)
		{
			Logic = logic;
			RunType = run_type;
			GlobalLocked = locked;
			ItemAccessor = accessor;
			// Read once here and used by Load, newCheck and the recipient list.
			Colors = Logic.localSettings.Data.CheckerOption;
			InitializeComponent();
		}

		private void FormConfirmSending_Load(object sender, EventArgs e)
		{
			Logic.OnFormLoad(this, false);
			SecConfirmSending confirm = Logic.globalSettings.Data.ConfirmSending;
			bool check_items = confirm.ConfirmCheck.Value == SecConfirmSending.EConfirmCheck.CHECK_ITEMS;

			// A null domain list is shown as empty text after the label.
			List<string> domains = ItemAccessor.OutsideDomains ?? new List<string>();
			labelSummary.Text = string.Format(Logic.tr("Total addresses: {0}  Outside of group: {1}  Outside domains: {2}"),
				ItemAccessor.TotalAddresses, ItemAccessor.Outsiders, string.Join(", ", domains));
			// The summary is coloured only when at least one address lies outside the group.
			if (0 < ItemAccessor.Outsiders)
			{
				labelSummary.ForeColor = Colors.ConfirmWindowWarningNumber.Value;
			}
			// Inhibit rows are added before warning rows, so errors appear above warnings; warning
			// rows keep the form's own background.
			addLimitMessages(ItemAccessor.Inhibits, Colors.ErrorTextColor.Value, Colors.ErrorBackColor.Value);
			addLimitMessages(ItemAccessor.Warnings, Colors.ConfirmWindowWarningNumber.Value, BackColor);

			if (confirm.ConfirmAddresses.Value)
			{
				addSection("Addresses", check_items, recipientList(), new RowStyle(SizeType.Percent, 40f));
			}
			if (confirm.ConfirmSubject.Value)
			{
				TextBox subject = new TextBox() { Name = "editSubject", ReadOnly = true, Dock = DockStyle.Fill, Text = ItemAccessor.Subject };
				addSection("Subject", check_items, subject, new RowStyle(SizeType.Absolute, 26f));
			}
			if (confirm.ConfirmBody.Value)
			{
				TextBox body = new TextBox() { Name = "editBody", ReadOnly = true, Multiline = true, ScrollBars = ScrollBars.Both,
					Dock = DockStyle.Fill, ForeColor = Colors.ConfirmWindowAcceptBody.Value, Text = ItemAccessor.Body };
				addSection("Body", check_items, body, new RowStyle(SizeType.Percent, 60f));
			}
			if (confirm.ConfirmAttachments.Value)
			{
				addSection("Attachments", check_items, attachmentList(), new RowStyle(SizeType.Percent, 30f));
			}
			if (confirm.ConfirmCheck.Value == SecConfirmSending.EConfirmCheck.CHECKBOX)
			{
				// In CHECK_ITEMS mode the section headers are the check boxes, so this single box
				// appears only in CHECKBOX mode.
				addRow(newCheck("cbConfirmed", "I have confirmed this mail"), new RowStyle(SizeType.Absolute, 26f));
			}
			// tableLayoutPanel2 is not placed in InitializeComponent; it is added here so the
			// buttons always sit in the last row.
			addRow(tableLayoutPanel2, new RowStyle(SizeType.Absolute, 36f));
			// Sets the initial OK state, which is disabled whenever at least one check box exists.
			updateOk();
		}

		private void addRow(Control control, RowStyle style)
		{
			// RowCount is raised first so the control goes into the new last row; with only the
			// summary present, RowCount becomes 2 and the control is placed in row 1.
			tableLayoutPanel1.RowCount += 1;
			tableLayoutPanel1.RowStyles.Add(style);
			tableLayoutPanel1.Controls.Add(control, 0, tableLayoutPanel1.RowCount - 1);
		}

		private void addLimitMessages(uint bits, Color fore_color, Color back_color)
		{
			for (int bit = 0; bit < FormWarnings.LimitCount; ++bit)
			{
				// Each set bit below LimitCount adds one label. For example, bits 18 (binary
				// 10010) sets bits 1 and 4, which add the outside-addresses and mail-size
				// messages. Higher bits are ignored.
				if ((bits & (1u << bit)) != 0)
				{
					Label label = new Label() { AutoSize = true, ForeColor = fore_color, BackColor = back_color,
						Text = FormWarnings.LimitMessage(Logic, bit) };
					addRow(label, new RowStyle(SizeType.AutoSize));
				}
			}
		}

		/// <summary>
		/// A section title: a check box to tick with CHECK_ITEMS, else a label.
		/// </summary>
		private void addSection(string title, bool check, Control content, RowStyle style)
		{
			// With check set, the header is a check box named "cbConfirm" plus the title, for
			// example cbConfirmSubject. Either way the title is translated, by newCheck or here.
			Control header = check ? (Control)newCheck("cbConfirm" + title, title) : new Label() { Text = Logic.tr(title) };
			header.Dock = DockStyle.Fill;
			addRow(header, new RowStyle(SizeType.Absolute, 24f));
			addRow(content, style);
		}

		private CheckBox newCheck(string name, string text)
		{
			CheckBox check = new CheckBox() { Name = name, Text = Logic.tr(text), AutoSize = true,
				ForeColor = Colors.ConfirmWindowAcceptCheckBox.Value };
			check.CheckedChanged += (sender, e) => updateOk();
			ConfirmChecks.Add(check);
			return check;
		}

		private void updateOk()
		{
			// TrueForAll returns true on an empty list, so OK is enabled when no check boxes
			// exist.
			btnOk.Enabled = ConfirmChecks.TrueForAll(check => check.Checked);
		}

		private static List<ColumnLayout> shownColumns(List<ColumnLayout> columns, List<ColumnLayout> defaults)
		{
			List<ColumnLayout> shown = new List<ColumnLayout>();
			// A null or empty column list falls back to the defaults, and disabled columns are
			// dropped from whichever list is used.
			foreach (ColumnLayout column in (columns == null || columns.Count == 0) ? defaults : columns)
			{
				if (column.Enabled)
				{
					shown.Add(column);
				}
			}
			return shown;
		}

		private ListView newList(string name, List<ColumnLayout> columns)
		{
			ListView list = new ListView() { Name = name, Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true,
				HeaderStyle = ColumnHeaderStyle.Nonclickable, UseCompatibleStateImageBehavior = false };
			foreach (ColumnLayout column in columns)
			{
				// A non-empty LanguageTitle is used as is; otherwise BaseTitle is translated.
				// Every column starts at a width of 120.
				list.Columns.Add(string.IsNullOrEmpty(column.LanguageTitle) ? Logic.tr(column.BaseTitle ?? "") : column.LanguageTitle, 120);
			}
			return list;
		}

		private ListView recipientList()
		{
			List<ColumnLayout> columns = shownColumns(Logic.localSettings.Data.ConfirmWindow.ConfirmColumns, BizLogic.CheckerColumnsOriginal);
			ListView list = newList("lvRecipients", columns);
			// Rows are listed To, then Cc, then Bcc, and the Type cell shows these literal strings
			// untranslated.
			addRecipients(list, columns, "To", ItemAccessor.ToList);
			addRecipients(list, columns, "Cc", ItemAccessor.CcList);
			addRecipients(list, columns, "Bcc", ItemAccessor.BccList);
			return list;
		}

		private void addRecipients(ListView list, List<ColumnLayout> columns, string type, List<MailAddressDetail> recipients)
		{
			if (recipients == null)
			{
				return;
			}
			foreach (MailAddressDetail recipient in recipients)
			{
				string mail = recipient.Mail ?? "";
				List<string> cells = new List<string>();
				foreach (ColumnLayout column in columns)
				{
					// One cell is added per column, in the same order that newList used for the
					// headers, so cells line up with headers; an unknown BaseTitle gets an empty
					// cell.
					switch (column.BaseTitle)
					{
						case "Type": cells.Add(type); break;
						case "Name": cells.Add(recipient.Name ?? ""); break;
						case "Address": cells.Add(mail); break;
						case "Domain": cells.Add(recipient.Domain ?? ""); break;
						default: cells.Add(""); break;
					}
				}
				ListViewItem item = new ListViewItem(cells.ToArray());
				// Recipients for which isFamily returns false are drawn in the outer text and
				// background colours.
				if (!recipient.isFamily())
				{
					item.ForeColor = Colors.OuterTextColor.Value;
					item.BackColor = Colors.OuterBackColor.Value;
				}
				list.Items.Add(item);
			}
		}

		private ListView attachmentList()
		{
			List<ColumnLayout> columns = shownColumns(Logic.localSettings.Data.ConfirmWindow.AttachFileColumns, BizLogic.AttachColumnsOriginal);
			ListView list = newList("lvAttachments", columns);
			if (ItemAccessor.AttachFiles != null)
			{
				foreach (AttachFileInfo info in ItemAccessor.AttachFiles)
				{
					List<string> cells = new List<string>();
					foreach (ColumnLayout column in columns)
					{
						switch (column.BaseTitle)
						{
							case "File name": cells.Add(info.FileName ?? ""); break;
							// N0 adds group separators and no decimals, so 1234567 shows as
							// "1,234,567" under an English culture.
							case "Size": cells.Add(string.Format("{0:N0}", info.Size)); break;
							default: cells.Add(""); break;
						}
					}
					list.Items.Add(new ListViewItem(cells.ToArray()));
				}
			}
			return list;
		}

		private void FormConfirmSending_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Repeats the updateOk rule at close time, refusing an OK close while any box is
			// unticked.
			if (DialogResult == DialogResult.OK && !ConfirmChecks.TrueForAll(check => check.Checked))
			{
				e.Cancel = true;
			}
		}

		private void FormConfirmSending_FormClosed(object sender, FormClosedEventArgs e)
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
			labelSummary = new Label();
			tableLayoutPanel2 = new TableLayoutPanel();
			btnOk = new Button();
			btnCancel = new Button();
			tableLayoutPanel1.SuspendLayout();
			tableLayoutPanel2.SuspendLayout();
			SuspendLayout();
			// The sections and the buttons are added as rows in Load, as the settings ask.
			tableLayoutPanel1.ColumnCount = 1;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanel1.Controls.Add(labelSummary, 0, 0);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 1;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			labelSummary.AutoSize = true;
			labelSummary.Name = "labelSummary";
			labelSummary.Padding = new Padding(0, 4, 0, 4);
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
			btnOk.Text = Logic.tr("Send");
			btnOk.UseVisualStyleBackColor = true;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(74, 23);
			btnCancel.Text = Logic.tr("Cancel");
			btnCancel.UseVisualStyleBackColor = true;
			AutoScaleDimensions = new SizeF(6f, 12f);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			ClientSize = new Size(560, 480);
			Controls.Add(tableLayoutPanel1);
			MaximizeBox = false;
			MinimizeBox = false;
			MinimumSize = new Size(400, 300);
			Name = "FormConfirmSending";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = Logic.tr("Confirm sending");
			FormClosing += new FormClosingEventHandler(FormConfirmSending_FormClosing);
			FormClosed += new FormClosedEventHandler(FormConfirmSending_FormClosed);
			Load += new EventHandler(FormConfirmSending_Load);
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			tableLayoutPanel2.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
