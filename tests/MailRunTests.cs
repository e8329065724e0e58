/*
 * End-to-end runs of the program's mail pass against the test Dovecot. Each test delivers
 * messages, adds accounts to the shared SettingsManager.ApplicationSettings, and calls the private
 * RunAsync through the base class. It then checks what the run left behind: saved attachment
 * files, the watermark written to the settings file, the mailbox contents and the traced progress
 * text. The base constructor has already deleted the settings file and reset the settings, so
 * every test starts from defaults.
 */
using MailAttachmentManager.Settings;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;
using Newtonsoft.Json;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using static MailAttachmentManager.Settings.MailAccountEnums;

namespace MailAttachmentManager.Tests
{
    public class MailRunTests : TestMailServer
    {
        /// <summary>
        /// Sent is a fixed time, so the saved names have a known prefix: 2026-12-01 14:07:09
        /// appears as 20261201140709 at the start of each expected file name.
        /// </summary>
        static readonly DateTimeOffset Sent = new(2026, 12, 1, 14, 7, 9, TimeSpan.FromHours(1));

        /// <summary>
        /// Only the bare names are compared, sorted so the assertion does not depend on the order
        /// in which the file system lists them.
        /// </summary>
        string[] SavedFiles(string directory)
        {
            return Directory.GetFiles(directory).Select(Path.GetFileName).OrderBy(name => name).ToArray();
        }

        /// <summary>
        /// Reads the watermark back from the file on disk rather than from memory, which shows that
        /// the run actually wrote the settings.
        /// </summary>
        static DateTime SavedWatermark()
        {
            return JsonConvert.DeserializeObject<ApplicationSettings>(File.ReadAllText(SettingsManager.FullFileName)).MailIsGreaterThan;
        }

        [Fact]
        public async Task Pop3Account_SavesMatchingAttachmentsAndTheWatermark()
        {
            Deliver("pop3test", Message("Rechnung", Sent, "Rechnung.PDF", "../../ausbruch.xml", "notiz.txt"), DateTimeOffset.Now);
            Deliver("pop3test", Message("Ohne Anlage", Sent.AddHours(1)), DateTimeOffset.Now);
            string outputDirectory = Path.Combine(OutputRoot, "pop3", "neu");
            // With the filter "pdf|xml", Rechnung.PDF is kept despite its upper case, the .xml is
            // kept, and notiz.txt is left out, as the assertion below expects.
            SettingsManager.ApplicationSettings.MailAccountSettings.Add(Account(MailAccountSettingEnum.Pop3, "pop3test", Password, outputDirectory, "pdf|xml"));
            DateTime start = DateTime.Now;

            await RunAsync();

            // The name is sanitized, so the attachment with directory parts stays in the folder.
            Assert.Equal(new[] { "20261201140709_.._.._ausbruch.xml", "20261201140709_Rechnung.PDF" }, SavedFiles(outputDirectory));
            // Message gives each attachment the text "Inhalt von " plus its name, so this checks
            // that the file holds the attachment's content and not just its name.
            Assert.Equal("Inhalt von Rechnung.PDF", File.ReadAllText(Path.Combine(outputDirectory, "20261201140709_Rechnung.PDF")));
            // The watermark must fall between the start of the run and now, so the run sets it to
            // its own time.
            Assert.InRange(SavedWatermark(), start, DateTime.Now);
        }

