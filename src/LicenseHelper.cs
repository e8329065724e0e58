/*
 * Checks license keys through one shared serial manager built from resource values, and keeps the
 * key as one text file in the user's isolated storage for the assembly. Callers load the stored
 * key with LoadLicenseKeyFromFile and then test it with IsLicenseKeyValid, which already includes
 * the expiry check. Every check catches any exception, traces it and returns false or null instead
 * of throwing.
 */
using SeriousBit.Licensing;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;

namespace MailAttachmentManager
{
    static class LicenseHelper
    {
        /// <summary>
        /// Built once in the static constructor and shared by every check below.
        /// </summary>
        static readonly SerialsManager manager;
        /// <summary>
        /// Reading and writing use this same name inside the isolated store, so changing it hides
        /// keys saved earlier.
        /// </summary>
        const string fileName = "key.txt";
        static LicenseHelper()
        {
            manager = new SerialsManager(Properties.Resources.CompanyName, Properties.Resources.CompanyVerificationKey)
            {
                PublicKey = Properties.Resources.VerificationPublicKey
            };
        }

        /// <summary>
        /// A key passes only if the manager accepts it, rejects its reversed text and it has not
        /// expired; null or whitespace gives false.
        /// </summary>
        internal static bool IsLicenseKeyValid(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                return false;
            try
            {
                // Reverses the characters, so "AB-12" becomes "21-BA"; a key that reads the same
                // backwards is therefore always rejected.
                string backwardsKey = new string(key.ToCharArray().Reverse().ToArray());
                return manager.IsValid(key) && !manager.IsValid(backwardsKey) && !IsLicenseKeyExpired(key);
            }
            catch (Exception exception)
            { 
                Trace.TraceError("An error occured while validating. {0}", exception.ToString());
            }
            return false;
        }

        /// <summary>
        /// Blank keys, keys without an expiration date and failed lookups all count as not expired.
        /// </summary>
        internal static bool IsLicenseKeyExpired(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                return false;
            try
            {
                bool expired = false;
                if (manager.HasExpirationDate(key))
                {
                    // The comparison is strict, so a key whose expiration date is today still
                    // counts as valid until the day is over.
                    expired = manager.GetExpirationDate(key) < DateTime.Today;
                }
                return expired;
            }
            catch (Exception exception)
            {
                Trace.TraceError("An error occured while validating. {0}", exception.ToString());
            }
            return false;
        }

        /// <summary>
        /// Returns null for a blank key, a key without an expiration date, or when the lookup
        /// throws.
        /// </summary>
        internal static DateTime? GetExpirationDate(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                return default;
            try
            {
                return manager.HasExpirationDate(key) ? manager.GetExpirationDate(key) : (DateTime?)null;
            }
            catch (Exception exception)
            {
                Trace.TraceError("An error occured while validating. {0}", exception.ToString());
            }
            return default;
        }

        internal static string LoadLicenseKeyFromFile()
        {
            try
            {
                IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForAssembly();
                if (isolatedStorageFile.FileExists(fileName))
                {
                    using (IsolatedStorageFileStream isolatedStorageFileStream = new(fileName, FileMode.Open, isolatedStorageFile))
                    {
                        using (StreamReader streamReader = new(isolatedStorageFileStream))
                        {
                            // Returns the whole file text unchanged, including any trailing
                            // newline; a missing file or a read error gives null.
                            return streamReader.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Trace.TraceError("An error occcured in method 'LoadLicenseKeyFromFile' while trying to load license key.{0}", exception.ToString());
            }
            return default;
        }

        internal static void WriteLicenseKeyToFile(string key)
        {
            try
            {
                // FileMode.Create truncates an existing file, so each call replaces the stored
                // key, and a failure is only traced.
                using (IsolatedStorageFileStream isolatedStorageFileStream = IsolatedStorageFile.GetUserStoreForAssembly().OpenFile(fileName, FileMode.Create, FileAccess.Write))
                {
                    using (StreamWriter streamWriter = new(isolatedStorageFileStream))
                    {
                        streamWriter.Write(key);
                    }
                }
            }
            catch (Exception exception)
            {
                Trace.TraceError("An error occcured in method 'WriteLicenseKeyToFile' while trying to save license key.{0}", exception.ToString());
            }
        }
    }
}
