/*
 * Shows the application settings, the mail accounts and the licence key in one dialog and writes
 * the user's input back. The constructor fills the controls from
 * SettingsManager.ApplicationSettings and wraps its account list in a BindingList that feeds the
 * list box. ShowMailAccount copies the selected account into the detail controls while
 * isShowingMailAccount is set. Edits in those controls raise MailAccountControl_Changed or
 * TextBoxPassword_TextChanged, which copy the controls back into that account unless the flag is
 * set. The general values and the key are read from their controls only on save.
 */
using MailAttachmentManager.Interfaces;
using MailAttachmentManager.Settings;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using static MailAttachmentManager.Settings.MailAccountEnums;

namespace MailAttachmentManager.Forms
{
    /// <summary>
    /// Edits SettingsManager.ApplicationSettings and the licence key. Changes to an account go
    /// into that account at once; only "Speichern" writes the settings file and the key.
    /// </summary>
    public partial class SettingForm : Form
    {
        /// <summary>
        /// Wraps the settings' own list, so Add and Remove here change
        /// ApplicationSettings.MailAccountSettings directly, and ResetItem redraws one list entry.
        /// </summary>
        readonly BindingList<MailAccountSetting> mailAccountSettings;
        /// <summary>
        /// True while code fills the controls. Without it, setting textBoxHost.Text would fire the
        /// change handler while numericUpDownPort still shows the previous account's port, and that
        /// port would be written into the new account.
        /// </summary>
        bool isShowingMailAccount;

        public SettingForm()
        {
            InitializeComponent();
            // The items are boxed enum values, so setting SelectedItem to an account's AccountType
            // matches by value. The cast in MailAccountControl_Changed unboxes it again.
            comboBoxAccountType.Items.AddRange(Enum.GetValues(typeof(MailAccountSettingEnum)).Cast<object>().ToArray());

            ApplicationSettings applicationSettings = SettingsManager.ApplicationSettings;
            checkBoxCreateLogFile.Checked = applicationSettings.CreateLogFile;
            textBoxMailTargetFolder.Text = applicationSettings.MailTargetFolder;
            dateTimePickerMailIsGreaterThan.Value = applicationSettings.MailIsGreaterThan;

            // The binding list adds to and removes from the settings' own list.
            mailAccountSettings = new BindingList<MailAccountSetting>(applicationSettings.MailAccountSettings);
            listBoxMailAccounts.DataSource = mailAccountSettings;
            // Called explicitly so the detail group matches the starting selection; with an empty
            // list it stays disabled.
            ShowMailAccount();

            // A null from the loader becomes an empty string, which ShowLicenseState then reports
            // as not valid.
            textBoxLicenseKey.Text = LicenseHelper.LoadLicenseKeyFromFile() ?? "";
            ShowLicenseState();
        }

        MailAccountSetting SelectedMailAccount => listBoxMailAccounts.SelectedItem as MailAccountSetting;

        private void ShowMailAccount()
        {
            MailAccountSetting mailAccountSetting = SelectedMailAccount;
            // The test button sits inside this group, so its handler can only run while an account
            // is selected.
            groupBoxMailAccount.Enabled = mailAccountSetting != null;
            // Clears the icon from an earlier test, which belonged to another account or to older
            // values.
            pictureBoxConnectionState.Image = null;
            if (mailAccountSetting == null)
            {
                return;
            }
            isShowingMailAccount = true;
            comboBoxAccountType.SelectedItem = mailAccountSetting.AccountType;
            textBoxHost.Text = mailAccountSetting.Host;
            // The port must lie between 0 and the designer's maximum of 65535, otherwise the
            // NumericUpDown setter throws.
            numericUpDownPort.Value = mailAccountSetting.Port;
            textBoxUserName.Text = mailAccountSetting.UserName;
            textBoxPassword.Text = mailAccountSetting.Password;
            checkBoxUseSsl.Checked = mailAccountSetting.UseSsl;
            textBoxClientId.Text = mailAccountSetting.ClientId;
            textBoxTenantId.Text = mailAccountSetting.TenantId;
            textBoxFileFilter.Text = mailAccountSetting.FileFilter;
            textBoxOutputDirectoryName.Text = mailAccountSetting.OutputDirectoryName;
            isShowingMailAccount = false;
        }

        /// <summary>
        /// Every key that the licence check refuses, an empty one included, shows as not valid.
        /// </summary>
        private void ShowLicenseState()
        {
            string key = textBoxLicenseKey.Text;
            // Expiry is tested before validity, so an expired key gets the dated message whatever
            // the validity check would say.
            if (LicenseHelper.IsLicenseKeyExpired(key))
            {
                labelLicenseState.Text = $"Die Lizenz ist abgelaufen am {LicenseHelper.GetExpirationDate(key):d}.";
            }
            else if (!LicenseHelper.IsLicenseKeyValid(key))
            {
                labelLicenseState.Text = "Die Lizenz ist nicht gültig.";
            }
            else
            {
                DateTime? expirationDate = LicenseHelper.GetExpirationDate(key);
                // With no expiry date the key counts as unlimited. The :d format applies the
                // current culture's short date to the nullable's value.
                labelLicenseState.Text = expirationDate.HasValue ? $"Die Lizenz ist gültig bis {expirationDate:d}." : "Die Lizenz ist unbefristet gültig.";
            }
        }

