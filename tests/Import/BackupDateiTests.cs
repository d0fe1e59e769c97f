/*
 * Checks how the importer reads backups of the old version, using backup files that a test helper
 * builds and writes to disk. The first test reads the header of a packed and an unpacked backup
 * and compares the unpacked data with the content that went in. The second test passes a plain
 * text file, a backup with another identifier and one for a second disk, and expects an exception
 * for each. The third test runs a full import on a file that is not a backup and checks that the
 * abort is only logged.
 */
using System;
using System.IO;
using System.Text;
using lorleRix.Import;
using lorleRix.Tests.Web;
using Xunit;

namespace lorleRix.Tests.Import
{
    /// <summary>
    /// The backup format of the old version (BackupDateiBeschreibung, IdsEntpacker) and the import's
    /// handling of a file it cannot use.
    /// </summary>
    public class BackupDateiTests
    {
        /// <summary>
        /// 3004 bytes: 3000 'x' and then "Ende". This is long enough that packed and unpacked data
        /// differ in size.
        /// </summary>
        private static readonly byte[] Inhalt = Encoding.ASCII.GetBytes(new string('x', 3000) + "Ende");

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Entpacken_LiestKopfUndSchreibtDaten(bool gepackt)
        {
            string ids = BackupDatei.Speichern(BackupDatei.Erstellen(Inhalt, gepackt));
            string ziel = Path.ChangeExtension(ids, ".mdb");

            var hd = BackupDateiBeschreibung.AusDateiErstellen(ids);
            Assert.Equal("BRANELIA", hd.Identifier);
            Assert.Equal(1, hd.DiskNo);
            // The header records whether the data block is packed. For the unpacked case the test
            // still checks that the data length equals CompressedSize.
            Assert.Equal(gepackt ? BackupDateiBeschreibung.arcDataType.Compressed : BackupDateiBeschreibung.arcDataType.Uncompressed, hd.DataType);
            Assert.Equal(Inhalt.Length, hd.OriginalSize);
            // The data block that was read must be exactly as long as the size stored in the
            // header.
            Assert.Equal(hd.CompressedSize, hd.Data.Length);

            new IdsEntpacker().Entpacken(ids, ziel);
            Assert.Equal(Inhalt, File.ReadAllBytes(ziel));
        }

        [Fact]
        public void Entpacken_LehntFremdeDateienAb()
        {
            var entpacker = new IdsEntpacker();
            // The text is more than 200 characters long, but the unpacker still runs out of bytes
            // while reading it.
            string fremd = BackupDatei.Speichern(Encoding.ASCII.GetBytes("Dies ist keine Datensicherung, sondern ein Text mit mehr als zweihundert Zeichen. " + new string('-', 200)));
            Assert.Equal("Daten im Backup sind unvollständig!", Assert.Throws<EndOfStreamException>(() => entpacker.Entpacken(fremd, fremd + ".mdb")).Message);

            string andereKennung = BackupDatei.Speichern(BackupDatei.Erstellen(Inhalt, kennung: "ANDERES!"));
            // The exception type must be exactly Exception, not a subclass, because Assert.Throws
            // matches the type exactly.
            Assert.Equal("Falscher Datenträger!", Assert.Throws<Exception>(() => entpacker.Entpacken(andereKennung, andereKennung + ".mdb")).Message);

            // The identifier is correct here, so only the disk number other than 1 causes this
            // error.
            string zweiteDisk = BackupDatei.Speichern(BackupDatei.Erstellen(Inhalt, diskNr: 2));
            Assert.Equal("Falscher Datenträger!", Assert.Throws<Exception>(() => entpacker.Entpacken(zweiteDisk, zweiteDisk + ".mdb")).Message);
        }

        [Fact]
        public void Importieren_ProtokolliertDenAbbruch()
        {
            string ids = BackupDatei.Speichern(Encoding.ASCII.GetBytes("kein Backup " + new string('#', 300)));
            var logger = new Logger(Path.ChangeExtension(ids, ".log"), "test@schule");
            logger.ImportStart();

            // The error does not escape Importieren: the test continues and reads the result from
            // the logger.
            new lorleRix.Import.Import(logger).Importieren(ids, "", "", "test", "schule");

            string log = logger.GetLogLines();
            Assert.Contains("Branelia-Backup wird entpackt", log);
            Assert.Contains("Daten im Backup sind unvollständig!", log);
            Assert.Contains("Der Import wurde abgebrochen. Die importierten Daten enthalten Fehler. (1)", log);
            // After the abort the logger reports neither a running nor a successful import.
            Assert.False(logger.ImportRunning);
            Assert.False(logger.ImportSuccess);
            // The lines in memory and the log file on disk must be identical.
            Assert.Equal(log, File.ReadAllText(Path.ChangeExtension(ids, ".log")));
            // A failed unpack leaves no .mdb file next to the backup.
            Assert.False(File.Exists(Path.ChangeExtension(ids, ".mdb")));
        }
    }
}
