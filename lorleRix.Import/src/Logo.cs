/*
 * Imports the logo image. Only rows whose Bezeichnung is "logo" are used, and the image goes into
 * the first Text entity, or into a new one if none exists. GetImageBytesFromOLEField strips the
 * OLE wrapper: it finds a known image signature with IndexOfSequence and returns the bytes from
 * there on. If that throws, the raw field bytes are stored instead. Each matching row is saved at
 * once, so with several "logo" rows the last one wins.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;

namespace lorleRix.Import.Daten
{
    public class Logo : BaseImport
    {
        public Logo(ImportIDZuordnungen idz, string cStr) : base(idz, cStr) { }
        public override System.Data.DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TLogo;");
        }

        public override void ImportDataRow(DataRow r, DataAccess.FSDaten.FahrschulContext fc)
        {
            var f = (string)r["Bezeichnung"];
            if (f == "logo")
            {
                var text = fc.Text.FirstOrDefault() ?? new DatenVertrag.Text();
                byte[] logo = (byte[])N(r["Logo"]);
                try
                {
                    // Any exception ends in the fallback to the raw bytes. This includes the one
                    // thrown for a missing signature and the ArgumentNullException that Count()
                    // raises on a null field.
                    text.Logo = GetImageBytesFromOLEField(logo);
                }
                catch (Exception)
                {
                    text.Logo = logo;
                }

                // A TextID of 0 marks a newly created, unsaved Text, which is added. An existing
                // Text is marked Modified.
                fc.Entry(text).State = text.TextID == 0 ? EntityState.Added : EntityState.Modified;
                fc.SaveChanges();
            }
        }

        public static byte[] GetImageBytesFromOLEField(byte[] oleFieldBytes)
        {
            var returnData = new byte[] { };
            var headers = new List<byte[]>();
            headers.Add(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }); // PNG
            headers.Add(new byte[] { 0xFF, 0xD8, 0xFF }); // JPEG
            headers.Add(new byte[] { 0x47, 0x49, 0x46, 0x38 }); // GIF
            headers.Add(new byte[] { 0x49, 0x49, 0x2A, 0x00 }); // TIFF
            headers.Add(new byte[] { 0x42, 0x4D }); // BMP

            // Only the first 10000 bytes are searched for a signature, e.g. a 50000-byte field is
            // scanned only up to offset 10000. The copy below still runs to the field's full
            // length.
            var lengthToScan = oleFieldBytes.Count() < 10000 ? oleFieldBytes.Count() : 10000;
            var bytesToScan = new byte[lengthToScan];
            Array.Copy(oleFieldBytes, bytesToScan, lengthToScan);
            var headerIndexes = new List<int>();
            // Signatures are tried in list order, and the first type with any match wins rather
            // than the earliest position. For example, with "BM" at offset 20 and a PNG signature
            // at 80, PNG is chosen and the data starts at 80.
            foreach (var header in headers)
            {
                headerIndexes = IndexOfSequence(bytesToScan, header, 0);
                if (headerIndexes.Count > 0) break;
            }

            var headerStart = -1;
            if (headerIndexes.Count > 0)
                headerStart = headerIndexes[0];

            if (headerStart == -1)
            {
                throw new Exception("Unable to determine header size for the OLE Object");
            }
            else
            {
                // Everything from the signature to the end is returned, e.g. a 1000-byte field
                // with the signature at 78 yields 922 bytes.
                returnData = new byte[oleFieldBytes.Length - headerStart];
                var ms = new MemoryStream();
                ms.Write(oleFieldBytes, headerStart, oleFieldBytes.Length - headerStart);
                returnData = ms.ToArray();
                ms.Close();
                ms.Dispose();
            }
            return returnData;
        }

        private static List<int> IndexOfSequence(byte[] buffer, byte[] pattern, int startIndex)
        {
            var positions = new List<int>();
            // Array.IndexOf jumps to each occurrence of the pattern's first byte, and only then is
            // the full segment compared. The loop bound stops before a candidate could run past
            // the end of the buffer.
            int i = Array.IndexOf<byte>(buffer, pattern[0], startIndex);
            while (i >= 0 && i <= buffer.Length - pattern.Length)
            {
                var segment = new byte[pattern.Length];
                Buffer.BlockCopy(buffer, i, segment, 0, pattern.Length);
                // For buffer 42 4D 00 42 4D and pattern 42 4D, the positions found are 0 and 3.
                if (segment.SequenceEqual<byte>(pattern))
                    positions.Add(i);
                i = Array.IndexOf<byte>(buffer, pattern[0], i + 1);
            }
            return positions;
        }
    }
}
