/*
 * Base class of the tests: it points them at the mail server named by environment variables and
 * isolates the shared state. xUnit builds one instance per test, so the constructor deletes the
 * settings file, resets the static settings and attaches a trace listener whose text Progress
 * returns. Dispose undoes all three and removes the test's output directory. The static helpers
 * build account settings, MIME messages with attachments and IMAP deliveries, which the tests
 * combine before calling RunAsync.
 */
using MailAttachmentManager.Settings;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;
using MimeKit;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using static MailAttachmentManager.Settings.MailAccountEnums;

namespace MailAttachmentManager.Tests
{
    /// <summary>
    /// The throw-away Dovecot that test.sh starts, and the settings that each test begins with.
    /// </summary>
    public abstract class TestMailServer : IDisposable
    {
        public const string Password = "geheim";
        /// <summary>
        /// If a variable is missing, int.Parse throws in the type initializer, and every test
        /// deriving from this class then fails.
        /// </summary>
        public static readonly string Host = Environment.GetEnvironmentVariable("MAM_TEST_HOST");
        public static readonly int ImapPort = int.Parse(Environment.GetEnvironmentVariable("MAM_TEST_IMAP_PORT"));
        public static readonly int Pop3Port = int.Parse(Environment.GetEnvironmentVariable("MAM_TEST_POP3_PORT"));

        /// <summary>
        /// A new GUID per instance gives each test its own output directory, which Dispose deletes.
        /// </summary>
        protected readonly string OutputRoot = Path.Combine(Path.GetTempPath(), "mam-test-" + Guid.NewGuid().ToString("N"));
        readonly StringWriter trace = new();
        readonly TextWriterTraceListener traceListener;

        protected TestMailServer()
        {
            File.Delete(SettingsManager.FullFileName);
            SettingsManager.ApplicationSettings = new ApplicationSettings();
            traceListener = new TextWriterTraceListener(trace);
            // The trace listener is global; Progress reads what the program traced while this test
            // ran.
            Trace.Listeners.Add(traceListener);
        }

        public void Dispose()
        {
            // The listener is removed first, so a later test does not collect this test's output.
            Trace.Listeners.Remove(traceListener);
            File.Delete(SettingsManager.FullFileName);
            if (Directory.Exists(OutputRoot))
            {
                Directory.Delete(OutputRoot, true);
            }
        }

        /// <summary>
        /// What the program reported through its progress handler.
        /// </summary>
        protected string Progress
        {
            get
            {
                // The trace is flushed first, so text still buffered in the listener is included.
                traceListener.Flush();
                return trace.ToString();
            }
        }

        /// <summary>
        /// The program's own mail run, as Main starts it.
        /// </summary>
        protected static Task RunAsync()
        {
            // RunAsync is not public; the returned task is awaited by the caller, so failures
            // inside the run surface as that task's exception.
            return (Task)typeof(Program).GetMethod("RunAsync", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        public static MailAccountSetting Account(MailAccountSettingEnum accountType, string userName, string password, string outputDirectoryName, string fileFilter = "")
        {
            MailAccountSetting mailAccountSetting = new()
            {
                Host = Host,
                Port = accountType == MailAccountSettingEnum.Pop3 ? Pop3Port : ImapPort,
                UserName = userName,
                OutputDirectoryName = outputDirectoryName,
                FileFilter = fileFilter,
            };
            mailAccountSetting.AccountType = accountType;
            mailAccountSetting.Password = password;
            return mailAccountSetting;
        }

        public static ImapClient Connect(string userName)
        {
            ImapClient client = new();
            // SecureSocketOptions.None opens a plain, unencrypted connection to the test server.
            client.Connect(Host, ImapPort, SecureSocketOptions.None);
            client.Authenticate(userName, Password);
            return client;
        }

        /// <summary>
        /// A message whose attachments each hold "Inhalt von" and their name.
        /// </summary>
        public static MimeMessage Message(string subject, DateTimeOffset date, params string[] attachmentNames)
        {
            BodyBuilder bodyBuilder = new() { TextBody = "Hallo" };
            foreach (string attachmentName in attachmentNames)
            {
                // The body is "Inhalt von " plus the attachment name in UTF-8, which the tests
                // compare against the saved files.
                MimePart part = (MimePart)bodyBuilder.Attachments.Add("anlage.bin", Encoding.UTF8.GetBytes("Inhalt von " + attachmentName));
                // Set after Add, which would drop a directory part of the name.
                part.FileName = attachmentName;
            }
            MimeMessage message = new();
            message.From.Add(MailboxAddress.Parse("absender@example.org"));
            message.To.Add(MailboxAddress.Parse("empfaenger@example.org"));
            message.Subject = subject;
            message.Date = date;
            message.Body = bodyBuilder.ToMessageBody();
            return message;
        }

        /// <summary>
        /// Appends the message to the user's INBOX, delivered at the given time.
        /// </summary>
        public static void Deliver(string userName, MimeMessage message, DateTimeOffset delivered)
        {
            using ImapClient client = Connect(userName);
            // The delivery time becomes the message's IMAP internal date, which is how the IMAP
            // test backdates a message by ten days.
            client.Inbox.Append(message, MessageFlags.None, delivered);
            // Disconnect(true) logs out cleanly before the client is disposed.
            client.Disconnect(true);
        }
    }
}
