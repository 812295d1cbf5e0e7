namespace EvriLio.Forms.Common
{
    partial class FormSettingLock
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSettingLock));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.tabSettingLock = new System.Windows.Forms.TabControl();
            this.tabAttachmentSetting = new System.Windows.Forms.TabPage();
            this.lvAttachmentSettings = new System.Windows.Forms.ListView();
            this.tabMakingPassword = new System.Windows.Forms.TabPage();
            this.lvMakingPassword = new System.Windows.Forms.ListView();
            this.tabToSendPassword = new System.Windows.Forms.TabPage();
            this.lvToSendPassword = new System.Windows.Forms.ListView();
            this.tabInspectionSettings = new System.Windows.Forms.TabPage();
            this.lvInspectionSettings = new System.Windows.Forms.ListView();
            this.tabConfirmSettings = new System.Windows.Forms.TabPage();
            this.lvConfirmSettings = new System.Windows.Forms.ListView();
            this.tabOption = new System.Windows.Forms.TabPage();
            this.lvOtherSettings = new System.Windows.Forms.ListView();
            this.cbSetAll = new System.Windows.Forms.CheckBox();
            this.cbUseSettingLock = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tabSettingLock.SuspendLayout();
            this.tabAttachmentSetting.SuspendLayout();
            this.tabMakingPassword.SuspendLayout();
            this.tabToSendPassword.SuspendLayout();
            this.tabInspectionSettings.SuspendLayout();
            this.tabConfirmSettings.SuspendLayout();
            this.tabOption.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.tabSettingLock, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.cbSetAll, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.cbUseSettingLock, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(746, 387);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel2.Controls.Add(this.btnCancel, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnOk, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 354);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(740, 30);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(663, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(74, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(3, 3);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(74, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "Save";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // tabSettingLock
            // 
            this.tabSettingLock.Controls.Add(this.tabAttachmentSetting);
            this.tabSettingLock.Controls.Add(this.tabMakingPassword);
            this.tabSettingLock.Controls.Add(this.tabToSendPassword);
            this.tabSettingLock.Controls.Add(this.tabInspectionSettings);
            this.tabSettingLock.Controls.Add(this.tabConfirmSettings);
            this.tabSettingLock.Controls.Add(this.tabOption);
            this.tabSettingLock.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabSettingLock.Location = new System.Drawing.Point(3, 33);
            this.tabSettingLock.Name = "tabSettingLock";
            this.tabSettingLock.SelectedIndex = 0;
            this.tabSettingLock.Size = new System.Drawing.Size(740, 285);
            this.tabSettingLock.TabIndex = 1;
            // 
            // tabAttachmentSetting
            // 
            this.tabAttachmentSetting.Controls.Add(this.lvAttachmentSettings);
            this.tabAttachmentSetting.Location = new System.Drawing.Point(4, 22);
            this.tabAttachmentSetting.Name = "tabAttachmentSetting";
            this.tabAttachmentSetting.Padding = new System.Windows.Forms.Padding(3);
            this.tabAttachmentSetting.Size = new System.Drawing.Size(732, 259);
            this.tabAttachmentSetting.TabIndex = 0;
            this.tabAttachmentSetting.Text = "Attachment settings";
            this.tabAttachmentSetting.UseVisualStyleBackColor = true;
            // 
            // lvAttachmentSettings
            // 
            this.lvAttachmentSettings.CheckBoxes = true;
            this.lvAttachmentSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvAttachmentSettings.FullRowSelect = true;
            this.lvAttachmentSettings.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvAttachmentSettings.Location = new System.Drawing.Point(3, 3);
            this.lvAttachmentSettings.MultiSelect = false;
            this.lvAttachmentSettings.Name = "lvAttachmentSettings";
            this.lvAttachmentSettings.Size = new System.Drawing.Size(726, 253);
            this.lvAttachmentSettings.TabIndex = 0;
            this.lvAttachmentSettings.UseCompatibleStateImageBehavior = false;
            this.lvAttachmentSettings.View = System.Windows.Forms.View.Details;
            this.lvAttachmentSettings.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvItemChecked);
            // 
            // tabMakingPassword
            // 
            this.tabMakingPassword.Controls.Add(this.lvMakingPassword);
            this.tabMakingPassword.Location = new System.Drawing.Point(4, 22);
            this.tabMakingPassword.Name = "tabMakingPassword";
            this.tabMakingPassword.Padding = new System.Windows.Forms.Padding(3);
            this.tabMakingPassword.Size = new System.Drawing.Size(732, 259);
            this.tabMakingPassword.TabIndex = 1;
            this.tabMakingPassword.Text = "Making password";
            this.tabMakingPassword.UseVisualStyleBackColor = true;
            // 
            // lvMakingPassword
            // 
            this.lvMakingPassword.CheckBoxes = true;
            this.lvMakingPassword.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvMakingPassword.FullRowSelect = true;
            this.lvMakingPassword.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvMakingPassword.Location = new System.Drawing.Point(3, 3);
            this.lvMakingPassword.MultiSelect = false;
            this.lvMakingPassword.Name = "lvMakingPassword";
            this.lvMakingPassword.Size = new System.Drawing.Size(726, 253);
            this.lvMakingPassword.TabIndex = 1;
            this.lvMakingPassword.UseCompatibleStateImageBehavior = false;
            this.lvMakingPassword.View = System.Windows.Forms.View.Details;
            this.lvMakingPassword.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvItemChecked);
            // 
            // tabToSendPassword
            // 
            this.tabToSendPassword.Controls.Add(this.lvToSendPassword);
            this.tabToSendPassword.Location = new System.Drawing.Point(4, 22);
            this.tabToSendPassword.Name = "tabToSendPassword";
            this.tabToSendPassword.Padding = new System.Windows.Forms.Padding(3);
            this.tabToSendPassword.Size = new System.Drawing.Size(732, 259);
            this.tabToSendPassword.TabIndex = 2;
            this.tabToSendPassword.Text = "To send password";
            this.tabToSendPassword.UseVisualStyleBackColor = true;
            // 
            // lvToSendPassword
            // 
            this.lvToSendPassword.CheckBoxes = true;
            this.lvToSendPassword.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvToSendPassword.FullRowSelect = true;
            this.lvToSendPassword.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvToSendPassword.Location = new System.Drawing.Point(3, 3);
            this.lvToSendPassword.MultiSelect = false;
            this.lvToSendPassword.Name = "lvToSendPassword";
            this.lvToSendPassword.Size = new System.Drawing.Size(726, 253);
            this.lvToSendPassword.TabIndex = 1;
            this.lvToSendPassword.UseCompatibleStateImageBehavior = false;
            this.lvToSendPassword.View = System.Windows.Forms.View.Details;
            this.lvToSendPassword.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvItemChecked);
            // 
            // tabInspectionSettings
            // 
            this.tabInspectionSettings.Controls.Add(this.lvInspectionSettings);
            this.tabInspectionSettings.Location = new System.Drawing.Point(4, 22);
            this.tabInspectionSettings.Name = "tabInspectionSettings";
            this.tabInspectionSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tabInspectionSettings.Size = new System.Drawing.Size(732, 259);
            this.tabInspectionSettings.TabIndex = 3;
            this.tabInspectionSettings.Text = "Inspection settings";
            this.tabInspectionSettings.UseVisualStyleBackColor = true;
            // 
            // lvInspectionSettings
            // 
            this.lvInspectionSettings.CheckBoxes = true;
            this.lvInspectionSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvInspectionSettings.FullRowSelect = true;
            this.lvInspectionSettings.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvInspectionSettings.Location = new System.Drawing.Point(3, 3);
            this.lvInspectionSettings.MultiSelect = false;
            this.lvInspectionSettings.Name = "lvInspectionSettings";
            this.lvInspectionSettings.Size = new System.Drawing.Size(726, 253);
            this.lvInspectionSettings.TabIndex = 1;
            this.lvInspectionSettings.UseCompatibleStateImageBehavior = false;
            this.lvInspectionSettings.View = System.Windows.Forms.View.Details;
            this.lvInspectionSettings.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvItemChecked);
            // 
            // tabConfirmSettings
            // 
            this.tabConfirmSettings.Controls.Add(this.lvConfirmSettings);
            this.tabConfirmSettings.Location = new System.Drawing.Point(4, 22);
            this.tabConfirmSettings.Name = "tabConfirmSettings";
            this.tabConfirmSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tabConfirmSettings.Size = new System.Drawing.Size(732, 259);
            this.tabConfirmSettings.TabIndex = 4;
            this.tabConfirmSettings.Text = "Confirmation settings";
            this.tabConfirmSettings.UseVisualStyleBackColor = true;
            // 
            // lvConfirmSettings
            // 
            this.lvConfirmSettings.CheckBoxes = true;
            this.lvConfirmSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvConfirmSettings.FullRowSelect = true;
            this.lvConfirmSettings.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvConfirmSettings.Location = new System.Drawing.Point(3, 3);
            this.lvConfirmSettings.MultiSelect = false;
            this.lvConfirmSettings.Name = "lvConfirmSettings";
            this.lvConfirmSettings.Size = new System.Drawing.Size(726, 253);
            this.lvConfirmSettings.TabIndex = 1;
            this.lvConfirmSettings.UseCompatibleStateImageBehavior = false;
            this.lvConfirmSettings.View = System.Windows.Forms.View.Details;
            this.lvConfirmSettings.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvItemChecked);
            // 
            // tabOption
            // 
            this.tabOption.Controls.Add(this.lvOtherSettings);
            this.tabOption.Location = new System.Drawing.Point(4, 22);
            this.tabOption.Name = "tabOption";
            this.tabOption.Padding = new System.Windows.Forms.Padding(3);
            this.tabOption.Size = new System.Drawing.Size(732, 259);
            this.tabOption.TabIndex = 5;
            this.tabOption.Text = "Options";
            this.tabOption.UseVisualStyleBackColor = true;
            // 
            // lvOtherSettings
            // 
            this.lvOtherSettings.CheckBoxes = true;
            this.lvOtherSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvOtherSettings.FullRowSelect = true;
            this.lvOtherSettings.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvOtherSettings.Location = new System.Drawing.Point(3, 3);
            this.lvOtherSettings.MultiSelect = false;
            this.lvOtherSettings.Name = "lvOtherSettings";
            this.lvOtherSettings.Size = new System.Drawing.Size(726, 253);
            this.lvOtherSettings.TabIndex = 1;
            this.lvOtherSettings.UseCompatibleStateImageBehavior = false;
            this.lvOtherSettings.View = System.Windows.Forms.View.Details;
            this.lvOtherSettings.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvItemChecked);
            // 
            // cbSetAll
            // 
            this.cbSetAll.AutoSize = true;
            this.cbSetAll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbSetAll.Location = new System.Drawing.Point(3, 324);
            this.cbSetAll.Name = "cbSetAll";
            this.cbSetAll.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.cbSetAll.Size = new System.Drawing.Size(740, 24);
            this.cbSetAll.TabIndex = 2;
            this.cbSetAll.Text = "Set checked or unchecked all items";
            this.cbSetAll.UseVisualStyleBackColor = true;
            this.cbSetAll.CheckedChanged += new System.EventHandler(this.cbSetAll_CheckedChanged);
            // 
            // cbUseSettingLock
            // 
            this.cbUseSettingLock.AutoSize = true;
            this.cbUseSettingLock.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbUseSettingLock.Location = new System.Drawing.Point(3, 3);
            this.cbUseSettingLock.Name = "cbUseSettingLock";
            this.cbUseSettingLock.Size = new System.Drawing.Size(740, 24);
            this.cbUseSettingLock.TabIndex = 3;
            this.cbUseSettingLock.Text = "Use the settings sharing function";
            this.cbUseSettingLock.UseVisualStyleBackColor = true;
            // 
            // FormSettingLock
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(746, 387);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1024, 480);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(646, 391);
            this.Name = "FormSettingLock";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Lock settings";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormSettingLock_FormClosed);
            this.Load += new System.EventHandler(this.FormSettingLock_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tabSettingLock.ResumeLayout(false);
            this.tabAttachmentSetting.ResumeLayout(false);
            this.tabMakingPassword.ResumeLayout(false);
            this.tabToSendPassword.ResumeLayout(false);
            this.tabInspectionSettings.ResumeLayout(false);
            this.tabConfirmSettings.ResumeLayout(false);
            this.tabOption.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TabControl tabSettingLock;
        private System.Windows.Forms.TabPage tabAttachmentSetting;
        private System.Windows.Forms.TabPage tabMakingPassword;
        private System.Windows.Forms.TabPage tabToSendPassword;
        private System.Windows.Forms.TabPage tabInspectionSettings;
        private System.Windows.Forms.TabPage tabConfirmSettings;
        private System.Windows.Forms.TabPage tabOption;
        private System.Windows.Forms.ListView lvAttachmentSettings;
        private System.Windows.Forms.ListView lvMakingPassword;
        private System.Windows.Forms.ListView lvToSendPassword;
        private System.Windows.Forms.ListView lvInspectionSettings;
        private System.Windows.Forms.ListView lvConfirmSettings;
        private System.Windows.Forms.ListView lvOtherSettings;
        private System.Windows.Forms.CheckBox cbSetAll;
        private System.Windows.Forms.CheckBox cbUseSettingLock;
    }
}