        [Fact]
        public async Task ImapAccount_SavesAttachmentsMovesTheMessageAndSavesTheWatermark()
        {
            Deliver("imaptest", Message("Rechnung", Sent, "rechnung.pdf", "notiz.txt"), DateTimeOffset.Now);
            Deliver("imaptest", Message("Ohne Anlage", Sent), DateTimeOffset.Now);
            // Delivered before the watermark's day: not read.
            Deliver("imaptest", Message("Alt", Sent, "alt.pdf"), DateTimeOffset.Now.AddDays(-10));
            string outputDirectory = Path.Combine(OutputRoot, "imap");
            // No file filter is given here, so both the .txt and the .pdf attachment are expected
            // in the output.
            SettingsManager.ApplicationSettings.MailAccountSettings.Add(Account(MailAccountSettingEnum.Imap, "imaptest", Password, outputDirectory));
            DateTime start = DateTime.Now;

            await RunAsync();

            Assert.Equal(new[] { "20261201140709_notiz.txt", "20261201140709_rechnung.pdf" }, SavedFiles(outputDirectory));
            Assert.InRange(SavedWatermark(), start, DateTime.Now);
            using ImapClient client = Connect("imaptest");
            client.Inbox.Open(FolderAccess.ReadOnly);
            // Only the message with attachments leaves the Inbox; the one without attachments and
            // the one that is too old both stay.
            Assert.Equal(new[] { "Alt", "Ohne Anlage" }, client.Inbox.Fetch(0, -1, MessageSummaryItems.Envelope).Select(m => m.Envelope.Subject).OrderBy(s => s));
            IMailFolder archive = client.GetFolder("MAM Archiv");
            archive.Open(FolderAccess.ReadOnly);
            // The moved message lands in "MAM Archiv" and must be flagged Seen there.
            IMessageSummary moved = archive.Fetch(0, -1, MessageSummaryItems.Envelope | MessageSummaryItems.Flags).Single();
            Assert.Equal("Rechnung", moved.Envelope.Subject);
            Assert.True(moved.Flags.Value.HasFlag(MessageFlags.Seen));
        }

        [Fact]
        public async Task ExchangeAccount_StopsAtTheSignInAndReportsIt()
        {
            // The Exchange account is built by hand because it needs no host or port; the client
            // and tenant ids are fresh random GUIDs.
            MailAccountSetting mailAccountSetting = new()
            {
                AccountType = MailAccountSettingEnum.ExchangeOAuth,
                UserName = "benutzer@example.org",
                ClientId = Guid.NewGuid().ToString(),
                TenantId = Guid.NewGuid().ToString(),
                OutputDirectoryName = OutputRoot,
                Password = Password,
            };
            SettingsManager.ApplicationSettings.MailAccountSettings.Add(mailAccountSetting);
            DateTime watermark = SettingsManager.ApplicationSettings.MailIsGreaterThan;

            // Here the sign-in service can't be reached; elsewhere it refuses the made-up client.
            Exception exception = await Assert.ThrowsAnyAsync<Exception>(RunAsync);

            Assert.Contains($"ExchangeOAuthClient: beim initialisieren ist folgende Ausnahme ausgelöst worden {exception.GetType()}", Progress);
            // A failed sign-in leaves no files, writes no settings file, and does not move the
            // in-memory watermark.
            Assert.Empty(Directory.GetFiles(OutputRoot));
            Assert.False(File.Exists(SettingsManager.FullFileName));
            Assert.Equal(watermark, SettingsManager.ApplicationSettings.MailIsGreaterThan);
        }

        [Fact]
        public async Task WrongPassword_EndsTheRunBeforeTheNextAccount()
        {
            string laterOutputDirectory = Path.Combine(OutputRoot, "später");
            // The first account has a wrong password, while the second is valid; its directory
            // must never be created, which shows the run stops at the first failing account.
            SettingsManager.ApplicationSettings.MailAccountSettings.Add(Account(MailAccountSettingEnum.Pop3, "fehlertest", "falsch", Path.Combine(OutputRoot, "pop3")));
            SettingsManager.ApplicationSettings.MailAccountSettings.Add(Account(MailAccountSettingEnum.Imap, "fehlertest", Password, laterOutputDirectory));
            DateTime watermark = SettingsManager.ApplicationSettings.MailIsGreaterThan;

            await Assert.ThrowsAsync<AuthenticationException>(RunAsync);

            Assert.Contains("Eine Ausnahme ist ausgelöst worden: MailKit.Security.AuthenticationException", Progress);
            Assert.False(Directory.Exists(laterOutputDirectory));
            Assert.False(File.Exists(SettingsManager.FullFileName));
            Assert.Equal(watermark, SettingsManager.ApplicationSettings.MailIsGreaterThan);
        }

        [Fact]
        public async Task AccountOfTypeNone_Throws()
        {
            // An account left at all its defaults; as the test's name says, its type is None, and
            // the run must reject it with NoNullAllowedException.
            SettingsManager.ApplicationSettings.MailAccountSettings.Add(new MailAccountSetting());

            await Assert.ThrowsAsync<NoNullAllowedException>(RunAsync);
        }
    }
}