        private void ListBoxMailAccounts_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowMailAccount();
        }

        private void ListBoxMailAccounts_Format(object sender, ListControlConvertEventArgs e)
        {
            MailAccountSetting mailAccountSetting = (MailAccountSetting)e.ListItem;
            // For example, user u on host h shows as "Type: u@h".
            e.Value = $"{mailAccountSetting.AccountType}: {mailAccountSetting.UserName}@{mailAccountSetting.Host}";
        }

        private void MailAccountControl_Changed(object sender, EventArgs e)
        {
            MailAccountSetting mailAccountSetting = SelectedMailAccount;
            if (isShowingMailAccount || mailAccountSetting == null)
            {
                return;
            }
            // Copies every control except the password, which has its own handler.
            mailAccountSetting.Host = textBoxHost.Text;
            mailAccountSetting.Port = (int)numericUpDownPort.Value;
            mailAccountSetting.UserName = textBoxUserName.Text;
            mailAccountSetting.UseSsl = checkBoxUseSsl.Checked;
            mailAccountSetting.ClientId = textBoxClientId.Text;
            mailAccountSetting.TenantId = textBoxTenantId.Text;
            mailAccountSetting.FileFilter = textBoxFileFilter.Text;
            mailAccountSetting.OutputDirectoryName = textBoxOutputDirectoryName.Text;
            // Set last: while the port is still 0, the type sets its own port and SSL.
            mailAccountSetting.AccountType = (MailAccountSettingEnum)comboBoxAccountType.SelectedItem;

            // Writes back the port and SSL values the type setter may have changed; the flag stops
            // those writes from re-entering this handler.
            isShowingMailAccount = true;
            numericUpDownPort.Value = mailAccountSetting.Port;
            checkBoxUseSsl.Checked = mailAccountSetting.UseSsl;
            // Raises a list change for this entry so the list box calls ListBoxMailAccounts_Format
            // again, for example after the host was edited.
            mailAccountSettings.ResetItem(listBoxMailAccounts.SelectedIndex);
            isShowingMailAccount = false;
        }

        private void TextBoxPassword_TextChanged(object sender, EventArgs e)
        {
            // Same guard as in MailAccountControl_Changed, so filling the box in ShowMailAccount
            // doesn't write the password back.
            if (!isShowingMailAccount && SelectedMailAccount != null)
            {
                SelectedMailAccount.Password = textBoxPassword.Text;
            }
        }

        private void ButtonAddMailAccount_Click(object sender, EventArgs e)
        {
            mailAccountSettings.Add(new MailAccountSetting());
            // Selecting the new last entry and refreshing the details lets its fields be edited at
            // once.
            listBoxMailAccounts.SelectedIndex = mailAccountSettings.Count - 1;
            ShowMailAccount();
        }

        private void ButtonRemoveMailAccount_Click(object sender, EventArgs e)
        {
            if (SelectedMailAccount != null)
            {
                mailAccountSettings.Remove(SelectedMailAccount);
                // Refreshes the details for whatever entry is selected after the removal; an
                // emptied list disables the group.
                ShowMailAccount();
            }
        }

        /// <summary>
        /// Creates the source for the account's type as the mail run does and logs in once.
        /// </summary>
        private async void ButtonTestConnection_Click(object sender, EventArgs e)
        {
            MailAccountSetting mailAccountSetting = SelectedMailAccount;
            pictureBoxConnectionState.Image = null;
            // Disabled while awaiting so tests can't overlap; the finally block re-enables it even
            // after an exception.
            buttonTestConnection.Enabled = false;
            try
            {
                ISourceProgram sourceProgram = Program.CreateSourceProgram(mailAccountSetting.AccountType);
                // A false result only leaves the icon empty; a message box appears only when an
                // exception is thrown.
                if (await sourceProgram.ValidateConnection(mailAccountSetting))
                {
                    pictureBoxConnectionState.Image = Properties.Resources.mail_server_ok;
                }
            }
            catch (Exception exception)
            {
                _ = MessageBox.Show(exception.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                buttonTestConnection.Enabled = true;
            }
        }

        private void TextBoxLicenseKey_TextChanged(object sender, EventArgs e)
        {
            ShowLicenseState();
        }

        private void ButtonSave_Click(object sender, EventArgs e)
        {
            SettingsManager.ApplicationSettings.CreateLogFile = checkBoxCreateLogFile.Checked;
            SettingsManager.ApplicationSettings.MailTargetFolder = textBoxMailTargetFolder.Text;
            SettingsManager.ApplicationSettings.MailIsGreaterThan = dateTimePickerMailIsGreaterThan.Value;
            // Account edits already sit in the settings object, so this writes them together with
            // the three general values copied above.
            SettingsManager.Save();
            // The key is written as typed, even if ShowLicenseState reported it as not valid or it
            // is empty.
            LicenseHelper.WriteLicenseKeyToFile(textBoxLicenseKey.Text);
            Close();
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            // Writes neither the settings file nor the key file. Account edits already made stay
            // in the in-memory settings object.
            Close();
        }
    }
}
