// Stand-in for Microsoft SQL Server: T-SQL tokenizer and rewriter to PostgreSQL SQL.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SqlServerStandIn
{
    public enum K { Word, Ident, Str, Num, Hex, Var, Op }

    public sealed class Tok
    {
        public K Kind;
        public string Text;
        public bool N;
        public string Up { get { return Kind == K.Word ? Text.ToUpperInvariant() : null; } }
        public bool Is(string word) { return Kind == K.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase); }
        public bool IsOp(string op) { return Kind == K.Op && Text == op; }
        public bool IsName { get { return Kind == K.Ident || (Kind == K.Word && !Translator.Keywords.Contains(Text.ToUpperInvariant())); } }
        public override string ToString() { return Kind == K.Str ? "'" + Text + "'" : Kind == K.Ident ? "[" + Text + "]" : Text; }
    }

    /// <summary>Thrown for T-SQL that the stand-in reports as an error with a SQL Server number.</summary>
    public sealed class SqlError : Exception
    {
        public readonly int Number;
        public readonly byte Class;
        public SqlError(int number, string message, byte cls = 16) : base(message) { Number = number; Class = cls; }
    }

    /// <summary>Turns T-SQL tokens into PostgreSQL text; variables become $n parameters.</summary>
    public sealed class Translator
    {
        public static readonly HashSet<string> Keywords = new HashSet<string>(("ADD ALL ALTER AND ANY APPLY AS ASC AUTHORIZATION BACKUP BEGIN BETWEEN BREAK BY " +
            "CASCADE CASE CHECK CLUSTERED COLLATE COLUMN COMMIT CONSTRAINT CONTINUE CONVERT CREATE CROSS CURRENT CURRENT_DATE " +
            "CURRENT_TIMESTAMP CURRENT_USER CURSOR DATABASE DEALLOCATE DECLARE DEFAULT DELETE DENY DESC DISTINCT DROP ELSE END ESCAPE " +
            "EXCEPT EXEC EXECUTE EXISTS FETCH FIRST FOR FOREIGN FROM FULL FUNCTION GOTO GRANT GROUP HAVING IDENTITY IF IN INCLUDE INDEX INNER " +
            "INSERT INTERSECT INTO IS JOIN KEY LEFT LIKE MERGE NEXT NOCHECK NONCLUSTERED NOT NULL NULLS OF OFF OFFSET ON ONLY OPEN OR ORDER OUTER " +
            "OVER PARTITION PERCENT PRIMARY PRINT PROC PROCEDURE REFERENCES RETURN REVOKE RIGHT ROLLBACK ROW ROWS SCHEMA SELECT SET " +
            "SOME TABLE THEN TIES TO TOP TRAN TRANSACTION TRUNCATE UNION UNIQUE UPDATE USE USER VALUES VIEW WHEN WHERE WHILE WITH " +
            "NOLOCK READUNCOMMITTED UNBOUNDED PRECEDING FOLLOWING RANGE WITHIN TRY CATCH LATERAL TRUE").Split(' '));

        static readonly HashSet<string> StatementStarts = new HashSet<string>(("SELECT INSERT UPDATE DELETE MERGE SET DECLARE EXEC EXECUTE PRINT USE IF WHILE " +
            "BEGIN END ELSE RETURN RAISERROR THROW TRUNCATE COMMIT ROLLBACK SAVE GRANT DENY REVOKE DBCC BACKUP RESTORE CREATE DROP ALTER WITH GO").Split(' '));

        /// <summary>
        /// NEWSEQUENTIALID is rendered as newid in this stub, so its values are plain random GUIDs;
        /// SQL Server's NEWSEQUENTIALID returns GUIDs that increase on each call.
        /// </summary>
        static readonly Dictionary<string, string> Functions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "ISNULL", "coalesce" }, { "COUNT_BIG", "pg_catalog.count" }, { "CHAR", "chr" }, { "NCHAR", "chr" }, { "UNICODE", "ascii" },
            { "REPLICATE", "repeat" }, { "CEILING", "ceiling" }, { "GETDATE", "getdate" }, { "STDEV", "stddev" }, { "VAR", "variance" },
            { "SUSER_SNAME", "current_user_login" }, { "SUSER_NAME", "current_user_login" }, { "RAND", "random" }, { "NEWSEQUENTIALID", "newid" },
        };

        static readonly HashSet<string> Builtins = new HashSet<string>(("LOWER UPPER LTRIM RTRIM TRIM SUBSTRING LEN LEFT RIGHT REPLACE CHARINDEX COALESCE " +
            "NULLIF ABS ROUND FLOOR COUNT SUM AVG MIN MAX ROW_NUMBER RANK DENSE_RANK NTILE LAG LEAD DATALENGTH OBJECT_ID DB_ID DB_NAME " +
            "COL_NAME OBJECT_NAME SCHEMA_NAME SCOPE_IDENTITY NEWID SYSDATETIME GETUTCDATE SYSUTCDATETIME SYSDATETIMEOFFSET CONCAT YEAR MONTH DAY EOMONTH " +
            "POWER SQRT SQUARE SIGN EXP LOG LOG10 PI REVERSE SPACE STRING_AGG ISNUMERIC USER_NAME").Split(' '));

        static readonly HashSet<string> DatePartFunctions = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "DATEADD", "DATEDIFF", "DATEDIFF_BIG", "DATEPART", "DATENAME", "DATETRUNC" };

        /// <summary>Resolves a variable to its $n placeholder; the session supplies it.</summary>
        public Func<string, string> Variable;
        /// <summary>The value of @@ROWCOUNT and friends, as SQL text.</summary>
        public Func<string, string> Global;
        /// <summary>Maps a table or column name to its spelling in the database (SQL Server compares names without regard to case); none keeps it.</summary>
        public Func<string, string> Resolve;

        List<Tok> t;
        StringBuilder sb;
        readonly Dictionary<int, List<string>> before = new Dictionary<int, List<string>>();
        readonly Dictionary<int, List<Tuple<int, int>>> beforeRange = new Dictionary<int, List<Tuple<int, int>>>();
        readonly HashSet<int> skip = new HashSet<int>();

        // ---------- tokenizer ----------

        public static List<Tok> Tokenize(string s)
        {
            var r = new List<Tok>();
            int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
                if (c == '/' && i + 1 < n && s[i + 1] == '*')
                {
                    int depth = 0;
                    while (i < n)
                    {
                        if (i + 1 < n && s[i] == '/' && s[i + 1] == '*') { depth++; i += 2; }
                        else if (i + 1 < n && s[i] == '*' && s[i + 1] == '/') { depth--; i += 2; if (depth == 0) break; }
                        else i++;
                    }
                    continue;
                }
                bool nstr = (c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'';
                if (c == '\'' || nstr)
                {
                    if (nstr) i++;
                    var b = new StringBuilder();
                    i++;
                    while (i < n)
                    {
                        if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') { b.Append('\''); i += 2; continue; } i++; break; }
                        b.Append(s[i++]);
                    }
                    r.Add(new Tok { Kind = K.Str, Text = b.ToString(), N = nstr });
                    continue;
                }
                // Double-quoted text always becomes an identifier in this stub. SQL Server treats
                // it as an identifier only while QUOTED_IDENTIFIER is ON, and as a string literal
                // when it is OFF.
                if (c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : '"';
                    var b = new StringBuilder();
                    i++;
                    while (i < n)
                    {
                        if (s[i] == close) { if (i + 1 < n && s[i + 1] == close) { b.Append(close); i += 2; continue; } i++; break; }
                        b.Append(s[i++]);
                    }
                    r.Add(new Tok { Kind = K.Ident, Text = b.ToString() });
                    continue;
                }
                if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
                {
                    int st = i + 2;
                    i = st;
                    while (i < n && Uri.IsHexDigit(s[i])) i++;
                    r.Add(new Tok { Kind = K.Hex, Text = s.Substring(st, i - st) });
                    continue;
                }
                if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
                {
                    int st = i;
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || ((s[i + 1] == '-' || s[i + 1] == '+') && i + 2 < n && char.IsDigit(s[i + 2]))))
                    {
                        i += 2;
                        while (i < n && char.IsDigit(s[i])) i++;
                    }
                    r.Add(new Tok { Kind = K.Num, Text = s.Substring(st, i - st) });
                    continue;
                }
                if (c == '@' || char.IsLetter(c) || c == '_' || c == '#')
                {
                    int st = i;
                    i++;
                    while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '@' || s[i] == '#' || s[i] == '$')) i++;
                    string w = s.Substring(st, i - st);
                    r.Add(new Tok { Kind = c == '@' ? K.Var : K.Word, Text = w });
                    continue;
                }
                string two = i + 1 < n ? s.Substring(i, 2) : null;
                if (two == "<>" || two == "!=" || two == ">=" || two == "<=" || two == "!<" || two == "!>" || two == "+=" || two == "-=" || two == "||")
                {
                    r.Add(new Tok { Kind = K.Op, Text = two });
                    i += 2;
                    continue;
                }
                r.Add(new Tok { Kind = K.Op, Text = c.ToString() });
                i++;
            }
            return r;
        }

        // ---------- statement boundaries ----------

        /// <summary>Index just past the simple statement that starts at start (not including a ';').</summary>
        public static int StatementEnd(List<Tok> t, int start, int end)
        {
            if (start >= end) return start;
            string first = t[start].Up;
            int depth = 0, cases = 0;
            bool body = false, hasUpdate = first == "UPDATE" || first == "MERGE";
            for (int i = start + 1; i < end; i++)
            {
                var k = t[i];
                if (k.IsOp("(")) { depth++; continue; }
                if (k.IsOp(")")) { depth--; continue; }
                if (depth > 0) continue;
                if (k.IsOp(";")) return i;
                if (k.Kind != K.Word) continue;
                string u = k.Up;
                string prev = t[i - 1].Kind == K.Word ? t[i - 1].Up : t[i - 1].Text;
                if (u == "CASE") { cases++; continue; }
                if (u == "END" && cases > 0) { cases--; continue; }
                if (cases > 0) continue;
                if (u == "VALUES") body = true;
                if (!StatementStarts.Contains(u)) continue;
                switch (u)
                {
                    case "SELECT":
                        if (prev == "UNION" || prev == "ALL" || prev == "EXCEPT" || prev == "INTERSECT" || prev == "AS" || prev == "FOR" || prev == "DISTINCT") continue;
                        if ((first == "INSERT" || first == "WITH") && !body) { body = true; continue; }
                        return i;
                    case "INSERT": case "UPDATE": case "DELETE": case "MERGE":
                        if (prev == "ON" || prev == "THEN" || prev == "FOR" || prev == "AFTER" || prev == "OF" || prev == "," || prev == "GRANT" || prev == "DENY" || prev == "REVOKE") continue;
                        if (u == "UPDATE") hasUpdate = true;
                        return i;
                    case "SET":
                        if (hasUpdate || first == "ALTER" || prev == "DELETE" || prev == "UPDATE") continue;
                        return i;
                    case "ALTER":
                        if (first == "ALTER" && i + 1 < end && t[i + 1].Is("COLUMN")) continue;
                        return i;
                    case "DROP":
                        if (first == "ALTER" && i + 1 < end && !(t[i + 1].Is("TABLE") || t[i + 1].Is("INDEX") || t[i + 1].Is("DATABASE") || t[i + 1].Is("LOGIN") || t[i + 1].Is("USER") || t[i + 1].Is("VIEW") || t[i + 1].Is("PROCEDURE") || t[i + 1].Is("FUNCTION") || t[i + 1].Is("SCHEMA"))) continue;
                        return i;
                    case "WITH":
                        if (i + 2 < end && t[i + 1].IsName && (t[i + 2].Is("AS") || t[i + 2].IsOp("("))) return i;
                        continue;
                    case "EXEC": case "EXECUTE":
                        if (first == "INSERT") continue;
                        return i;
                    default:
                        if (prev == "WITH") continue;
                        return i;
                }
            }
            return end;
        }

        // ---------- translation ----------

        /// <summary>Translates tokens [s, e) of one statement.</summary>
        public string Translate(List<Tok> toks, int s, int e)
        {
            t = toks.GetRange(s, e - s);
            sb = new StringBuilder();
            before.Clear(); beforeRange.Clear(); skip.Clear();
            Prepare();
            Render(0, t.Count);
            if (before.TryGetValue(t.Count, out var ins)) foreach (var x in ins) Emit(x);
            if (beforeRange.TryGetValue(t.Count, out var rng)) foreach (var r in rng) Render(r.Item1, r.Item2, true);
            return sb.ToString();
        }

        /// <summary>Structural rewrites that need look-ahead: INTO/FROM insertion, TOP, APPLY, LIKE.</summary>
        void Prepare()
        {
            if (t.Count > 1 && t[0].Is("INSERT") && !t[1].Is("INTO")) t.Insert(1, new Tok { Kind = K.Word, Text = "INTO" });
            if (t.Count > 1 && t[0].Is("DELETE") && !t[1].Is("FROM")) t.Insert(1, new Tok { Kind = K.Word, Text = "FROM" });
            for (int i = 0; i < t.Count; i++)
            {
                var k = t[i];
                // db..name: the database is the current one (USE), the schema the default.
                if (k.IsName && i + 2 < t.Count && t[i + 1].IsOp(".") && t[i + 2].IsOp(".")) { skip.Add(i); skip.Add(i + 1); skip.Add(i + 2); }
                if (k.Is("SELECT") && i + 1 < t.Count && (t[i + 1].Is("DISTINCT") ? i + 2 < t.Count && t[i + 2].Is("TOP") : t[i + 1].Is("TOP")))
                {
                    int top = t[i + 1].Is("TOP") ? i + 1 : i + 2;
                    int vs = top + 1, ve;
                    if (t[vs].IsOp("(")) { ve = Match(vs) + 1; } else ve = vs + 1;
                    int after = ve;
                    // PERCENT is dropped, so TOP 10 PERCENT gives LIMIT 10, which is ten rows. SQL
                    // Server returns ten percent of the rows instead.
                    if (after < t.Count && t[after].Is("PERCENT")) { skip.Add(after); after++; }
                    // WITH TIES is dropped, so the LIMIT cuts off at the row count. SQL Server
                    // also returns any further rows that tie with the last one in the ORDER BY.
                    if (after + 1 < t.Count && t[after].Is("WITH") && t[after + 1].Is("TIES")) { skip.Add(after); skip.Add(after + 1); }
                    for (int j = top; j < ve; j++) skip.Add(j);
                    int scopeEnd = ScopeEnd(i);
                    Add(before, scopeEnd, " LIMIT ");
                    Add(beforeRange, scopeEnd, Tuple.Create(vs, ve));
                }
                else if ((k.Is("CROSS") || k.Is("OUTER")) && i + 1 < t.Count && t[i + 1].Is("APPLY"))
                {
                    bool outer = k.Is("OUTER");
                    skip.Add(i); skip.Add(i + 1);
                    Add(before, i, outer ? " LEFT JOIN LATERAL " : " CROSS JOIN LATERAL ");
                    int j = i + 2;
                    if (j < t.Count && t[j].IsOp("(")) j = Match(j) + 1;
                    else { while (j < t.Count && (t[j].IsName || t[j].IsOp("."))) j++; if (j < t.Count && t[j].IsOp("(")) j = Match(j) + 1; }
                    if (j < t.Count && t[j].Is("AS")) j++;
                    if (j < t.Count && t[j].IsName) j++;
                    if (j < t.Count && t[j].IsOp("(")) j = Match(j) + 1;
                    if (outer) Add(before, j, " ON TRUE ");
                }
                else if (k.Is("LIKE"))
                {
                    skip.Add(i);
                    int notIdx = i > 0 && t[i - 1].Is("NOT") ? i - 1 : -1;
                    if (notIdx >= 0) skip.Add(notIdx);
                    // LIKE becomes ILIKE with no escape character. In this stub a match always
                    // ignores case, and a bracket in the pattern stands for itself. In SQL Server,
                    // case-sensitivity depends on the collation, and [abc] or [a-c] matches a
                    // single character from the set or range.
                    Add(before, notIdx >= 0 ? notIdx : i, notIdx >= 0 ? " COLLATE \"und-x-icu\" NOT ILIKE " : " COLLATE \"und-x-icu\" ILIKE ");
                    int j = i + 1, depth = 0;
                    for (; j < t.Count; j++)
                    {
                        var x = t[j];
                        if (x.IsOp("(")) depth++;
                        else if (x.IsOp(")")) { if (depth == 0) break; depth--; }
                        else if (depth == 0 && (x.IsOp(",") || x.IsOp(";") || (x.Kind == K.Word && Keywords.Contains(x.Up) && !x.Is("COLLATE") && !x.Is("NULL")))) break;
                    }
                    if (!(j < t.Count && t[j].Is("ESCAPE"))) Add(before, j, " ESCAPE '' ");
                }
            }
        }

        static void Add<T>(Dictionary<int, List<T>> d, int at, T v)
        {
            if (!d.TryGetValue(at, out var l)) d[at] = l = new List<T>();
            l.Add(v);
        }

        int Match(int open)
        {
            int depth = 0;
            for (int i = open; i < t.Count; i++)
            {
                if (t[i].IsOp("(")) depth++;
                else if (t[i].IsOp(")")) { depth--; if (depth == 0) return i; }
            }
            throw new SqlError(102, "Incorrect syntax near '('.");
        }

        /// <summary>Where a SELECT's LIMIT belongs: before the closing paren, UNION or end.</summary>
        int ScopeEnd(int select)
        {
            int depth = 0;
            for (int i = select + 1; i < t.Count; i++)
            {
                if (t[i].IsOp("(")) depth++;
                else if (t[i].IsOp(")")) { if (depth == 0) return i; depth--; }
                else if (depth == 0 && (t[i].Is("UNION") || t[i].Is("EXCEPT") || t[i].Is("INTERSECT") || t[i].IsOp(";") || t[i].Is("FOR"))) return i;
            }
            return t.Count;
        }

        List<Tuple<int, int>> SplitArgs(int open, int close)
        {
            var r = new List<Tuple<int, int>>();
            int depth = 0, st = open + 1;
            for (int i = open + 1; i < close; i++)
            {
                if (t[i].IsOp("(")) depth++;
                else if (t[i].IsOp(")")) depth--;
                else if (depth == 0 && t[i].IsOp(",")) { r.Add(Tuple.Create(st, i)); st = i + 1; }
            }
            if (close > open + 1) r.Add(Tuple.Create(st, close));
            return r;
        }

        void Emit(string s)
        {
            if (sb.Length > 0 && s.Length > 0 && sb[sb.Length - 1] != ' ' && sb[sb.Length - 1] != '.' && sb[sb.Length - 1] != '(' && s[0] != '.' && s[0] != ' ' && s[0] != ')' && s[0] != ',') sb.Append(' ');
            sb.Append(s);
        }

        void Render(int s, int e, bool inserted = false)
        {
            for (int i = s; i < e; i++)
            {
                if (before.TryGetValue(i, out var ins)) foreach (var x in ins) Emit(x);
                if (beforeRange.TryGetValue(i, out var rng)) foreach (var r in rng) Render(r.Item1, r.Item2, true);
                if (skip.Contains(i) && !inserted) continue;
                i = RenderOne(i, e);
            }
        }

        /// <summary>Renders the token at i (or a construct starting there); returns the last index used.</summary>
        int RenderOne(int i, int e)
        {
            var k = t[i];
            switch (k.Kind)
            {
                case K.Str:
                    Emit(Literal(k.Text));
                    return i;
                case K.Num:
                    Emit(k.Text);
                    return i;
                case K.Hex:
                    Emit("'\\x" + k.Text + "'::bytea");
                    return i;
                case K.Ident:
                    Emit(Quote(Resolve == null ? k.Text : Resolve(k.Text)));
                    return i;
                case K.Var:
                    if (k.Text.StartsWith("@@")) Emit(Global(k.Text.Substring(2).ToUpperInvariant()));
                    else Emit(Variable(k.Text));
                    return i;
                case K.Op:
                    // '+' becomes '||' only when a neighbouring token is a string literal. So @a +
                    // @b is always rendered as '+', even when both are strings. SQL Server picks
                    // concatenation or addition from the operand types.
                    if (k.Text == "+" && ((i > 0 && IsStringish(i - 1)) || (i + 1 < t.Count && IsStringish(i + 1)))) Emit("||");
                    else if (k.Text == "!=") Emit("<>");
                    else if (k.Text == "!<") Emit(">=");
                    else if (k.Text == "!>") Emit("<=");
                    else Emit(k.Text);
                    return i;
            }
            string u = k.Up;
            bool call = i + 1 < e && t[i + 1].IsOp("(") && (i == 0 || !t[i - 1].IsOp("."));
            if (call && (u == "CAST" || u == "TRY_CAST"))
            {
                int close = Match(i + 1);
                int asIdx = -1, depth = 0;
                for (int j = i + 2; j < close; j++)
                {
                    if (t[j].IsOp("(")) depth++;
                    else if (t[j].IsOp(")")) depth--;
                    else if (depth == 0 && t[j].Is("AS")) asIdx = j;
                }
                if (asIdx < 0) throw new SqlError(102, "Incorrect syntax near 'CAST'.");
                Emit("CAST(");
                Render(i + 2, asIdx);
                Emit(" AS " + MapType(t, asIdx + 1, close, false) + ")");
                return close;
            }
            if (call && (u == "CONVERT" || u == "TRY_CONVERT"))
            {
                int close = Match(i + 1);
                var args = SplitArgs(i + 1, close);
                string type = MapType(t, args[0].Item1, args[0].Item2, false);
                string style = args.Count > 2 ? t[args[2].Item1].Text : null;
                string fmt = style == null ? null : DateStyle(style);
                if (fmt != null && (type.StartsWith("varchar") || type == "text" || type.StartsWith("char")))
                {
                    Emit("to_char("); Render(args[1].Item1, args[1].Item2); Emit(", '" + fmt + "')");
                }
                else if (fmt != null && (type.StartsWith("timestamp") || type == "date"))
                {
                    Emit("CAST(to_timestamp("); Render(args[1].Item1, args[1].Item2); Emit(", '" + fmt + "') AS " + type + ")");
                }
                else
                {
                    Emit("CAST("); Render(args[1].Item1, args[1].Item2); Emit(" AS " + type + ")");
                }
                return close;
            }
            if (call && u == "IIF")
            {
                int close = Match(i + 1);
                var args = SplitArgs(i + 1, close);
                Emit("CASE WHEN"); Render(args[0].Item1, args[0].Item2); Emit("THEN"); Render(args[1].Item1, args[1].Item2);
                Emit("ELSE"); Render(args[2].Item1, args[2].Item2); Emit("END");
                return close;
            }
            if (call && DatePartFunctions.Contains(u))
            {
                int close = Match(i + 1);
                var args = SplitArgs(i + 1, close);
                Emit(u.ToLowerInvariant().Replace("_big", "") + "('" + DatePart(t[args[0].Item1].Text) + "'");
                for (int a = 1; a < args.Count; a++) { Emit(","); Render(args[a].Item1, args[a].Item2); }
                Emit(")");
                return close;
            }
            if (call && u == "COUNT")
            {
                int close = Match(i + 1);
                Emit("CAST(count(");
                Render(i + 2, close);
                Emit(")");
                if (close + 2 < e && t[close + 1].Is("OVER") && t[close + 2].IsOp("("))
                {
                    int oc = Match(close + 2);
                    Render(close + 1, oc + 1);
                    close = oc;
                }
                Emit(" AS integer)");
                return close;
            }
            if (call && u == "SERVERPROPERTY" && i + 3 < e && t[i + 2].Kind == K.Str && t[i + 3].IsOp(")"))
            {
                Emit(ServerProperty(t[i + 2].Text));
                return i + 3;
            }
            if (call && (Functions.ContainsKey(u) || Builtins.Contains(u) || !Keywords.Contains(u) && !IsTableContext(i)))
            {
                Emit(Functions.TryGetValue(u, out var f) ? f : k.Text.ToLowerInvariant());
                return i;
            }
            if (u == "NOLOCK" || u == "READUNCOMMITTED" || u == "CLUSTERED" || u == "NONCLUSTERED") return i;
            if (u == "WITH" && i + 2 < e && t[i + 1].IsOp("(") && (t[i + 2].Is("NOLOCK") || t[i + 2].Is("READUNCOMMITTED") || t[i + 2].Is("ROWLOCK") || t[i + 2].Is("UPDLOCK") || t[i + 2].Is("HOLDLOCK")))
                return Match(i + 1);
            if (u == "CURRENT_TIMESTAMP") { Emit("localtimestamp(3)"); return i; }
            if (Keywords.Contains(u)) { Emit(u); return i; }
            Emit(Quote(Resolve == null ? k.Text : Resolve(k.Text)));
            return i;
        }

        bool IsTableContext(int i)
        {
            if (i == 0) return false;
            var p = t[i - 1];
            return p.Is("INTO") || p.Is("TABLE") || p.Is("REFERENCES") || p.Is("ON") || p.Is("INDEX") || p.Is("VIEW") || p.Is("KEY") || p.Is("WITH") || p.Is("UPDATE") || p.Is("JOIN") || p.Is("FROM");
        }

        bool IsStringish(int i) { return t[i].Kind == K.Str; }

        public static string Literal(string s) { return "'" + s.Replace("'", "''") + "'"; }

        /// <summary>Double-quotes a name keeping its case; names over 63 bytes get a hash suffix.</summary>
        public static string Quote(string name)
        {
            return "\"" + Shorten(name).Replace("\"", "\"\"") + "\"";
        }

        public static string Shorten(string name)
        {
            if (Encoding.UTF8.GetByteCount(name) <= 63) return name;
            var h = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(name))).Substring(0, 8).ToLowerInvariant();
            var sbn = new StringBuilder();
            foreach (char c in name) { if (Encoding.UTF8.GetByteCount(sbn.ToString() + c) > 54) break; sbn.Append(c); }
            return sbn + "_" + h;
        }

        static string DatePart(string p)
        {
            switch (p.ToLowerInvariant().Trim('\'', '[', ']'))
            {
                case "year": case "yy": case "yyyy": return "year";
                case "quarter": case "qq": case "q": return "quarter";
                case "month": case "mm": case "m": return "month";
                case "dayofyear": case "dy": case "y": return "dayofyear";
                case "day": case "dd": case "d": return "day";
                case "week": case "wk": case "ww": return "week";
                case "weekday": case "dw": case "w": return "weekday";
                case "hour": case "hh": return "hour";
                case "minute": case "mi": case "n": return "minute";
                case "second": case "ss": case "s": return "second";
                case "millisecond": case "ms": return "millisecond";
                case "microsecond": case "mcs": return "microsecond";
                case "nanosecond": case "ns": return "nanosecond";
                case "iso_week": case "isowk": case "isoww": return "iso_week";
                default: throw new SqlError(155, "'" + p + "' is not a recognized datepart option.");
            }
        }

        static string DateStyle(string style)
        {
            switch (style)
            {
                // Styles 1, 2, 3 and 4 give a four-digit year here, the same as 101 to 104. In SQL
                // Server these styles give a two-digit year (for example 1 gives mm/dd/yy).
                case "1": case "101": return "MM/DD/YYYY";
                case "3": case "103": return "DD/MM/YYYY";
                case "4": case "104": return "DD.MM.YYYY";
                case "2": case "102": return "YYYY.MM.DD";
                case "8": case "108": return "HH24:MI:SS";
                case "112": return "YYYYMMDD";
                case "23": return "YYYY-MM-DD";
                case "20": case "120": return "YYYY-MM-DD HH24:MI:SS";
                case "21": case "121": return "YYYY-MM-DD HH24:MI:SS.MS";
                case "126": case "127": return "YYYY-MM-DD\"T\"HH24:MI:SS.MS";
                default: return null;
            }
        }

        public static string ServerProperty(string name)
        {
            switch (name.ToUpperInvariant())
            {
                // Every property has a fixed answer in this stub, whatever server runs it. SQL
                // Server reports the values of the running instance. A name that is not listed
                // gives NULL, as it does in SQL Server.
                case "ENGINEEDITION": return "3";
                case "PRODUCTVERSION": return "'15.0.2000.5'";
                case "PRODUCTLEVEL": return "'RTM'";
                case "PRODUCTMAJORVERSION": return "'15'";
                case "EDITION": return "'Developer Edition (64-bit)'";
                case "EDITIONID": return "-2117995310";
                case "COLLATION": return "'SQL_Latin1_General_CP1_CI_AS'";
                case "SERVERNAME": case "MACHINENAME": case "INSTANCENAME": return "'SQLSTANDIN'";
                case "ISCLUSTERED": case "ISFULLTEXTINSTALLED": case "ISHADRENABLED": case "ISSINGLEUSER": return "0";
                case "ISINTEGRATEDSECURITYONLY": return "0";
                default: return "NULL";
            }
        }

        /// <summary>Maps a SQL Server type (tokens [s, e)) to PostgreSQL; ddl adds the case-insensitive collation.</summary>
        public static string MapType(List<Tok> t, int s, int e, bool ddl)
        {
            string name = t[s].Text.ToLowerInvariant();
            int a = s + 1;
            if (a < e && t[a].Kind == K.Word && (name == "double" || name == "national" || name == "char" && t[a].Is("varying"))) { name += " " + t[a].Text.ToLowerInvariant(); a++; }
            var args = new List<string>();
            if (a < e && t[a].IsOp("("))
            {
                for (int j = a + 1; j < e && !t[j].IsOp(")"); j++) if (!t[j].IsOp(",")) args.Add(t[j].Text.ToLowerInvariant());
            }
            string arg0 = args.Count > 0 ? args[0] : null;
            string coll = ddl ? " COLLATE sqlstandin.ci" : "";
            switch (name)
            {
                case "nvarchar": case "varchar": case "sysname": case "national varchar": case "char varying":
                    if (name == "sysname") arg0 = "128";
                    // A varchar or nvarchar without a length becomes unbounded text in CAST and
                    // CONVERT. SQL Server uses a length of 30 there and cuts longer values to 30
                    // characters.
                    return (arg0 == null ? (ddl ? "varchar(1)" : "text") : arg0 == "max" ? "text" : "varchar(" + arg0 + ")") + coll;
                case "nchar": case "char": case "character":
                    return (arg0 == null ? (ddl ? "char(1)" : "text") : "char(" + arg0 + ")") + coll;
                case "ntext": case "text": case "xml": case "sql_variant": case "hierarchyid": case "geography": case "geometry":
                    return "text" + coll;
                case "bit": return "boolean";
                case "tinyint": return "sqlstandin.tinyint";
                case "smallint": return "smallint";
                case "int": case "integer": return "integer";
                case "bigint": return "bigint";
                case "decimal": case "numeric": case "dec":
                    return "numeric(" + (arg0 ?? "18") + "," + (args.Count > 1 ? args[1] : "0") + ")";
                case "money": return "numeric(19,4)";
                case "smallmoney": return "numeric(10,4)";
                case "float": case "double precision":
                    return arg0 != null && int.Parse(arg0, CultureInfo.InvariantCulture) <= 24 ? "real" : "double precision";
                case "real": return "real";
                case "datetime": return "timestamp(3)";
                case "smalldatetime": return "timestamp(0)";
                // The precision is capped at 6, and 6 is also the default when none is given. SQL
                // Server's datetime2 and time allow up to 7 digits and default to 7, so the
                // seventh fractional digit is lost here.
                case "datetime2": return "timestamp(" + Math.Min(6, arg0 == null ? 6 : int.Parse(arg0, CultureInfo.InvariantCulture)) + ")";
                case "date": return "date";
                case "time": return "time(" + Math.Min(6, arg0 == null ? 6 : int.Parse(arg0, CultureInfo.InvariantCulture)) + ")";
                // timestamptz keeps the instant but not the offset it was written with. SQL
                // Server's datetimeoffset stores and returns the original offset.
                case "datetimeoffset": return "timestamptz";
                case "uniqueidentifier": return "uuid";
                case "varbinary": case "binary": case "image": case "rowversion": case "timestamp": return "bytea";
                default: throw new SqlError(2715, "Column, parameter, or variable: Cannot find data type " + t[s].Text + ".");
            }
        }

        /// <summary>Index just past a type's tokens starting at s (name plus optional arguments).</summary>
        public static int TypeEnd(List<Tok> t, int s, int e)
        {
            int a = s + 1;
            if (a < e && t[a].Kind == K.Word && (t[s].Is("double") || t[s].Is("national") || t[s].Is("char") && t[a].Is("varying"))) a++;
            if (a < e && t[a].IsOp("(")) { while (a < e && !t[a].IsOp(")")) a++; a++; }
            return a;
        }
    }
}
