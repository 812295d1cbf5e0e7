/*
 * A modal dialog for editing how a password notification is sent. It works on its own instances of
 * a global settings section and a local settings section, and the Load handler copies them into
 * radio buttons, checkboxes and text boxes. Clicking OK writes the controls back into those
 * instances, and FormClosing then validates and keeps the dialog open on the first failing rule.
 * The Advanced, Font and Subject buttons open side dialogs that change the local instance
 * directly. Each global item whose Fixed flag is set is greyed out while the global lock is on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using SsOutlook;
using SsSettings;
using Sealed;
using SevenZip;
using EvriLio.Forms.Common;


namespace EvriLio.Forms.Attacher {
    public partial class FormToSendPassword : Form{
        /// <summary>
        /// Supplies the form load and close hooks, message translation, the message box caption,
        /// and the context passed to the advanced and subject dialogs.
        /// </summary>
        internal BizLogic Logic;
        /// <summary>
        /// Edited sections handed back to the caller. Global items carry a Value and a Fixed flag,
        /// while local items are plain values.
        /// </summary>
        public Settings.Attacher.Global.SecToSendPassword GToSendPassword { get; private set; }
        public Settings.Attacher.Local.SecToSendPassword LToSendPassword { get; private set; }
        ELicenseType RunType;
        /// <summary>
        /// Combined with each global item's Fixed flag to decide which controls stay editable.
        /// </summary>
        bool GlobalLocked;
        /// <summary>
        /// The three notify-type radio buttons, indexed by their enum value.
        /// </summary>
        List<RadioButton> RbNotifyTypes;
        /// <summary>
        /// Works on new instances built from the passed sections. When global_locked is set, any
        /// item whose Fixed flag is set becomes read-only.
        /// </summary>
        public FormToSendPassword(BizLogic logic, ELicenseType run_type, bool global_locked, Settings.Attacher.Global.SecToSendPassword global_sec_to_send_password, Settings.Attacher.Local.SecToSendPassword local_sec_to_send_password) {
            // Logic and the lock flag are stored before InitializeComponent, so they are set
            // before any designer-wired handler can run.
            Logic = logic;
            RunType = run_type;
            GlobalLocked = global_locked;
            InitializeComponent();

            // SetRadioGroup and RadioGroupValue map by position in this list, and that position is
            // cast to and from EInsertPasswordType. Reordering the list changes which type is
            // loaded and saved.
            RbNotifyTypes = new List<RadioButton>();
            RbNotifyTypes.Add(rbNoAction);
            RbNotifyTypes.Add(rbInsertBody);
            RbNotifyTypes.Add(rbAppendPicture);

            GToSendPassword = new Settings.Attacher.Global.SecToSendPassword(global_sec_to_send_password);
            LToSendPassword = new Settings.Attacher.Local.SecToSendPassword(local_sec_to_send_password);
        }

        /// <summary>
        /// Loads the values first and sets the enabled states afterwards, so a locked control still
        /// shows its stored value.
        /// </summary>
        private void FormToSendPassword_Load(object sender, EventArgs e) {
            Logic.OnFormLoad(this,
                /*title_bar*/false);

            // The stored enum is cast to an index into RbNotifyTypes. For example, the value at
            // position 2 checks rbAppendPicture.
            BizLogic.SetRadioGroup(RbNotifyTypes, (int)GToSendPassword.InsertPasswordType.Value);
            // The picture file name and the other local items have no Fixed flag, so their
            // controls are never locked here.
            editPictureFilename.Text = LToSendPassword.PictureFileName;
            cbAnotherMail.Checked = GToSendPassword.NextMail.Value;
            cbNotifyFullPassword.Checked = GToSendPassword.NotifyFullPassword.Value;
            onChangedRadioGroup();
            cbAnotherMail_CheckedChanged(cbAnotherMail, EventArgs.Empty);

            // A control stays editable unless the settings are locked globally and that item is
            // fixed. Either condition alone leaves it enabled.
            BizLogic.SetRadioGroupEnabled(RbNotifyTypes, !GlobalLocked || !GToSendPassword.InsertPasswordType.Fixed);
            cbAnotherMail.Enabled = !GlobalLocked || !GToSendPassword.NextMail.Fixed;
            // This checkbox is only ever disabled here and never re-enabled, so it depends on its
            // designer default of enabled.
            if (GlobalLocked && GToSendPassword.NotifyFullPassword.Fixed) {
                cbNotifyFullPassword.Enabled = false;
            }

            // Auto extract follows the same lock rule as the other global items.
            cbAutoExtract.Enabled = !GlobalLocked || !GToSendPassword.AutoExtract.Fixed;
            cbAutoExtract.Checked = GToSendPassword.AutoExtract.Value;

            cbAutoSend.Checked = LToSendPassword.AutoSend;
            // Shown as plain integer text, and read back by TryParse when OK is clicked.
            editDelayPasswordMailPerMB.Text = LToSendPassword.DelayPasswordMailPerMB.ToString();
        }

        private void onChangedRadioGroup() {
        }

        private void FormToSendPassword_FormClosing(object sender, FormClosingEventArgs e) {
            // Only OK is validated, and Cancel closes without checks. Setting e.Cancel keeps the
            // dialog open so the user can correct the input.
            if (this.DialogResult == DialogResult.OK) {
                if (!validateDialog()) {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Rules are checked in order, and only the first failing one is reported. Returns true
        /// when none fails.
        /// </summary>
        bool validateDialog() {
            // Stays null while every rule passes, and that null check is the return value.
            string message = null;

            // Read from the live controls, not from the stored sections.
            int sel = BizLogic.RadioGroupValue(RbNotifyTypes);
            // A negative value means no radio button is selected.
            if (sel < 0) {
                message = "Select default password notify type";
            }
            else if (! cbAnotherMail.Checked && cbAutoSend.Checked) {
                message = "Auto send is no effect in the another mail is non checked";
            }
            else if (sel == (int)Settings.Attacher.Global.SecToSendPassword.EInsertPasswordType.NONE && cbNotifyFullPassword.Checked) {
                message = "Cannot notify password with notify type is none";
            }
            else if (sel == (int)Settings.Attacher.Global.SecToSendPassword.EInsertPasswordType.NONE && cbAnotherMail.Checked) {
                message = "Cannot create another mail with notify type is none";
            }
            else if (rbAppendPicture.Checked && string.IsNullOrEmpty(editPictureFilename.Text)) {
                message = "Picture file name is empty";
            }

            if (message != null) {
                // The English text is passed through Logic.tr before it is shown, under
                // Logic.Title.
                MessageBox.Show(Logic.tr(message), Logic.Title, MessageBoxButtons.OK);
            }

            return message == null;
        }

        private void FormToSendPassword_FormClosed(object sender, FormClosedEventArgs e) {
            Logic.OnFormClosed(this,
                /*title_bar*/false);
        }

        private void rbNoAction_CheckedChanged(object sender, EventArgs e) {
            onChangedRadioGroup();
        }

        private void rbInsertBody_CheckedChanged(object sender, EventArgs e) {
            onChangedRadioGroup();
        }

        private void rbAppendPicture_CheckedChanged(object sender, EventArgs e) {
            onChangedRadioGroup();
        }

        private void btnAdvancedBody_Click(object sender, EventArgs e) {
            // The advanced dialog is given the current local section. On Cancel, everything it
            // edited is dropped.
            FormInsertPassword f = new FormInsertPassword(Logic, LToSendPassword);
            if (f.ShowDialog() == DialogResult.OK) {
                // The local section is replaced only when the advanced dialog returns OK.
                LToSendPassword = new Settings.Attacher.Local.SecToSendPassword(f.SecToSendPassword);
            }
        }

        private void btnFont_Click(object sender, EventArgs e) {
            bool change = false;
            // A separate instance is used to read the stored font, and the result is written to
            // LToSendPassword itself.
            var il = new Settings.Attacher.Local.SecToSendPassword(LToSendPassword);

            FontDialog dlg = new FontDialog();
            // Builds the style from the two flags. For example, Italic and Bold both set give
            // Italic | Bold.
            FontStyle style = FontStyle.Regular;
            if (il.Italic) {
                style = style | FontStyle.Italic;
            }
            if (il.Bold) {
                style = style | FontStyle.Bold;
            }

            // The stored name and point size seed the dialog, so it opens on the current font.
            Font font = new Font(il.Font, (float)il.Point, style);
            dlg.Font = font;
            dlg.FontMustExist = true;
            dlg.AllowVerticalFonts = true;
            dlg.ShowColor = false;
            dlg.ShowEffects = false;
            // Any result other than Cancel is taken as accepted.
            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.Cancel) {
                // The local section is changed only when the name, size or style differs from the
                // stored font.
                if (change | il.Font != dlg.Font.Name | il.Point != dlg.Font.SizeInPoints | il.Italic != dlg.Font.Italic | il.Bold != dlg.Font.Bold) {
                    LToSendPassword.Font = dlg.Font.Name;
                    // SizeInPoints is a float, taken as the dialog reports it.
                    LToSendPassword.Point = dlg.Font.SizeInPoints;
                    LToSendPassword.Italic = dlg.Font.Italic;
                    LToSendPassword.Bold = dlg.Font.Bold;
                }
            }
            // Both the seed font and the dialog are disposed whatever button closed the dialog.
            font.Dispose();
            dlg.Dispose();
        }

        private void cbAnotherMail_CheckedChanged(object sender, EventArgs e) {
        }

        private void btnSubject_Click(object sender, EventArgs e) {
            // The subject is stored as UTF-8 bytes, so it is decoded for editing and encoded again
            // on OK.
            FormSingleEdit f = new FormSingleEdit(Logic, "Edit subject", "Subject",
                "To change conversation subject macro is '%s'", Encoding.UTF8.GetString(LToSendPassword.Subject));
            // On Cancel, the stored subject bytes are left as they were.
            if (f.ShowDialog() == DialogResult.OK) {
                LToSendPassword.Subject = Encoding.UTF8.GetBytes(f.Word);
            }
        }

        /// <summary>
        /// Runs before FormClosing, so the sections already hold these values even when validation
        /// then keeps the dialog open.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e) {
            // If no button is checked, the negative index is cast and stored here, and validation
            // in FormClosing then reports the missing selection.
            GToSendPassword.InsertPasswordType.Value = (Settings.Attacher.Global.SecToSendPassword.EInsertPasswordType)BizLogic.RadioGroupValue(RbNotifyTypes);
            GToSendPassword.NextMail.Value = cbAnotherMail.Checked;
            GToSendPassword.NotifyFullPassword.Value = cbNotifyFullPassword.Checked;

            LToSendPassword.PictureFileName = editPictureFilename.Text;
            LToSendPassword.AutoSend = cbAutoSend.Checked;

            // Written even when the checkbox is disabled, so a locked item keeps the value loaded
            // into it.
            GToSendPassword.AutoExtract.Value = cbAutoExtract.Checked;

            int second = 0;
            // On a parse failure, second stays 0. For example, "abc" stores no delay, "12" stores
            // 12 seconds per MB, and a negative number is stored as typed.
            Int32.TryParse(editDelayPasswordMailPerMB.Text, out second);
            LToSendPassword.DelayPasswordMailPerMB = second;
        }

        /// <summary>
        /// Holds designer components that need disposal. It stays null unless the designer creates
        /// any.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Releases the designer components along with the form.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a single-column bordered table with fixed-height rows for the
        /// notify-type group, the picture name, full-password notification, the another-mail
        /// options, auto extract, and the OK and Cancel buttons. OK and Cancel carry DialogResult
        /// values and are also the Accept and Cancel buttons, so Enter and Escape close the dialog
        /// the same way.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormToSendPassword));
            this.btnFont = new Button();
            this.tableLayoutPanel9 = new TableLayoutPanel();
            this.btnAdvancedBody = new Button();
            this.rbNoAction = new RadioButton();
            this.rbAppendPicture = new RadioButton();
            this.rbInsertBody = new RadioButton();
            this.groupBox1 = new GroupBox();
            this.tableLayoutPanel4 = new TableLayoutPanel();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.tableLayoutPanel8 = new TableLayoutPanel();
            this.btnSubject = new Button();
            this.cbAnotherMail = new CheckBox();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.tableLayoutPanel6 = new TableLayoutPanel();
            this.tableLayoutPanel11 = new TableLayoutPanel();
            this.cbAutoSend = new CheckBox();
            this.editDelayPasswordMailPerMB = new TextBox();
            this.label3 = new Label();
            this.label2 = new Label();
            this.editPictureFilename = new TextBox();
            this.tableLayoutPanel7 = new TableLayoutPanel();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel5 = new TableLayoutPanel();
            this.cbNotifyFullPassword = new CheckBox();
            this.tableLayoutPanel10 = new TableLayoutPanel();
            this.cbAutoExtract = new CheckBox();
            this.tableLayoutPanel9.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.tableLayoutPanel11.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.tableLayoutPanel10.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnFont
            // 
            this.btnFont.Location = new Point(3, 76);
            this.btnFont.Name = "btnFont";
            this.btnFont.Size = new Size(74, 23);
            this.btnFont.TabIndex = 1;
            this.btnFont.Text = "Font";
            this.btnFont.UseVisualStyleBackColor = true;
            this.btnFont.Click += new EventHandler(this.btnFont_Click);
            // 
            // tableLayoutPanel9
            // 
            this.tableLayoutPanel9.ColumnCount = 1;
            this.tableLayoutPanel9.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel9.Controls.Add(this.btnAdvancedBody, 0, 2);
            this.tableLayoutPanel9.Controls.Add(this.btnFont, 0, 3);
            this.tableLayoutPanel9.Dock = DockStyle.Fill;
            this.tableLayoutPanel9.Location = new Point(319, 0);
            this.tableLayoutPanel9.Margin = new Padding(0);
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            this.tableLayoutPanel9.RowCount = 4;
            this.tableLayoutPanel9.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel9.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
            this.tableLayoutPanel9.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel9.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel9.Size = new Size(80, 106);
            this.tableLayoutPanel9.TabIndex = 1;
            // 
            // btnAdvancedBody
            // 
            this.btnAdvancedBody.Location = new Point(3, 46);
            this.btnAdvancedBody.Name = "btnAdvancedBody";
            this.btnAdvancedBody.Size = new Size(74, 23);
            this.btnAdvancedBody.TabIndex = 0;
            this.btnAdvancedBody.Text = "Advanced";
            this.btnAdvancedBody.UseVisualStyleBackColor = true;
            this.btnAdvancedBody.Click += new EventHandler(this.btnAdvancedBody_Click);
            // 
            // rbNoAction
            // 
            this.rbNoAction.AutoSize = true;
            this.rbNoAction.Location = new Point(6, 18);
            this.rbNoAction.Name = "rbNoAction";
            this.rbNoAction.Padding = new Padding(3);
            this.rbNoAction.Size = new Size(78, 22);
            this.rbNoAction.TabIndex = 0;
            this.rbNoAction.TabStop = true;
            this.rbNoAction.Text = "No action";
            this.rbNoAction.UseVisualStyleBackColor = true;
            this.rbNoAction.CheckedChanged += new EventHandler(this.rbNoAction_CheckedChanged);
            // 
            // rbAppendPicture
            // 
            this.rbAppendPicture.AutoSize = true;
            this.rbAppendPicture.Location = new Point(6, 74);
            this.rbAppendPicture.Name = "rbAppendPicture";
            this.rbAppendPicture.Padding = new Padding(3);
            this.rbAppendPicture.Size = new Size(126, 22);
            this.rbAppendPicture.TabIndex = 1;
            this.rbAppendPicture.TabStop = true;
            this.rbAppendPicture.Text = "Append picture file";
            this.rbAppendPicture.UseVisualStyleBackColor = true;
            this.rbAppendPicture.CheckedChanged += new EventHandler(this.rbAppendPicture_CheckedChanged);
            // 
            // rbInsertBody
            // 
            this.rbInsertBody.AutoSize = true;
            this.rbInsertBody.Location = new Point(6, 46);
            this.rbInsertBody.Name = "rbInsertBody";
            this.rbInsertBody.Padding = new Padding(3);
            this.rbInsertBody.Size = new Size(111, 22);
            this.rbInsertBody.TabIndex = 0;
            this.rbInsertBody.TabStop = true;
            this.rbInsertBody.Text = "Insert mail body";
            this.rbInsertBody.UseVisualStyleBackColor = true;
            this.rbInsertBody.CheckedChanged += new EventHandler(this.rbInsertBody_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbNoAction);
            this.groupBox1.Controls.Add(this.rbAppendPicture);
            this.groupBox1.Controls.Add(this.rbInsertBody);
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.Location = new Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(313, 100);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Default notify password type";
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 3;
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
            this.tableLayoutPanel4.Controls.Add(this.btnOk, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.btnCancel, 2, 0);
            this.tableLayoutPanel4.Dock = DockStyle.Fill;
            this.tableLayoutPanel4.Location = new Point(1, 277);
            this.tableLayoutPanel4.Margin = new Padding(0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel4.Size = new Size(405, 30);
            this.tableLayoutPanel4.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(248, 3);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(74, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(328, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(74, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel8
            // 
            this.tableLayoutPanel8.ColumnCount = 2;
            this.tableLayoutPanel8.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel8.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
            this.tableLayoutPanel8.Controls.Add(this.groupBox1, 0, 0);
            this.tableLayoutPanel8.Controls.Add(this.tableLayoutPanel9, 1, 0);
            this.tableLayoutPanel8.Dock = DockStyle.Fill;
            this.tableLayoutPanel8.Location = new Point(4, 4);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            this.tableLayoutPanel8.RowCount = 1;
            this.tableLayoutPanel8.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel8.Size = new Size(399, 106);
            this.tableLayoutPanel8.TabIndex = 1;
            // 
            // btnSubject
            // 
            this.btnSubject.Location = new Point(328, 3);
            this.btnSubject.Name = "btnSubject";
            this.btnSubject.Size = new Size(74, 23);
            this.btnSubject.TabIndex = 1;
            this.btnSubject.Text = "Subject";
            this.btnSubject.UseVisualStyleBackColor = true;
            this.btnSubject.Click += new EventHandler(this.btnSubject_Click);
            // 
            // cbAnotherMail
            // 
            this.cbAnotherMail.AutoSize = true;
            this.cbAnotherMail.Location = new Point(3, 3);
            this.cbAnotherMail.Name = "cbAnotherMail";
            this.cbAnotherMail.Padding = new Padding(3);
            this.cbAnotherMail.Size = new Size(138, 22);
            this.cbAnotherMail.TabIndex = 0;
            this.cbAnotherMail.Text = "Send an another mail";
            this.cbAnotherMail.UseVisualStyleBackColor = true;
            this.cbAnotherMail.CheckedChanged += new EventHandler(this.cbAnotherMail_CheckedChanged);
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel6, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel11, 0, 1);
            this.tableLayoutPanel3.Dock = DockStyle.Fill;
            this.tableLayoutPanel3.Location = new Point(1, 182);
            this.tableLayoutPanel3.Margin = new Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel3.Size = new Size(405, 64);
            this.tableLayoutPanel3.TabIndex = 3;
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.ColumnCount = 2;
            this.tableLayoutPanel6.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel6.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
            this.tableLayoutPanel6.Controls.Add(this.btnSubject, 1, 0);
            this.tableLayoutPanel6.Controls.Add(this.cbAnotherMail, 0, 0);
            this.tableLayoutPanel6.Dock = DockStyle.Fill;
            this.tableLayoutPanel6.Location = new Point(0, 0);
            this.tableLayoutPanel6.Margin = new Padding(0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 1;
            this.tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel6.Size = new Size(405, 30);
            this.tableLayoutPanel6.TabIndex = 0;
            // 
            // tableLayoutPanel11
            // 
            this.tableLayoutPanel11.ColumnCount = 3;
            this.tableLayoutPanel11.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140F));
            this.tableLayoutPanel11.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel11.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60F));
            this.tableLayoutPanel11.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel11.Controls.Add(this.cbAutoSend, 0, 0);
            this.tableLayoutPanel11.Controls.Add(this.editDelayPasswordMailPerMB, 2, 0);
            this.tableLayoutPanel11.Controls.Add(this.label3, 1, 0);
            this.tableLayoutPanel11.Dock = DockStyle.Top;
            this.tableLayoutPanel11.Location = new Point(0, 30);
            this.tableLayoutPanel11.Margin = new Padding(0);
            this.tableLayoutPanel11.Name = "tableLayoutPanel11";
            this.tableLayoutPanel11.RowCount = 1;
            this.tableLayoutPanel11.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel11.Size = new Size(405, 34);
            this.tableLayoutPanel11.TabIndex = 1;
            // 
            // cbAutoSend
            // 
            this.cbAutoSend.AutoSize = true;
            this.cbAutoSend.Dock = DockStyle.Fill;
            this.cbAutoSend.Location = new Point(3, 3);
            this.cbAutoSend.Name = "cbAutoSend";
            this.cbAutoSend.Padding = new Padding(13, 3, 3, 3);
            this.cbAutoSend.Size = new Size(134, 28);
            this.cbAutoSend.TabIndex = 1;
            this.cbAutoSend.Text = "Auto send";
            this.cbAutoSend.UseVisualStyleBackColor = true;
            // 
            // editDelayPasswordMailPerMB
            // 
            this.editDelayPasswordMailPerMB.Dock = DockStyle.Fill;
            this.editDelayPasswordMailPerMB.Location = new Point(348, 6);
            this.editDelayPasswordMailPerMB.Margin = new Padding(3, 6, 3, 3);
            this.editDelayPasswordMailPerMB.Name = "editDelayPasswordMailPerMB";
            this.editDelayPasswordMailPerMB.RightToLeft = RightToLeft.Yes;
            this.editDelayPasswordMailPerMB.Size = new Size(54, 19);
            this.editDelayPasswordMailPerMB.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Dock = DockStyle.Fill;
            this.label3.Location = new Point(143, 0);
            this.label3.Name = "label3";
            this.label3.Size = new Size(199, 34);
            this.label3.TabIndex = 4;
            this.label3.Text = "Delay seconds by size(MB)";
            this.label3.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = DockStyle.Fill;
            this.label2.Location = new Point(13, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(114, 30);
            this.label2.TabIndex = 0;
            this.label2.Text = "Picture file name";
            this.label2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // editPictureFilename
            // 
            this.editPictureFilename.Dock = DockStyle.Fill;
            this.editPictureFilename.Location = new Point(133, 6);
            this.editPictureFilename.Margin = new Padding(3, 6, 3, 3);
            this.editPictureFilename.Name = "editPictureFilename";
            this.editPictureFilename.Size = new Size(263, 19);
            this.editPictureFilename.TabIndex = 1;
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.ColumnCount = 3;
            this.tableLayoutPanel7.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
            this.tableLayoutPanel7.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            this.tableLayoutPanel7.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel7.Controls.Add(this.label2, 1, 0);
            this.tableLayoutPanel7.Controls.Add(this.editPictureFilename, 2, 0);
            this.tableLayoutPanel7.Dock = DockStyle.Fill;
            this.tableLayoutPanel7.Location = new Point(3, 3);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.RowCount = 1;
            this.tableLayoutPanel7.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel7.Size = new Size(399, 30);
            this.tableLayoutPanel7.TabIndex = 0;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel7, 0, 0);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new Point(1, 114);
            this.tableLayoutPanel2.Margin = new Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            this.tableLayoutPanel2.Size = new Size(405, 36);
            this.tableLayoutPanel2.TabIndex = 2;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel4, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel8, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel5, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel10, 0, 4);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 7;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 112F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 64F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel1.Size = new Size(407, 308);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.ColumnCount = 1;
            this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel5.Controls.Add(this.cbNotifyFullPassword, 0, 0);
            this.tableLayoutPanel5.Dock = DockStyle.Fill;
            this.tableLayoutPanel5.Location = new Point(1, 151);
            this.tableLayoutPanel5.Margin = new Padding(0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 1;
            this.tableLayoutPanel5.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel5.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel5.Size = new Size(405, 30);
            this.tableLayoutPanel5.TabIndex = 3;
            // 
            // cbNotifyFullPassword
            // 
            this.cbNotifyFullPassword.AutoSize = true;
            this.cbNotifyFullPassword.Dock = DockStyle.Fill;
            this.cbNotifyFullPassword.Location = new Point(3, 3);
            this.cbNotifyFullPassword.Name = "cbNotifyFullPassword";
            this.cbNotifyFullPassword.Padding = new Padding(3);
            this.cbNotifyFullPassword.Size = new Size(399, 24);
            this.cbNotifyFullPassword.TabIndex = 0;
            this.cbNotifyFullPassword.Text = "Notify full password";
            this.cbNotifyFullPassword.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel10
            // 
            this.tableLayoutPanel10.ColumnCount = 1;
            this.tableLayoutPanel10.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel10.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel10.Controls.Add(this.cbAutoExtract, 0, 0);
            this.tableLayoutPanel10.Dock = DockStyle.Fill;
            this.tableLayoutPanel10.Location = new Point(1, 247);
            this.tableLayoutPanel10.Margin = new Padding(0);
            this.tableLayoutPanel10.Name = "tableLayoutPanel10";
            this.tableLayoutPanel10.RowCount = 1;
            this.tableLayoutPanel10.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel10.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel10.Size = new Size(405, 30);
            this.tableLayoutPanel10.TabIndex = 4;
            // 
            // cbAutoExtract
            // 
            this.cbAutoExtract.AutoSize = true;
            this.cbAutoExtract.Dock = DockStyle.Fill;
            this.cbAutoExtract.Location = new Point(3, 3);
            this.cbAutoExtract.Name = "cbAutoExtract";
            this.cbAutoExtract.Padding = new Padding(3);
            this.cbAutoExtract.Size = new Size(399, 24);
            this.cbAutoExtract.TabIndex = 0;
            this.cbAutoExtract.Text = "Auto extract";
            this.cbAutoExtract.UseVisualStyleBackColor = true;
            // 
            // FormToSendPassword
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(407, 308);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new Size(1024, 440);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(318, 347);
            this.Name = "FormToSendPassword";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "To send password";
            this.FormClosing += new FormClosingEventHandler(this.FormToSendPassword_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.FormToSendPassword_FormClosed);
            this.Load += new EventHandler(this.FormToSendPassword_Load);
            this.tableLayoutPanel9.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel8.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            this.tableLayoutPanel11.ResumeLayout(false);
            this.tableLayoutPanel11.PerformLayout();
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.tableLayoutPanel10.ResumeLayout(false);
            this.tableLayoutPanel10.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Controls created in InitializeComponent and read by the handlers above.
        /// </summary>
        private Button btnFont;
        private TableLayoutPanel tableLayoutPanel9;
        private Button btnAdvancedBody;
        private RadioButton rbNoAction;
        private RadioButton rbAppendPicture;
        private RadioButton rbInsertBody;
        private GroupBox groupBox1;
        private TableLayoutPanel tableLayoutPanel4;
        private Button btnOk;
        private Button btnCancel;
        private TableLayoutPanel tableLayoutPanel8;
        private Button btnSubject;
        private CheckBox cbAnotherMail;
        private TableLayoutPanel tableLayoutPanel3;
        private Label label2;
        private TextBox editPictureFilename;
        private TableLayoutPanel tableLayoutPanel7;
        private TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel5;
        private CheckBox cbNotifyFullPassword;
        private TableLayoutPanel tableLayoutPanel6;
        private CheckBox cbAutoSend;
        private TableLayoutPanel tableLayoutPanel10;
        private CheckBox cbAutoExtract;
        private TableLayoutPanel tableLayoutPanel11;
        private TextBox editDelayPasswordMailPerMB;
        private Label label3;
    }
}
