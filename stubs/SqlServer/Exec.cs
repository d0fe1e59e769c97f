// Stand-in for Microsoft SQL Server: runs T-SQL batches statement by statement on PostgreSQL.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    public sealed partial class Session
    {
        List<Tok> t;

        void ExecBatch(string text)
        {
            // Batches run from EXEC, sp_executesql and sp_msforeachtable may nest only 16 deep
            // here, while SQL Server allows 32 levels before error 217.
            if (++depth > 16) throw new SqlError(217, "Maximum nesting level exceeded (limit 16).");
            var saved = t;
            try
            {
                t = Translator.Tokenize(text);
                ExecRange(0, t.Count);
            }
            finally { t = saved; depth--; }
        }

        void ExecRange(int s, int e)
        {
            int i = s;
            while (i < e)
            {
                if (attention) return;
                i = ExecStatement(i, e, true);
            }
        }

        string Sql(int s, int e, List<NpgsqlParameter> ps)
        {
            return NewTranslator(ps).Translate(t, s, e);
        }

        int SkipSemis(int i, int e)
        {
            while (i < e && t[i].IsOp(";")) i++;
            return i;
        }

        /// <summary>Index of the END that closes the BEGIN (or CASE) at i.</summary>
        int BlockEnd(int i, int e)
        {
            int d = 0;
            for (int j = i; j < e; j++)
            {
                if ((t[j].Is("BEGIN") && !(j + 1 < e && (t[j + 1].Is("TRAN") || t[j + 1].Is("TRANSACTION") || t[j + 1].Is("DISTRIBUTED")))) || t[j].Is("CASE")) d++;
                else if (t[j].Is("END")) { d--; if (d == 0) return j; }
            }
            throw new SqlError(102, "Incorrect syntax near 'BEGIN': END is missing.");
        }

        /// <summary>Runs (or, with run=false, skips) the statement at i; returns the index after it.</summary>
        int ExecStatement(int i, int e, bool run)
        {
            i = SkipSemis(i, e);
            if (i >= e) return e;
            var k = t[i];
            string u = k.Kind == K.Word ? k.Up : "";
            if (u == "IF" || u == "WHILE")
            {
                int condEnd = Translator.StatementEnd(t, i, e);
                int bodyEnd = ExecStatement(condEnd, e, false);
                int after = SkipSemis(bodyEnd, e);
                int elseEnd = -1;
                if (u == "IF" && after < e && t[after].Is("ELSE")) elseEnd = ExecStatement(after + 1, e, false);
                if (run)
                {
                    if (u == "IF")
                    {
                        if (Condition(i + 1, condEnd)) ExecStatement(condEnd, e, true);
                        else if (elseEnd >= 0) ExecStatement(after + 1, e, true);
                    }
                    else
                    {
                        // A WHILE loop stops without a message after 100000 passes here, while SQL
                        // Server keeps running it until its condition fails.
                        for (int n = 0; n < 100000 && !attention && Condition(i + 1, condEnd); n++) ExecStatement(condEnd, e, true);
                    }
                }
                return elseEnd >= 0 ? elseEnd : bodyEnd;
            }
            if (u == "BEGIN" && i + 1 < e && (t[i + 1].Is("TRY")))
            {
                int tryEnd = BlockEnd(i, e);
                int next = tryEnd + 2;
                int catchStart = -1, catchEnd = -1;
                if (next + 1 < e && t[next].Is("BEGIN") && t[next + 1].Is("CATCH")) { catchStart = next; catchEnd = BlockEnd(next, e); next = catchEnd + 2; }
                if (run)
                {
                    var savedDone = pendingDone;
                    try { ExecRange(i + 2, tryEnd); }
                    catch (Exception ex) when (ex is SqlError || ex is PostgresException)
                    {
                        pendingDone = savedDone;
                        if (catchStart >= 0) ExecRange(catchStart + 2, catchEnd);
                    }
                }
                return Math.Min(next, e);
            }
            if (u == "BEGIN" && !(i + 1 < e && (t[i + 1].Is("TRAN") || t[i + 1].Is("TRANSACTION") || t[i + 1].Is("DISTRIBUTED"))))
            {
                int end = BlockEnd(i, e);
                if (run) ExecRange(i + 1, end);
                return end + 1;
            }
            int stEnd = Translator.StatementEnd(t, i, e);
            if (run) Simple(i, stEnd);
            return stEnd;
        }

        bool Condition(int s, int e)
        {
            var ps = new List<NpgsqlParameter>();
            string cond = Sql(s, e, ps);
            var v = Scalar("SELECT CASE WHEN " + cond + " THEN 1 ELSE 0 END", ps);
            return Convert.ToInt32(v) == 1;
        }

        object Eval(int s, int e, string pgType)
        {
            var ps = new List<NpgsqlParameter>();
            string x = Sql(s, e, ps);
            return Scalar("SELECT " + (pgType == null ? x : "CAST((" + x + ") AS " + pgType + ")"), ps);
        }

        string Name(int i) { return t[i].Kind == K.Str || t[i].Kind == K.Ident || t[i].Kind == K.Word ? t[i].Text : throw new SqlError(102, "Incorrect syntax near '" + t[i].Text + "'."); }

        /// <summary>The last part of a dotted name starting at i, and the index after it.</summary>
        (string schema, string name, int next) MultiName(int i, int e)
        {
            var parts = new List<string> { Name(i) };
            int j = i + 1;
            while (j + 1 < e && t[j].IsOp("."))
            {
                if (t[j + 1].IsOp(".")) { j++; continue; }
                parts.Add(Name(j + 1)); j += 2;
            }
            return (parts.Count > 1 ? parts[parts.Count - 2] : "dbo", parts[parts.Count - 1], j);
        }

        static string QName(string schema, string name) { return Translator.Quote(schema) + "." + Translator.Quote(name); }

        void RequireSa(string what)
        {
            if (!login.Equals("sa", StringComparison.OrdinalIgnoreCase))
                throw new SqlError(262, what + " permission denied in database '" + db + "'.", 14);
        }

        // ---------- simple statements ----------

        void Simple(int s, int e)
        {
            var k = t[s];
            string u = k.Kind == K.Word ? k.Up : "";
            string u1 = s + 1 < e && t[s + 1].Kind == K.Word ? t[s + 1].Up : "";
            switch (u)
            {
                case "USE":
                    Use(Name(s + 1));
                    return;
                case "SET":
                    SetStatement(s, e);
                    return;
                case "DECLARE":
                    Declare(s, e);
                    return;
                case "PRINT":
                    {
                        var v = Eval(s + 1, e, null);
                        FlushDone(true, 0);
                        w.Message(false, 0, 1, 0, TdsWriter.ToText(v) ?? "");
                        return;
                    }
                case "RAISERROR":
                    {
                        int close = e - 1;
                        while (close > s && !t[close].IsOp(")")) close--;
                        // The state argument is never read. Each format specifier is replaced by
                        // the plain text of its value, so width, precision and flags have no
                        // effect. A numeric first argument is output as its digits, whereas SQL
                        // Server looks it up in sys.messages.
                        var args = Args(s + 2, close);
                        string msg = TdsWriter.ToText(Eval(args[0].Item1, args[0].Item2, null)) ?? "";
                        int sev = Convert.ToInt32(Eval(args[1].Item1, args[1].Item2, null));
                        for (int a = 3; a < args.Count; a++)
                        {
                            var val = TdsWriter.ToText(Eval(args[a].Item1, args[a].Item2, null)) ?? "(null)";
                            var m = Regex.Match(msg, "%[-+ 0#]*\\d*[sdiuxX]");
                            if (m.Success) msg = msg.Substring(0, m.Index) + val + msg.Substring(m.Index + m.Length);
                        }
                        if (sev > 10) throw new SqlError(50000, msg, (byte)Math.Min(sev, 25));
                        FlushDone(true, 0);
                        w.Message(false, 50000, 1, (byte)sev, msg);
                        return;
                    }
                case "THROW":
                    {
                        var args = Args(s, e);
                        // THROW with no arguments, which rethrows the caught error in SQL Server,
                        // is rejected here. With arguments, the state value is not used.
                        if (args.Count < 3) throw new SqlError(50000, "THROW without arguments is not supported by the stand-in.");
                        args[0] = Tuple.Create(s + 1, args[0].Item2);
                        int num = Convert.ToInt32(Eval(args[0].Item1, args[0].Item2, null));
                        throw new SqlError(num, TdsWriter.ToText(Eval(args[1].Item1, args[1].Item2, null)));
                    }
                case "RETURN":
                    throw new ReturnSignal();
                case "BEGIN":
                    BeginTran();
                    return;
                case "COMMIT":
                    if (tranCount == 0) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                    CommitTran();
                    return;
                case "ROLLBACK":
                    if (s + 2 < e && (u1 == "TRAN" || u1 == "TRANSACTION") && tranCount > 0 && !t[s + 2].IsOp(";"))
                    {
                        string name = t[s + 2].Text;
                        // A name that matches no savepoint falls through to a full rollback here.
                        // SQL Server raises error 6401 unless the name is that of the outermost
                        // transaction.
                        try { Raw("ROLLBACK TO SAVEPOINT " + Translator.Quote("sp_" + name)); return; } catch (PostgresException) { }
                    }
                    RollbackTran();
                    return;
                case "SAVE":
                    if (tranCount == 0) throw new SqlError(628, "Cannot issue SAVE TRANSACTION when there is no active transaction.");
                    Raw("SAVEPOINT " + Translator.Quote("sp_" + t[s + 2].Text));
                    return;
                case "EXEC":
                case "EXECUTE":
                    ExecStatementExec(s, e);
                    return;
                // GRANT, DENY and REVOKE change no permissions here; SQL Server applies them.
                case "GRANT": case "DENY": case "REVOKE": case "CHECKPOINT": case "GO":
                    return;
                case "DBCC":
                    Dbcc(s, e);
                    return;
                case "BACKUP":
                    Backup(s, e);
                    return;
                case "RESTORE":
                    Restore(s, e);
                    return;
                case "CREATE":
                    Create(s, e);
                    return;
                case "ALTER":
                    Alter(s, e);
                    return;
                case "DROP":
                    Drop(s, e);
                    return;
                case "TRUNCATE":
                    {
                        var ps = new List<NpgsqlParameter>();
                        Run(Sql(s, e, ps) + " RESTART IDENTITY", ps, 0, true);
                        return;
                    }
                case "SELECT":
                    if (SelectAssign(s, e)) return;
                    break;
            }
            ushort cmd = u == "SELECT" || u == "WITH" ? (ushort)0xC1 : u == "INSERT" ? (ushort)0xC3 : u == "UPDATE" ? (ushort)0xC5 : u == "DELETE" ? (ushort)0xC4 : (ushort)0;
            var p = new List<NpgsqlParameter>();
            var tr = NewTranslator(p);
            if (cmd != 0) tr.Resolve = n => Catalog.ResolveName(db, n);
            Run(tr.Translate(t, s, e), p, cmd, true);
        }

        // ---------- BACKUP / RESTORE: PostgreSQL's own dump (pg_dump -Fc) in the file the SQL names ----------

        /// <summary>A name, string or variable at i, as text.</summary>
        string Operand(int i)
        {
            return t[i].Kind == K.Var || t[i].Kind == K.Str ? TdsWriter.ToText(Eval(i, i + 1, null)) : Name(i);
        }

        string DiskFile(int s, int e)
        {
            for (int i = s; i + 2 < e; i++)
                if (t[i].Is("DISK") && t[i + 1].IsOp("=")) return Operand(i + 2);
            throw new SqlError(50000, "The SQL Server stand-in supports backups TO DISK / FROM DISK only.");
        }

        /// <summary>Runs pg_dump or pg_restore as the stand-in's PostgreSQL user; returns its output.</summary>
        static string PgTool(string tool, params string[] args)
        {
            var b = new NpgsqlConnectionStringBuilder(Catalog.AdminConnectionString);
            var psi = new System.Diagnostics.ProcessStartInfo(tool) { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            foreach (var a in new[] { "-h", b.Host, "-p", b.Port.ToString(), "-U", b.Username }.Concat(args)) psi.ArgumentList.Add(a);
            if (b.Password != null) psi.Environment["PGPASSWORD"] = b.Password;
            using (var p = System.Diagnostics.Process.Start(psi))
            {
                var err = p.StandardError.ReadToEndAsync();
                string o = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new SqlError(3013, tool + ": " + err.Result.Trim() + " BACKUP/RESTORE is terminating abnormally.");
                return o;
            }
        }

        void Backup(int s, int e)
        {
            RequireSa("BACKUP DATABASE");
            if (!t[s + 1].Is("DATABASE")) throw new SqlError(50000, "The SQL Server stand-in supports BACKUP DATABASE only.");
            string name = Operand(s + 2), found = Catalog.FindDatabase(name);
            if (found == null) throw new SqlError(911, "Database '" + name + "' does not exist. Make sure that the name is entered correctly.");
            PgTool("pg_dump", "-Fc", "-f", DiskFile(s, e), "-d", found);
            FlushDone(true, 0);
            // The message carries no page counts or timing, and options after WITH (INIT,
            // COMPRESSION and the like) are ignored. The file is a PostgreSQL archive that SQL
            // Server cannot restore.
            w.Message(false, 3014, 1, 0, "BACKUP DATABASE successfully processed.");
        }

        void Restore(int s, int e)
        {
            RequireSa("RESTORE");
            string file = DiskFile(s, e);
            // The dump's table of contents names the database it came from: its logical file names.
            string toc = PgTool("pg_restore", "-l", file);
            if (t[s + 1].Is("FILELISTONLY"))
            {
                var m = Regex.Match(toc, @"dbname: (\S+)");
                string logical = Translator.Literal(m.Success ? m.Groups[1].Value : "data");
                // SQL Server's FILELISTONLY returns many more columns (file group, sizes, file ids
                // and others); this result has only LogicalName, PhysicalName and Type.
                Run("SELECT " + logical + "::text AS \"LogicalName\", " + logical + " || '.mdf' AS \"PhysicalName\", 'D'::text AS \"Type\" UNION ALL " +
                    "SELECT " + logical + " || '_log', " + logical + " || '_log.ldf', 'L'", null, 0xC1, true);
                return;
            }
            if (!t[s + 1].Is("DATABASE")) throw new SqlError(50000, "The SQL Server stand-in supports RESTORE DATABASE and RESTORE FILELISTONLY only.");
            string name = Operand(s + 2);
            if (Catalog.FindDatabase(name) == null) Catalog.CreateDatabase(name);
            string found = Catalog.FindDatabase(name);
            if (found == db) throw new SqlError(3102, "RESTORE cannot process database '" + name + "' because it is in use by this session.");
            // REPLACE: the database keeps its settings and grants, its schemas are replaced by the dump's (MOVE is PostgreSQL's own business).
            using (var c = Catalog.Open(found))
            using (var cmd = new NpgsqlCommand("DO $$ DECLARE n text; BEGIN FOR n IN SELECT nspname FROM pg_namespace WHERE nspname NOT LIKE 'pg\\_%' AND nspname NOT IN ('information_schema', 'public') LOOP EXECUTE format('DROP SCHEMA %I CASCADE', n); END LOOP; END $$", c))
                cmd.ExecuteNonQuery();
            PgTool("pg_restore", "--exit-on-error", "--single-transaction", "-d", found, file);
            Catalog.SchemaChanged(found);
            FlushDone(true, 0);
            w.Message(false, 3014, 1, 0, "RESTORE DATABASE successfully processed.");
        }

        List<Tuple<int, int>> Args(int s, int e)
        {
            var r = new List<Tuple<int, int>>();
            int d = 0, st = s;
            for (int i = s; i < e; i++)
            {
                if (t[i].IsOp("(")) d++;
                else if (t[i].IsOp(")")) d--;
                else if (d == 0 && t[i].IsOp(",")) { r.Add(Tuple.Create(st, i)); st = i + 1; }
            }
            if (e > st) r.Add(Tuple.Create(st, e));
            return r;
        }

        void Use(string name)
        {
            var found = Catalog.FindDatabase(name);
            if (found == null) throw new SqlError(911, "Database '" + name + "' does not exist. Make sure that the name is entered correctly.");
            if (!Catalog.HasAccess(login, found))
                throw new SqlError(916, "The server principal \"" + login + "\" is not able to access the database \"" + found + "\" under the current security context.", 14);
            if (found == db) return;
            // SQL Server allows USE inside an open transaction; here it fails while one is open.
            if (tranCount > 0) throw new SqlError(50000, "The stand-in cannot change the database inside a transaction.");
            string old = db;
            Connect(found);
            FlushDone(true, 0);
            w.EnvChange(1, db, old);
            w.Message(false, 5701, 1, 0, "Changed database context to '" + db + "'.");
        }

        void SetStatement(int s, int e)
        {
            if (t[s + 1].Kind == K.Var)
            {
                string name = t[s + 1].Text;
                if (!vars.TryGetValue(name, out var v)) throw new SqlError(137, "Must declare the scalar variable \"" + name + "\".", 15);
                int x = s + 2;
                string op = t[x].Text;
                if (op == "=") v.Value = Eval(x + 1, e, v.PgType);
                else if (op == "+=" || op == "-=")
                {
                    var ps = new List<NpgsqlParameter>();
                    string rhs = Sql(x + 1, e, ps);
                    string self = NewTranslator(ps).Variable(name);
                    v.Value = Scalar("SELECT CAST((" + self + (op == "+=" ? " + " : " - ") + "(" + rhs + ")) AS " + v.PgType + ")", ps);
                }
                return;
            }
            string opt = t[s + 1].Up ?? "";
            if (opt == "NOCOUNT") { nocount = t[s + 2].Is("ON"); return; }
            if (opt == "TRANSACTION" && s + 4 < e)
            {
                string lvl = string.Join(" ", t.GetRange(s + 4, e - s - 4).Select(x => x.Text.ToUpperInvariant()));
                isolation = lvl == "SNAPSHOT" ? "REPEATABLE READ" : lvl;
                if (tranCount == 0) Raw("SET SESSION CHARACTERISTICS AS TRANSACTION ISOLATION LEVEL " + isolation);
                return;
            }
            // IDENTITY_INSERT ON is accepted and does nothing. Identity columns are made GENERATED
            // BY DEFAULT, so explicit values go in without it, where SQL Server raises error 544.
            // OFF only moves the sequence past the table's largest value.
            if (opt == "IDENTITY_INSERT" && t[e - 1].Is("OFF"))
            {
                var (sch, tbl, _) = MultiName(s + 2, e - 1);
                ResyncIdentity(sch, tbl);
                return;
            }
            // Other session options (ANSI_NULLS, QUOTED_IDENTIFIER, XACT_ABORT, LANGUAGE, DATEFORMAT, ...) are accepted and ignored.
        }

        void ResyncIdentity(string sch, string tbl)
        {
            using (var cmd = new NpgsqlCommand("SELECT attname FROM pg_attribute WHERE attrelid = to_regclass($1) AND attidentity <> ''", pg))
            {
                cmd.Parameters.Add(new NpgsqlParameter { Value = QName(sch, tbl) });
                var col = cmd.ExecuteScalar() as string;
                if (col == null) return;
                Raw("SELECT setval(pg_get_serial_sequence(" + Translator.Literal(QName(sch, tbl)) + ", " + Translator.Literal(col) + "), " +
                    "coalesce((SELECT max(" + Translator.Quote(col) + ") FROM " + QName(sch, tbl) + "), 1), " +
                    "(SELECT max(" + Translator.Quote(col) + ") FROM " + QName(sch, tbl) + ") IS NOT NULL)");
            }
        }

        void Declare(int s, int e)
        {
            foreach (var a in Args(s + 1, e))
            {
                int i = a.Item1;
                if (t[i].Kind != K.Var) throw new SqlError(102, "Incorrect syntax near '" + t[i].Text + "'.");
                string name = t[i].Text;
                i++;
                if (i < a.Item2 && t[i].Is("AS")) i++;
                if (i < a.Item2 && (t[i].Is("TABLE") || t[i].Is("CURSOR")))
                    throw new SqlError(50000, "Table variables and cursors are not supported by the SQL Server stand-in.");
                int te = Translator.TypeEnd(t, i, a.Item2);
                string pgType = Translator.MapType(t, i, te, false);
                var v = new Var { PgType = pgType, Type = DbTypeOfPg(pgType) };
                // Declaring a name again silently replaces the variable, whereas SQL Server
                // rejects a duplicate DECLARE in the same batch with error 134.
                vars[name] = v;
                if (te < a.Item2 && t[te].IsOp("=")) v.Value = Eval(te + 1, a.Item2, pgType);
            }
        }

        /// <summary>SELECT @a = x, @b = y FROM ...: assigns from the last row; true if it was one.</summary>
        bool SelectAssign(int s, int e)
        {
            int i = s + 1;
            if (i >= e || t[i].Kind != K.Var || i + 1 >= e || !t[i + 1].IsOp("=")) return false;
            var targets = new List<string>();
            var toks = new List<Tok> { t[s] };
            int d = 0;
            for (int j = s + 1; j < e; j++)
            {
                if (t[j].IsOp("(")) d++;
                else if (t[j].IsOp(")")) d--;
                bool itemStart = d == 0 && (j == s + 1 || t[j - 1].IsOp(","));
                if (itemStart && t[j].Kind == K.Var && j + 1 < e && t[j + 1].IsOp("=")) { targets.Add(t[j].Text); j++; continue; }
                toks.Add(t[j]);
            }
            var saved = t;
            List<object[]> rows;
            try
            {
                var ps = new List<NpgsqlParameter>();
                string sql = NewTranslator(ps).Translate(toks, 0, toks.Count);
                rows = Run(sql, ps, 0xC1, false);
            }
            finally { t = saved; }
            if (rows != null && rows.Count > 0)
            {
                var last = rows[rows.Count - 1];
                for (int c = 0; c < targets.Count; c++)
                {
                    if (!vars.TryGetValue(targets[c], out var v)) throw new SqlError(137, "Must declare the scalar variable \"" + targets[c] + "\".", 15);
                    // The row value is stored as returned, without conversion to the variable's
                    // declared type, whereas SQL Server converts it on assignment.
                    v.Value = last[c];
                }
            }
            rowcount = rows?.Count ?? 0;
            return true;
        }

        void Dbcc(int s, int e)
        {
            // Only CHECKIDENT with RESEED does anything here. Other DBCC commands return with no
            // message, and so does CHECKIDENT without RESEED, which in SQL Server reports the
            // current identity value.
            if (!t[s + 1].Is("CHECKIDENT")) return;
            var args = Args(s + 3, e - 1);
            var tname = TdsWriter.ToText(Eval(args[0].Item1, args[0].Item2, null));
            var parts = Errors.SplitName(tname);
            string sch = parts.Count > 1 ? parts[parts.Count - 2] : "dbo", tbl = parts[parts.Count - 1];
            if (args.Count >= 3 && t[args[1].Item1].Is("RESEED"))
            {
                long seed = Convert.ToInt64(Eval(args[2].Item1, args[2].Item2, null));
                var col = Convert.ToString(Scalar("SELECT attname::text FROM pg_attribute WHERE attrelid = to_regclass(" + Translator.Literal(QName(sch, tbl)) + ") AND attidentity <> ''", null));
                if (string.IsNullOrEmpty(col)) throw new SqlError(7997, "'" + tbl + "' does not contain an identity column.");
                var seq = Convert.ToString(Scalar("SELECT pg_get_serial_sequence(" + Translator.Literal(QName(sch, tbl)) + ", " + Translator.Literal(col) + ")", null));
                // As in SQL Server: a table that never had rows starts at the seed, otherwise at seed + 1.
                bool called = Scalar("SELECT is_called FROM " + seq, null) is bool bc && bc;
                Raw("SELECT setval(" + Translator.Literal(seq) + ", " + seed + ", " + (called ? "true" : "false") + ")");
            }
        }

        // ---------- EXEC ----------

        void ExecStatementExec(int s, int e)
        {
            int i = s + 1;
            if (t[i].IsOp("("))
            {
                var sql = TdsWriter.ToText(Eval(i, e, null));
                if (sql != null) ExecBatch(sql);
                return;
            }
            // The return-code variable in EXEC @rc = proc is skipped and never set here, unlike in
            // SQL Server.
            if (t[i].Kind == K.Var && i + 1 < e && t[i + 1].IsOp("=")) i += 2;
            // EXEC @v runs the variable's text as a batch here, and an undeclared variable runs
            // nothing. SQL Server treats @v as holding a procedure name and reports error 137 for
            // an undeclared one.
            if (t[i].Kind == K.Var)
            {
                var sql = TdsWriter.ToText(vars.TryGetValue(t[i].Text, out var sv) ? sv.Value : null);
                if (sql != null) ExecBatch(sql);
                return;
            }
            var (sch, name, next) = MultiName(i, e);
            var args = new List<Tuple<string, Var>>();
            foreach (var a in Args(next, e))
            {
                int j = a.Item1, end = a.Item2;
                string pname = null;
                if (t[j].Kind == K.Var && j + 1 < end && t[j + 1].IsOp("=")) { pname = t[j].Text; j += 2; }
                bool output = end - 1 > j && (t[end - 1].Is("OUTPUT") || t[end - 1].Is("OUT"));
                if (output) end--;
                Var v;
                if (t[j].Kind == K.Var && end == j + 1 && !t[j].Text.StartsWith("@@"))
                {
                    if (!vars.TryGetValue(t[j].Text, out v)) throw new SqlError(137, "Must declare the scalar variable \"" + t[j].Text + "\".", 15);
                    if (!output) v = new Var { Value = v.Value, Type = v.Type, PgType = v.PgType };
                }
                else if ((t[j].Kind == K.Ident || t[j].Kind == K.Word && !t[j].Is("NULL") && !t[j].Is("DEFAULT")) && end == j + 1)
                    v = new Var { Value = t[j].Text, Type = NpgsqlDbType.Unknown, PgType = "text" };
                else if (t[j].Is("DEFAULT") && end == j + 1) v = null;
                else
                {
                    var val = Eval(j, end, null);
                    v = new Var { Value = val, Type = val is string || val == null ? NpgsqlDbType.Unknown : DbTypeOfValue(val), PgType = "text" };
                }
                args.Add(Tuple.Create(pname, v));
            }
            CallProc(name, args);
        }

        static NpgsqlDbType DbTypeOfValue(object v)
        {
            switch (v)
            {
                case int _: return NpgsqlDbType.Integer;
                case long _: return NpgsqlDbType.Bigint;
                case short _: return NpgsqlDbType.Smallint;
                case bool _: return NpgsqlDbType.Boolean;
                case decimal _: return NpgsqlDbType.Numeric;
                case double _: return NpgsqlDbType.Double;
                case DateTime _: return NpgsqlDbType.Timestamp;
                case Guid _: return NpgsqlDbType.Uuid;
                case byte[] _: return NpgsqlDbType.Bytea;
                default: return NpgsqlDbType.Unknown;
            }
        }

        static object Arg(List<Tuple<string, Var>> args, int pos, string name)
        {
            var named = args.FirstOrDefault(a => a.Item1 != null && a.Item1.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (named != null) return named.Item2?.Value;
            return pos < args.Count && args[pos].Item1 == null ? args[pos].Item2?.Value : null;
        }

        /// <summary>Stored procedures: the system ones the project and EF6 use, else a PostgreSQL function of that name.</summary>
        void CallProc(string name, List<Tuple<string, Var>> args)
        {
            string n = name.ToLowerInvariant();
            if (n.StartsWith("dbo.") || n.StartsWith("sys.")) n = n.Substring(4);
            switch (n)
            {
                case "sp_executesql":
                    {
                        string stmt = TdsWriter.ToText(Arg(args, 0, "@stmt"));
                        var saved = vars;
                        vars = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
                        var decl = TdsWriter.ToText(Arg(args, 1, "@params"));
                        var declared = decl == null ? new List<string>() : Regex.Matches(decl, "@\\w+").Select(m => m.Value).ToList();
                        int pos = 0;
                        foreach (var a in args.Skip(2))
                        {
                            string pname = a.Item1 ?? (pos < declared.Count ? declared[pos] : "@P" + pos);
                            pos++;
                            if (a.Item2 != null) vars[pname] = a.Item2;
                        }
                        try { if (stmt != null) ExecBatch(stmt); }
                        finally { vars = saved; }
                        return;
                    }
                case "sp_rename":
                    Rename(TdsWriter.ToText(Arg(args, 0, "@objname")), TdsWriter.ToText(Arg(args, 1, "@newname")), TdsWriter.ToText(Arg(args, 2, "@objtype")));
                    // SQL Server also prints a caution that renaming may break scripts; no such
                    // message is sent here.
                    SetDone(0, -1);
                    return;
                case "sp_msforeachtable":
                    {
                        string cmd = TdsWriter.ToText(Arg(args, 0, "@command1"));
                        // Only tables in schema dbo are visited, and only @command1 with ? as its
                        // placeholder is used. SQL Server's procedure covers every schema and
                        // honours @command2, @command3, @replacechar and @whereand.
                        var tables = Run("SELECT n.nspname::text, c.relname::text FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace WHERE c.relkind IN ('r', 'p') AND n.nspname = 'dbo' ORDER BY 2", null, 0, false);
                        foreach (var row in tables)
                            ExecBatch(cmd.Replace("?", "[" + row[0] + "].[" + row[1] + "]"));
                        return;
                    }
                // sp_addrolemember and sp_droprolemember leave role membership unchanged here.
                case "sp_addrolemember":
                    return;
                case "sp_droprolemember":
                    return;
                case "sp_addlogin":
                    RequireSa("CREATE LOGIN");
                    Catalog.CreateLogin(TdsWriter.ToText(Arg(args, 0, "@loginame")), TdsWriter.ToText(Arg(args, 1, "@passwd")) ?? "");
                    return;
                case "sp_droplogin":
                    RequireSa("DROP LOGIN");
                    Catalog.DropLogin(TdsWriter.ToText(Arg(args, 0, "@loginame")));
                    return;
                case "sp_password":
                    // The parameters are @old, @new and @loginame by position. Unlike in SQL
                    // Server, the old password is not checked, and no permission is needed to
                    // change another login's password.
                    Catalog.SetPassword(TdsWriter.ToText(Arg(args, 2, "@loginame")) ?? login, TdsWriter.ToText(Arg(args, 1, "@new")));
                    return;
            }
            // Any other name: a PostgreSQL function in the current database.
            var ps = new List<NpgsqlParameter>();
            // The schema part of the name is dropped, so dbo.p and s.p reach the same function
            // through the search path, unlike SQL Server.
            var sb = new StringBuilder("SELECT * FROM " + Translator.Quote(name.Contains('.') ? name.Substring(name.LastIndexOf('.') + 1) : name) + "(");
            for (int i = 0; i < args.Count; i++)
            {
                if (i > 0) sb.Append(", ");
                if (args[i].Item1 != null) sb.Append(Translator.Quote(args[i].Item1.TrimStart('@'))).Append(" => ");
                ps.Add(Param(args[i].Item2 ?? new Var { Type = NpgsqlDbType.Unknown }));
                sb.Append("$" + ps.Count);
            }
            sb.Append(")");
            try { Run(sb.ToString(), ps, 0, true); }
            catch (PostgresException pe) when (pe.SqlState == "42883")
            {
                throw new SqlError(2812, "Could not find stored procedure '" + name + "'.");
            }
        }

        void Rename(string objname, string newname, string objtype)
        {
            var parts = Errors.SplitName(objname);
            string type = (objtype ?? "OBJECT").ToUpperInvariant();
            if (type == "COLUMN")
            {
                string col = parts[parts.Count - 1], tbl = parts[parts.Count - 2], sch = parts.Count > 2 ? parts[parts.Count - 3] : "dbo";
                Raw("ALTER TABLE " + QName(sch, tbl) + " RENAME COLUMN " + Translator.Quote(col) + " TO " + Translator.Quote(newname));
            }
            else if (type == "INDEX")
            {
                string idx = parts[parts.Count - 1], tbl = parts[parts.Count - 2], sch = parts.Count > 2 ? parts[parts.Count - 3] : "dbo";
                Raw("ALTER INDEX " + QName(sch, tbl + "_" + idx) + " RENAME TO " + Translator.Quote(tbl + "_" + newname));
            }
            else
            {
                string obj = parts[parts.Count - 1], sch = parts.Count > 1 ? parts[parts.Count - 2] : "dbo";
                var isTable = Scalar("SELECT to_regclass(" + Translator.Literal(QName(sch, obj)) + ") IS NOT NULL", null);
                if (isTable is bool b && b)
                {
                    Raw("ALTER TABLE " + QName(sch, obj) + " RENAME TO " + Translator.Quote(newname));
                    var idx = Run("SELECT c.relname::text FROM pg_class c JOIN pg_index i ON i.indexrelid = c.oid WHERE i.indrelid = to_regclass(" +
                        Translator.Literal(QName(sch, newname)) + ") AND left(c.relname, " + (obj.Length + 1) + ") = " + Translator.Literal(obj + "_"), null, 0, false);
                    foreach (var row in idx)
                        Raw("ALTER INDEX " + QName(sch, (string)row[0]) + " RENAME TO " + Translator.Quote(newname + "_" + ((string)row[0]).Substring(obj.Length + 1)));
                }
                else
                {
                    var tbl = Scalar("SELECT conrelid::regclass::text FROM pg_constraint WHERE conname = " + Translator.Literal(Translator.Shorten(obj)), null) as string;
                    if (tbl == null) throw new SqlError(15248, "Either the parameter @objname is ambiguous or the claimed @objtype (" + type + ") is wrong.");
                    Raw("ALTER TABLE " + tbl + " RENAME CONSTRAINT " + Translator.Quote(obj) + " TO " + Translator.Quote(newname));
                }
            }
            Catalog.SchemaChanged(db);
        }

        // ---------- DDL ----------

        void Create(int s, int e)
        {
            int i = s + 1;
            string what = t[i].Up ?? "";
            if (what == "DATABASE")
            {
                RequireSa("CREATE DATABASE");
                // Only the name is used; file specifications, COLLATE and the other CREATE
                // DATABASE options are ignored.
                Catalog.CreateDatabase(Name(i + 1));
                return;
            }
            if (what == "LOGIN")
            {
                RequireSa("CREATE LOGIN");
                string name = Name(i + 1);
                Catalog.CreateLogin(name, Password(i + 2, e) ?? "");
                return;
            }
            if (what == "USER")
            {
                string user = Name(i + 1);
                string forLogin = user;
                for (int j = i + 2; j + 1 < e; j++) if (t[j].Is("LOGIN")) forLogin = Name(j + 1);
                Catalog.CreateUser(user, forLogin, db);
                return;
            }
            if (what == "TABLE")
            {
                DdlRun(CreateTable(s, e));
                return;
            }
            int x = i;
            bool unique = false;
            // CLUSTERED is dropped, so the PostgreSQL index does not order the table's rows as a
            // clustered index does in SQL Server. WITH (...) options are skipped below.
            while (x < e && (t[x].Is("UNIQUE") || t[x].Is("CLUSTERED") || t[x].Is("NONCLUSTERED"))) { if (t[x].Is("UNIQUE")) unique = true; x++; }
            if (x < e && t[x].Is("INDEX"))
            {
                string idx = Name(x + 1);
                var (sch, tbl, next) = MultiName(x + 3, e);
                int close = next;
                int d = 0;
                for (; close < e; close++) { if (t[close].IsOp("(")) d++; else if (t[close].IsOp(")")) { d--; if (d == 0) break; } }
                var ps = new List<NpgsqlParameter>();
                var sb = new StringBuilder("CREATE " + (unique ? "UNIQUE " : "") + "INDEX " + Translator.Quote(tbl + "_" + idx) + " ON " + QName(sch, tbl) + " ");
                sb.Append(Sql(next, close + 1, ps));
                int j = close + 1;
                while (j < e)
                {
                    if (t[j].Is("INCLUDE") || t[j].Is("WHERE"))
                    {
                        int st = j;
                        j++;
                        if (t[j].IsOp("(")) { int dd = 0; for (; j < e; j++) { if (t[j].IsOp("(")) dd++; else if (t[j].IsOp(")")) { dd--; if (dd == 0) { j++; break; } } } }
                        else while (j < e && !t[j].Is("WITH") && !t[j].Is("ON")) j++;
                        sb.Append(" ").Append(Sql(st, j, ps));
                    }
                    else if (t[j].Is("WITH") && j + 1 < e && t[j + 1].IsOp("(")) { j += 2; int dd = 1; for (; j < e && dd > 0; j++) { if (t[j].IsOp("(")) dd++; else if (t[j].IsOp(")")) dd--; } }
                    else j++;
                }
                DdlRun(sb.ToString());
                return;
            }
            if (what == "PROCEDURE" || what == "PROC" || what == "TRIGGER" || what == "FUNCTION" || what == "TYPE")
                throw new SqlError(50000, "CREATE " + what + " is not supported by the SQL Server stand-in.");
            var p = new List<NpgsqlParameter>();
            DdlRun(Sql(s, e, p), p);
        }

        string Password(int s, int e)
        {
            for (int j = s; j + 2 < e; j++)
                if (t[j].Is("PASSWORD") && t[j + 1].IsOp("="))
                {
                    if (t[j + 2].Kind == K.Var) throw new SqlError(102, "Incorrect syntax near '" + t[j + 2].Text + "'.", 15);
                    return t[j + 2].Text;
                }
            return null;
        }

        void DdlRun(string sql, List<NpgsqlParameter> ps = null)
        {
            Run(sql, ps, 0, true);
            Catalog.SchemaChanged(db);
        }

        /// <summary>A column definition: name, mapped type with collation, IDENTITY and inline constraints.</summary>
        string ColumnDef(int s, int e, List<NpgsqlParameter> ps)
        {
            var sb = new StringBuilder(Translator.Quote(Name(s)));
            if (s + 1 < e && t[s + 1].Is("AS")) throw new SqlError(50000, "Computed columns are not supported by the SQL Server stand-in.");
            int te = Translator.TypeEnd(t, s + 1, e);
            sb.Append(" ").Append(Translator.MapType(t, s + 1, te, true));
            var rest = new List<Tok>();
            for (int j = te; j < e; j++)
            {
                var k = t[j];
                if (k.Is("IDENTITY"))
                {
                    sb.Append(" GENERATED BY DEFAULT AS IDENTITY");
                    if (j + 1 < e && t[j + 1].IsOp("("))
                    {
                        sb.Append(" (START WITH " + t[j + 2].Text + " INCREMENT BY " + t[j + 4].Text + ")");
                        j += 5;
                    }
                    continue;
                }
                // A column's COLLATE clause is skipped, so the collation comes from the type
                // mapping rather than from the one the statement names.
                if (k.Is("COLLATE")) { j++; continue; }
                if (k.Is("ROWGUIDCOL") || k.Is("SPARSE") || k.Is("FILESTREAM")) continue;
                // The name of an inline DEFAULT constraint is discarded, so the constraint cannot
                // later be dropped by that name as it can in SQL Server.
                if (k.Is("CONSTRAINT") && j + 2 < e && t[j + 2].Is("DEFAULT")) { j++; continue; }
                rest.Add(k);
            }
            if (rest.Count > 0) sb.Append(" ").Append(NewTranslator(ps).Translate(rest, 0, rest.Count));
            return sb.ToString();
        }

        static bool IsConstraintStart(Tok k)
        {
            return k.Is("CONSTRAINT") || k.Is("PRIMARY") || k.Is("FOREIGN") || k.Is("UNIQUE") || k.Is("CHECK") || k.Is("INDEX");
        }

        string ConstraintDef(int s, int e, List<NpgsqlParameter> ps)
        {
            var toks = new List<Tok>();
            int d = 0;
            for (int j = s; j < e; j++)
            {
                if (t[j].IsOp("(")) d++;
                else if (t[j].IsOp(")")) d--;
                // ASC/DESC on key columns, WITH (...) options and ON [PRIMARY] are dropped from
                // constraint definitions.
                if ((t[j].Is("ASC") || t[j].Is("DESC")) && d > 0) continue;
                if (t[j].Is("WITH") && j + 1 < e && t[j + 1].IsOp("(")) break;
                if (t[j].Is("ON") && j + 1 < e && (t[j + 1].Is("PRIMARY") || t[j + 1].Kind == K.Ident && t[j + 1].Text == "PRIMARY")) break;
                toks.Add(t[j]);
            }
            return NewTranslator(ps).Translate(toks, 0, toks.Count);
        }

        string CreateTable(int s, int e)
        {
            var (sch, tbl, next) = MultiName(s + 2, e);
            // A ## global temporary table also becomes a session-local TEMP table here. In SQL
            // Server it would be visible to other sessions.
            bool temp = tbl.StartsWith("#");
            int close = next, d = 0;
            for (; close < e; close++) { if (t[close].IsOp("(")) d++; else if (t[close].IsOp(")")) { d--; if (d == 0) break; } }
            var ps = new List<NpgsqlParameter>();
            var items = Args(next + 1, close).Select(a => IsConstraintStart(t[a.Item1]) ? ConstraintDef(a.Item1, a.Item2, ps) : ColumnDef(a.Item1, a.Item2, ps));
            return "CREATE " + (temp ? "TEMP TABLE " + Translator.Quote(tbl) : "TABLE " + QName(sch, tbl)) + " (" + string.Join(", ", items) + ")";
        }

        void Alter(int s, int e)
        {
            int i = s + 1;
            string what = t[i].Up ?? "";
            switch (what)
            {
                case "DATABASE":
                    // ALTER DATABASE and, below, ALTER INDEX (REBUILD, DISABLE and so on) are
                    // accepted and do nothing.
                    return;
                case "LOGIN":
                    {
                        string name = Name(i + 1);
                        string pw = Password(i + 2, e);
                        if (!name.Equals(login, StringComparison.OrdinalIgnoreCase)) RequireSa("ALTER LOGIN");
                        // Only the password is applied; ENABLE, DISABLE, DEFAULT_DATABASE, NAME
                        // and the other ALTER LOGIN options are ignored.
                        if (pw != null) Catalog.SetPassword(name, pw);
                        return;
                    }
                case "USER":
                    {
                        if (t[i + 1].Kind == K.Var) throw new SqlError(102, "Incorrect syntax near '" + t[i + 1].Text + "'.", 15);
                        string name = Name(i + 1);
                        if (!Catalog.UserExists(name, db)) throw new SqlError(15151, "Cannot alter the user '" + name + "', because it does not exist or you do not have permission.");
                        string pw = Password(i + 2, e);
                        if (pw != null) Catalog.SetPassword(name, pw);
                        return;
                    }
                case "ROLE":
                    {
                        // Members are only checked for existence; role membership is not changed
                        // as it would be in SQL Server.
                        for (int j = i + 2; j + 1 < e; j++)
                            if (t[j].Is("MEMBER") && !Catalog.UserExists(Name(j + 1), db))
                                throw new SqlError(15151, "Cannot add the principal '" + Name(j + 1) + "', because it does not exist or you do not have permission.");
                        return;
                    }
                case "INDEX":
                    return;
                case "TABLE":
                    AlterTable(s, e);
                    return;
            }
            var p = new List<NpgsqlParameter>();
            DdlRun(Sql(s, e, p), p);
        }

        void AlterTable(int s, int e)
        {
            var (sch, tbl, i) = MultiName(s + 2, e);
            string head = "ALTER TABLE " + QName(sch, tbl) + " ";
            var ps = new List<NpgsqlParameter>();
            // WITH NOCHECK is skipped, so PostgreSQL still checks an added constraint against
            // existing rows. SQL Server skips that check under NOCHECK.
            if (i + 1 < e && t[i].Is("WITH") && (t[i + 1].Is("CHECK") || t[i + 1].Is("NOCHECK"))) i += 2;
            if (i + 2 < e && (t[i].Is("NOCHECK") || t[i].Is("CHECK")) && t[i + 1].Is("CONSTRAINT"))
            {
                if (t[i + 2].Is("ALL")) DdlRun(head + (t[i].Is("NOCHECK") ? "DISABLE" : "ENABLE") + " TRIGGER ALL");
                // NOCHECK or CHECK on a single named constraint does nothing here. Only ALL has an
                // effect, and it turns every trigger of the table off or on.
                return;
            }
            if (t[i].Is("ADD"))
            {
                i++;
                // ADD CONSTRAINT name DEFAULT value FOR column
                int forIdx = -1;
                for (int j = i; j < e; j++) if (t[j].Is("FOR")) forIdx = j;
                if (forIdx > 0 && t.Skip(i).Take(forIdx - i).Any(x => x.Is("DEFAULT")))
                {
                    int def = i;
                    while (!t[def].Is("DEFAULT")) def++;
                    DdlRun(head + "ALTER COLUMN " + Translator.Quote(Name(forIdx + 1)) + " SET DEFAULT " + Sql(def + 1, forIdx, ps), ps);
                    return;
                }
                var items = Args(i, e).Select(a => IsConstraintStart(t[a.Item1]) ? "ADD " + ConstraintDef(a.Item1, a.Item2, ps) : "ADD COLUMN " + ColumnDef(a.Item1, a.Item2, ps));
                DdlRun(head + string.Join(", ", items), ps);
                return;
            }
            if (t[i].Is("ALTER") && t[i + 1].Is("COLUMN"))
            {
                string col = Translator.Quote(Name(i + 2));
                int te = Translator.TypeEnd(t, i + 3, e);
                string type = Translator.MapType(t, i + 3, te, true);
                string bare = type.Replace(" COLLATE sqlstandin.ci", "");
                var sb = new StringBuilder(head + "ALTER COLUMN " + col + " TYPE " + type + " USING " + col + "::" + bare);
                // Without NULL or NOT NULL, the column keeps its nullability here, while SQL
                // Server's ALTER COLUMN makes it nullable under the default ANSI settings.
                for (int j = te; j < e; j++)
                {
                    if (t[j].Is("NOT") && j + 1 < e && t[j + 1].Is("NULL")) { sb.Append(", ALTER COLUMN " + col + " SET NOT NULL"); j++; }
                    else if (t[j].Is("NULL")) sb.Append(", ALTER COLUMN " + col + " DROP NOT NULL");
                }
                DdlRun(sb.ToString());
                return;
            }
            if (t[i].Is("DROP"))
            {
                i++;
                if (t[i].Is("COLUMN"))
                {
                    var cols = Args(i + 1, e).Select(a => "DROP COLUMN " + (t[a.Item1].Is("IF") ? "IF EXISTS " + Translator.Quote(Name(a.Item1 + 2)) : Translator.Quote(Name(a.Item1))));
                    DdlRun(head + string.Join(", ", cols));
                    return;
                }
                if (t[i].Is("CONSTRAINT")) i++;
                bool ifExists = t[i].Is("IF");
                if (ifExists) i += 2;
                var names = Args(i, e).Select(a => "DROP CONSTRAINT " + (ifExists ? "IF EXISTS " : "") + Translator.Quote(Name(a.Item1)));
                DdlRun(head + string.Join(", ", names));
                return;
            }
            DdlRun(Sql(s, e, ps), ps);
        }

        void Drop(int s, int e)
        {
            int i = s + 1;
            string what = t[i].Up ?? "";
            bool ifExists = i + 2 < e && t[i + 1].Is("IF") && t[i + 2].Is("EXISTS");
            int n = ifExists ? i + 3 : i + 1;
            switch (what)
            {
                case "DATABASE":
                    RequireSa("DROP DATABASE");
                    if (ifExists && Catalog.FindDatabase(Name(n)) == null) return;
                    if (string.Equals(Catalog.FindDatabase(Name(n)), db)) throw new SqlError(3702, "Cannot drop database \"" + Name(n) + "\" because it is currently in use.");
                    Catalog.DropDatabase(Name(n));
                    return;
                case "LOGIN":
                    RequireSa("DROP LOGIN");
                    Catalog.DropLogin(Name(n));
                    return;
                case "USER":
                    if (ifExists && !Catalog.UserExists(Name(n), db)) return;
                    Catalog.DropUser(Name(n), db);
                    return;
                case "INDEX":
                    {
                        foreach (var a in Args(n, e))
                        {
                            string idx = Name(a.Item1);
                            int on = a.Item1 + 1;
                            // The older DROP INDEX table.index form, which SQL Server accepts,
                            // fails here with error 159.
                            if (!(on < a.Item2 && t[on].Is("ON"))) throw new SqlError(159, "Must specify the table name and index name for the DROP INDEX statement.");
                            var (sch, tbl, _) = MultiName(on + 1, a.Item2);
                            try { DdlRun("DROP INDEX " + (ifExists ? "IF EXISTS " : "") + QName(sch, tbl + "_" + idx)); }
                            catch (PostgresException pe) when (pe.SqlState == "42704")
                            {
                                throw new SqlError(3701, "Cannot drop the index '" + tbl + "." + idx + "', because it does not exist or you do not have permission.", 11);
                            }
                        }
                        return;
                    }
            }
            var p = new List<NpgsqlParameter>();
            DdlRun(Sql(s, e, p), p);
        }
    }

    /// <summary>PostgreSQL errors as the SQL Server errors a client expects.</summary>
    public static class Errors
    {
        /// <summary>Splits a name like [dbo].[PK_dbo.T] or dbo.T.Col into its parts.</summary>
        public static List<string> SplitName(string s)
        {
            var parts = new List<string>();
            var cur = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '[')
                {
                    int j = i + 1;
                    while (j < s.Length) { if (s[j] == ']') { if (j + 1 < s.Length && s[j + 1] == ']') { cur.Append(']'); j += 2; continue; } break; } cur.Append(s[j++]); }
                    i = j;
                }
                else if (c == '"')
                {
                    int j = i + 1;
                    while (j < s.Length && s[j] != '"') cur.Append(s[j++]);
                    i = j;
                }
                else if (c == '.') { parts.Add(cur.ToString()); cur.Clear(); }
                else cur.Append(c);
            }
            parts.Add(cur.ToString());
            return parts;
        }

        static string KeyValue(string detail)
        {
            var m = Regex.Match(detail ?? "", @"\)=\((.*)\)");
            return m.Success ? m.Groups[1].Value : "";
        }

        public static SqlError Map(PostgresException e, string db)
        {
            string tbl = "dbo." + e.TableName;
            string c = e.ConstraintName ?? "";
            switch (e.SqlState)
            {
                case "23505":
                    if (e.TableName != null && c.StartsWith(e.TableName + "_"))
                        return new SqlError(2601, "Cannot insert duplicate key row in object '" + tbl + "' with unique index '" + c.Substring(e.TableName.Length + 1) + "'. The duplicate key value is (" + KeyValue(e.Detail) + ").", 14);
                    return new SqlError(2627, "Violation of " + (c.StartsWith("PK") ? "PRIMARY KEY" : "UNIQUE KEY") + " constraint '" + c + "'. Cannot insert duplicate key in object '" + tbl + "'. The duplicate key value is (" + KeyValue(e.Detail) + ").", 14);
                case "23503":
                    {
                        var col = Regex.Match(e.Detail ?? "", @"Key \(([^)]*)\)").Groups[1].Value.Trim('"');
                        var other = Regex.Match(e.Detail ?? "", "table \"([^\"]*)\"").Groups[1].Value;
                        // Foreign-key and CHECK messages name only INSERT or DELETE, even for an
                        // UPDATE, whereas SQL Server names the statement that failed.
                        if ((e.Detail ?? "").Contains("still referenced"))
                            return new SqlError(547, "The DELETE statement conflicted with the REFERENCE constraint \"" + c + "\". The conflict occurred in database \"" + db + "\", table \"dbo." + other + "\", column '" + col + "'.");
                        return new SqlError(547, "The INSERT statement conflicted with the FOREIGN KEY constraint \"" + c + "\". The conflict occurred in database \"" + db + "\", table \"dbo." + other + "\", column '" + col + "'.");
                    }
                case "23514":
                    return new SqlError(547, "The INSERT statement conflicted with the CHECK constraint \"" + c + "\". The conflict occurred in database \"" + db + "\", table \"" + tbl + "\".");
                case "23502":
                    return new SqlError(515, "Cannot insert the value NULL into column '" + e.ColumnName + "', table '" + db + "." + tbl + "'; column does not allow nulls. INSERT fails.");
                case "42P01":
                    return new SqlError(208, "Invalid object name '" + Regex.Match(e.MessageText, "\"([^\"]*)\"").Groups[1].Value + "'.");
                case "42703":
                    return new SqlError(207, "Invalid column name '" + Regex.Match(e.MessageText, "column (?:[^ ]*\\.)?\"?([^\" ]*)\"? does not exist").Groups[1].Value + "'.");
                case "42601":
                    return new SqlError(102, "Incorrect syntax (stand-in): " + e.MessageText + (e.Position > 0 ? " at position " + e.Position : "") + ".", 15);
                case "42883":
                    return new SqlError(195, "Function or operator not supported (stand-in): " + e.MessageText + ".", 15);
                case "22012":
                    return new SqlError(8134, "Divide by zero error encountered.");
                case "22001":
                    return new SqlError(8152, "String or binary data would be truncated.");
                case "22003":
                    return new SqlError(8115, "Arithmetic overflow error converting expression to data type: " + e.MessageText + ".");
                case "22P02": case "22007": case "22008":
                    return new SqlError(245, "Conversion failed: " + e.MessageText + ".");
                case "40P01": case "40001":
                    // The text keeps the literal "(Process ID)" where SQL Server gives the
                    // session's id.
                    return new SqlError(1205, "Transaction (Process ID) was deadlocked on lock resources with another process and has been chosen as the deadlock victim. Rerun the transaction.", 13);
                case "42P07": case "42710":
                    return new SqlError(2714, "There is already an object named '" + Regex.Match(e.MessageText, "\"([^\"]*)\"").Groups[1].Value + "' in the database.");
                case "42704":
                    return new SqlError(3701, "Cannot drop the object, because it does not exist or you do not have permission: " + e.MessageText + ".", 11);
                case "42P04":
                    return new SqlError(1801, "Database already exists: " + e.MessageText + ".");
                case "3D000":
                    return new SqlError(911, "Database does not exist: " + e.MessageText + ".");
                case "57014":
                    return new SqlError(3617, "The query was canceled.", 11);
                case "25P02":
                    return new SqlError(3930, "The current transaction cannot be committed and cannot support operations that write to the log file. Roll back the transaction.");
                default:
                    return new SqlError(50000, "PostgreSQL " + e.SqlState + ": " + e.MessageText + (e.Detail != null ? " (" + e.Detail + ")" : ""));
            }
        }
    }
}
