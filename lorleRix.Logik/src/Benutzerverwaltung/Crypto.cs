namespace lorleRix.Logik.Benutzerverwaltung
{
    /// <summary>
    /// Password hashes of the user logins, as System.Web.Helpers.Crypto makes them: PBKDF2
    /// (HMAC-SHA1, 1000 iterations) with a random 16-byte salt and a 32-byte key, stored as
    /// Base64 of a 0 version byte, the salt and the key.
    /// </summary>
    public static class Crypto
    {
        public static string HashPassword(string passwort)
        {
            return System.Web.Helpers.Crypto.HashPassword(passwort);
        }

        /// <summary>
        /// Whether the password matches the stored hash; a hash of another form never matches.
        /// </summary>
        public static bool VerifyHashedPassword(string hash, string passwort)
        {
            return System.Web.Helpers.Crypto.VerifyHashedPassword(hash, passwort);
        }
    }
}
