// Stand-in for Microsoft SQL Server: TDS packets, tokens and type encoding ([MS-TDS]).
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>One client message: the payload of one or more packets up to EOM.</summary>
    public sealed class TdsMessage
    {
        public byte Type;
        public byte Status;
        public byte[] Data;
        /// <summary>The SMP session it came on (MARS).</summary>
        public ushort Sid;
    }

    /// <summary>Type info of a column, parameter or return value (TYPE_INFO).</summary>
    public sealed class TypeInfo
    {
        public byte Type;
        public int MaxLen;
        public byte Prec;
        public byte Scale;
        public bool Plp;

        public static TypeInfo Of(byte type, int maxLen = 0, byte prec = 0, byte scale = 0)
        {
            return new TypeInfo { Type = type, MaxLen = maxLen, Prec = prec, Scale = scale, Plp = maxLen == 0xFFFF };
        }

        public bool IsText
        {
            get { return Type == Tds.NVarChar || Type == Tds.NChar || Type == Tds.BigVarChar || Type == Tds.BigChar || Type == Tds.NText || Type == Tds.Text || Type == Tds.Xml; }
        }
    }

    public static class Tds
    {
        // Packet types.
        public const byte PktBatch = 1, PktRpc = 3, PktReply = 4, PktAttention = 6, PktTm = 14, PktLogin7 = 16, PktPrelogin = 18;
        // Data types.
        public const byte Null = 0x1F, Int1 = 0x30, Bit = 0x32, Int2 = 0x34, Int4 = 0x38, Int8 = 0x7F, Flt4 = 0x3B, Flt8 = 0x3E,
            DateTime4 = 0x3A, DateTime = 0x3D, Money = 0x3C, Money4 = 0x7A, Guid = 0x24, IntN = 0x26, BitN = 0x68, DecimalN = 0x6A,
            NumericN = 0x6C, FltN = 0x6D, MoneyN = 0x6E, DateTimeN = 0x6F, DateN = 0x28, TimeN = 0x29, DateTime2N = 0x2A,
            DateTimeOffsetN = 0x2B, BigVarBin = 0xA5, BigVarChar = 0xA7, BigBinary = 0xAD, BigChar = 0xAF, NVarChar = 0xE7,
            NChar = 0xEF, Text = 0x23, NText = 0x63, Image = 0x22, Xml = 0xF1, Variant = 0x62;
        // DONE status bits.
        public const ushort DoneFinal = 0, DoneMore = 1, DoneError = 2, DoneInXact = 4, DoneCount = 0x10, DoneAttn = 0x20;

        /// <summary>SQL_Latin1_General_CP1_CI_AS.</summary>
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        public static readonly System.DateTime Epoch1900 = new System.DateTime(1900, 1, 1);

        /// <summary>Reads one message (packets until EOM); null at end of stream.</summary>
        public static TdsMessage ReadMessage(Stream s)
        {
            var header = new byte[8];
            var body = new MemoryStream();
            TdsMessage m = null;
            while (true)
            {
                if (!ReadFull(s, header, 8)) return null;
                int len = (header[2] << 8) | header[3];
                var data = new byte[Math.Max(0, len - 8)];
                if (!ReadFull(s, data, data.Length)) return null;
                if (m == null) m = new TdsMessage { Type = header[0], Status = header[1] };
                body.Write(data, 0, data.Length);
                if ((header[1] & 1) != 0) break;
            }
            m.Data = body.ToArray();
            return m;
        }

        public static bool ReadFull(Stream s, byte[] buf, int n)
        {
            int off = 0;
            while (off < n)
            {
                int r = s.Read(buf, off, n - off);
                if (r <= 0) return false;
                off += r;
            }
            return true;
        }

        /// <summary>Writes a reply split into packets of at most packetSize bytes.</summary>
        public static void WriteMessage(Stream s, byte type, byte[] data, int packetSize, ushort spid)
        {
            int max = Math.Max(512, packetSize) - 8;
            int off = 0;
            byte id = 1;
            var ms = new MemoryStream();
            do
            {
                int n = Math.Min(max, data.Length - off);
                bool last = off + n >= data.Length;
                ms.WriteByte(type);
                ms.WriteByte((byte)(last ? 1 : 0));
                ms.WriteByte((byte)((n + 8) >> 8));
                ms.WriteByte((byte)(n + 8));
                ms.WriteByte((byte)(spid >> 8));
                ms.WriteByte((byte)spid);
                ms.WriteByte(id++);
                ms.WriteByte(0);
                ms.Write(data, off, n);
                off += n;
            } while (off < data.Length);
            var all = ms.ToArray();
            s.Write(all, 0, all.Length);
            s.Flush();
        }
    }

    /// <summary>Little-endian reader over a message payload.</summary>
    public sealed class TdsReader
    {
        public readonly byte[] B;
        public int Pos;
        public TdsReader(byte[] b, int pos = 0) { B = b; Pos = pos; }
        public bool Eof { get { return Pos >= B.Length; } }
        public byte U8() { return B[Pos++]; }
        public ushort U16() { var v = BitConverter.ToUInt16(B, Pos); Pos += 2; return v; }
        public int I32() { var v = BitConverter.ToInt32(B, Pos); Pos += 4; return v; }
        public uint U32() { var v = BitConverter.ToUInt32(B, Pos); Pos += 4; return v; }
        public long I64() { var v = BitConverter.ToInt64(B, Pos); Pos += 8; return v; }
        public ulong U64() { var v = BitConverter.ToUInt64(B, Pos); Pos += 8; return v; }
        public byte[] Bytes(int n) { var r = new byte[n]; Array.Copy(B, Pos, r, 0, n); Pos += n; return r; }
        public string Ucs2(int chars) { var s = Encoding.Unicode.GetString(B, Pos, chars * 2); Pos += chars * 2; return s; }
        public string BVarChar() { return Ucs2(U8()); }

        /// <summary>Skips ALL_HEADERS and returns the transaction descriptor found there.</summary>
        public long SkipAllHeaders()
        {
            long tx = 0;
            int start = Pos;
            int total = I32();
            while (Pos < start + total)
            {
                int hlen = I32();
                int hstart = Pos - 4;
                ushort htype = U16();
                if (htype == 2) tx = I64();
                Pos = hstart + hlen;
            }
            Pos = start + total;
            return tx;
        }

        public TypeInfo ReadTypeInfo()
        {
            var t = new TypeInfo { Type = U8() };
            switch (t.Type)
            {
                case Tds.Null: case Tds.Int1: case Tds.Bit: case Tds.Int2: case Tds.Int4: case Tds.Int8: case Tds.Flt4:
                case Tds.Flt8: case Tds.DateTime4: case Tds.DateTime: case Tds.Money: case Tds.Money4: case Tds.DateN:
                    break;
                case Tds.TimeN: case Tds.DateTime2N: case Tds.DateTimeOffsetN:
                    t.Scale = U8();
                    break;
                case Tds.DecimalN: case Tds.NumericN:
                    t.MaxLen = U8(); t.Prec = U8(); t.Scale = U8();
                    break;
                case Tds.Guid: case Tds.IntN: case Tds.BitN: case Tds.FltN: case Tds.MoneyN: case Tds.DateTimeN:
                case 0x2F: case 0x27: case 0x2D: case 0x25:
                    t.MaxLen = U8();
                    break;
                case Tds.BigVarBin: case Tds.BigBinary:
                    t.MaxLen = U16(); t.Plp = t.MaxLen == 0xFFFF;
                    break;
                case Tds.BigVarChar: case Tds.BigChar: case Tds.NVarChar: case Tds.NChar:
                    // The collation bytes of an incoming string parameter are skipped unread, so
                    // the value is later decoded without regard to them, whereas SQL Server uses
                    // the collation the client sent.
                    t.MaxLen = U16(); t.Plp = t.MaxLen == 0xFFFF; Pos += 5;
                    break;
                case Tds.Text: case Tds.NText:
                    t.MaxLen = I32(); Pos += 5;
                    break;
                case Tds.Image:
                    t.MaxLen = I32();
                    break;
                case Tds.Xml:
                    t.Plp = true;
                    // A typed XML parameter's schema collection names are read and discarded, so
                    // the value is taken as untyped XML, whereas SQL Server validates it against
                    // that schema collection.
                    if (U8() != 0) { BVarChar(); BVarChar(); Ucs2(U16()); }
                    break;
                default:
                    // Any type not listed above throws here, including sql_variant (declared as
                    // Variant but not handled), table-valued and user-defined types, all of which
                    // SQL Server accepts as parameters.
                    throw new NotSupportedException("TDS type 0x" + t.Type.ToString("X2") + " is not supported by the stand-in");
            }
            return t;
        }

        byte[] ReadPlp()
        {
            ulong total = U64();
            if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            while (true)
            {
                uint n = U32();
                if (n == 0) break;
                ms.Write(B, Pos, (int)n);
                Pos += (int)n;
            }
            return ms.ToArray();
        }

        /// <summary>Reads a parameter value of the given type as a .NET value (null for NULL).</summary>
        public object ReadValue(TypeInfo t)
        {
            byte[] raw;
            switch (t.Type)
            {
                case Tds.Null: return null;
                case Tds.Int1: return (short)U8();
                case Tds.Bit: return U8() != 0;
                case Tds.Int2: return (short)U16();
                case Tds.Int4: return I32();
                case Tds.Int8: return I64();
                case Tds.Flt4: return BitConverter.ToSingle(Bytes(4), 0);
                case Tds.Flt8: return BitConverter.ToDouble(Bytes(8), 0);
                case Tds.DateTime: return ReadDateTime(8);
                case Tds.DateTime4: return ReadDateTime(4);
                case Tds.Money: return ReadMoney(8);
                case Tds.Money4: return ReadMoney(4);
                case Tds.BigVarBin: case Tds.BigBinary: case Tds.BigVarChar: case Tds.BigChar: case Tds.NVarChar: case Tds.NChar:
                case Tds.Xml:
                    if (t.Plp) raw = ReadPlp();
                    else { int n = U16(); raw = n == 0xFFFF ? null : Bytes(n); }
                    break;
                case Tds.Text: case Tds.NText: case Tds.Image:
                    {
                        int n = I32();
                        raw = n == -1 ? null : Bytes(n);
                        break;
                    }
                default:
                    {
                        int n = U8();
                        if (n == 0) return null;
                        int start = Pos;
                        Pos += n;
                        return DecodeShort(t, n, start);
                    }
            }
            if (raw == null) return null;
            switch (t.Type)
            {
                case Tds.NVarChar: case Tds.NChar: case Tds.NText: case Tds.Xml: return Encoding.Unicode.GetString(raw);
                // Non-Unicode text is always decoded as Latin-1, whatever collation came with the
                // parameter, whereas SQL Server converts it with the code page of that collation.
                case Tds.BigVarChar: case Tds.BigChar: case Tds.Text: return Encoding.Latin1.GetString(raw);
                default: return raw;
            }
        }

        object DecodeShort(TypeInfo t, int n, int p)
        {
            switch (t.Type)
            {
                case Tds.IntN:
                    return n == 1 ? (short)B[p] : n == 2 ? (short)BitConverter.ToInt16(B, p) : n == 4 ? (object)BitConverter.ToInt32(B, p) : BitConverter.ToInt64(B, p);
                case Tds.BitN: return B[p] != 0;
                case Tds.FltN: return n == 4 ? (object)(double)BitConverter.ToSingle(B, p) : BitConverter.ToDouble(B, p);
                case Tds.Guid: { var g = new byte[16]; Array.Copy(B, p, g, 0, 16); return new Guid(g); }
                case Tds.DecimalN: case Tds.NumericN:
                    {
                        var mag = new byte[n];
                        Array.Copy(B, p + 1, mag, 0, n - 1);
                        var big = new BigInteger(mag);
                        if (B[p] == 0) big = -big;
                        return (decimal)big / Pow10(t.Scale);
                    }
                case Tds.MoneyN: { var r = new TdsReader(B, p); return r.ReadMoney(n); }
                case Tds.DateTimeN: { var r = new TdsReader(B, p); return r.ReadDateTime(n); }
                case Tds.DateN: return new System.DateTime(0).AddDays(Int24(p));
                case Tds.TimeN: return new TimeSpan(ScaledTime(p, n, t.Scale));
                case Tds.DateTime2N:
                    {
                        int tl = n - 3;
                        return new System.DateTime(0).AddDays(Int24(p + tl)).AddTicks(ScaledTime(p, tl, t.Scale));
                    }
                case Tds.DateTimeOffsetN:
                    {
                        int tl = n - 5;
                        var utc = new System.DateTime(0).AddDays(Int24(p + tl)).AddTicks(ScaledTime(p, tl, t.Scale));
                        // The trailing offset bytes are skipped, because Pos already moved past
                        // all n bytes, and the value comes back as a UTC DateTime, so the client's
                        // offset is lost; SQL Server keeps the offset in a datetimeoffset value.
                        return System.DateTime.SpecifyKind(utc, DateTimeKind.Utc);
                    }
                default:
                    { var r = new byte[n]; Array.Copy(B, p, r, 0, n); return r; }
            }
        }

        int Int24(int p) { return B[p] | (B[p + 1] << 8) | (B[p + 2] << 16); }

        long ScaledTime(int p, int n, int scale)
        {
            long v = 0;
            for (int i = n - 1; i >= 0; i--) v = (v << 8) | B[p + i];
            for (int i = scale; i < 7; i++) v *= 10;
            return v;
        }

        object ReadDateTime(int n)
        {
            if (n == 4) { int d = U16(); int min = U16(); return Tds.Epoch1900.AddDays(d).AddMinutes(min); }
            int days = I32();
            uint ticks = U32();
            return Tds.Epoch1900.AddDays(days).AddTicks((long)Math.Round(ticks * (10000000.0 / 300)));
        }

        object ReadMoney(int n)
        {
            long v = n == 4 ? I32() : ((long)I32() << 32) | U32();
            return v / 10000m;
        }

        public static decimal Pow10(int n)
        {
            decimal r = 1;
            for (int i = 0; i < n; i++) r *= 10;
            return r;
        }
    }

    /// <summary>Builds a token stream for one reply.</summary>
    public sealed class TdsWriter
    {
        public readonly MemoryStream Ms = new MemoryStream();
        readonly BinaryWriter w;
        public TdsWriter() { w = new BinaryWriter(Ms, Encoding.Unicode); }
        public bool Empty { get { return Ms.Length == 0; } }

        public void U8(byte v) { w.Write(v); }
        public void U16(int v) { w.Write((ushort)v); }
        public void I32(int v) { w.Write(v); }
        public void I64(long v) { w.Write(v); }
        public void Raw(byte[] b) { w.Write(b); }
        public void BVarChar(string s) { s = s ?? ""; U8((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }
        public void USVarChar(string s) { s = s ?? ""; U16(s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            var nv = Encoding.Unicode.GetBytes(newValue ?? "");
            var ov = Encoding.Unicode.GetBytes(oldValue ?? "");
            U8(0xE3); U16(3 + nv.Length + ov.Length); U8(type);
            U8((byte)(nv.Length / 2)); Raw(nv); U8((byte)(ov.Length / 2)); Raw(ov);
        }

        public void EnvChangeBytes(byte type, byte[] newValue, byte[] oldValue)
        {
            newValue = newValue ?? new byte[0];
            oldValue = oldValue ?? new byte[0];
            U8(0xE3); U16(3 + newValue.Length + oldValue.Length); U8(type);
            U8((byte)newValue.Length); Raw(newValue); U8((byte)oldValue.Length); Raw(oldValue);
        }

        public void Message(bool error, int number, byte state, byte cls, string text, string proc = "", int line = 1)
        {
            text = text ?? "";
            if (text.Length > 4000) text = text.Substring(0, 4000);
            // Every INFO and ERROR token names the server with this fixed string, whereas SQL
            // Server reports its own server name there.
            string server = "SQLSTANDIN";
            int len = 4 + 1 + 1 + 2 + text.Length * 2 + 1 + server.Length * 2 + 1 + proc.Length * 2 + 4;
            U8(error ? (byte)0xAA : (byte)0xAB); U16(len);
            I32(number); U8(state); U8(cls); USVarChar(text); BVarChar(server); BVarChar(proc); I32(line);
        }

        public void Done(byte token, ushort status, ushort curCmd, long count)
        {
            U8(token); U16(status); U16(curCmd); I64(count);
        }

        public void LoginAck(string prog, byte major, byte minor, ushort build)
        {
            U8(0xAD); U16(1 + 4 + 1 + prog.Length * 2 + 4);
            // The interface byte and the TDS version bytes are fixed, whatever version the client
            // asked for in LOGIN7, whereas SQL Server answers according to the version the client
            // requested.
            U8(1); Raw(new byte[] { 0x74, 0x00, 0x00, 0x04 }); BVarChar(prog);
            U8(major); U8(minor); U8((byte)(build >> 8)); U8((byte)build);
        }

        public void TypeInfo(TypeInfo t)
        {
            U8(t.Type);
            switch (t.Type)
            {
                case Tds.IntN: case Tds.BitN: case Tds.FltN: case Tds.Guid: case Tds.DateTimeN: case Tds.MoneyN:
                    U8((byte)t.MaxLen); break;
                case Tds.DecimalN: case Tds.NumericN:
                    U8(17); U8(t.Prec); U8(t.Scale); break;
                case Tds.TimeN: case Tds.DateTime2N: case Tds.DateTimeOffsetN:
                    U8(t.Scale); break;
                case Tds.NVarChar: case Tds.NChar: case Tds.BigVarChar: case Tds.BigChar:
                    // Every character column is described with the one fixed collation from
                    // Tds.Collation, whereas SQL Server sends each column's actual collation.
                    U16(t.MaxLen); Raw(Tds.Collation); break;
                case Tds.BigVarBin: case Tds.BigBinary:
                    U16(t.MaxLen); break;
                case Tds.Xml:
                    U8(0); break;
            }
        }

        public void ColMetadata(IList<TypeInfo> types, IList<string> names)
        {
            U8(0x81); U16(types.Count);
            for (int i = 0; i < types.Count; i++)
            {
                // Each column goes out with user type 0 and the same fixed flags, so every column
                // is reported as nullable, whereas SQL Server reports each column's real user
                // type, nullability and updatability.
                I32(0); U16(0x0001 | 0x0008); TypeInfo(types[i]); BVarChar(names[i]);
            }
        }

        /// <summary>Writes one value in the ROW encoding of its type.</summary>
        public void Value(TypeInfo t, object v)
        {
            if (v is DBNull) v = null;
            switch (t.Type)
            {
                case Tds.IntN:
                    if (v == null) { U8(0); return; }
                    {
                        long n = Convert.ToInt64(v);
                        U8((byte)t.MaxLen);
                        if (t.MaxLen == 1) U8((byte)n);
                        else if (t.MaxLen == 2) w.Write((short)n);
                        else if (t.MaxLen == 4) w.Write((int)n);
                        else w.Write(n);
                    }
                    return;
                case Tds.Int1: U8(Convert.ToByte(v)); return;
                case Tds.Int2: w.Write(Convert.ToInt16(v)); return;
                case Tds.Int4: w.Write(Convert.ToInt32(v)); return;
                case Tds.Int8: w.Write(Convert.ToInt64(v)); return;
                case Tds.Bit: U8(Convert.ToBoolean(v) ? (byte)1 : (byte)0); return;
                case Tds.Flt4: w.Write(Convert.ToSingle(v)); return;
                case Tds.Flt8: w.Write(Convert.ToDouble(v)); return;
                case Tds.BitN:
                    if (v == null) { U8(0); return; }
                    U8(1); U8(ToBool(v) ? (byte)1 : (byte)0); return;
                case Tds.FltN:
                    if (v == null) { U8(0); return; }
                    if (t.MaxLen == 4) { U8(4); w.Write(Convert.ToSingle(v)); } else { U8(8); w.Write(Convert.ToDouble(v)); }
                    return;
                case Tds.Guid:
                    if (v == null) { U8(0); return; }
                    U8(16); Raw((v is Guid g ? g : Guid.Parse(v.ToString())).ToByteArray()); return;
                case Tds.DecimalN: case Tds.NumericN:
                    if (v == null) { U8(0); return; }
                    WriteDecimal(Convert.ToDecimal(v), t); return;
                case Tds.MoneyN:
                    if (v == null) { U8(0); return; }
                    {
                        long m = (long)Math.Round(Convert.ToDecimal(v) * 10000m);
                        U8(8); I32((int)(m >> 32)); I32((int)m);
                    }
                    return;
                case Tds.DateTimeN: case Tds.DateTime:
                    if (v == null) { U8(0); return; }
                    {
                        var d = ToDateTime(v);
                        if (t.Type == Tds.DateTimeN) U8(8);
                        I32((d.Date - Tds.Epoch1900).Days);
                        I32((int)Math.Round(d.TimeOfDay.Ticks / (10000000.0 / 300)));
                    }
                    return;
                case Tds.DateN:
                    if (v == null) { U8(0); return; }
                    U8(3); Int24(ToDateTime(v).Date.Ticks / TimeSpan.TicksPerDay); return;
                case Tds.TimeN:
                    if (v == null) { U8(0); return; }
                    {
                        long ticks = v is TimeSpan ts ? ts.Ticks : v is TimeOnly to ? to.Ticks : ToDateTime(v).TimeOfDay.Ticks;
                        int n = TimeLen(t.Scale);
                        U8((byte)n); Scaled(ticks, t.Scale, n);
                    }
                    return;
                case Tds.DateTime2N:
                    if (v == null) { U8(0); return; }
                    {
                        var d = ToDateTime(v);
                        int n = TimeLen(t.Scale);
                        U8((byte)(n + 3)); Scaled(d.TimeOfDay.Ticks, t.Scale, n); Int24(d.Date.Ticks / TimeSpan.TicksPerDay);
                    }
                    return;
                case Tds.DateTimeOffsetN:
                    if (v == null) { U8(0); return; }
                    {
                        var dto = v is DateTimeOffset o ? o : new DateTimeOffset(System.DateTime.SpecifyKind(ToDateTime(v), DateTimeKind.Utc));
                        var d = dto.UtcDateTime;
                        int n = TimeLen(t.Scale);
                        U8((byte)(n + 5)); Scaled(d.TimeOfDay.Ticks, t.Scale, n); Int24(d.Date.Ticks / TimeSpan.TicksPerDay);
                        w.Write((short)dto.Offset.TotalMinutes);
                    }
                    return;
                case Tds.NVarChar: case Tds.NChar: case Tds.BigVarChar: case Tds.BigChar: case Tds.Xml:
                    {
                        byte[] b = null;
                        if (v != null)
                        {
                            string s = v is string str ? str : ToText(v);
                            b = t.Type == Tds.NVarChar || t.Type == Tds.NChar || t.Type == Tds.Xml ? Encoding.Unicode.GetBytes(s) : Encoding.Latin1.GetBytes(s);
                        }
                        Bytes(t, b);
                    }
                    return;
                case Tds.BigVarBin: case Tds.BigBinary:
                    Bytes(t, v == null ? null : v as byte[] ?? Encoding.UTF8.GetBytes(v.ToString()));
                    return;
                default:
                    throw new NotSupportedException("cannot encode TDS type 0x" + t.Type.ToString("X2"));
            }
        }

        void Bytes(TypeInfo t, byte[] b)
        {
            if (!t.Plp)
            {
                if (b == null) { U16(0xFFFF); return; }
                U16(b.Length); Raw(b); return;
            }
            if (b == null) { I64(-1); return; }
            I64(b.Length);
            if (b.Length > 0) { I32(b.Length); Raw(b); }
            I32(0);
        }

        static int TimeLen(int scale) { return scale <= 2 ? 3 : scale <= 4 ? 4 : 5; }

        void Scaled(long ticks, int scale, int n)
        {
            for (int i = scale; i < 7; i++) ticks /= 10;
            for (int i = 0; i < n; i++) { U8((byte)ticks); ticks >>= 8; }
        }

        void Int24(long v) { U8((byte)v); U8((byte)(v >> 8)); U8((byte)(v >> 16)); }

        void WriteDecimal(decimal d, TypeInfo t)
        {
            d = Math.Round(d, t.Scale, MidpointRounding.AwayFromZero);
            int[] bits = decimal.GetBits(d);
            int sc = (bits[3] >> 16) & 0xFF;
            var mag = new BigInteger((uint)bits[0]) + (new BigInteger((uint)bits[1]) << 32) + (new BigInteger((uint)bits[2]) << 64);
            for (int i = sc; i < t.Scale; i++) mag *= 10;
            int len = t.Prec <= 9 ? 4 : t.Prec <= 19 ? 8 : t.Prec <= 28 ? 12 : 16;
            var b = mag.ToByteArray();
            U8((byte)(len + 1)); U8(d < 0 ? (byte)0 : (byte)1);
            for (int i = 0; i < len; i++) U8(i < b.Length ? b[i] : (byte)0);
        }

        static bool ToBool(object v)
        {
            if (v is bool b) return b;
            if (v is string s) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
            return Convert.ToInt64(v) != 0;
        }

        static System.DateTime ToDateTime(object v)
        {
            if (v is System.DateTime d) return d;
            if (v is DateTimeOffset o) return o.DateTime;
            if (v is DateOnly dd) return dd.ToDateTime(TimeOnly.MinValue);
            return System.DateTime.Parse(v.ToString(), System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string ToText(object v)
        {
            switch (v)
            {
                case null: return null;
                case string s: return s;
                case bool b: return b ? "1" : "0";
                case System.DateTime d: return d.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);
                case byte[] bytes: return "0x" + Convert.ToHexString(bytes);
                case IFormattable f: return f.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                default: return v.ToString();
            }
        }
    }
}
