// Stand-in for SeriousBit.Licensing.SerialsManager, the licence library that LicenseHelper calls.
// No registry serves it and the maker's keys are not shipped, so this stand-in refuses every key.
using System;

namespace SeriousBit.Licensing
{
    public class SerialsManager
    {
        public SerialsManager(string companyName, string verificationKey)
        {
        }

        public string PublicKey { get; set; }

        public bool IsValid(string key)
        {
            return false;
        }

        public bool HasExpirationDate(string key)
        {
            return false;
        }

        public DateTime GetExpirationDate(string key)
        {
            throw new InvalidOperationException("The key has no expiration date.");
        }
    }
}
