/*
 * Downloads attachments from a POP3 mailbox into an account's output folder and reports each step
 * as a text passed as the event sender. SaveAttachmentToStorageAsync creates the folder if needed,
 * connects and logs in, then fetches every message by index. It hands the attachments of each
 * message to SaveAttachments, which writes the parts that pass AttachmentContainsExtension to disk
 * with the message date as prefix. After a run from which no exception escapes, the shared
 * settings cutoff is set to the run's start time. ValidateConnection only connects and
 * authenticates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MailKit.Net.Pop3;
using MailKit.Security;
using System.Threading.Tasks;
using MailAttachmentManager.Settings;
using System.IO;
using MimeKit;
using MailAttachmentManager.Helpers;
using MailAttachmentManager.Interfaces;
using MailKit;

namespace MailAttachmentManager.SourcePrograms
{
    public class Pop3 : ISourceProgram, IDisposable
    {
        /// <summary>
        /// Subscribers receive the progress text as the sender argument, with EventArgs.Empty as
        /// event data.
        /// </summary>
        public event EventHandler ProgressEventHandler;
        public async Task SaveAttachmentToStorageAsync(MailAccountSetting mailAccountSetting)
        {
            // Taken before connecting; it becomes the stored MailIsGreaterThan only after the
            // whole mailbox loop has finished.
            var mailIsGreaterThan = DateTime.Now;

            if (mailAccountSetting != null)
            {

                // The folder is created before connecting, so a missing path is set up even if the
                // login later fails.
                if (!Directory.Exists(mailAccountSetting.OutputDirectoryName))
                {
                    ProgressEventHandler?.Invoke("Pop3Client: Pfad " + mailAccountSetting.OutputDirectoryName + " existiert nicht und wird angelegt", EventArgs.Empty);
                    Directory.CreateDirectory(mailAccountSetting.OutputDirectoryName);
                }

                using (var client = new Pop3Client())
                {
                    try
                    {
                        // UseSsl false means a plain connection; true expects TLS from the first
                        // byte, as on port 995, with no STARTTLS upgrade.
                        if (mailAccountSetting.UseSsl == false)
                        {
                            await client.ConnectAsync(mailAccountSetting.Host, mailAccountSetting.Port, SecureSocketOptions.None);
                        }
                        else
                        {
                            await client.ConnectAsync(mailAccountSetting.Host, mailAccountSetting.Port, SecureSocketOptions.SslOnConnect);
                        }

                        await client.AuthenticateAsync(mailAccountSetting.UserName, CryptographyManager.DecryptString(mailAccountSetting.PasswordEncrypted));
                        ProgressEventHandler?.Invoke("Pop3Client: initialisiert", EventArgs.Empty);

                        // FileFilter is never null, so this always yields an array. An empty
                        // filter gives a single empty entry, which AttachmentContainsExtension
                        // treats as accept all.
                        var fileFilter = mailAccountSetting.FileFilter?.Split('|');

                        ProgressEventHandler?.Invoke("Pop3Client: E-Mails werden überprüft", EventArgs.Empty);
                        // Message indexes run from 0 to Count-1. Each message is fetched whole,
                        // and none is deleted on the server here.
                        for (int i = 0; i < client.Count; i++)
                        {
                            // Only protocol and IO errors on a single message are written to the
                            // console and skipped. Any other exception leaves the loop and reaches
                            // the outer handler.
                            try
                            {
                                var message = await client.GetMessageAsync(i); 
                                ProgressEventHandler?.Invoke($"Pop3Client: (Empfang {message.Date.DateTime}) {message.MessageId} {message.Subject} wird überprüft", EventArgs.Empty);

                                if (message?.Attachments == null || (message != null && message.Attachments.Count() == 0))
                                {
                                    ProgressEventHandler?.Invoke($"Pop3Client: (Empfang {message.Date.DateTime}) {message.MessageId} {message.Subject} wird übergangen, keine Anlange(n)", EventArgs.Empty);
                                    continue;
                                }
                                else
                                {
                                    ProgressEventHandler?.Invoke($"Pop3Client: (Empfang {message.Date.DateTime}) {message.MessageId} {message.Subject} wird bearbeitet", EventArgs.Empty);

                                    // The message date formatted as yyyyMMddHHmmss becomes the
                                    // file prefix. SaveAttachments reports its own failures
                                    // through the event, and the loop moves to the next message
                                    // either way.
                                    SaveAttachments(
                                        fileFilter, 
                                        mailAccountSetting.OutputDirectoryName, 
                                        message.Date.ToString("yyyyMMddHHmmss"), 
                                        message.Attachments
                                        );
                                }
                            }
                            catch (ProtocolException ex)
                            {
                                Console.WriteLine("Protokollfehler beim Abrufen: " + ex.Message);
                            }
                            catch (IOException ex)
                            {
                                Console.WriteLine("Netzwerk-/IO-Fehler: " + ex.Message);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Reports the failure and rethrows, so the caller sees the exception and
                        // the stored cutoff below is left unchanged.
                        ProgressEventHandler?.Invoke("Pop3Client: beim initialisieren ist folgende Ausnahme ausgelöst worden " + ex.ToString(), EventArgs.Empty);
                        throw;
                    }
                    finally
                    {
                        // Passing true sends QUIT before closing, so the server ends the session
                        // cleanly.
                        if (client != null && client.IsConnected)
                        {
                            await client.DisconnectAsync(true);
                        }
                    }

                    // Reached only when no exception escaped the try block above.
                    SettingsManager.ApplicationSettings.MailIsGreaterThan = mailIsGreaterThan;
                }
            }
        }

        /// <summary>
        /// Compares the extension of the sanitized file name, including its dot, by substring and
        /// without regard to case. Example: filter pdf|xls and a name ending in .xlsx gives .XLSX,
        /// which contains XLS, so it matches. An empty entry, as from a trailing |, matches any
        /// named part. A part without a Content-Disposition file name matches only when the whole
        /// filter is empty.
        /// </summary>
        private bool AttachmentContainsExtension(string[] extensions, MimeEntity attachment)
        {
            //alle Anlagen annehmen
            if (extensions.Length == 0 || (extensions.Length == 1 && extensions[0] == ""))
            {
                return true;
            }

            // Entities that are not a MimePart, such as attached messages, never match.
            if (attachment != null && attachment is MimePart)
            {
                if (attachment.ContentDisposition?.FileName == null)
                {
                    return false;
                }
                var fileInfo = new FileInfo(FileNameSanitizer.SanitizeFileName(attachment.ContentDisposition?.FileName) ?? "");

                foreach (string s in extensions)
                {
                    if (fileInfo.Extension.ToUpper().Contains(s.ToUpper()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Writes each accepted part as prefix_name into the folder; File.Create overwrites an
        /// existing file of that name. A part without a file name can pass only an empty filter and
        /// is saved as attachment.dat after sanitizing. The first exception stops the remaining
        /// parts of this message, is reported, and returns false.
        /// </summary>
        private bool SaveAttachments(string[] extensions, string fullDirectoryName, string prefix, IEnumerable<MimeEntity> attachments)
        {
            try
            {
                foreach (var attachment in attachments)
                {
                    if (attachment != null && 
                        attachment is MimePart &&
                        AttachmentContainsExtension(extensions, attachment))
                    {
                        string fileName = string.Format("{0}_{1}", prefix, FileNameSanitizer.SanitizeFileName(attachment.ContentDisposition?.FileName ?? "attachment.dat"));

                        var fileToDownload = Path.Combine(fullDirectoryName, fileName);

                        ProgressEventHandler?.Invoke("Pop3Client: Datei " + fileToDownload + " wird heruntergeladen", EventArgs.Empty);

                        var part = (MimePart)attachment;
                        using (var stream = File.Create(fileToDownload))
                        {
                            // DecodeTo reverses the transfer encoding, such as base64, and writes
                            // the original bytes.
                            part.Content.DecodeTo(stream);
                        }
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                ProgressEventHandler?.Invoke("Pop3Client: Datei konnte nicht heruntergeladen werden " + ex.ToString(), EventArgs.Empty);
                return false;
            }
        }
        /// <summary>
        /// Returns false only for a null setting, and true after a successful login. Any connect or
        /// login error is written to the console and rethrown. For SSL accounts this uses
        /// SecureSocketOptions.Auto, which lets MailKit choose SSL on connect or STARTTLS from the
        /// port, unlike the download path.
        /// </summary>
        public async Task<bool> ValidateConnection(MailAccountSetting mailAccountSetting)
        {
            if (mailAccountSetting == null)
            {
                return false;
            }
            var client = new Pop3Client();
            try
            {

                if (mailAccountSetting.UseSsl == false)
                {
                    await client.ConnectAsync(mailAccountSetting.Host, mailAccountSetting.Port, SecureSocketOptions.None);
                }
                else
                {
                    await client.ConnectAsync(mailAccountSetting.Host, mailAccountSetting.Port, SecureSocketOptions.Auto);
                }


                await client.AuthenticateAsync(mailAccountSetting.UserName, CryptographyManager.DecryptString(mailAccountSetting.PasswordEncrypted));
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
            finally
            {
                if (client != null && client.IsConnected)
                {
                    await client.DisconnectAsync(true);
                }
                // Disposed here because this client is not wrapped in a using block.
                client.Dispose();
            }
        }

        /// <summary>
        /// Holds no resources; each Pop3Client is created and disposed within one method.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
