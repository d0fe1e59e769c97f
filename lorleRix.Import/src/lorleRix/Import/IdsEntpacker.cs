/*
 * Unpacks a backup archive into a plain file. The header and payload come from
 * BackupDateiBeschreibung, and the payload is zlib-inflated when DataType says Compressed.
 */
using System;
using System.Collections.Generic;
using Ionic.Zlib;
using System.IO;

namespace lorleRix.Import
{
    public class IdsEntpacker
    {
        /// <summary>
        /// Only an archive that starts with "BRANELIA" on disk 1 is accepted.
        /// </summary>
        public void Entpacken(string quellpfad, string zielpfad)
        {
            var hd = BackupDateiBeschreibung.AusDateiErstellen(quellpfad);

            if (hd.Identifier != "BRANELIA" || hd.DiskNo != 1)
            {
                throw new Exception("Falscher Datenträger!");
            }
            Stream s = new MemoryStream(hd.Data);
            // Any other DataType, including an unknown byte value, is copied unchanged.
            if (hd.DataType == BackupDateiBeschreibung.arcDataType.Compressed)
            {
                s = new ZlibStream(s, CompressionMode.Decompress);
            }
            using (var fs = File.OpenWrite(zielpfad))
            {
                s.CopyTo(fs);
            }
        }
    }
}
