/*
 * Validates a 25-character key and unpacks it into a KeyData. Decode turns the characters into 125
 * bits through Base32 and deals them into 64 data bits and 61 hash bits. A key is accepted only
 * when the hash bits match the top 61 bits of the MD5 digest of the data and the data passes
 * CheckSum.GetChecksum. The data bits are then sliced into date, flag and count fields, and the
 * KeyData setters silently drop values outside their bit range.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Text;

namespace BrimeDor.Shared
{
    public class Decoder
    {
        public KeyData Decode(string s)
        {
            KeyData Result = default;
            try
            {

                s = s.Replace(" ", "");
                s = s.Replace("-", "");

                // Only 25 characters give the 125 bits the later split expects, and spaces and
                // hyphens are removed before this check, so grouped forms are accepted.
                if (s.Length != 25)
                    throw new KeyWrongException("Länge ungültig! Der Code muss exakt 25 Zeichen lang sein!");


                var values = Base32.GetInteger(s);
                // Bit-Array aus 125 Bits
                var wkBits = new System.Collections.BitArray(125);
                int bitCount = 0;
                var loopTo = values.Length - 1;
                for (int i = 0; i <= loopTo; i++)
                {
                    // Each character fills five bits with its most significant bit first:
                    // character i sets bits 5i to 5i+4, and the value's lowest bit lands at 5i+4.
                    bitCount += 5;
                    var loopTo1 = 5;
                    for (int t = 1; t <= loopTo1; t++)
                    {
                        bool bit_set = ((values[i] & 1) != 0);
                        wkBits.Set(bitCount - t, bit_set);
                        values[i] >>= 1;
                    }
                } // i

                // Writes every bit to the console as 0 or 1 before any validation.
                Console.WriteLine("Bits:");

                var loopTo2 = wkBits.Length - 1;
                for (int i = 0; i <= loopTo2; i++)
                {
                    var bittmp = 0;
                    bittmp = -Convert.ToInt32(wkBits.Get(i));
                    if (bittmp == -1)
                        bittmp = 1;

                    Console.Write(bittmp);
                } // i
                Console.WriteLine("");

                Int64 lData = 0;
                Int64 lHash = 0;
                int tl = 0;
                int th = 0;
                System.Collections.BitArray bData = new System.Collections.BitArray(64);
                System.Collections.BitArray bHash = new System.Collections.BitArray(61);
                var loopTo3 = wkBits.Length - 1;
                // Bits alternate between data and hash; once 61 hash bits are taken (at bit 121),
                // bits 122 to 124 all go to data, which gives exactly 64 data bits and 61 hash
                // bits.
                for (int i = 0; i <= loopTo3; i++)
                {
                    if (i % 2 == 0 | tl > 60)
                    {
                        bData[th] = wkBits[i];
                        th += 1;
                    }
                    else
                    {
                        bHash[tl] = wkBits[i];
                        tl += 1;
                    }
                } // i
                var loopTo4 = bData.Length - 1;
                // Walking down from the top index and shifting after every bit but the last makes
                // bData[0] the least significant bit and puts bData[63] in the sign bit.
                for (int i = loopTo4; i >= 0; i += -1)
                {
                    Int64 iBit = (short)-Convert.ToInt32(bData[i]);
                    if (iBit == -1)
                        iBit = 1;
                    lData |= iBit;
                    if (i > 0)
                        lData <<= 1;
                } // i
                var loopTo5 = bHash.Length - 1;
                for (int i = loopTo5; i >= 0; i += -1)
                {
                    Int64 iBit = (short)-Convert.ToInt32(bHash[i]);
                    if (iBit == -1)
                        iBit = 1;
                    lHash |= iBit;
                    if (i > 0)
                        lHash <<= 1;
                } // i

                // A key with data bit 63 set yields a negative value, which is made positive
                // before the checks and the slicing.
                if (lData < 0)
                    lData *= -1;
                if (lHash < 0)
                    lHash *= -1;
                // Shifting by 3 lines the 61 hash bits up with the digest value, whose low 3 bits
                // are cleared below.
                lHash <<= 3;
                Console.WriteLine("lData: " + lData.ToString());
                Console.WriteLine("lHash:" + lHash.ToString());
                // The checksum is computed here but tested only after the hash, so a key that
                // fails both reports Code(1).
                bool ec = CheckSum.GetChecksum(lData);

                var nData = CheckSum.GetHash(lData);
                var hash_check = new byte[8];
                Array.Copy(nData, hash_check, 8);
                // Reads the first eight digest bytes as a 64-bit integer, and the shift pair then
                // zeroes its low 3 bits so that only 61 bits are compared.
                Int64 ch = BitConverter.ToInt64(hash_check, 0);
                Console.WriteLine("Hash: " + Conversions.ToString(ch));
                ch >>= 3;
                ch <<= 3;


                if (ch != lHash)
                {
                    throw new Exception("Ungültiger Code(1), Bitte gültigen Code eingeben!");
                }
                if (ec == false)
                {
                    throw new Exception("Ungültiger Code(2), Bitte gültigen Code eingeben!");
                }

                Result = new KeyData();
                // Fields are read from the low end: 4 bits into iTag, then 6 bits of years after
                // 2000 (2000 to 2063), then 4 bits of month and 5 bits of day.
                Int32 iTag = (int)(lData & 0xF);
                lData >>= 4;
                Int32 iJahr = (int)(lData & 0x3F);
                iJahr += 2000;
                lData >>= 6;
                Int32 iMonat = (int)(lData & 0xF);
                lData >>= 4;
                Int32 irest3 = (int)(lData & 0x1F);
                lData >>= 5;

                // A month of 0 or above 12, or a day that the month lacks, makes the DateTime
                // constructor throw, and the exception reaches the caller.
                Result.GueltigBis = new DateTime(iJahr, iMonat, irest3);
                bool[] mFunktion = new bool[5];
                var loopTo6 = 4;
                // Bits 19 to 23 become the five function flags, and the first flag comes from the
                // lowest of these bits.
                for (int i = 0; i <= loopTo6; i++)
                {
                    Int32 f = (int)(lData & 0x1);
                    if (f == 1)
                    {
                        mFunktion[i] = true;
                    }
                    else
                    {
                        mFunktion[i] = false;
                    }
                    lData >>= 1;
                } // i
                Result.Funktion = mFunktion;

                // Two 10-bit counts follow, then 3 bits of version and 4 bits of product ID; the
                // last 13 bits, 51 to 63, form the customer ID, which fits its setter's limit of
                // 8192.
                Result.Anzahl2 = (int)(lData & 0x3FF);
                lData >>= 10;
                Result.Anzahl1 = (int)(lData & 0x3FF);
                lData >>= 10;

                Result.Version = (int)(lData & 0x7);
                lData >>= 3;
                Result.ProduktID = (int)(lData & 0xF);
                lData >>= 4;
                Result.KundenID = (int)lData;
            }
            catch (Exception ex)
            {
                // Records the error with the Visual Basic runtime, then rethrows the same
                // exception object, so callers see its original type and message.
                ProjectData.SetProjectError(ex);
                var ex1 = ex;
                throw ex1;
            }
            return Result;
        } // Decode()
    } // class

    /// <summary>
    /// Holds the decoded key fields. Each numeric setter keeps a new value only if it differs from
    /// the old one and is below its field's bit range; otherwise the old value stays, so setting
    /// KundenID to 9000 leaves it unchanged.
    /// </summary>
    public class KeyData
    {
        private int _KundenID;

        private int _ProduktID;

        private int _Version;

        private int _Anzahl1;

        private int _Anzahl2;

        private bool[] _Funktionen;

        private DateTime _GueltigBis;

        public int KundenID
        {
            get
            {
                return _KundenID;
            }

            set
            {
                if (_KundenID != value & value < 8192)
                {
                    _KundenID = value;
                }
            }
        }

        public int ProduktID
        {
            get
            {
                return _ProduktID;
            }

            set
            {
                if (_ProduktID != value & value < 16)
                {
                    _ProduktID = value;
                }
            }
        }

        public int Version
        {
            get
            {
                return _Version;
            }

            set
            {
                if (_Version != value & value < 8)
                {
                    _Version = value;
                }
            }
        }

        public int Anzahl1
        {
            get
            {
                return _Anzahl1;
            }

            set
            {
                if (_Anzahl1 != value & value < 1024)
                {
                    _Anzahl1 = value;
                }
            }
        }

        public int Anzahl2
        {
            get
            {
                return _Anzahl2;
            }

            set
            {
                if (_Anzahl2 != value & value < 1024)
                {
                    _Anzahl2 = value;
                }
            }
        }

        public bool[] Funktion
        {
            get
            {
                return _Funktionen;
            }

            set
            {
                // Arrays of up to five flags are accepted and longer ones are ignored, while a
                // null value throws on Length.
                if (value.Length <= 5)
                {
                    _Funktionen = value;
                }
            }
        }

        public DateTime GueltigBis
        {
            get
            {
                return _GueltigBis;
            }

            set
            {
                _GueltigBis = value;
            }
        }
        public KeyData()
        {
            // Starts with five false flags, so a new instance has a non-null Funktion.
            _Funktionen = new bool[5];
        } // KeyData()
    } // KeyData

    public class KeyWrongException : Exception
    {
        public KeyWrongException() : base()
        {
        } // KeyWrongException()
        public KeyWrongException(string Fehler) : base(Fehler)
        {
        } // KeyWrongException()

        public override string Message
        {
            get
            {
                // Every message gets the prefix "Code falsch: ", including the wrong-length
                // message that Decode throws.
                return "Code falsch: " + base.Message;
            }
        } // Message
    } // KeyWrongException
}
