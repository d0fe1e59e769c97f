using System;
using System.IO;
using System.Text;
using Ionic.Zlib;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// Writes a backup file of the old version as BackupDateiBeschreibung and IdsEntpacker read it:
    /// the fixed-layout header, then the data, zlib-compressed or as they are.
    /// </summary>
    public static class BackupDatei
    {
        public static byte[] Erstellen(byte[] inhalt, bool gepackt = true, string kennung = "BRANELIA", byte diskNr = 1)
        {
            byte[] daten = gepackt ? ZlibStream.CompressBuffer(inhalt) : inhalt;
            using (var ms = new MemoryStream())
            {
                var w = new BinaryWriter(ms);
                w.Write(Feld(kennung, 8));
                w.Write((byte)1);                       // ArchiveType NormalBackup
                w.Write((byte)(gepackt ? 255 : 1));     // DataType Compressed or Uncompressed
                w.Write(DateTime.Now.ToBinary());       // CreationTime, skipped by the reader
                w.Write(diskNr);
                w.Write(Feld("Branelia.mdb", 64));
                w.Write(inhalt.Length);
                w.Write(daten.Length);
                w.Write(Feld("", 38));                  // ReplicaID
                w.Write(Feld("", 50));                  // ReplicaDescription
                w.Write((short)DateTime.Now.Year);      // JournalYear
                w.Write(0);                             // Crc32
                w.Write(daten);
                return ms.ToArray();
            }
        }

        /// <summary>Writes the backup to a new temporary file and returns its path.</summary>
        public static string Speichern(byte[] datei)
        {
            string pfad = Path.Combine(Path.GetTempPath(), "lorleRixTest_" + Guid.NewGuid() + ".ids");
            File.WriteAllBytes(pfad, datei);
            return pfad;
        }

        private static byte[] Feld(string text, int breite)
        {
            var b = new byte[breite];
            Encoding.ASCII.GetBytes(text, 0, Math.Min(text.Length, breite), b, 0);
            return b;
        }
    }
}
