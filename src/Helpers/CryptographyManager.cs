using System;
using System.Security.Cryptography;
using System.Text;

namespace MailAttachmentManager.Helpers
{
    /// <summary>
    /// Encrypts the account passwords for the settings file. Only the current user on this
    /// machine can decrypt them again.
    /// </summary>
    public static class CryptographyManager
    {
        public static string EncryptString(string plainText)
        {
            byte[] encrypted = ProtectedData.Protect(Encoding.UTF8.GetBytes(plainText), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(encrypted);
        }

        public static string DecryptString(string encryptedText)
        {
            byte[] decrypted = ProtectedData.Unprotect(Convert.FromBase64String(encryptedText), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(decrypted);
        }
    }
}
