/*
 * Describes one mail account as stored in the settings JSON: protocol type, server, credentials,
 * file filter and output folder. Choosing a protocol fills in the standard port and SSL flag only
 * while no port is set. The plain password is kept only in encrypted form, and the file filter
 * never returns null.
 */
using System;
using System.CodeDom;
using Newtonsoft.Json;
using static MailAttachmentManager.Settings.MailAccountEnums;

namespace MailAttachmentManager.Settings
{
    [Serializable]
    public class MailAccountSetting
    {
        private MailAccountSettingEnum accountType = MailAccountSettingEnum.None;
        /// <summary>
        /// Defaults apply only while Port is 0. Example: with Port 0, setting ImapS gives 993 with
        /// SSL, but setting Pop3 afterwards keeps 993. ExchangeOAuth and None leave Port at 0. When
        /// JSON is read in declared order, the saved Port and UseSsl are assigned after this setter
        /// runs, so they replace the defaults.
        /// </summary>
        public MailAccountSettingEnum AccountType
        {
            get
            {
                return accountType; 
            }
            set
            {
                if (this.Port == 0)
                {
                    // Set default ports based on account type
                    switch (value)
                    {
                        case MailAccountSettingEnum.Pop3:
                            this.Port = 110; // Default for unencrypted POP3
                            this.UseSsl = false;
                            break;
                        case MailAccountSettingEnum.Pop3S:
                            this.Port = 995; // POP3S
                            this.UseSsl = true;
                            break;
                        case MailAccountSettingEnum.Imap:
                            this.Port = 143; // Default for unencrypted IMAP
                            this.UseSsl = false;
                            break;
                        case MailAccountSettingEnum.ImapS:
                            this.Port = 993; // IMAPS
                            this.UseSsl = true;
                            break;
                        default:
                            // Handle None or other cases
                            this.Port = 0;
                            this.UseSsl = false;
                            break;
                    }
                }

                this.accountType = value;
            }
        }
        public string Host { get; set; } = "";
        public int Port { get; set; }
        public string UserName { get; set; } = "";
        public string PasswordEncrypted { get; set; } = "";
        /// <summary>
        /// Excluded from JSON so that only PasswordEncrypted is written. The getter skips
        /// decryption when no ciphertext is stored. The setter encrypts null as an empty string.
        /// </summary>
        [JsonIgnore]
        public string Password
        {
            get
            {
                if (string.IsNullOrEmpty(PasswordEncrypted))
                {
                    return "";
                }
                else
                {
                    return Helpers.CryptographyManager.DecryptString(this.PasswordEncrypted);
                }
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    value = "";
                }
                this.PasswordEncrypted = Helpers.CryptographyManager.EncryptString(value);
            }
        }
        public bool UseSsl { get; set; } = false;
        public string ClientId { get; set; } = "";
        public string TenantId { get; set; } = "";
        private string fileFilter = "";
        /// <summary>
        /// Reads and writes turn null into an empty string, so callers can split the value without
        /// a null check.
        /// </summary>
        public string FileFilter
        {
            get
            {
                return fileFilter != null ? fileFilter : "";
            }
            set
            {
                fileFilter = value != null ? value : "";
            }
        }
        public string OutputDirectoryName { get; set; } = "";
    }
    /// <summary>
    /// Nests the account type enum so that callers can import it with using static.
    /// </summary>
    public class MailAccountEnums
    {
        // Enum to represent the different mail account types
        public enum MailAccountSettingEnum
        {
            None = -1, // Use none of the available types
            Pop3 = 10, // Unencrypted Pop3
            Pop3S = 11, // POP3 with SSL
            Imap = 20, // Unencrypted IMAP
            ImapS = 21, // IMAP with SSL
            ExchangeOAuth = 30, // Exchange Online with OAuth
        }
    }
}
