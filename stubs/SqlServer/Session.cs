// Stand-in for Microsoft SQL Server: one client connection (login, batches, RPC, transactions).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    /// <summary>A T-SQL variable or parameter: its value and how it is typed for PostgreSQL.</summary>
    public sealed class Var
    {
        public object Value;
        public NpgsqlDbType Type;
        public string PgType;
        public TypeInfo Ti;
        public bool Output;
    }

    sealed class ReturnSignal : Exception { }

    public sealed partial class Session
    {
        static int nextSpid = 51;
        static long nextTx;
        /// <summary>
        /// The handle table is static, so it is shared by every connection: any session can execute
        /// or unprepare a handle that another session prepared. In SQL Server, a prepared handle
        /// belongs only to the connection that created it.
        /// </summary>
        static readonly Dictionary<int, string> prepared = new Dictionary<int, string>();
        static int nextHandle;

        readonly TcpClient client;
        readonly Stream net;
        readonly ushort spid;
        readonly BlockingCollection<TdsMessage> queue = new BlockingCollection<TdsMessage>();
        volatile bool attention;
        NpgsqlCommand running;
        readonly object runLock = new object();
        // Under MARS the sessions of the connection, and the one whose request runs.
        Smp smp;
        volatile ushort current;

        int packetSize = 4096;
        string login, loginDb, db;
        NpgsqlConnection pg;
        int tranCount;
        long txDescriptor;
        bool nocount;
        string isolation = "READ COMMITTED";
        Dictionary<string, Var> vars = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
        long rowcount;
        TdsWriter w;
        bool inProc;
        (ushort status, ushort cmd, long count)? pendingDone;
        int depth;

        public Session(TcpClient c)
        {
            client = c;
            net = c.GetStream();
            spid = (ushort)Interlocked.Increment(ref nextSpid);
        }

        public void Run()
        {
            try
            {
                var pre = Tds.ReadMessage(net);
                if (pre == null || pre.Type != Tds.PktPrelogin) return;
                bool mars = false;
                for (int i = 0; i + 4 < pre.Data.Length && pre.Data[i] != 0xFF; i += 5)
                    if (pre.Data[i] == 4) mars = pre.Data[(pre.Data[i + 1] << 8) | pre.Data[i + 2]] == 1;
                Send(PreloginReply(mars));
                var lm = Tds.ReadMessage(net);
                if (lm == null || lm.Type != Tds.PktLogin7 || !Login(lm.Data)) return;
                if (mars) smp = new Smp(net);
                var reader = new Thread(ReadLoop) { IsBackground = true };
                reader.Start();
                foreach (var m in queue.GetConsumingEnumerable())
                {
                    if (m == null) break;
                    current = m.Sid;
                    if (m.Type == Tds.PktAttention)
                    {
                        attention = false;
                        w = new TdsWriter();
                        w.Done(0xFD, Tds.DoneAttn, 0, 0);
                        Send(w);
                        continue;
                    }
                    Handle(m);
                }
            }
            catch (IOException e) { Console.Error.WriteLine("session " + spid + " closed: " + e.Message); }
            catch (Exception e) { Console.Error.WriteLine("session " + spid + ": " + e); }
            finally
            {
                try { pg?.Dispose(); } catch { }
                client.Close();
            }
        }

        void ReadLoop()
        {
            try
            {
                while (true)
                {
                    var m = smp != null ? smp.Read() : Tds.ReadMessage(net);
                    if (m == null) break;
                    if (m.Type == Tds.PktAttention && m.Sid == current)
                    {
                        attention = true;
                        lock (runLock) { try { running?.Cancel(); } catch (Exception e) { Console.Error.WriteLine("cancel failed: " + e.Message); } }
                        if (Program.Trace) Console.Error.WriteLine("[" + spid + "] attention " + DateTime.Now.ToString("HH:mm:ss.fff") + " running=" + (running != null));
                    }
                    queue.Add(m);
                }
            }
            catch (Exception) { }
            queue.Add(null);
        }

        void Send(TdsWriter tw)
        {
            if (smp == null) { Tds.WriteMessage(net, Tds.PktReply, tw.Ms.ToArray(), packetSize, spid); return; }
            var packets = new MemoryStream();
            Tds.WriteMessage(packets, Tds.PktReply, tw.Ms.ToArray(), packetSize, spid);
            smp.Send(current, packets.ToArray());
        }

        // ---------- PRELOGIN and LOGIN7 ----------

        static TdsWriter PreloginReply(bool mars)
        {
            var w = new TdsWriter();
            // Option headers: VERSION, ENCRYPTION, INSTOPT, THREADID, MARS (as the client asked), then the terminator.
            byte[][] values = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { (byte)(mars ? 1 : 0) } };
            int off = values.Length * 5 + 1;
            for (int i = 0; i < values.Length; i++)
            {
                w.U8((byte)i); w.U8((byte)(off >> 8)); w.U8((byte)off); w.U8(0); w.U8((byte)values[i].Length);
                off += values[i].Length;
            }
            w.U8(0xFF);
            foreach (var v in values) w.Raw(v);
            return w;
        }

        bool Login(byte[] d)
        {
            var r = new TdsReader(d);
            r.I32(); r.U32();
            packetSize = Math.Clamp(r.I32(), 512, 32767);
            byte flags2 = d[25];
            string Get(int at) { int ib = BitConverter.ToUInt16(d, at), cch = BitConverter.ToUInt16(d, at + 2); return Encoding.Unicode.GetString(d, ib, cch * 2); }
            string user = Get(40);
            int pib = BitConverter.ToUInt16(d, 44), pcch = BitConverter.ToUInt16(d, 46);
            var pwd = new byte[pcch * 2];
            for (int i = 0; i < pwd.Length; i++) { int b = d[pib + i] ^ 0xA5; pwd[i] = (byte)(((b << 4) & 0xF0) | (b >> 4)); }
            string password = Encoding.Unicode.GetString(pwd);
            string database = Get(68);
            if (string.IsNullOrEmpty(database)) database = "master";
            w = new TdsWriter();
            if ((flags2 & 0x80) != 0 || string.IsNullOrEmpty(user))
                return LoginFailed(18452, "Login failed. The login is from an untrusted domain and cannot be used with Integrated authentication.", user);
            if (!Catalog.CheckPassword(user, password))
                return LoginFailed(18456, "Login failed for user '" + user + "'.", user);
            string found = Catalog.FindDatabase(database);
            if (found == null || !Catalog.HasAccess(user, found))
            {
                w.Message(true, 4060, 1, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed.");
                return LoginFailed(18456, "Login failed for user '" + user + "'.", user);
            }
            login = user;
            loginDb = found;
            Connect(found);
            w.EnvChange(1, db, "master");
            w.Message(false, 5701, 2, 0, "Changed database context to '" + db + "'.");
            w.EnvChangeBytes(7, Tds.Collation, null);
            w.EnvChange(2, "us_english", "");
            w.Message(false, 5703, 1, 0, "Changed language setting to us_english.");
            w.LoginAck("Microsoft SQL Server", 15, 0, 2000);
            w.EnvChange(4, packetSize.ToString(), "4096");
            w.Done(0xFD, Tds.DoneFinal, 0, 0);
            Send(w);
            return true;
        }

        bool LoginFailed(int number, string text, string user)
        {
            w.Message(true, number, 1, 14, text);
            w.Done(0xFD, Tds.DoneError, 0, 0);
            Send(w);
            Console.Error.WriteLine("login refused: " + user + ": " + text);
            return false;
        }

        void Connect(string database)
        {
            Catalog.EnsureSetup(database);
            var c = Catalog.Open(database);
            using (var cmd = new NpgsqlCommand("SELECT set_config('sqlstandin.login', $1, false), set_config('search_path', 'dbo, sqlstandin, pg_catalog, public', false)", c))
            {
                cmd.Parameters.Add(new NpgsqlParameter { Value = login });
                cmd.ExecuteNonQuery();
            }
            pg?.Dispose();
            pg = c;
            db = database;
        }

        // ---------- requests ----------

        void Handle(TdsMessage m)
        {
            w = new TdsWriter();
            pendingDone = null;
            inProc = false;
            depth = 0;
            if (attention) { w.Done(0xFD, Tds.DoneFinal, 0, 0); Send(w); return; }
            if ((m.Status & 0x08) != 0) Reset((m.Status & 0x10) != 0);
            try
            {
                var r = new TdsReader(m.Data);
                switch (m.Type)
                {
                    case Tds.PktBatch:
                        r.SkipAllHeaders();
                        vars = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
                        RunGuarded(() => ExecBatch(Encoding.Unicode.GetString(m.Data, r.Pos, m.Data.Length - r.Pos)));
                        FlushDone(false, 0xFD);
                        break;
                    case Tds.PktRpc:
                        r.SkipAllHeaders();
                        HandleRpc(r);
                        break;
                    case Tds.PktTm:
                        r.SkipAllHeaders();
                        HandleTm(r);
                        break;
                    default:
                        // Every packet type other than SQL batch, RPC and transaction-manager
                        // requests is answered with error 50000. Bulk-load packets are refused
                        // here, though SQL Server accepts them.
                        w.Message(true, 50000, 1, 16, "Unsupported TDS packet type " + m.Type + ".");
                        w.Done(0xFD, Tds.DoneError, 0, 0);
                        break;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("session " + spid + ": " + e);
                w = new TdsWriter();
                w.Message(true, 50000, 1, 16, "Stand-in failure: " + e.Message);
                w.Done(0xFD, Tds.DoneError, 0, 0);
            }
            Send(w);
        }

        /// <summary>Runs a batch; an error becomes an ERROR token and ends it, as the batch-abort case in SQL Server.</summary>
        void RunGuarded(Action a)
        {
            try { a(); }
            catch (ReturnSignal) { }
            catch (Exception e) when (e is SqlError || e is PostgresException || e is NpgsqlException || e is NotSupportedException || e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                if (attention) return;
                var err = ToSqlError(e);
                FlushDone(true, 0);
                w.Message(true, err.Number, 1, err.Class, err.Message, "", 1);
                pendingDone = ((ushort)(Tds.DoneError | (tranCount > 0 ? Tds.DoneInXact : 0)), 0, 0);
            }
        }

        void FlushDone(bool more, byte token)
        {
            byte tok = token != 0 ? token : inProc ? (byte)0xFF : (byte)0xFD;
            if (pendingDone.HasValue)
            {
                var p = pendingDone.Value;
                w.Done(tok, (ushort)(p.status | (more ? Tds.DoneMore : 0)), p.cmd, p.count);
                pendingDone = null;
            }
            else if (!more) w.Done(tok, Tds.DoneFinal, 0, 0);
        }

        void SetDone(ushort cmd, long count)
        {
            FlushDone(true, 0);
            ushort st = (ushort)((count >= 0 && !nocount ? Tds.DoneCount : 0) | (tranCount > 0 ? Tds.DoneInXact : 0));
            pendingDone = (st, cmd, Math.Max(0, count));
        }

        /// <summary>
        /// Only these things are reset: the open transaction (unless keepTran), NOCOUNT, the
        /// isolation level used for the next BEGIN, and the database. Batch variables are replaced
        /// per request elsewhere. SQL Server's connection reset also drops the session's temporary
        /// tables, closes its cursors and restores its other SET options, which this code leaves as
        /// they are.
        /// </summary>
        void Reset(bool keepTran)
        {
            if (tranCount > 0 && !keepTran)
            {
                try { Raw("ROLLBACK"); } catch (Exception) { }
                tranCount = 0;
            }
            nocount = false;
            isolation = "READ COMMITTED";
            if (!string.Equals(db, loginDb, StringComparison.Ordinal))
            {
                Connect(loginDb);
                w.EnvChange(1, db, "");
            }
            w.EnvChangeBytes(18, null, null);
        }

        // ---------- TM requests ----------

        void HandleTm(TdsReader r)
        {
            ushort type = r.U16();
            try
            {
                switch (type)
                {
                    case 5:
                        {
                            byte iso = r.U8();
                            BeginTran(iso);
                            break;
                        }
                    case 7:
                    case 8:
                        {
                            // The transaction name sent with a commit or rollback is read and
                            // discarded. A rollback that names a savepoint therefore undoes the
                            // whole PostgreSQL transaction here. SQL Server, given a savepoint
                            // name, rolls back only to that savepoint and leaves the transaction
                            // open.
                            r.BVarChar();
                            byte fl = r.Eof ? (byte)0 : r.U8();
                            if (type == 7) { tranCount = Math.Min(tranCount, 1); CommitTran(); } else RollbackTran();
                            if ((fl & 1) != 0) BeginTran(r.Eof ? (byte)0 : r.U8());
                            break;
                        }
                    case 9:
                        Raw("SAVEPOINT " + Translator.Quote("sp_" + r.BVarChar()));
                        break;
                    default:
                        // Every other request type, including enlisting in or promoting to a
                        // distributed transaction, fails with error 8509. SQL Server supports
                        // these through a distributed transaction coordinator.
                        throw new SqlError(8509, "Distributed transactions are not supported by the stand-in.");
                }
                w.Done(0xFD, (ushort)(tranCount > 0 ? Tds.DoneInXact : 0), 0, 0);
            }
            catch (Exception e)
            {
                var err = ToSqlError(e);
                w.Message(true, err.Number, 1, err.Class, err.Message);
                w.Done(0xFD, Tds.DoneError, 0, 0);
            }
        }

        static string IsolationName(byte iso)
        {
            switch (iso)
            {
                // PostgreSQL accepts READ UNCOMMITTED but runs it as READ COMMITTED. Dirty reads
                // that SQL Server allows at this level never happen here.
                case 1: return "READ UNCOMMITTED";
                case 3: case 5: return "REPEATABLE READ";
                case 4: return "SERIALIZABLE";
                case 2: return "READ COMMITTED";
                default: return null;
            }
        }

        void BeginTran(byte iso = 0)
        {
            if (tranCount == 0)
            {
                Raw("BEGIN ISOLATION LEVEL " + (IsolationName(iso) ?? isolation));
                txDescriptor = Interlocked.Increment(ref nextTx);
                w.EnvChangeBytes(8, BitConverter.GetBytes(txDescriptor), null);
            }
            tranCount++;
        }

        void CommitTran()
        {
            if (tranCount == 0) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            tranCount--;
            if (tranCount == 0)
            {
                try { Raw("COMMIT"); }
                finally { w.EnvChangeBytes(9, null, BitConverter.GetBytes(txDescriptor)); }
            }
        }

        void RollbackTran()
        {
            if (tranCount == 0) throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            tranCount = 0;
            try { Raw("ROLLBACK"); }
            finally { w.EnvChangeBytes(10, null, BitConverter.GetBytes(txDescriptor)); }
        }

        // ---------- RPC ----------

        static readonly string[] ProcIds = { null, "sp_cursor", "sp_cursoropen", "sp_cursorprepare", "sp_cursorexecute", "sp_cursorprepexec",
            "sp_cursorunprepare", "sp_cursorfetch", "sp_cursoroption", "sp_cursorclose", "sp_executesql", "sp_prepare", "sp_execute",
            "sp_prepexec", "sp_prepexecrpc", "sp_unprepare" };

        sealed class RpcParam
        {
            public string Name;
            public bool Output;
            public TypeInfo Ti;
            public object Value;
        }

        void HandleRpc(TdsReader r)
        {
            inProc = true;
            while (!r.Eof)
            {
                int nameLen = r.U16();
                string name = nameLen == 0xFFFF ? ProcIds[Math.Min(r.U16(), ProcIds.Length - 1)] ?? "sp_unknown" : r.Ucs2(nameLen);
                r.U16();
                var ps = new List<RpcParam>();
                while (!r.Eof && r.B[r.Pos] != 0xFF && r.B[r.Pos] != 0xFE)
                {
                    var p = new RpcParam { Name = r.BVarChar() };
                    p.Output = (r.U8() & 1) != 0;
                    p.Ti = r.ReadTypeInfo();
                    p.Value = r.ReadValue(p.Ti);
                    ps.Add(p);
                }
                bool last = r.Eof;
                if (!r.Eof) r.U8();
                vars = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
                bool failed = false;
                RunGuarded(() =>
                {
                    try { CallRpc(name, ps); }
                    catch (Exception) { failed = true; throw; }
                });
                FlushDone(true, 0xFF);
                for (int i = 0; i < ps.Count; i++)
                {
                    var p = ps[i];
                    if (!p.Output || failed) continue;
                    object v = p.Value;
                    if (p.Name.Length > 0 && vars.TryGetValue(p.Name, out var var)) v = var.Value;
                    w.U8(0xAC); w.U16(i); w.BVarChar(p.Name); w.U8(1); w.I32(0); w.U16(1);
                    var ti = p.Ti.Type == Tds.NText ? TypeInfo.Of(Tds.NVarChar, 0xFFFF) : p.Ti.Type == Tds.Text ? TypeInfo.Of(Tds.BigVarChar, 0xFFFF) : p.Ti;
                    w.TypeInfo(ti);
                    w.Value(ti, v);
                }
                w.U8(0x79); w.I32(failed ? -6 : 0);
                w.Done(0xFE, (ushort)((last ? 0 : Tds.DoneMore) | (failed ? Tds.DoneError : 0)), 0, 0);
            }
        }

        Var ToVar(RpcParam p)
        {
            return new Var { Value = p.Value, Ti = p.Ti, Output = p.Output, Type = DbTypeOf(p.Ti), PgType = PgTypeOf(p.Ti) };
        }

        void CallRpc(string name, List<RpcParam> ps)
        {
            string n = name.ToLowerInvariant();
            if (n.StartsWith("dbo.")) n = n.Substring(4);
            if (n.StartsWith("sys.")) n = n.Substring(4);
            switch (n)
            {
                case "sp_executesql":
                case "sp_prepexec":
                    {
                        int skip = n == "sp_prepexec" ? 1 : 0;
                        string stmt = ps.Count > skip + 1 && n == "sp_prepexec" ? ps[2].Value as string : ps.Count > 0 ? ps[0].Value as string : null;
                        if (n == "sp_prepexec")
                        {
                            int h;
                            lock (prepared) { h = ++nextHandle; prepared[h] = stmt; }
                            ps[0].Value = h;
                            if (ps[0].Name.Length > 0) vars[ps[0].Name] = new Var { Value = h, Type = NpgsqlDbType.Integer, PgType = "integer" };
                        }
                        int first = n == "sp_prepexec" ? 3 : 2;
                        BindParams(ps, first);
                        if (stmt != null) ExecBatch(stmt);
                        return;
                    }
                case "sp_prepare":
                    {
                        int h;
                        lock (prepared) { h = ++nextHandle; prepared[h] = ps[2].Value as string; }
                        ps[0].Value = h;
                        return;
                    }
                case "sp_execute":
                    {
                        string stmt;
                        lock (prepared) prepared.TryGetValue(Convert.ToInt32(ps[0].Value), out stmt);
                        if (stmt == null) throw new SqlError(8179, "Could not find prepared statement with handle " + ps[0].Value + ".");
                        BindParams(ps, 1);
                        ExecBatch(stmt);
                        return;
                    }
                case "sp_unprepare":
                    lock (prepared) prepared.Remove(Convert.ToInt32(ps[0].Value));
                    return;
                case "sp_reset_connection":
                    Reset(false);
                    return;
            }
            var args = ps.Select(p => Tuple.Create(p.Name.Length > 0 ? p.Name : null, ToVar(p))).ToList();
            CallProc(name, args);
        }

        void BindParams(List<RpcParam> ps, int first)
        {
            for (int i = first; i < ps.Count; i++)
            {
                var p = ps[i];
                string pname = p.Name.Length > 0 ? p.Name : "@P" + (i - first + 1);
                vars[pname] = ToVar(p);
            }
        }

        static NpgsqlDbType DbTypeOf(TypeInfo t)
        {
            switch (t.Type)
            {
                case Tds.Int1: case Tds.Int2: return NpgsqlDbType.Smallint;
                case Tds.Int4: return NpgsqlDbType.Integer;
                case Tds.Int8: return NpgsqlDbType.Bigint;
                case Tds.IntN: return t.MaxLen <= 2 ? NpgsqlDbType.Smallint : t.MaxLen == 4 ? NpgsqlDbType.Integer : NpgsqlDbType.Bigint;
                case Tds.Bit: case Tds.BitN: return NpgsqlDbType.Boolean;
                case Tds.DecimalN: case Tds.NumericN: case Tds.Money: case Tds.Money4: case Tds.MoneyN: return NpgsqlDbType.Numeric;
                case Tds.Flt4: return NpgsqlDbType.Real;
                case Tds.Flt8: return NpgsqlDbType.Double;
                case Tds.FltN: return t.MaxLen == 4 ? NpgsqlDbType.Real : NpgsqlDbType.Double;
                case Tds.DateTime: case Tds.DateTime4: case Tds.DateTimeN: case Tds.DateTime2N: return NpgsqlDbType.Timestamp;
                case Tds.DateN: return NpgsqlDbType.Date;
                case Tds.TimeN: return NpgsqlDbType.Time;
                case Tds.DateTimeOffsetN: return NpgsqlDbType.TimestampTz;
                case Tds.Guid: return NpgsqlDbType.Uuid;
                case Tds.BigVarBin: case Tds.BigBinary: case Tds.Image: return NpgsqlDbType.Bytea;
                default: return NpgsqlDbType.Unknown;
            }
        }

        static string PgTypeOf(TypeInfo t)
        {
            var d = DbTypeOf(t);
            return d == NpgsqlDbType.Unknown ? "text" : d == NpgsqlDbType.Double ? "double precision" : d == NpgsqlDbType.TimestampTz ? "timestamptz" : d.ToString().ToLowerInvariant();
        }

        static NpgsqlDbType DbTypeOfPg(string pgType)
        {
            string p = pgType.Split('(', ' ')[0];
            switch (p)
            {
                case "smallint": case "sqlstandin.tinyint": return NpgsqlDbType.Smallint;
                case "integer": return NpgsqlDbType.Integer;
                case "bigint": return NpgsqlDbType.Bigint;
                case "boolean": return NpgsqlDbType.Boolean;
                case "numeric": return NpgsqlDbType.Numeric;
                case "real": return NpgsqlDbType.Real;
                case "double": return NpgsqlDbType.Double;
                case "timestamp": return NpgsqlDbType.Timestamp;
                case "timestamptz": return NpgsqlDbType.TimestampTz;
                case "date": return NpgsqlDbType.Date;
                case "time": return NpgsqlDbType.Time;
                case "uuid": return NpgsqlDbType.Uuid;
                case "bytea": return NpgsqlDbType.Bytea;
                default: return NpgsqlDbType.Text;
            }
        }

        // ---------- PostgreSQL execution ----------

        void Raw(string sql)
        {
            using (var cmd = new NpgsqlCommand(sql, pg)) cmd.ExecuteNonQuery();
        }

        NpgsqlParameter Param(Var v)
        {
            object val = v.Value ?? DBNull.Value;
            var t = v.Type;
            if (t == NpgsqlDbType.Unknown || t == NpgsqlDbType.Text) { if (!(val is DBNull) && !(val is string)) val = TdsWriter.ToText(val); }
            else if (t == NpgsqlDbType.TimestampTz && val is DateTime d) val = DateTime.SpecifyKind(d.Kind == DateTimeKind.Local ? d.ToUniversalTime() : d, DateTimeKind.Utc);
            else if (t == NpgsqlDbType.Timestamp && val is DateTime d2 && d2.Kind != DateTimeKind.Unspecified) val = DateTime.SpecifyKind(d2, DateTimeKind.Unspecified);
            else if (t == NpgsqlDbType.Smallint && !(val is DBNull)) val = Convert.ToInt16(val);
            else if (t == NpgsqlDbType.Integer && !(val is DBNull)) val = Convert.ToInt32(val);
            else if (t == NpgsqlDbType.Bigint && !(val is DBNull)) val = Convert.ToInt64(val);
            else if (t == NpgsqlDbType.Numeric && !(val is DBNull)) val = Convert.ToDecimal(val);
            else if (t == NpgsqlDbType.Double && !(val is DBNull)) val = Convert.ToDouble(val);
            else if (t == NpgsqlDbType.Real && !(val is DBNull)) val = Convert.ToSingle(val);
            else if (t == NpgsqlDbType.Boolean && !(val is DBNull) && !(val is bool)) val = Convert.ToInt64(val) != 0;
            else if (t == NpgsqlDbType.Time && val is DateTime d3) val = d3.TimeOfDay;
            else if (t == NpgsqlDbType.Uuid && val is string gs) val = Guid.Parse(gs);
            return new NpgsqlParameter { Value = val, NpgsqlDbType = t };
        }

        /// <summary>A translator bound to this session's variables; used names collect in ps.</summary>
        Translator NewTranslator(List<NpgsqlParameter> ps)
        {
            var names = new List<string>();
            return new Translator
            {
                Variable = name =>
                {
                    if (!vars.TryGetValue(name, out var v)) throw new SqlError(137, "Must declare the scalar variable \"" + name + "\".", 15);
                    int i = names.FindIndex(x => string.Equals(x, name, StringComparison.OrdinalIgnoreCase));
                    if (i < 0) { names.Add(name); ps.Add(Param(v)); i = names.Count - 1; }
                    return "$" + (i + 1);
                },
                Global = Global,
            };
        }

        string Global(string name)
        {
            switch (name)
            {
                case "ROWCOUNT": return rowcount.ToString();
                // @@IDENTITY is translated to the same scope_identity() call. SQL Server's
                // @@IDENTITY differs from SCOPE_IDENTITY in that it also returns identities
                // inserted by triggers, so code that relies on that difference behaves differently
                // here.
                case "IDENTITY": return "scope_identity()";
                case "TRANCOUNT": return tranCount.ToString();
                case "SPID": return spid.ToString();
                // @@ERROR is always 0 because the translated SQL sees no error number. In SQL
                // Server it holds the number of the previous statement's error, and batches that
                // test it after a failing statement will not see the failure here.
                case "ERROR": return "0";
                // @@FETCH_STATUS is fixed at -1, so a loop over a T-SQL cursor that tests it stops
                // at once. In SQL Server the value follows each FETCH.
                case "FETCH_STATUS": return "-1";
                case "VERSION": return Translator.Literal("Microsoft SQL Server 2019 (RTM) - 15.0.2000.5 (X64) (SQL Server stand-in on PostgreSQL)");
                case "SERVERNAME": case "SERVICENAME": return "'SQLSTANDIN'";
                case "LANGUAGE": return "'us_english'";
                // @@OPTIONS, @@DATEFIRST and @@LOCK_TIMEOUT are constants here. SQL Server changes
                // them with the session's SET statements, such as SET DATEFIRST and SET
                // LOCK_TIMEOUT.
                case "OPTIONS": return "5496";
                case "MAX_PRECISION": return "38";
                case "DATEFIRST": return "7";
                case "LOCK_TIMEOUT": return "-1";
                default: throw new SqlError(137, "Must declare the scalar variable \"@@" + name + "\".", 15);
            }
        }

        NpgsqlCommand Command(string sql, List<NpgsqlParameter> ps)
        {
            var cmd = new NpgsqlCommand(sql, pg) { CommandTimeout = 0 };
            if (ps != null) foreach (var p in ps) cmd.Parameters.Add(p);
            return cmd;
        }

        /// <summary>Runs one PostgreSQL statement, inside a savepoint when a transaction is open so an error
        /// undoes only this statement. emit=false only collects the rows.</summary>
        List<object[]> Run(string sql, List<NpgsqlParameter> ps, ushort curCmd, bool emit)
        {
            if (Program.Trace) Console.Error.WriteLine("[" + spid + "] " + DateTime.Now.ToString("HH:mm:ss.fff ") + sql);
            bool sp = tranCount > 0;
            if (sp) Raw("SAVEPOINT sqlstandin_sp");
            List<object[]> last = null;
            try
            {
                using (var cmd = Command(sql, ps))
                {
                    lock (runLock) running = cmd;
                    try
                    {
                        var results = new List<(List<object[]> rows, System.Collections.ObjectModel.ReadOnlyCollection<Npgsql.Schema.NpgsqlDbColumn> schema, long affected)>();
                        using (var r = cmd.ExecuteReader())
                        {
                            do
                            {
                                if (r.FieldCount > 0) results.Add((ReadRows(r), emit ? r.GetColumnSchema() : null, 0));
                                else results.Add((null, null, r.RecordsAffected));
                            } while (r.NextResult());
                        }
                        foreach (var res in results)
                        {
                            if (res.rows != null)
                            {
                                last = res.rows;
                                rowcount = last.Count;
                                if (emit) { EmitRows(res.schema, res.rows); SetDone(0xC1, last.Count); }
                            }
                            else
                            {
                                rowcount = Math.Max(0, res.affected);
                                if (emit) SetDone(curCmd, curCmd == 0 ? -1 : rowcount);
                            }
                        }
                    }
                    finally { lock (runLock) running = null; }
                }
                if (sp) Raw("RELEASE SAVEPOINT sqlstandin_sp");
            }
            catch (PostgresException)
            {
                if (sp) { Raw("ROLLBACK TO SAVEPOINT sqlstandin_sp"); Raw("RELEASE SAVEPOINT sqlstandin_sp"); }
                throw;
            }
            return last;
        }

        object Scalar(string sql, List<NpgsqlParameter> ps)
        {
            var rows = Run(sql, ps, 0, false);
            return rows != null && rows.Count > 0 ? rows[rows.Count - 1][0] : null;
        }

        static List<object[]> ReadRows(NpgsqlDataReader r)
        {
            int n = r.FieldCount;
            var rows = new List<object[]>();
            while (r.Read())
            {
                var row = new object[n];
                for (int i = 0; i < n; i++)
                {
                    if (r.IsDBNull(i)) continue;
                    try { row[i] = r.GetValue(i); }
                    catch (Exception e) when (e is InvalidCastException || e is OverflowException || e is NotSupportedException) { row[i] = r.GetFieldValue<string>(i); }
                }
                rows.Add(row);
            }
            return rows;
        }

        void EmitRows(System.Collections.ObjectModel.ReadOnlyCollection<Npgsql.Schema.NpgsqlDbColumn> schema, List<object[]> rows)
        {
            int n = schema.Count;
            var types = new List<TypeInfo>();
            var names = new List<string>();
            for (int i = 0; i < n; i++)
            {
                var c = schema[i];
                names.Add(c.ColumnName == "?column?" ? "" : c.ColumnName);
                types.Add(ColumnType(c, rows, i));
            }
            FlushDone(true, 0);
            w.ColMetadata(types, names);
            foreach (var row in rows)
            {
                w.U8(0xD1);
                for (int i = 0; i < n; i++) w.Value(types[i], row[i]);
            }
        }

        TypeInfo ColumnType(Npgsql.Schema.NpgsqlDbColumn c, List<object[]> rows, int i)
        {
            string type = c.PostgresType?.Name ?? c.DataTypeName;
            switch (type)
            {
                case "boolean": return TypeInfo.Of(Tds.BitN, 1);
                case "smallint":
                    return TypeInfo.Of(Tds.IntN, c.TableOID != 0 && c.ColumnAttributeNumber.HasValue && Catalog.IsTinyint(pg, c.TableOID, c.ColumnAttributeNumber.Value) ? 1 : 2);
                case "integer": case "oid": return TypeInfo.Of(Tds.IntN, 4);
                case "bigint": return TypeInfo.Of(Tds.IntN, 8);
                case "real": return TypeInfo.Of(Tds.FltN, 4);
                case "double precision": return TypeInfo.Of(Tds.FltN, 8);
                case "money": return TypeInfo.Of(Tds.DecimalN, 0, 19, 4);
                case "numeric":
                    {
                        if (c.NumericPrecision.HasValue && c.NumericPrecision > 0)
                            return TypeInfo.Of(Tds.DecimalN, 0, (byte)Math.Min(38, c.NumericPrecision.Value), (byte)Math.Min(38, c.NumericScale ?? 0));
                        int scale = 0;
                        foreach (var row in rows)
                        {
                            if (row[i] is decimal d) scale = Math.Max(scale, (decimal.GetBits(d)[3] >> 16) & 0xFF);
                            else if (row[i] != null) row[i] = decimal.Parse(row[i].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                        }
                        return TypeInfo.Of(Tds.DecimalN, 0, 38, (byte)Math.Min(scale, 20));
                    }
                case "uuid": return TypeInfo.Of(Tds.Guid, 16);
                case "bytea":
                    return TypeInfo.Of(Tds.BigVarBin, rows.Any(x => x[i] is byte[] b && b.Length > 8000) ? 0xFFFF : 8000);
                case "timestamp without time zone": return TypeInfo.Of(Tds.DateTime2N, 0, 0, 7);
                case "timestamp with time zone": return TypeInfo.Of(Tds.DateTimeOffsetN, 0, 0, 7);
                case "date": return TypeInfo.Of(Tds.DateN);
                case "time without time zone": return TypeInfo.Of(Tds.TimeN, 0, 0, 7);
                default:
                    {
                        bool big = false;
                        foreach (var row in rows)
                        {
                            if (row[i] != null && !(row[i] is string)) row[i] = TdsWriter.ToText(row[i]);
                            if (row[i] is string s && s.Length > 4000) big = true;
                        }
                        // Every column type not matched above (text, varchar, char, json and
                        // others) reaches the client as NVARCHAR: 8000 bytes, which is 4000 UTF-16
                        // characters, or MAX once a value is longer than 4000 characters. A
                        // non-Unicode varchar column therefore arrives as Unicode, unlike in SQL
                        // Server, which would describe it as varchar.
                        return TypeInfo.Of(Tds.NVarChar, big ? 0xFFFF : 8000);
                    }
            }
        }

        SqlError ToSqlError(Exception e)
        {
            if (e is SqlError se) return se;
            if (e is PostgresException pe) return Errors.Map(pe, db);
            if (e is NpgsqlException ne && ne.InnerException is TimeoutException) return new SqlError(-2, "Execution Timeout Expired.");
            return new SqlError(50000, e.Message);
        }
    }
}
