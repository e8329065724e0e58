/*
 * Serves as the entry point, which either opens the settings dialog or runs one unattended pass
 * over every configured mail account. Main loads the settings and makes sure a LOG folder exists
 * next to the settings file. It then shows the dialog when the first argument contains "config" or
 * IsWellConfigured fails. Otherwise RunAsync works through the accounts in order, creating a
 * source per account type with CreateSourceProgram and saving settings after each account, while
 * Main polls IsRunning. Progress messages always go to trace output and, if CreateLogFile is set,
 * into a shared buffer that Main writes to a tick-named log file at the end.
 */
using MailAttachmentManager.Forms;
using MailAttachmentManager.Interfaces;
using MailAttachmentManager.Settings;
using MailAttachmentManager.SourcePrograms;
using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MailAttachmentManager
{
    static class Program
    {
        /// <summary>
        /// Created only on the unattended path; both handlers below append to it, so it must exist
        /// before the first progress message or thread exception.
        /// </summary>
        static StringBuilder stringBuilderLogFile;

        #region Methods

        [STAThread]
        static void Main(string[] args)
        {
            // Any exception while loading settings or creating the LOG folder is only printed to
            // the console, and startup continues.
            try
            {
                SettingsManager.Load();
                DirectoryInfo directoryInfo = new(Path.Combine(new FileInfo(SettingsManager.FullFileName).DirectoryName, "LOG"));
                if (!directoryInfo.Exists)
                {
                    directoryInfo.Create();
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }

            bool showConfiguration = false;
            // Matches by substring, so "/config" or "configure" also opens the dialog; any further
            // arguments are ignored.
            if (args.Length > 0 && args[0].Contains("config"))
            {
                showConfiguration = true;
            }

            if (!showConfiguration)
            {
                // IsWellConfigured shows a message box for the first problem it finds, and the
                // dialog then opens in place of the run.
                showConfiguration = !IsWellConfigured();
            }

            if (showConfiguration)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new SettingForm());
            }
            else
            {
                stringBuilderLogFile = new();
                Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
                string platformMessage = Environment.Is64BitProcess ? " - 64Bit" : " - 32Bit";
                string message = $"{Assembly.GetExecutingAssembly().GetName().Name} - Version: {Assembly.GetExecutingAssembly().GetName().Version}{platformMessage}\r\nCopyright © melvonor GmbH {DateTime.Now.Year}";

                Program_ProgressEventHandler(message + " - START", EventArgs.Empty);
                // Main polls IsRunning and waits on the task only at the end. This relies on
                // RunAsync setting the flag before its first await and clearing it in finally, which
                // also happens when an account throws.
                Task runTask = RunAsync();
                while (IsRunning)
                {
                    // Polls every 600 ms, so the end of the run is noticed up to 600 ms late.
                    Thread.Sleep(600);
                }
                Program_ProgressEventHandler(message + " - ENDE", EventArgs.Empty);
                // With CreateLogFile off, only Application_ThreadException adds to the buffer, so
                // a file is then written only when such an exception occurred.
                if (SettingsManager.ApplicationSettings.CreateLogFile || stringBuilderLogFile.Length > 0)
                {
                    // The tick count gives each run its own file name, and AppendAllText creates
                    // the file.
                    File.AppendAllText(Path.Combine(new FileInfo(SettingsManager.FullFileName).DirectoryName, "LOG", $"{DateTime.Now.Ticks}.log"), stringBuilderLogFile.ToString());
                }
                // A failed run ends with exit code 1, so that the caller sees the failure.
                try
                {
                    runTask.Wait();
                }
                catch (AggregateException)
                {
                    Environment.ExitCode = 1;
                }
            }
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            stringBuilderLogFile.AppendLine($"{DateTime.Now.ToString(CultureInfo.InvariantCulture)}: {sender} -- {e}");
            // Writes the whole buffer to a fresh tick-named file each time, so earlier entries
            // appear again in every later file.
            File.AppendAllText(Path.Combine(new FileInfo(SettingsManager.FullFileName).DirectoryName, "LOG", $"{DateTime.Now.Ticks}.log"), stringBuilderLogFile.ToString());
        }

        /// <summary>
        /// Set and cleared only by RunAsync; Main reads it to know when the run has finished.
        /// </summary>
        static bool IsRunning = false;

        static async Task RunAsync()
        {
            IsRunning = true;
            try
            {
                ISourceProgram sourceProgram = null;
                // Accounts run one after another, and an exception in one account stops the
                // remaining ones.
                foreach (MailAccountSetting mailAccountSetting in SettingsManager.ApplicationSettings.MailAccountSettings)
                {
                    sourceProgram = CreateSourceProgram(mailAccountSetting.AccountType);
                    sourceProgram.ProgressEventHandler += Program_ProgressEventHandler;
                    try
                    {
                        await sourceProgram.SaveAttachmentToStorageAsync(mailAccountSetting);
                        // Saving after each account keeps what that account changed, such as the
                        // ExchangeOAuth start time, even if a later account fails.
                        SettingsManager.Save();
                    }
                    catch (Exception e)
                    {
                        Program_ProgressEventHandler($"Eine Ausnahme ist ausgelöst worden: {e}", EventArgs.Empty);
                        // The rethrow faults the task, which Main then sees as an
                        // AggregateException from runTask.Wait.
                        throw e;
                    }
                }
            }
            finally
            {
                IsRunning = false;
            }
        }

        /// <summary>
        /// Creates the source for an account type. The settings dialog uses it for its connection
        /// test.
        /// </summary>
        internal static ISourceProgram CreateSourceProgram(MailAccountEnums.MailAccountSettingEnum accountType)
        {
            switch (accountType)
            {
                case MailAccountEnums.MailAccountSettingEnum.Pop3:
                case MailAccountEnums.MailAccountSettingEnum.Pop3S:
                    return new Pop3();
                case MailAccountEnums.MailAccountSettingEnum.Imap:
                case MailAccountEnums.MailAccountSettingEnum.ImapS:
                    return new Imap();
                case MailAccountEnums.MailAccountSettingEnum.ExchangeOAuth:
                    return new ExchangeOAuth();
                // None and any value not listed throw; IsWellConfigured rejects None before a run
                // starts.
                case MailAccountEnums.MailAccountSettingEnum.None:
                default:
                    throw new NoNullAllowedException("MailAccountSetting.AccountType darf nicht null sein!");
            }
        }

        #endregion Methods

        /// <summary>
        /// The sender carries the message text itself and e is ignored; each message is traced, but
        /// buffered only when CreateLogFile is set.
        /// </summary>
        private static void Program_ProgressEventHandler(object sender, EventArgs e)
        {
            if (SettingsManager.ApplicationSettings.CreateLogFile)
            {
                stringBuilderLogFile.AppendLine($"{DateTime.Now.ToString(CultureInfo.InvariantCulture)}: {sender}");
            }
            Trace.WriteLine($"{DateTime.Now.ToString(CultureInfo.InvariantCulture)}: {sender}");
        }

        /// <summary>
        /// Checks run in order (key present, key valid, key not expired, at least one account, then
        /// each account's fields), and the first failure shows one error box and returns false.
        /// </summary>
        public static bool IsWellConfigured()
        {
            string key = LicenseHelper.LoadLicenseKeyFromFile();
            if (string.IsNullOrEmpty(key))
            {
                _ = MessageBox.Show("Die Lizenz ist nicht gültig.\r\nBitte überprüfen und neu starten!", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (!LicenseHelper.IsLicenseKeyValid(key))
            {
                _ = MessageBox.Show("Die Lizenz ist nicht gültig.\r\nBitte überprüfen und neu starten!", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (LicenseHelper.IsLicenseKeyExpired(key))
            {
                _ = MessageBox.Show("Die Lizenz ist abgelaufen.\r\nBitte überprüfen und neu starten!", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (SettingsManager.ApplicationSettings.MailAccountSettings == null || SettingsManager.ApplicationSettings.MailAccountSettings.Count == 0)
            {
                _ = MessageBox.Show("Keine E-Mailkonten konfiguriert.\r\nBitte überprüfen und neu starten!", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // Only POP3 and IMAP accounts get field checks; ExchangeOAuth reaches the default
            // branch and passes without any of them.
            foreach (MailAccountSetting mailAccountSetting in SettingsManager.ApplicationSettings.MailAccountSettings)
            {
                switch (mailAccountSetting.AccountType)
                {
                    case MailAccountEnums.MailAccountSettingEnum.None:
                        _ = MessageBox.Show("Ein Kontotyp ist nicht konfiguriert.\r\nBitte überprüfen und neu starten!", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;

                    case MailAccountEnums.MailAccountSettingEnum.Pop3:
                    case MailAccountEnums.MailAccountSettingEnum.Pop3S:
                    case MailAccountEnums.MailAccountSettingEnum.Imap:
                    case MailAccountEnums.MailAccountSettingEnum.ImapS:
                        if (string.IsNullOrEmpty(mailAccountSetting.Host))
                        {
                            _ = MessageBox.Show("Ein Host ist nicht konfiguriert.\r\nBitte überprüfen und neu starten!", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                        // A port of 0 is treated as not configured.
                        if (mailAccountSetting.Port == 0)
                        {
                            _ = MessageBox.Show("Ein Port ist nicht konfiguriert.\r\nBitte überprüfen und neu starten!", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                        if (string.IsNullOrWhiteSpace(mailAccountSetting.UserName))
                        {
                            _ = MessageBox.Show("Ein Benutzername ist nicht konfiguriert.\r\nBitte überprüfen und neu starten!", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                        // Only checks that an encrypted value is present, not that it can be
                        // decrypted.
                        if (string.IsNullOrWhiteSpace(mailAccountSetting.PasswordEncrypted))
                        {
                            _ = MessageBox.Show("Ein Passwort ist nicht konfiguriert.\r\nBitte überprüfen und neu starten!", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                        if (string.IsNullOrWhiteSpace(mailAccountSetting.OutputDirectoryName))
                        {
                            _ = MessageBox.Show("Ein Speicherpfad ist nicht konfiguriert.\r\nBitte überprüfen und neu starten!", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                        continue;

                    default:
                        continue;
                }
            }
            return true;
        }
    }
}
