using System.IO;
using System.Linq;

namespace MailAttachmentManager.Helpers
{
    public static class FileNameSanitizer
    {
        /// <summary>
        /// Replaces every character that may not stand in a file name, directory separators
        /// included, with '_', so that the name stays inside the output folder. Null gives null.
        /// </summary>
        public static string SanitizeFileName(string fileName)
        {
            if (fileName == null)
            {
                return null;
            }
            char[] invalidChars = Path.GetInvalidFileNameChars().Concat(new[] { '/', '\\' }).ToArray();
            return new string(fileName.Select(c => invalidChars.Contains(c) ? '_' : c).ToArray());
        }
    }
}
