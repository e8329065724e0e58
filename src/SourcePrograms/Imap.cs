/*
 * Copies e-mail attachments from an IMAP inbox into a local directory, then moves each processed
 * message into a configured target folder. SaveAttachmentToStorageAsync connects and authenticates
 * with the account settings and searches the inbox for messages delivered after a stored
 * timestamp. For each message with attachments, SaveAttachments writes the parts that pass the
 * extension filter in AttachmentContainsExtension. The stored timestamp advances only when the
 * whole run finishes without an exception. ValidateConnection only connects and authenticates, and
 * every step reports progress through ProgressEventHandler.
 */
using MailAttachmentManager.Helpers;
using MailAttachmentManager.Interfaces;
using MailAttachmentManager.Settings;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;
using MimeKit;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace MailAttachmentManager.SourcePrograms
{
    public class Imap : ISourceProgram, IDisposable
    {
        /// <summary>
        /// Subscribers receive the progress text as the sender argument, with EventArgs.Empty as
        /// the event data.
        /// </summary>
        public event EventHandler ProgressEventHandler;

        /// <summary>
        /// A null setting makes the call do nothing, and the stored timestamp stays unchanged.
        /// </summary>
        public async Task SaveAttachmentToStorageAsync(MailAccountSetting mailAccountSetting)
        {
            // The timestamp is taken before connecting, so messages that arrive during the run
            // fall after it and are searched again on the next run.
            DateTime exportBegin = DateTime.Now;

            // Check if the directory exists. Else create it.
            if (mailAccountSetting != null)
            {
                if (!Directory.Exists(mailAccountSetting.OutputDirectoryName))
                {
                    ProgressEventHandler?.Invoke($"ImapClient: Pfad {mailAccountSetting.OutputDirectoryName} existiert nicht und wird angelegt", EventArgs.Empty);
                    Directory.CreateDirectory(mailAccountSetting.OutputDirectoryName);
                }

                // A new client is created for each call, and the finally block below disconnects
                // and disposes it on every exit path.
                var client = new ImapClient();

                try
                {
                    // Initiate the client
                    try
                    {
                        if (!mailAccountSetting.UseSsl)
                            await client.ConnectAsync(mailAccountSetting.Host, mailAccountSetting.Port);
                        else
                            await client.ConnectAsync(mailAccountSetting.Host, mailAccountSetting.Port, MailKit.Security.SecureSocketOptions.SslOnConnect);
                        // The stored password is decrypted only at this point, just before it is
                        // passed to authentication.
                        await client.AuthenticateAsync(mailAccountSetting.UserName, CryptographyManager.DecryptString(mailAccountSetting.PasswordEncrypted));

                        ProgressEventHandler?.Invoke("ImapClient: initialisiert", EventArgs.Empty);
                    }
                    catch (Exception ex)
                    {
                        ProgressEventHandler?.Invoke($"ImapClient: beim initialisieren ist folgende Ausnahme ausgelöst worden {ex}", EventArgs.Empty);
                        throw;
                    }

                    // Set the extension filter
                    var extensions = mailAccountSetting.FileFilter?.Split('|');

                    // Get the file list from IMAP
                    client.Inbox.Open(FolderAccess.ReadWrite);

                    ProgressEventHandler?.Invoke($"ImapClient: E-Mails ab {Settings.SettingsManager.ApplicationSettings.MailIsGreaterThan} werden überprüft", EventArgs.Empty);
                    // The lower bound is the start time saved by the previous successful run.
                    var query = SearchQuery.DeliveredAfter(Settings.SettingsManager.ApplicationSettings.MailIsGreaterThan);
                    var uids = await client.Inbox.SearchAsync(query);
                    if (uids != null && uids.Count > 0)
                    {
                        // Any exception for a single message is logged and rethrown, which aborts
                        // the loop for all remaining messages and skips the timestamp update.
                        foreach (var uid in uids)
                        {
                            try
                            {
                                MimeMessage mimeMessage = await client.Inbox.GetMessageAsync(uid);
                                ProgressEventHandler?.Invoke($"ImapClient: (Empfang {mimeMessage?.Date.DateTime}) {mimeMessage?.MessageId} {mimeMessage?.Subject} wird überprüft", EventArgs.Empty);

                                // Messages without attachments are logged as skipped and stay in
                                // the inbox.
                                if (mimeMessage?.Attachments != null && mimeMessage != null && mimeMessage.Attachments.Count() != 0)
                                {
                                    ProgressEventHandler?.Invoke($"ImapClient: (Empfang {mimeMessage?.Date.DateTime}) {mimeMessage?.MessageId} {mimeMessage?.Subject} wird bearbeitet", EventArgs.Empty);
                                    // The prefix is the message date in the 14-digit
                                    // yyyyMMddHHmmss form, so "report.pdf" is saved as "<14
                                    // digits>_report.pdf". The message is moved even when no
                                    // attachment matched the filter, because SaveAttachments then
                                    // still returns true.
                                    if (SaveAttachments(extensions, mailAccountSetting.OutputDirectoryName, mimeMessage.Date.ToString("yyyyMMddHHmmss"), mimeMessage.Attachments))
                                    {
                                        // Move the message to the target folder
                                        IMailFolder moveFolder = null;

                                        try
                                        {
                                            // Looking up a folder that doesn't exist throws, and
                                            // the catch below then creates the folder as a message
                                            // folder under the first personal namespace.
                                            moveFolder = await client.GetFolderAsync(Settings.SettingsManager.ApplicationSettings.MailTargetFolder);
                                        }
                                        catch (Exception ex)
                                        {
                                            moveFolder = await client.GetFolder(client.PersonalNamespaces[0]).CreateAsync(Settings.SettingsManager.ApplicationSettings.MailTargetFolder, true);
                                        }

                                        // The message is marked as read before the move, so it
                                        // arrives in the target folder already flagged as seen.
                                        await client.Inbox.AddFlagsAsync(uid, MessageFlags.Seen, true);
                                        await client.Inbox.MoveToAsync(uid, moveFolder);
                                    }
                                }
                                else
                                {
                                    ProgressEventHandler?.Invoke($"ImapClient: (Empfang {mimeMessage?.Date.DateTime}) {mimeMessage?.MessageId} {mimeMessage?.Subject} wird übergangen, keine Anlange(n)", EventArgs.Empty);
                                }
                            }
                            catch (Exception ex)
                            {
                                ProgressEventHandler?.Invoke($"ImapClient: beim prüfen der Attachments ist folgende Ausnahme ausgelöst worden {ex}", EventArgs.Empty);
                                throw;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ProgressEventHandler?.Invoke($"ImapClient: es ist folgende Ausnahme ausgelöst worden {ex}", EventArgs.Empty);
                    throw;
                }
                finally
                {
                    // Disconnecting with quit set to true sends LOGOUT before the socket closes.
                    if (client != null && client.IsConnected)
                    {
                        // Dispose the session
                        await client.DisconnectAsync(true);
                    }
                    client.Dispose();
                }

                // Save the exportBegin timestamp
                Settings.SettingsManager.ApplicationSettings.MailIsGreaterThan = exportBegin;
            }
        }

        /// <summary>
        /// Returns true when the filter is null or empty, or when the name's extension contains one
        /// of the entries, compared case-insensitively. A FileFilter of "" splits into a single
        /// empty entry, which also counts as no filter.
        /// </summary>
        private Boolean AttachmentContainsExtension(string[] extensions, MimeEntity attachment)
        {
            if (extensions == null || extensions.Length == 0 || (extensions.Length == 1 && extensions[0] == ""))
            {
                // no filter defined so return go on
                return true;
            }
            else if (attachment != null && attachment is MimePart)
            {
                // While a filter is active, an attachment with no file name in its
                // Content-Disposition header never matches.
                if(attachment.ContentDisposition?.FileName==null)
                {
                    return false;
                }
                // FileInfo.Extension includes the leading dot, so "Rechnung.PDF" yields ".PDF".
                var fileInfo = new FileInfo(FileNameSanitizer.SanitizeFileName(attachment.ContentDisposition?.FileName) ?? "");

                foreach (string extension in extensions)
                {
                    // This is a substring test, so a filter entry "pdf" matches both ".pdf" and
                    // ".pdfx".
                    if (fileInfo.Extension.ToUpper().Contains(extension.ToUpper()))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false as soon as any write fails, so the caller leaves the message in the inbox.
        /// Files written before the failure stay on disk.
        /// </summary>
        private Boolean SaveAttachments(string[] extensions, string fullDirectoryName, string prefix, IEnumerable<MimeEntity> attachments)
        {
            try
            {
                foreach (var attachment in attachments)
                {
                    // Only MimePart entities carry decodable content, so message/rfc822
                    // attachments are skipped.
                    if (attachment != null && attachment is MimePart && AttachmentContainsExtension(extensions, attachment))
                    {
                        // Save the attachment to a file
                        string fileName = Path.Combine(fullDirectoryName, string.Format("{0}_{1}", prefix, FileNameSanitizer.SanitizeFileName(attachment?.ContentDisposition?.FileName ?? "attachment.dat")));
                        ProgressEventHandler?.Invoke("ImapClient: Datei " + fileName + " wird heruntergeladen", EventArgs.Empty);

                        MimePart part = (MimePart)attachment;
                        // File.Create overwrites an existing file, so two attachments of one
                        // message with the same sanitized name end up as one file holding the
                        // second attachment.
                        using (var stream = File.Create(fileName))
                        {
                            // DecodeTo removes the transfer encoding, such as base64, and writes
                            // the raw bytes to the file.
                            part.Content.DecodeTo(stream);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ProgressEventHandler?.Invoke($"ImapClient: Datei konnte nicht heruntergeladen werden {ex}", EventArgs.Empty);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only after authentication succeeds. Connection and authentication failures
        /// are printed and rethrown rather than returned as false.
        /// </summary>
        public async Task<bool> ValidateConnection(MailAccountSetting mailAccountSetting)
        {
            if (mailAccountSetting == null) return false;
            var client = new ImapClient();
            try
            {
                // The socket options here, None or Auto, differ from those used by
                // SaveAttachmentToStorageAsync. Auto lets MailKit choose between SSL and STARTTLS
                // based on the port and the server's capabilities.
                if (!mailAccountSetting.UseSsl)
                    await client.ConnectAsync(mailAccountSetting.Host, mailAccountSetting.Port, MailKit.Security.SecureSocketOptions.None);
                else
                    await client.ConnectAsync(mailAccountSetting.Host, mailAccountSetting.Port, MailKit.Security.SecureSocketOptions.Auto);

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
                    // Dispose the session
                    await client.DisconnectAsync(true);
                }
                client.Dispose();
            }
        }
        /// <summary>
        /// The class keeps no client of its own, because each method creates and disposes its own
        /// ImapClient.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
