/*
 * Reads the fixed-layout header of a backup archive and then its payload. AusDateiErstellen reads
 * the fields in file order, checks that the stated compressed size fits in the rest of the file,
 * and loads exactly that many bytes into Data for IdsEntpacker to unpack.
 */
using System;
using System.Text;
using System.IO;

namespace lorleRix.Import
{
    public class BackupDateiBeschreibung
    {
        public enum arcType
        {
            NormalBackup = 1, JournalBackup = 2, ReplicaBackup = 3, MasterBackup = 4
        }

        public enum arcDataType
        {
            Uncompressed = 1, Compressed = 255
        }

        public string Identifier { get; set; }

        public arcType ArchiveType { get; set; }

        public arcDataType DataType { get; set; }

        public DateTime CreationTime { get; set; }

        public byte DiskNo { get; set; }

        public string Filename { get; set; }

        public int OriginalSize { get; set; }

        public int CompressedSize { get; set; }

        public string ReplicaID { get; set; }

        public string ReplicaDescription { get; set; }

        public int JournalYear { get; set; }

        public long Crc32 { get; set; }

        public byte[] Data { get; set; }

        public static BackupDateiBeschreibung AusDateiErstellen(string pfad)
        {
            var hd = new BackupDateiBeschreibung();
            using (var fs = File.OpenRead(pfad))
            {
                BinaryReader r = new BinaryReader(fs);
                hd.Identifier = Encoding.ASCII.GetString(r.ReadBytes(8));
                // Casting a byte to these enums does no range check, so an unknown value is kept
                // as its raw number.
                hd.ArchiveType = (arcType)r.ReadByte();
                hd.DataType = (arcDataType)r.ReadByte();
                // An 8-byte field is read and discarded to move the position forward; CreationTime
                // is not set from it.
                r.ReadInt64();
                hd.DiskNo = r.ReadByte();
                // ASCII decoding maps one byte to one character and keeps padding bytes, so any
                // trailing padding stays part of Filename, ReplicaID and ReplicaDescription.
                hd.Filename = Encoding.ASCII.GetString(r.ReadBytes(64));
                hd.OriginalSize = r.ReadInt32();
                hd.CompressedSize = r.ReadInt32();
                hd.ReplicaID = Encoding.ASCII.GetString(r.ReadBytes(38));
                hd.ReplicaDescription = Encoding.ASCII.GetString(r.ReadBytes(50));
                hd.JournalYear = r.ReadInt16();
                hd.Crc32 = r.ReadInt32();

                // The header is 185 bytes (8+1+1+8+1+64+4+4+38+50+2+4); for a 1000-byte file 815
                // bytes remain, so a CompressedSize of 900 or a negative value throws before any
                // buffer is allocated.
                if (hd.CompressedSize < 0 || hd.CompressedSize > fs.Length - fs.Position)
                {
                    throw new EndOfStreamException("Daten im Backup sind unvollständig!");
                }

                byte[] b = new byte[hd.CompressedSize];
                // Stream.Read may return fewer bytes than requested, so i advances by each count,
                // and a return of 0 means the file ended early.
                for (int i = 0; i < b.Length;)
                {
                    var len = fs.Read(b, i, b.Length - i);
                    if (len == 0)
                    {
                        throw new EndOfStreamException("Daten im Backup sind unvollständig!");
                    }
                    else
                    {
                        i += len;
                    }
                }

                hd.Data = b;
            }
            return hd;
        }
    }
}
