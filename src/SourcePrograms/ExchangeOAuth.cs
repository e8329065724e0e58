/*
 * Saves mail attachments from an Exchange Online inbox through Exchange Web Services, signing in
 * with a delegated token obtained by username and password. SaveAttachmentToStorageAsync collects
 * every inbox item received after the shared MailIsGreaterThan time. It writes matching file
 * attachments to the account's output folder with a received-time prefix and moves each message
 * that has attachments to the configured target folder. Only when the whole pass succeeds does it
 * set MailIsGreaterThan to the time the pass began. ValidateConnection repeats just the sign-in
 * step.
 */
using MailAttachmentManager.Helpers;
using MailAttachmentManager.Interfaces;
using MailAttachmentManager.Settings;
using Microsoft.Exchange.WebServices.Data;
using Microsoft.Identity.Client;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace MailAttachmentManager.SourcePrograms
{
    public class ExchangeOAuth : ISourceProgram, IDisposable
    {
        #region Events

        public event EventHandler ProgressEventHandler;

        #endregion Events

        #region Methods

        public async Task SaveAttachmentToStorageAsync(MailAccountSetting mailAccountSetting)
        {
            // Taken before any mail is read, so messages that arrive during the run fall inside
            // the next run's window.
            DateTime exportBegin = DateTime.Now;
            if (mailAccountSetting != null)
            {
                // CreateDirectory also creates missing parent folders and does nothing if the
                // folder exists.
                _ = Directory.CreateDirectory(mailAccountSetting.OutputDirectoryName);
                ExchangeService exchangeService = new();
                try
                {
                    exchangeService.Url = new Uri("https://outlook.office365.com/EWS/Exchange.asmx");
                    PublicClientApplicationOptions publicClientApplicationOptions = new()
                    {
                        ClientId = mailAccountSetting.ClientId,
                        TenantId = mailAccountSetting.TenantId
                    };
                    IPublicClientApplication publicClientApplication = PublicClientApplicationBuilder.CreateWithApplicationOptions(publicClientApplicationOptions).Build();
                    string[] scopes = new string[] { "https://outlook.office365.com/EWS.AccessAsUser.All" };
                    // The password is decrypted only here, and the plain text goes straight into
                    // the token request.
                    string plainPassword = CryptographyManager.DecryptString(mailAccountSetting.PasswordEncrypted);
                    // A failed sign-in surfaces as an MsalException, which the first catch below
                    // reports and rethrows.
                    AuthenticationResult authenticationResult = await publicClientApplication.AcquireTokenByUsernamePassword(scopes, mailAccountSetting.UserName, plainPassword).ExecuteAsync();
                    exchangeService.Credentials = new OAuthCredentials(authenticationResult.AccessToken);
                    ProgressEventHandler?.Invoke("ExchangeOAuthClient: initialisiert", EventArgs.Empty);

                    // The filter is pipe-separated, so ".pdf|.xml" gives [".pdf", ".xml"]; a null
                    // filter gives null and saves every attachment, and an empty filter gives
                    // [""], which matches every extension.
                    string[] extensions = mailAccountSetting.FileFilter?.Split('|');

                    ProgressEventHandler?.Invoke($"ExchangeOAuthClient: E-Mails ab {SettingsManager.ApplicationSettings.MailIsGreaterThan} werden überprüft", EventArgs.Empty);

                    // Strictly greater, so a message received exactly at the stored time is not
                    // fetched again.
                    SearchFilter searchFilter = new SearchFilter.IsGreaterThan(ItemSchema.DateTimeReceived, SettingsManager.ApplicationSettings.MailIsGreaterThan);
                    // At most 1000 items are returned by each call. All pages are read before the
                    // first message is moved, because a move shifts the offsets of later pages.
                    ItemView itemView = new(1000);
                    FindItemsResults<Item> items = exchangeService.FindItems(WellKnownFolderName.Inbox, searchFilter, itemView);
                    List<Item> allItems = items.ToList();
                    while (items.MoreAvailable)
                    {
                        // Each request continues at the offset the server reports, for example
                        // 1000, then 2000, until MoreAvailable is false.
                        itemView.Offset = items.NextPageOffset.Value;
                        items = exchangeService.FindItems(WellKnownFolderName.Inbox, searchFilter, itemView);
                        allItems.AddRange(items);
                    }
                    // TotalCount is the server's count of all matching items, read from the last
                    // page returned.
                    if (items.TotalCount > 0)
                    {
                        foreach (var item in allItems)
                        {
                            if (item is EmailMessage message)
                            {
                                message.Load();
                                Thread.Sleep(100);

                                ProgressEventHandler?.Invoke($"ExchangeOAuthClient: {message.InternetMessageId} {message.Subject} wird überprüft", EventArgs.Empty);
                                // Messages without attachments are skipped and stay in the inbox.
                                if (item?.HasAttachments == false)
                                {
                                    continue;
                                }
                                // A message with any attachment is moved afterwards, even when
                                // none of its attachments matched the filter.
                                if (message?.Attachments?.Count() > 0)
                                {
                                    try
                                    {
                                        foreach (var attachment in message.Attachments)
                                        {
                                            if (AttachmentsContainsExtension(extensions, attachment))
                                            {
                                                if (attachment is FileAttachment fileAttachment)
                                                {
                                                    // GetFileName strips any path parts from the
                                                    // attachment name, so the file lands directly in the
                                                    // output directory; a missing or empty name becomes
                                                    // "attachment.dat".
                                                    string attachmentFileName = Path.GetFileName(attachment.Name ?? "attachment.dat");
                                                    if (string.IsNullOrEmpty(attachmentFileName))
                                                    {
                                                        attachmentFileName = "attachment.dat";
                                                    }
                                                    // The fourteen-digit received-time prefix separates
                                                    // messages, but two attachments with the same name
                                                    // received in the same second map to one path, and
                                                    // the later write replaces the earlier file.
                                                    string fullFileName = Path.Combine(mailAccountSetting.OutputDirectoryName, $"{item.DateTimeReceived.ToString("yyyyMMddHHmmss")}_{attachmentFileName}");
                                                    ProgressEventHandler?.Invoke($"ExchangeOAuthClient: Datei {fullFileName} wird heruntergeladen", EventArgs.Empty);
                                                    using (MemoryStream memoryStream = new())
                                                    {
                                                        // The whole attachment is loaded into memory before
                                                        // it is written to disk.
                                                        fileAttachment.Load(memoryStream);
                                                        Thread.Sleep(100);
                                                        File.WriteAllBytes(fullFileName, memoryStream.ToArray());
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception exception)
                                    {
                                        ProgressEventHandler?.Invoke($"ExchangeOAuthClient: Datei konnte nicht heruntergeladen werden {exception}", EventArgs.Empty);
                                        // Any save failure ends the pass, so the message is not
                                        // moved and MailIsGreaterThan is not advanced; the next
                                        // run reads the same window again.
                                        throw exception;
                                    }

                                    // The target folder is searched again for every message that
                                    // is moved.
                                    Folder folder = FindOrCreateFolder(exchangeService, SettingsManager.ApplicationSettings.MailTargetFolder);
                                    _ = message.Move(folder.Id);
                                }
                            }
                        }
                    }
                    GC.Collect();
                }
                catch (MsalException exception)
                {
                    // Both catch blocks report and rethrow with throw;, so the caller gets the
                    // original exception.
                    ProgressEventHandler?.Invoke($"ExchangeOAuthClient: beim initialisieren ist folgende Ausnahme ausgelöst worden {exception}", EventArgs.Empty);
                    throw;
                }
                catch (Exception exception)
                {
                    ProgressEventHandler?.Invoke($"ExchangeOAuthClient: beim initialisieren ist folgende Ausnahme ausgelöst worden {exception}", EventArgs.Empty);
                    throw;
                }
                // Reached only after a pass without exceptions, and only the in-memory settings
                // change here.
                SettingsManager.ApplicationSettings.MailIsGreaterThan = exportBegin;
                exchangeService = null;
            }
        }

        /// <summary>
        /// Matching is a case-insensitive substring test on the extension with its dot: the entry
        /// "pdf" matches ".PDF", and "pd" also matches ".pdf"; a name without a dot has an empty
        /// extension and matches only an empty entry.
        /// </summary>
        bool AttachmentsContainsExtension(string[] extensions, Attachment attachment)
        {
            if (extensions == null || extensions.Length == 0)
            {
                return true;
            }
            // With a filter set, attachments without a name are never saved.
            if (attachment == null || attachment.Name == null)
            {
                return false;
            }
            FileInfo fileInfo = new(attachment.Name);
            foreach (string extension in extensions)
            {
                if (fileInfo.Extension.ToUpper().Contains(extension.ToUpper()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false only for a null setting; a failed sign-in throws instead, and the service
        /// is built but never called, so only token acquisition is tested.
        /// </summary>
        public async Task<bool> ValidateConnection(MailAccountSetting mailAccountSetting)
        {
            if (mailAccountSetting == null)
            {
                return false;
            }
            try
            {
                ExchangeService exchangeService = new();
                PublicClientApplicationOptions options = new()
                {
                    ClientId = mailAccountSetting.ClientId,
                    TenantId = mailAccountSetting.TenantId
                };
                var app = PublicClientApplicationBuilder.CreateWithApplicationOptions(options).Build();
                var scopes = new string[] { "https://outlook.office365.com/EWS.AccessAsUser.All" };

                string plainPassword = CryptographyManager.DecryptString(mailAccountSetting.PasswordEncrypted);

                var result = await app.AcquireTokenByUsernamePassword(scopes, mailAccountSetting.UserName, plainPassword).ExecuteAsync();
                exchangeService.Url = new Uri("https://outlook.office365.com/EWS/Exchange.asmx");
                exchangeService.Credentials = new OAuthCredentials(result.AccessToken);

                return true;
            }
            catch (MsalException exception)
            {
                Console.WriteLine($"Error acquiring access token: {exception}");
                throw;
            }
            catch (Exception exception)
            {
                Console.WriteLine($"Error: {exception}");
                throw;
            }
        }

        public void Dispose()
        {
        }

        Folder FindOrCreateFolder(ExchangeService service, string folderName)
        {
            FolderView folderView = new(100)
            {
                PropertySet = new PropertySet(BasePropertySet.IdOnly, FolderSchema.DisplayName),
                Traversal = FolderTraversal.Deep
            };
            // Looks at the first 100 folders of a deep search under the mailbox root and takes the
            // first one whose display name matches exactly, including case.
            Folder folder = service.FindFolders(WellKnownFolderName.MsgFolderRoot, folderView).Folders.FirstOrDefault(f => f.DisplayName == folderName);
            if (folder == null)
            {
                folder = new Folder(service)
                {
                    DisplayName = folderName
                };
                // When no match is found, a new folder is created directly under the message
                // folder root.
                folder.Save(WellKnownFolderName.MsgFolderRoot);
            }
            return folder;
        }

        #endregion Methods
    }
}
