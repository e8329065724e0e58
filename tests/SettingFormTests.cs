/*
 * Tests of the settings dialog, driven like a user would drive it. Each test runs on its own STA
 * thread, finds controls by name, fills them in and clicks buttons with PerformClick. It then
 * checks the settings file, the licence file or the texts of the message boxes that appeared.
 * Message boxes are closed by a WinForms timer that fires inside their own modal loop and records
 * their text. The base class resets the settings and deletes the settings file before each test.
 */
using MailAttachmentManager.Forms;
using MailAttachmentManager.Settings;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static MailAttachmentManager.Settings.MailAccountEnums;

namespace MailAttachmentManager.Tests
{
    public class SettingFormTests : TestMailServer
    {
        /// <summary>
        /// Searches nested controls too; Single throws when a name is missing or appears twice, so
        /// a renamed control fails the test at once.
        /// </summary>
        static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Runs the test on a thread of its own, where the forms get their message loop.
        /// </summary>
        static void OnUiThread(Action action)
        {
            // An exception on the worker thread is kept here and rethrown on the test thread with
            // its original stack trace, so a failed Assert fails the test rather than going
            // unhandled on another thread.
            Exception failure = null;
            Thread thread = new(() =>
            {
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    failure = exception;
                }
            });
            // WinForms needs a single-threaded apartment, and the apartment must be set before
            // Start.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        /// <summary>
        /// Pumps this thread's messages with DoEvents while polling, so the form's events and the
        /// timers can run. It fails after 30 seconds with "Zeit abgelaufen".
        /// </summary>
        static void WaitFor(Func<bool> condition)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(stopwatch.Elapsed < TimeSpan.FromSeconds(30), "Zeit abgelaufen");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Closes every message box that opens on this thread and keeps its text, which Mono
        /// holds in the field msgbox_text.
        /// </summary>
        static List<string> CloseMessageBoxes()
        {
            // The returned list keeps filling as ticks arrive, so callers read it later. A modal
            // message box runs its own message loop on this thread, which also dispatches this
            // timer, so a tick can close the box that is blocking the test code.
            List<string> texts = new();
            System.Windows.Forms.Timer timer = new() { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // The matches are copied with ToList first, because closing a form changes
                // Application.OpenForms while it is being iterated.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    // On a WinForms implementation without this field, GetField returns null and
                    // this line throws.
                    texts.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                    form.Close();
                }
            };
            timer.Start();
            return texts;
        }

        [Fact]
        public void ApplicationSettings_AreSavedOnlyBySpeichernAndShownOnTheNextStart()
        {
            // A fixed date that differs from the default, so the round trip proves that the picked
            // value was stored.
            DateTime mailIsGreaterThan = new(2026, 11, 30, 8, 15, 0);
            void Fill(SettingForm form)
            {
                Find<CheckBox>(form, "checkBoxCreateLogFile").Checked = true;
                Find<TextBox>(form, "textBoxMailTargetFolder").Text = "Erledigt";
                Find<DateTimePicker>(form, "dateTimePickerMailIsGreaterThan").Value = mailIsGreaterThan;
            }
            OnUiThread(() =>
            {
                SettingForm form = new();
                form.Show();
                Fill(form);
                // Cancel must dispose the form without writing: the settings file, deleted by the
                // base constructor, must still be missing.
                Find<Button>(form, "buttonCancel").PerformClick();
                Assert.True(form.IsDisposed);
                Assert.False(File.Exists(SettingsManager.FullFileName));

                form = new();
                form.Show();
                Fill(form);
                Find<Button>(form, "buttonSave").PerformClick();
                Assert.True(form.IsDisposed);

                // Reloading from disk puts the saved values into SettingsManager, and a new form
                // built from them must show them without being shown itself.
                SettingsManager.Load();
                form = new();
                Assert.True(Find<CheckBox>(form, "checkBoxCreateLogFile").Checked);
                Assert.Equal("Erledigt", Find<TextBox>(form, "textBoxMailTargetFolder").Text);
                Assert.Equal(mailIsGreaterThan, Find<DateTimePicker>(form, "dateTimePickerMailIsGreaterThan").Value);
                Assert.NotNull(Find<PictureBox>(form, "pictureBoxLogo").Image);
                form.Dispose();
            });
        }

