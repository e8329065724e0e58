using MailAttachmentManager.Settings;
using System;
using System.Threading.Tasks;

namespace MailAttachmentManager.Interfaces
{
    /// <summary>
    /// A mail source that Program.RunAsync and the settings dialog create for one account type.
    /// </summary>
    public interface ISourceProgram
    {
        /// <summary>
        /// The sender is the progress text, the arguments are EventArgs.Empty.
        /// </summary>
        event EventHandler ProgressEventHandler;

        Task SaveAttachmentToStorageAsync(MailAccountSetting mailAccountSetting);

        Task<bool> ValidateConnection(MailAccountSetting mailAccountSetting);
    }
}
