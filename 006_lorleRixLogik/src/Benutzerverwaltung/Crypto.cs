using System;
using System.Security.Cryptography;

namespace lorleRix.Logik.Benutzerverwaltung
{
    /// <summary>
    /// Password hashes of the user logins: PBKDF2 (HMAC-SHA1, 1000 iterations) with a random
    /// 16-byte salt and a 32-byte key, stored as Base64 of a 0 version byte, the salt and the key.
    /// </summary>
    public static class Crypto
    {
        private const int Iterationen = 1000;
        private const int SaltLaenge = 16;
        private const int SchluesselLaenge = 32;

        public static string HashPassword(string passwort)
        {
            if (passwort == null)
                throw new ArgumentNullException("passwort");

            using (var pbkdf2 = new Rfc2898DeriveBytes(passwort, SaltLaenge, Iterationen))
            {
                byte[] ergebnis = new byte[1 + SaltLaenge + SchluesselLaenge];
                Buffer.BlockCopy(pbkdf2.Salt, 0, ergebnis, 1, SaltLaenge);
                Buffer.BlockCopy(pbkdf2.GetBytes(SchluesselLaenge), 0, ergebnis, 1 + SaltLaenge, SchluesselLaenge);
                return Convert.ToBase64String(ergebnis);
            }
        }
    }
}
