namespace MailAttachmentManager.Forms
{
    partial class SettingForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.groupBoxApplication = new System.Windows.Forms.GroupBox();
            this.checkBoxCreateLogFile = new System.Windows.Forms.CheckBox();
            this.labelMailTargetFolder = new System.Windows.Forms.Label();
            this.textBoxMailTargetFolder = new System.Windows.Forms.TextBox();
            this.labelMailIsGreaterThan = new System.Windows.Forms.Label();
            this.dateTimePickerMailIsGreaterThan = new System.Windows.Forms.DateTimePicker();
            this.groupBoxLicense = new System.Windows.Forms.GroupBox();
            this.labelLicenseKey = new System.Windows.Forms.Label();
            this.textBoxLicenseKey = new System.Windows.Forms.TextBox();
            this.labelLicenseState = new System.Windows.Forms.Label();
            this.groupBoxMailAccounts = new System.Windows.Forms.GroupBox();
            this.listBoxMailAccounts = new System.Windows.Forms.ListBox();
            this.buttonAddMailAccount = new System.Windows.Forms.Button();
            this.buttonRemoveMailAccount = new System.Windows.Forms.Button();
            this.groupBoxMailAccount = new System.Windows.Forms.GroupBox();
            this.labelAccountType = new System.Windows.Forms.Label();
            this.comboBoxAccountType = new System.Windows.Forms.ComboBox();
            this.labelHost = new System.Windows.Forms.Label();
            this.textBoxHost = new System.Windows.Forms.TextBox();
            this.labelPort = new System.Windows.Forms.Label();
            this.numericUpDownPort = new System.Windows.Forms.NumericUpDown();
            this.labelUserName = new System.Windows.Forms.Label();
            this.textBoxUserName = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.checkBoxUseSsl = new System.Windows.Forms.CheckBox();
            this.labelClientId = new System.Windows.Forms.Label();
            this.textBoxClientId = new System.Windows.Forms.TextBox();
            this.labelTenantId = new System.Windows.Forms.Label();
            this.textBoxTenantId = new System.Windows.Forms.TextBox();
            this.labelFileFilter = new System.Windows.Forms.Label();
            this.textBoxFileFilter = new System.Windows.Forms.TextBox();
            this.labelOutputDirectoryName = new System.Windows.Forms.Label();
            this.textBoxOutputDirectoryName = new System.Windows.Forms.TextBox();
            this.buttonTestConnection = new System.Windows.Forms.Button();
            this.pictureBoxConnectionState = new System.Windows.Forms.PictureBox();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxApplication.SuspendLayout();
            this.groupBoxLicense.SuspendLayout();
            this.groupBoxMailAccounts.SuspendLayout();
            this.groupBoxMailAccount.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPort)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Location = new System.Drawing.Point(12, 12);
            this.pictureBoxLogo.Size = new System.Drawing.Size(200, 60);
            this.pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxLogo.Image = global::MailAttachmentManager.Properties.Resources.edv_dradalio_logo;
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            // 
            // groupBoxApplication
            // 
            this.groupBoxApplication.Controls.Add(this.checkBoxCreateLogFile);
            this.groupBoxApplication.Controls.Add(this.labelMailTargetFolder);
            this.groupBoxApplication.Controls.Add(this.textBoxMailTargetFolder);
            this.groupBoxApplication.Controls.Add(this.labelMailIsGreaterThan);
            this.groupBoxApplication.Controls.Add(this.dateTimePickerMailIsGreaterThan);
            this.groupBoxApplication.Location = new System.Drawing.Point(12, 80);
            this.groupBoxApplication.Size = new System.Drawing.Size(360, 115);
            this.groupBoxApplication.Text = "Allgemein";
            this.groupBoxApplication.Name = "groupBoxApplication";
            // 
            // checkBoxCreateLogFile
            // 
            this.checkBoxCreateLogFile.AutoSize = true;
            this.checkBoxCreateLogFile.Location = new System.Drawing.Point(15, 22);
            this.checkBoxCreateLogFile.Text = "Logdatei erstellen";
            this.checkBoxCreateLogFile.Name = "checkBoxCreateLogFile";
            // 
            // labelMailTargetFolder
            // 
            this.labelMailTargetFolder.AutoSize = true;
            this.labelMailTargetFolder.Location = new System.Drawing.Point(15, 53);
            this.labelMailTargetFolder.Text = "Zielordner für E-Mails";
            this.labelMailTargetFolder.Name = "labelMailTargetFolder";
            // 
            // textBoxMailTargetFolder
            // 
            this.textBoxMailTargetFolder.Location = new System.Drawing.Point(170, 50);
            this.textBoxMailTargetFolder.Size = new System.Drawing.Size(175, 20);
            this.textBoxMailTargetFolder.Name = "textBoxMailTargetFolder";
            // 
            // labelMailIsGreaterThan
            // 
            this.labelMailIsGreaterThan.AutoSize = true;
            this.labelMailIsGreaterThan.Location = new System.Drawing.Point(15, 83);
            this.labelMailIsGreaterThan.Text = "E-Mails ab";
            this.labelMailIsGreaterThan.Name = "labelMailIsGreaterThan";
            // 
            // dateTimePickerMailIsGreaterThan
            // 
            this.dateTimePickerMailIsGreaterThan.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerMailIsGreaterThan.CustomFormat = "dd.MM.yyyy HH:mm:ss";
            this.dateTimePickerMailIsGreaterThan.Location = new System.Drawing.Point(170, 80);
            this.dateTimePickerMailIsGreaterThan.Size = new System.Drawing.Size(175, 20);
            this.dateTimePickerMailIsGreaterThan.Name = "dateTimePickerMailIsGreaterThan";
            // 
            // groupBoxLicense
            // 
            this.groupBoxLicense.Controls.Add(this.labelLicenseKey);
            this.groupBoxLicense.Controls.Add(this.textBoxLicenseKey);
            this.groupBoxLicense.Controls.Add(this.labelLicenseState);
            this.groupBoxLicense.Location = new System.Drawing.Point(12, 205);
            this.groupBoxLicense.Size = new System.Drawing.Size(360, 85);
            this.groupBoxLicense.Text = "Lizenz";
            this.groupBoxLicense.Name = "groupBoxLicense";
            // 
            // labelLicenseKey
            // 
            this.labelLicenseKey.AutoSize = true;
            this.labelLicenseKey.Location = new System.Drawing.Point(15, 25);
            this.labelLicenseKey.Text = "Lizenzschlüssel";
            this.labelLicenseKey.Name = "labelLicenseKey";
            // 
            // textBoxLicenseKey
            // 
            this.textBoxLicenseKey.Location = new System.Drawing.Point(120, 22);
            this.textBoxLicenseKey.Size = new System.Drawing.Size(225, 20);
            this.textBoxLicenseKey.Name = "textBoxLicenseKey";
            this.textBoxLicenseKey.TextChanged += new System.EventHandler(this.TextBoxLicenseKey_TextChanged);
            // 
            // labelLicenseState
            // 
            this.labelLicenseState.Location = new System.Drawing.Point(15, 52);
            this.labelLicenseState.Size = new System.Drawing.Size(330, 25);
            this.labelLicenseState.Name = "labelLicenseState";
            // 
            // groupBoxMailAccounts
            // 
            this.groupBoxMailAccounts.Controls.Add(this.listBoxMailAccounts);
            this.groupBoxMailAccounts.Controls.Add(this.buttonAddMailAccount);
            this.groupBoxMailAccounts.Controls.Add(this.buttonRemoveMailAccount);
            this.groupBoxMailAccounts.Location = new System.Drawing.Point(12, 300);
            this.groupBoxMailAccounts.Size = new System.Drawing.Size(360, 210);
            this.groupBoxMailAccounts.Text = "E-Mailkonten";
            this.groupBoxMailAccounts.Name = "groupBoxMailAccounts";
            // 
            // listBoxMailAccounts
            // 
            this.listBoxMailAccounts.FormattingEnabled = true;
            this.listBoxMailAccounts.Location = new System.Drawing.Point(15, 22);
            this.listBoxMailAccounts.Size = new System.Drawing.Size(330, 134);
            this.listBoxMailAccounts.Name = "listBoxMailAccounts";
            this.listBoxMailAccounts.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.ListBoxMailAccounts_Format);
            this.listBoxMailAccounts.SelectedIndexChanged += new System.EventHandler(this.ListBoxMailAccounts_SelectedIndexChanged);
            // 
            // buttonAddMailAccount
            // 
            this.buttonAddMailAccount.Location = new System.Drawing.Point(15, 170);
            this.buttonAddMailAccount.Size = new System.Drawing.Size(100, 25);
            this.buttonAddMailAccount.Text = "Hinzufügen";
            this.buttonAddMailAccount.Name = "buttonAddMailAccount";
            this.buttonAddMailAccount.Click += new System.EventHandler(this.ButtonAddMailAccount_Click);
            // 
            // buttonRemoveMailAccount
            // 
            this.buttonRemoveMailAccount.Location = new System.Drawing.Point(125, 170);
            this.buttonRemoveMailAccount.Size = new System.Drawing.Size(100, 25);
            this.buttonRemoveMailAccount.Text = "Entfernen";
            this.buttonRemoveMailAccount.Name = "buttonRemoveMailAccount";
            this.buttonRemoveMailAccount.Click += new System.EventHandler(this.ButtonRemoveMailAccount_Click);
            // 
            // groupBoxMailAccount
            // 
            this.groupBoxMailAccount.Controls.Add(this.labelAccountType);
            this.groupBoxMailAccount.Controls.Add(this.comboBoxAccountType);
            this.groupBoxMailAccount.Controls.Add(this.labelHost);
            this.groupBoxMailAccount.Controls.Add(this.textBoxHost);
            this.groupBoxMailAccount.Controls.Add(this.labelPort);
            this.groupBoxMailAccount.Controls.Add(this.numericUpDownPort);
            this.groupBoxMailAccount.Controls.Add(this.labelUserName);
            this.groupBoxMailAccount.Controls.Add(this.textBoxUserName);
            this.groupBoxMailAccount.Controls.Add(this.labelPassword);
            this.groupBoxMailAccount.Controls.Add(this.textBoxPassword);
            this.groupBoxMailAccount.Controls.Add(this.checkBoxUseSsl);
            this.groupBoxMailAccount.Controls.Add(this.labelClientId);
            this.groupBoxMailAccount.Controls.Add(this.textBoxClientId);
            this.groupBoxMailAccount.Controls.Add(this.labelTenantId);
            this.groupBoxMailAccount.Controls.Add(this.textBoxTenantId);
            this.groupBoxMailAccount.Controls.Add(this.labelFileFilter);
            this.groupBoxMailAccount.Controls.Add(this.textBoxFileFilter);
            this.groupBoxMailAccount.Controls.Add(this.labelOutputDirectoryName);
            this.groupBoxMailAccount.Controls.Add(this.textBoxOutputDirectoryName);
            this.groupBoxMailAccount.Controls.Add(this.buttonTestConnection);
            this.groupBoxMailAccount.Controls.Add(this.pictureBoxConnectionState);
            this.groupBoxMailAccount.Location = new System.Drawing.Point(384, 12);
            this.groupBoxMailAccount.Size = new System.Drawing.Size(360, 498);
            this.groupBoxMailAccount.Text = "E-Mailkonto";
            this.groupBoxMailAccount.Name = "groupBoxMailAccount";
            // 
            // labelAccountType
            // 
            this.labelAccountType.AutoSize = true;
            this.labelAccountType.Location = new System.Drawing.Point(15, 28);
            this.labelAccountType.Text = "Kontotyp";
            this.labelAccountType.Name = "labelAccountType";
            // 
            // comboBoxAccountType
            // 
            this.comboBoxAccountType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAccountType.Location = new System.Drawing.Point(150, 25);
            this.comboBoxAccountType.Size = new System.Drawing.Size(195, 20);
            this.comboBoxAccountType.Name = "comboBoxAccountType";
            this.comboBoxAccountType.SelectedIndexChanged += new System.EventHandler(this.MailAccountControl_Changed);
            // 
            // labelHost
            // 
            this.labelHost.AutoSize = true;
            this.labelHost.Location = new System.Drawing.Point(15, 60);
            this.labelHost.Text = "Host";
            this.labelHost.Name = "labelHost";
            // 
            // textBoxHost
            // 
            this.textBoxHost.Location = new System.Drawing.Point(150, 57);
            this.textBoxHost.Size = new System.Drawing.Size(195, 20);
            this.textBoxHost.Name = "textBoxHost";
            this.textBoxHost.TextChanged += new System.EventHandler(this.MailAccountControl_Changed);
            // 
            // labelPort
            // 
            this.labelPort.AutoSize = true;
            this.labelPort.Location = new System.Drawing.Point(15, 92);
            this.labelPort.Text = "Port";
            this.labelPort.Name = "labelPort";
            // 
            // numericUpDownPort
            // 
            this.numericUpDownPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.numericUpDownPort.Location = new System.Drawing.Point(150, 89);
            this.numericUpDownPort.Size = new System.Drawing.Size(195, 20);
            this.numericUpDownPort.Name = "numericUpDownPort";
            this.numericUpDownPort.ValueChanged += new System.EventHandler(this.MailAccountControl_Changed);
            // 
            // labelUserName
            // 
            this.labelUserName.AutoSize = true;
            this.labelUserName.Location = new System.Drawing.Point(15, 124);
            this.labelUserName.Text = "Benutzername";
            this.labelUserName.Name = "labelUserName";
            // 
            // textBoxUserName
            // 
            this.textBoxUserName.Location = new System.Drawing.Point(150, 121);
            this.textBoxUserName.Size = new System.Drawing.Size(195, 20);
            this.textBoxUserName.Name = "textBoxUserName";
            this.textBoxUserName.TextChanged += new System.EventHandler(this.MailAccountControl_Changed);
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(15, 156);
            this.labelPassword.Text = "Passwort";
            this.labelPassword.Name = "labelPassword";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(150, 153);
            this.textBoxPassword.Size = new System.Drawing.Size(195, 20);
            this.textBoxPassword.UseSystemPasswordChar = true;
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.TextChanged += new System.EventHandler(this.TextBoxPassword_TextChanged);
            // 
            // checkBoxUseSsl
            // 
            this.checkBoxUseSsl.AutoSize = true;
            this.checkBoxUseSsl.Location = new System.Drawing.Point(150, 185);
            this.checkBoxUseSsl.Text = "SSL verwenden";
            this.checkBoxUseSsl.Name = "checkBoxUseSsl";
            this.checkBoxUseSsl.CheckedChanged += new System.EventHandler(this.MailAccountControl_Changed);
            // 
            // labelClientId
            // 
            this.labelClientId.AutoSize = true;
            this.labelClientId.Location = new System.Drawing.Point(15, 220);
            this.labelClientId.Text = "Client-ID";
            this.labelClientId.Name = "labelClientId";
            // 
            // textBoxClientId
            // 
            this.textBoxClientId.Location = new System.Drawing.Point(150, 217);
            this.textBoxClientId.Size = new System.Drawing.Size(195, 20);
            this.textBoxClientId.Name = "textBoxClientId";
            this.textBoxClientId.TextChanged += new System.EventHandler(this.MailAccountControl_Changed);
            // 
            // labelTenantId
            // 
            this.labelTenantId.AutoSize = true;
            this.labelTenantId.Location = new System.Drawing.Point(15, 252);
            this.labelTenantId.Text = "Tenant-ID";
            this.labelTenantId.Name = "labelTenantId";
            // 
            // textBoxTenantId
            // 
            this.textBoxTenantId.Location = new System.Drawing.Point(150, 249);
            this.textBoxTenantId.Size = new System.Drawing.Size(195, 20);
            this.textBoxTenantId.Name = "textBoxTenantId";
            this.textBoxTenantId.TextChanged += new System.EventHandler(this.MailAccountControl_Changed);
            // 
            // labelFileFilter
            // 
            this.labelFileFilter.AutoSize = true;
            this.labelFileFilter.Location = new System.Drawing.Point(15, 284);
            this.labelFileFilter.Text = "Dateifilter (z.B. pdf|xml)";
            this.labelFileFilter.Name = "labelFileFilter";
            // 
            // textBoxFileFilter
            // 
            this.textBoxFileFilter.Location = new System.Drawing.Point(150, 281);
            this.textBoxFileFilter.Size = new System.Drawing.Size(195, 20);
            this.textBoxFileFilter.Name = "textBoxFileFilter";
            this.textBoxFileFilter.TextChanged += new System.EventHandler(this.MailAccountControl_Changed);
            // 
            // labelOutputDirectoryName
            // 
            this.labelOutputDirectoryName.AutoSize = true;
            this.labelOutputDirectoryName.Location = new System.Drawing.Point(15, 316);
            this.labelOutputDirectoryName.Text = "Speicherpfad";
            this.labelOutputDirectoryName.Name = "labelOutputDirectoryName";
            // 
            // textBoxOutputDirectoryName
            // 
            this.textBoxOutputDirectoryName.Location = new System.Drawing.Point(150, 313);
            this.textBoxOutputDirectoryName.Size = new System.Drawing.Size(195, 20);
            this.textBoxOutputDirectoryName.Name = "textBoxOutputDirectoryName";
            this.textBoxOutputDirectoryName.TextChanged += new System.EventHandler(this.MailAccountControl_Changed);
            // 
            // buttonTestConnection
            // 
            this.buttonTestConnection.Location = new System.Drawing.Point(150, 350);
            this.buttonTestConnection.Size = new System.Drawing.Size(150, 25);
            this.buttonTestConnection.Text = "Verbindung testen";
            this.buttonTestConnection.Name = "buttonTestConnection";
            this.buttonTestConnection.Click += new System.EventHandler(this.ButtonTestConnection_Click);
            // 
            // pictureBoxConnectionState
            // 
            this.pictureBoxConnectionState.Location = new System.Drawing.Point(313, 347);
            this.pictureBoxConnectionState.Size = new System.Drawing.Size(32, 32);
            this.pictureBoxConnectionState.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxConnectionState.Name = "pictureBoxConnectionState";
            // 
            // buttonSave
            // 
            this.buttonSave.Location = new System.Drawing.Point(588, 520);
            this.buttonSave.Size = new System.Drawing.Size(75, 25);
            this.buttonSave.Text = "Speichern";
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Click += new System.EventHandler(this.ButtonSave_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(669, 520);
            this.buttonCancel.Size = new System.Drawing.Size(75, 25);
            this.buttonCancel.Text = "Abbrechen";
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // SettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(756, 557);
            this.Controls.Add(this.pictureBoxLogo);
            this.Controls.Add(this.groupBoxApplication);
            this.Controls.Add(this.groupBoxLicense);
            this.Controls.Add(this.groupBoxMailAccounts);
            this.Controls.Add(this.groupBoxMailAccount);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "SettingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MailAttachmentManager - Einstellungen";
            this.groupBoxApplication.ResumeLayout(false);
            this.groupBoxApplication.PerformLayout();
            this.groupBoxLicense.ResumeLayout(false);
            this.groupBoxLicense.PerformLayout();
            this.groupBoxMailAccounts.ResumeLayout(false);
            this.groupBoxMailAccounts.PerformLayout();
            this.groupBoxMailAccount.ResumeLayout(false);
            this.groupBoxMailAccount.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPort)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBoxLogo;
        private System.Windows.Forms.GroupBox groupBoxApplication;
        private System.Windows.Forms.CheckBox checkBoxCreateLogFile;
        private System.Windows.Forms.Label labelMailTargetFolder;
        private System.Windows.Forms.TextBox textBoxMailTargetFolder;
        private System.Windows.Forms.Label labelMailIsGreaterThan;
        private System.Windows.Forms.DateTimePicker dateTimePickerMailIsGreaterThan;
        private System.Windows.Forms.GroupBox groupBoxLicense;
        private System.Windows.Forms.Label labelLicenseKey;
        private System.Windows.Forms.TextBox textBoxLicenseKey;
        private System.Windows.Forms.Label labelLicenseState;
        private System.Windows.Forms.GroupBox groupBoxMailAccounts;
        private System.Windows.Forms.ListBox listBoxMailAccounts;
        private System.Windows.Forms.Button buttonAddMailAccount;
        private System.Windows.Forms.Button buttonRemoveMailAccount;
        private System.Windows.Forms.GroupBox groupBoxMailAccount;
        private System.Windows.Forms.Label labelAccountType;
        private System.Windows.Forms.ComboBox comboBoxAccountType;
        private System.Windows.Forms.Label labelHost;
        private System.Windows.Forms.TextBox textBoxHost;
        private System.Windows.Forms.Label labelPort;
        private System.Windows.Forms.NumericUpDown numericUpDownPort;
        private System.Windows.Forms.Label labelUserName;
        private System.Windows.Forms.TextBox textBoxUserName;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.CheckBox checkBoxUseSsl;
        private System.Windows.Forms.Label labelClientId;
        private System.Windows.Forms.TextBox textBoxClientId;
        private System.Windows.Forms.Label labelTenantId;
        private System.Windows.Forms.TextBox textBoxTenantId;
        private System.Windows.Forms.Label labelFileFilter;
        private System.Windows.Forms.TextBox textBoxFileFilter;
        private System.Windows.Forms.Label labelOutputDirectoryName;
        private System.Windows.Forms.TextBox textBoxOutputDirectoryName;
        private System.Windows.Forms.Button buttonTestConnection;
        private System.Windows.Forms.PictureBox pictureBoxConnectionState;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonCancel;
    }
}
