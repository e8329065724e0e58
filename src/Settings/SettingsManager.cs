/*
 * Keeps one shared ApplicationSettings instance and moves it to and from a JSON file beside the
 * executing assembly. ApplicationSettings stays null until Load or an assignment, so Load should
 * run before Save or any reader. A missing file, or one that deserializes to null, yields fresh
 * settings with logging switched on.
 */
using Newtonsoft.Json;

namespace MailAttachmentManager.Settings
{
    public static class SettingsManager
    {
        public static ApplicationSettings ApplicationSettings { get; set; }
        static string fullFileName = "";
        /// <summary>
        /// Computed on first use and cached: the assembly path plus .json, so MyApp.exe keeps its
        /// settings in MyApp.exe.json.
        /// </summary>
        public static string FullFileName
        {
            get
            {
                if (!string.IsNullOrEmpty(fullFileName))
                {
                    return fullFileName;
                }
                else
                {
                    fullFileName = System.Reflection.Assembly.GetExecutingAssembly().Location + ".json";
                    return fullFileName;
                }
            }
        }
        public static void Save()
        {
            System.IO.File.WriteAllText(SettingsManager.FullFileName, JsonConvert.SerializeObject(ApplicationSettings));
        }
        public static void Load()
        {
            if (System.IO.File.Exists(FullFileName))
            {
                var json = System.IO.File.ReadAllText(FullFileName);
                ApplicationSettings = JsonConvert.DeserializeObject<ApplicationSettings>(json);

                // A file that is empty or holds only null deserializes to null. This fallback
                // matches the missing-file case, where CreateLogFile is true although the class
                // default is false.
                if (ApplicationSettings == null)
                {
                    ApplicationSettings = new ApplicationSettings();
                    ApplicationSettings.CreateLogFile = true;
                    ApplicationSettings.MailAccountSettings = new System.Collections.Generic.List<MailAccountSetting>();
                }
            }
            else
            {
                ApplicationSettings = new ApplicationSettings();
                ApplicationSettings.CreateLogFile = true;
                ApplicationSettings.MailAccountSettings = new System.Collections.Generic.List<MailAccountSetting>();
            }
        }
    }
}