        [Fact]
        public void MailAccounts_AreAddedRemovedAndSavedWithTheEncryptedPassword()
        {
            // A stored account is removed by the first click, so after Add only the new account is
            // left, as Assert.Single below requires.
            SettingsManager.ApplicationSettings.MailAccountSettings.Add(new MailAccountSetting { Host = "alt.example.org" });
            OnUiThread(() =>
            {
                SettingForm form = new();
                form.Show();
                Find<Button>(form, "buttonRemoveMailAccount").PerformClick();
                Find<Button>(form, "buttonAddMailAccount").PerformClick();
                ComboBox comboBoxAccountType = Find<ComboBox>(form, "comboBoxAccountType");
                Assert.Contains(MailAccountSettingEnum.ExchangeOAuth, comboBoxAccountType.Items.Cast<MailAccountSettingEnum>());
                // Choosing Pop3S fills in port 995 and checks SSL by itself; the asserts check
                // these defaults before anything is typed.
                comboBoxAccountType.SelectedItem = MailAccountSettingEnum.Pop3S;
                Assert.Equal(995, Find<NumericUpDown>(form, "numericUpDownPort").Value);
                Assert.True(Find<CheckBox>(form, "checkBoxUseSsl").Checked);
                Find<TextBox>(form, "textBoxHost").Text = "mail.example.org";
                Find<TextBox>(form, "textBoxUserName").Text = "benutzer";
                Find<TextBox>(form, "textBoxPassword").Text = "streng-geheim";
                Find<TextBox>(form, "textBoxFileFilter").Text = "pdf";
                Find<TextBox>(form, "textBoxOutputDirectoryName").Text = OutputRoot;
                Find<Button>(form, "buttonSave").PerformClick();
            });

            // The plain password must not appear in the file, yet it comes back after Load, so it
            // is stored encrypted and decrypted on loading.
            Assert.DoesNotContain("streng-geheim", File.ReadAllText(SettingsManager.FullFileName));
            SettingsManager.Load();
            MailAccountSetting saved = Assert.Single(SettingsManager.ApplicationSettings.MailAccountSettings);
            // One tuple compares every saved field at once, in a fixed order.
            Assert.Equal((MailAccountSettingEnum.Pop3S, 995, true, "mail.example.org", "benutzer", "streng-geheim", "pdf", OutputRoot),
                (saved.AccountType, saved.Port, saved.UseSsl, saved.Host, saved.UserName, saved.Password, saved.FileFilter, saved.OutputDirectoryName));
        }

        [Fact]
        public void LicenceKey_IsShownCheckedAndSaved()
        {
            // The key is written before the form opens, so the form must show it; ABCD-1234 is
            // judged invalid, and an empty key gives the same message.
            LicenseHelper.WriteLicenseKeyToFile("ABCD-1234");
            OnUiThread(() =>
            {
                SettingForm form = new();
                form.Show();
                TextBox textBoxLicenseKey = Find<TextBox>(form, "textBoxLicenseKey");
                Label labelLicenseState = Find<Label>(form, "labelLicenseState");
                Assert.Equal("ABCD-1234", textBoxLicenseKey.Text);
                Assert.Equal("Die Lizenz ist nicht gültig.", labelLicenseState.Text);
                textBoxLicenseKey.Text = "";
                Assert.Equal("Die Lizenz ist nicht gültig.", labelLicenseState.Text);
                textBoxLicenseKey.Text = "NEU-5678";
                Find<Button>(form, "buttonSave").PerformClick();
            });
            // Save must have written the new key to the licence file.
            Assert.Equal("NEU-5678", LicenseHelper.LoadLicenseKeyFromFile());
        }

        [Fact]
        public void ConnectionTest_ShowsTheFailureAndThenTheWorkingConnection()
        {
            SettingsManager.ApplicationSettings.MailAccountSettings.Add(Account(MailAccountSettingEnum.Imap, "formtest", "falsch", OutputRoot));
            OnUiThread(() =>
            {
                // The closer starts before the form, so the first message box is already caught.
                List<string> messages = CloseMessageBoxes();
                SettingForm form = new();
                form.Show();
                Button buttonTestConnection = Find<Button>(form, "buttonTestConnection");
                PictureBox pictureBoxConnectionState = Find<PictureBox>(form, "pictureBoxConnectionState");

                buttonTestConnection.PerformClick();
                // Waiting also for the button to be enabled again means the first test has
                // finished before the password is changed and the button clicked again.
                WaitFor(() => messages.Count == 1 && buttonTestConnection.Enabled);
                Assert.Equal("Authentication failed.", messages[0]);
                Assert.Null(pictureBoxConnectionState.Image);

                Find<TextBox>(form, "textBoxPassword").Text = Password;
                buttonTestConnection.PerformClick();
                // Success shows an image and no further message box, so the list still holds only
                // the failure text.
                WaitFor(() => pictureBoxConnectionState.Image != null);
                Assert.Single(messages);
                form.Close();
            });
        }

        [Fact]
        public void StartWithoutArguments_ShowsTheLicenceMessageAndThenTheDialog()
        {
            OnUiThread(() =>
            {
                List<string> messages = CloseMessageBoxes();
                // The value -1 stays only if the dialog never appeared.
                int messagesBeforeDialog = -1;
                System.Windows.Forms.Timer timer = new() { Interval = 100 };
                // When the dialog appears, this records how many message boxes were closed so far
                // and then closes the dialog, which lets Main return.
                timer.Tick += (sender, e) =>
                {
                    foreach (SettingForm form in Application.OpenForms.OfType<SettingForm>().ToList())
                    {
                        messagesBeforeDialog = messages.Count;
                        form.Close();
                    }
                };
                timer.Start();

                // Main is private, so it is called through reflection with no arguments. It runs
                // its message loops on this thread and returns only after the dialog is closed.
                typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });

                timer.Stop();
                Assert.Equal(new[] { "Die Lizenz ist nicht gültig.\r\nBitte überprüfen und neu starten!" }, messages);
                // A value of 1 shows that the licence message came before the dialog.
                Assert.Equal(1, messagesBeforeDialog);
            });
        }
    }
}
