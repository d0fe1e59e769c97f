/*
 * Encrypts a signature image with AES-256 in CBC mode and checks it later. The key is the SHA-256
 * hash of key data supplied by the caller. The stored Unterschrift holds the encrypted bytes and
 * the SHA-256 hash of the plain image. Verification derives the key from the same data, decrypts,
 * and compares the hashes, so it succeeds only when both the key data and the image match what was
 * signed.
 */
using lorleRix.DatenVertrag;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace lorleRix.Logik.Unterschrift
{
  internal static class UnterschriftFunktionen
  {
    private static byte[] BerechneHashwert(byte[] daten)
    {
      SHA256Managed hashCreator = new SHA256Managed();
      return hashCreator.ComputeHash(daten);
    }

    /// <summary>
    /// The output is a fresh random 16-byte IV followed by the ciphertext. The 32-byte SHA-256 key
    /// matches KeySize 256. With AesManaged's default PKCS7 padding, a 100-byte image becomes 112
    /// ciphertext bytes, 128 in total.
    /// </summary>
    private static byte[] VerschluesseleUnterschrift(byte[] unterschrift, byte[] schluessel)
    {
      var rnd = new RNGCryptoServiceProvider();
      byte[] initVector = new byte[16];
      rnd.GetBytes(initVector);

      var encrPad = new AesManaged()
      {
        KeySize = 256,
        Key = schluessel,
        Mode = System.Security.Cryptography.CipherMode.CBC,
        IV = initVector,        
      };

      var encryptor = encrPad.CreateEncryptor();
      var encUnterschrift = encryptor.TransformFinalBlock(unterschrift, 0, unterschrift.Length);
      return initVector.Concat(encUnterschrift).ToArray();
    }

    /// <summary>
    /// nimmt eine verschlüsselte Unterschrifts-Bytefolge entgegen und gibt das unverschlüsselte Image zurück
    /// </summary>
    private static byte[] EntschluesseleUnterschrift(byte[] encUnterschrift, byte[] schluessel)
    {
      // The first 16 bytes are read back as the IV that VerschluesseleUnterschrift put in front.
      // Input shorter than 16 bytes gives a negative array size and throws.
      byte[] initVektor = new byte[16];      
      byte[] dataToDecrypt = new byte[encUnterschrift.Length - 16];

      Array.Copy(encUnterschrift, initVektor, 16);
      Array.Copy(encUnterschrift, 16, dataToDecrypt, 0, dataToDecrypt.Length);

      var encrPad = new AesManaged()
      {
        KeySize = 256,
        Key = schluessel,
        Mode = System.Security.Cryptography.CipherMode.CBC,
        IV = initVektor,        
      };

      var decryptor = encrPad.CreateDecryptor();
      var plainUnterschrift = decryptor.TransformFinalBlock(dataToDecrypt, 0, dataToDecrypt.Length);
      return plainUnterschrift;
    }

    internal static DatenVertrag.Unterschrift ErzeugeUnterschrift(byte[] unterschrift, byte[] schluesselDaten)
    {
      var hashwert = BerechneHashwert(unterschrift);
      var verschluesselungsschluessel = BerechneHashwert(schluesselDaten);
      var verschluesselteUnterschrift = VerschluesseleUnterschrift(unterschrift, verschluesselungsschluessel);
      var res = new DatenVertrag.Unterschrift() { UnterschriftObjekt = verschluesselteUnterschrift, Hashwert = hashwert };
      return res;
    }

    internal static byte[] EntschluesseleUnterschrift(DatenVertrag.Unterschrift unterschrift, byte[] schluesselDaten)
    {
      var entschluesselungsschluessel = BerechneHashwert(schluesselDaten);
      return UnterschriftFunktionen.EntschluesseleUnterschrift(unterschrift.UnterschriftObjekt, entschluesselungsschluessel);
    }

    /// <summary>
    /// Any exception, such as a padding error from a wrong key or a null array, becomes false. This
    /// lets callers try several key data sets one after another.
    /// </summary>
    internal static bool VerifiziereUnterschrift(DatenVertrag.Unterschrift unterschrift, byte[] schluesselDaten)
    {
      try
      {
        byte[] hashwert = unterschrift.Hashwert;
        byte[] unterschriftsObjekt = unterschrift.UnterschriftObjekt;
        byte[] entschlüsselungsschluessel = UnterschriftFunktionen.BerechneHashwert(schluesselDaten);              
        byte[] berechneterHashwert = UnterschriftFunktionen.BerechneHashwert(UnterschriftFunktionen.EntschluesseleUnterschrift(unterschriftsObjekt, entschlüsselungsschluessel));

        if (hashwert.Length != berechneterHashwert.Length)
        {
          return false;
        }

        // Both hashes are compared byte by byte; any difference means the decrypted image is not
        // the one that was signed.
        for (int i = 0; i < hashwert.Length; i++)
        {
          if (hashwert[i] != berechneterHashwert[i])
          {
            return false;
          }
        }
        
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

  }
}
