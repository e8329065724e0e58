/*
 * Holds the persisted application options: logging switch, archive folder name, a cutoff timestamp
 * set to one day before construction, and the mail accounts.
 */
using System;
using System.Collections.Generic;
namespace MailAttachmentManager.Settings
{
    public class ApplicationSettings
    {
        /// <summary>
        /// Daten einer Logdatei speichern
        /// </summary>
        public bool CreateLogFile { get; set; }
        public string MailTargetFolder { get; set; } = "MAM Archiv";
        public DateTime MailIsGreaterThan { get; set; } = DateTime.Now.AddDays(-1);
        public List<MailAccountSetting> MailAccountSettings { get; set; } = new List<MailAccountSetting>();
    }
}
