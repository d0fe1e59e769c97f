// Stand-in for Microsoft SQL Server: the PostgreSQL side (databases, helper objects, logins).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Npgsql;

namespace SqlServerStandIn
{
    /// <summary>
    /// Each SQL Server database is a PostgreSQL database of the same name (case kept). Every one
    /// gets schema dbo (tables), schema sqlstandin (helper functions, collation ci, domain tinyint),
    /// and views in schemas sys and "INFORMATION_SCHEMA" that answer SQL Server's catalog queries.
    /// The PostgreSQL database "master" also holds the logins and their database grants.
    /// </summary>
    public static class Catalog
    {
        public static string AdminConnectionString;
        public static string SaPassword;
        const int Version = 5;
        static readonly HashSet<string> ready = new HashSet<string>();
        static readonly Dictionary<string, Dictionary<uint, HashSet<short>>> tinyints = new Dictionary<string, Dictionary<uint, HashSet<short>>>();

        public static string ConnectionString(string db)
        {
            return new NpgsqlConnectionStringBuilder(AdminConnectionString) { Database = db, Enlist = false, IncludeErrorDetail = true }.ConnectionString;
        }

        public static NpgsqlConnection Open(string db)
        {
            var c = new NpgsqlConnection(ConnectionString(db));
            c.Open();
            return c;
        }

        static object Scalar(NpgsqlConnection c, string sql, params object[] args)
        {
            using (var cmd = new NpgsqlCommand(sql, c))
            {
                foreach (var a in args) cmd.Parameters.Add(new NpgsqlParameter { Value = a ?? DBNull.Value });
                return cmd.ExecuteScalar();
            }
        }

        static void Exec(NpgsqlConnection c, string sql, params object[] args)
        {
            using (var cmd = new NpgsqlCommand(sql, c))
            {
                foreach (var a in args) cmd.Parameters.Add(new NpgsqlParameter { Value = a ?? DBNull.Value });
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Creates master with its login tables when missing.</summary>
        public static void Init()
        {
            using (var c = Open("postgres"))
            {
                if (Scalar(c, "SELECT 1 FROM pg_database WHERE datname = 'master'") == null)
                    Exec(c, "CREATE DATABASE master");
            }
            EnsureSetup("master");
            using (var c = Open("master"))
            {
                Exec(c, "CREATE TABLE IF NOT EXISTS sqlstandin.logins (name text COLLATE sqlstandin.ci PRIMARY KEY, password text NOT NULL)");
                Exec(c, "CREATE TABLE IF NOT EXISTS sqlstandin.grants (login text COLLATE sqlstandin.ci, db text COLLATE sqlstandin.ci, PRIMARY KEY (login, db))");
            }
        }

        /// <summary>The PostgreSQL name of a database, matched without regard to case; null if none.</summary>
        public static string FindDatabase(string name)
        {
            using (var c = Open("master"))
                return (string)Scalar(c, "SELECT datname FROM pg_database WHERE lower(datname) = lower($1) AND NOT datistemplate AND datname <> 'postgres' ORDER BY datname = $1 DESC LIMIT 1", name);
        }

        public static void EnsureSetup(string db)
        {
            lock (ready) { if (ready.Contains(db)) return; }
            using (var c = Open(db))
            {
                int v = 0;
                try { v = Convert.ToInt32(Scalar(c, "SELECT sqlstandin.version()")); } catch (PostgresException) { }
                if (v != Version)
                {
                    using (var tx = c.BeginTransaction())
                    {
                        Exec(c, "SELECT pg_advisory_xact_lock(731000)");
                        using (var cmd = new NpgsqlCommand(SetupSql.Replace("@VERSION", Version.ToString()), c, tx)) cmd.ExecuteNonQuery();
                        tx.Commit();
                    }
                }
            }
            lock (ready) ready.Add(db);
        }

        public static void CreateDatabase(string name)
        {
            if (FindDatabase(name) != null)
                throw new SqlError(1801, "Database '" + name + "' already exists. Choose a different database name.");
            using (var c = Open("postgres")) Exec(c, "CREATE DATABASE " + Translator.Quote(name) + " TEMPLATE template0 ENCODING 'UTF8'");
            EnsureSetup(Translator.Shorten(name));
        }

        public static void DropDatabase(string name)
        {
            var db = FindDatabase(name);
            if (db == null) throw new SqlError(3701, "Cannot drop the database '" + name + "', because it does not exist or you do not have permission.");
            NpgsqlConnection.ClearAllPools();
            // WITH (FORCE) ends the other sessions on the database first, so the drop succeeds
            // even while the database is in use. SQL Server differs here: its DROP DATABASE fails
            // on a database that is in use.
            using (var c = Open("postgres")) Exec(c, "DROP DATABASE " + Translator.Quote(db) + " WITH (FORCE)");
            using (var c = Open("master")) Exec(c, "DELETE FROM sqlstandin.grants WHERE db = $1", db);
            lock (ready) ready.Remove(db);
        }

        // ---------- logins ----------

        static string Hash(string password, string salt)
        {
            return salt + "$" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(salt + password)));
        }

        public static bool CheckPassword(string login, string password)
        {
            if (login.Equals("sa", StringComparison.OrdinalIgnoreCase)) return password == SaPassword;
            using (var c = Open("master"))
            {
                var stored = (string)Scalar(c, "SELECT password FROM sqlstandin.logins WHERE name = $1", login);
                if (stored == null) return false;
                return Hash(password, stored.Substring(0, stored.IndexOf('$'))) == stored;
            }
        }

        public static bool HasAccess(string login, string db)
        {
            if (login.Equals("sa", StringComparison.OrdinalIgnoreCase) || db.Equals("master", StringComparison.OrdinalIgnoreCase)) return true;
            using (var c = Open("master"))
                return Scalar(c, "SELECT 1 FROM sqlstandin.grants WHERE login = $1 AND db = $2", login, db) != null;
        }

        public static void CreateLogin(string login, string password)
        {
            using (var c = Open("master"))
            {
                if (login.Equals("sa", StringComparison.OrdinalIgnoreCase) || Scalar(c, "SELECT 1 FROM sqlstandin.logins WHERE name = $1", login) != null)
                    throw new SqlError(15025, "The server principal '" + login + "' already exists.");
                Exec(c, "INSERT INTO sqlstandin.logins (name, password) VALUES ($1, $2)", login, Hash(password, Guid.NewGuid().ToString("N").Substring(0, 12)));
            }
        }

        public static void SetPassword(string login, string password)
        {
            using (var c = Open("master"))
            {
                using (var cmd = new NpgsqlCommand("UPDATE sqlstandin.logins SET password = $2 WHERE name = $1", c))
                {
                    cmd.Parameters.Add(new NpgsqlParameter { Value = login });
                    cmd.Parameters.Add(new NpgsqlParameter { Value = Hash(password, Guid.NewGuid().ToString("N").Substring(0, 12)) });
                    // sa has no row in the logins table, so changing its password ends in error
                    // 15151 here. In SQL Server, by contrast, ALTER LOGIN can set the sa password.
                    if (cmd.ExecuteNonQuery() == 0)
                        throw new SqlError(15151, "Cannot alter the login '" + login + "', because it does not exist or you do not have permission.");
                }
            }
        }

        public static void DropLogin(string login)
        {
            using (var c = Open("master"))
            {
                // Dropping a login here also removes its grants, that is, its users in every
                // database. SQL Server differs: DROP LOGIN leaves the mapped database users behind
                // as orphaned users.
                Exec(c, "DELETE FROM sqlstandin.grants WHERE login = $1", login);
                Exec(c, "DELETE FROM sqlstandin.logins WHERE name = $1", login);
            }
        }

        public static void CreateUser(string user, string login, string db)
        {
            using (var c = Open("master"))
            {
                if (Scalar(c, "SELECT 1 FROM sqlstandin.logins WHERE name = $1", login) == null)
                    throw new SqlError(15007, "'" + login + "' is not a valid login or you do not have permission.");
                if (Scalar(c, "SELECT 1 FROM sqlstandin.grants WHERE login = $1 AND db = $2", login, db) != null)
                    throw new SqlError(15023, "User, group, or role '" + user + "' already exists in the current database.");
                // The grant stores only the login, so the database user always carries the login's
                // name, and the user name given appears only in the error text. UserExists and
                // DropUser likewise look a user up by that login name. SQL Server, by contrast,
                // lets a user have a name other than its login's.
                Exec(c, "INSERT INTO sqlstandin.grants (login, db) VALUES ($1, $2)", login, db);
            }
        }

        public static bool UserExists(string user, string db)
        {
            if (user.Equals("dbo", StringComparison.OrdinalIgnoreCase)) return true;
            using (var c = Open("master"))
                return Scalar(c, "SELECT 1 FROM sqlstandin.grants WHERE login = $1 AND db = $2", user, db) != null;
        }

        public static void DropUser(string user, string db)
        {
            using (var c = Open("master"))
            {
                if (Scalar(c, "SELECT 1 FROM sqlstandin.grants WHERE login = $1 AND db = $2", user, db) == null)
                    throw new SqlError(15151, "Cannot drop the user '" + user + "', because it does not exist or you do not have permission.");
                Exec(c, "DELETE FROM sqlstandin.grants WHERE login = $1 AND db = $2", user, db);
            }
        }

        // ---------- column metadata ----------

        /// <summary>Forgets cached column facts after DDL.</summary>
        public static void SchemaChanged(string db)
        {
            lock (tinyints) tinyints.Remove(db);
            lock (names) names.Remove(db);
        }

        static readonly Dictionary<string, Dictionary<string, string>> names = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// A table or column name as the database spells it: kept when it exists in that spelling,
        /// else the one name that matches it without regard to case.
        /// </summary>
        public static string ResolveName(string db, string name)
        {
            Dictionary<string, string> map;
            lock (names) names.TryGetValue(db, out map);
            if (map == null)
            {
                map = new Dictionary<string, string>();
                const string rel = "FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace WHERE n.nspname IN ('dbo', 'sys', 'sqlstandin', 'INFORMATION_SCHEMA') AND c.relkind IN ('r', 'v', 'p')";
                using (var c = Open(db))
                using (var cmd = new NpgsqlCommand("SELECT relname::text " + rel + " UNION SELECT attname::text " + rel.Replace("WHERE", "JOIN pg_attribute a ON a.attrelid = c.oid WHERE a.attnum > 0 AND NOT a.attisdropped AND"), c))
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                    {
                        string x = r.GetString(0), l = "\0" + x.ToLowerInvariant();
                        map[x] = x;
                        map[l] = map.TryGetValue(l, out var other) && other != x ? null : x;
                    }
                lock (names) names[db] = map;
            }
            return map.ContainsKey(name) ? name : map.TryGetValue("\0" + name.ToLowerInvariant(), out var hit) && hit != null ? hit : name;
        }

        /// <summary>Whether a result column is a table column declared tinyint.</summary>
        public static bool IsTinyint(NpgsqlConnection c, uint table, short attnum)
        {
            if (table == 0) return false;
            var db = c.Database;
            Dictionary<uint, HashSet<short>> map;
            lock (tinyints)
            {
                if (!tinyints.TryGetValue(db, out map)) tinyints[db] = map = new Dictionary<uint, HashSet<short>>();
                if (map.TryGetValue(table, out var known)) return known.Contains(attnum);
            }
            var set = new HashSet<short>();
            using (var cmd = new NpgsqlCommand("SELECT attnum FROM pg_attribute WHERE attrelid = $1 AND atttypid = to_regtype('sqlstandin.tinyint')", c))
            {
                cmd.Parameters.Add(new NpgsqlParameter { Value = table, NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Oid });
                using (var r = cmd.ExecuteReader()) while (r.Read()) set.Add(r.GetInt16(0));
            }
            lock (tinyints) map[table] = set;
            return set.Contains(attnum);
        }

        // ---------- the helper objects of every database ----------

        const string SetupSql = @"
CREATE SCHEMA IF NOT EXISTS dbo;
CREATE SCHEMA IF NOT EXISTS sqlstandin;
CREATE SCHEMA IF NOT EXISTS sys;
CREATE SCHEMA IF NOT EXISTS ""INFORMATION_SCHEMA"";
DO $$ BEGIN EXECUTE format('ALTER DATABASE %I SET search_path = dbo, sqlstandin, pg_catalog, public', current_database()); END $$;
SET LOCAL search_path = dbo, sqlstandin, pg_catalog, public;
DO $$ BEGIN CREATE COLLATION sqlstandin.ci (provider = icu, locale = 'und-u-ks-level2', deterministic = false);
    EXCEPTION WHEN duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE DOMAIN sqlstandin.tinyint AS smallint CHECK (VALUE BETWEEN 0 AND 255);
    EXCEPTION WHEN duplicate_object THEN NULL; END $$;
-- 0/1 literals may be stored in bit (boolean) columns, as in SQL Server.
UPDATE pg_catalog.pg_cast SET castcontext = 'a' WHERE castsource = 'int4'::regtype AND casttarget = 'bool'::regtype;

CREATE OR REPLACE FUNCTION sqlstandin.bool_eq_int(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 = ($2 <> 0)';
CREATE OR REPLACE FUNCTION sqlstandin.bool_ne_int(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 <> ($2 <> 0)';
CREATE OR REPLACE FUNCTION sqlstandin.int_eq_bool(integer, boolean) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT ($1 <> 0) = $2';
CREATE OR REPLACE FUNCTION sqlstandin.int_ne_bool(integer, boolean) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT ($1 <> 0) <> $2';
DO $$ BEGIN CREATE OPERATOR sqlstandin.= (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = sqlstandin.bool_eq_int);
    EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE OPERATOR sqlstandin.<> (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = sqlstandin.bool_ne_int);
    EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE OPERATOR sqlstandin.= (LEFTARG = integer, RIGHTARG = boolean, FUNCTION = sqlstandin.int_eq_bool);
    EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE OPERATOR sqlstandin.<> (LEFTARG = integer, RIGHTARG = boolean, FUNCTION = sqlstandin.int_ne_bool);
    EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE OPERATOR sqlstandin.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = pg_catalog.textcat);
    EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE AGGREGATE sqlstandin.sum(integer) (SFUNC = int4pl, STYPE = integer);
    EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;
DO $$ BEGIN CREATE AGGREGATE sqlstandin.sum(bigint) (SFUNC = int8pl, STYPE = bigint);
    EXCEPTION WHEN duplicate_function OR duplicate_object THEN NULL; END $$;

CREATE OR REPLACE FUNCTION sqlstandin.version() RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT @VERSION';
CREATE OR REPLACE FUNCTION sqlstandin.getdate() RETURNS timestamp LANGUAGE sql STABLE AS 'SELECT localtimestamp(3)';
CREATE OR REPLACE FUNCTION sqlstandin.sysdatetime() RETURNS timestamp LANGUAGE sql STABLE AS 'SELECT localtimestamp';
CREATE OR REPLACE FUNCTION sqlstandin.getutcdate() RETURNS timestamp LANGUAGE sql STABLE AS 'SELECT (now() AT TIME ZONE ''UTC'')::timestamp(3)';
CREATE OR REPLACE FUNCTION sqlstandin.sysutcdatetime() RETURNS timestamp LANGUAGE sql STABLE AS 'SELECT now() AT TIME ZONE ''UTC''';
CREATE OR REPLACE FUNCTION sqlstandin.sysdatetimeoffset() RETURNS timestamptz LANGUAGE sql STABLE AS 'SELECT now()';
CREATE OR REPLACE FUNCTION sqlstandin.newid() RETURNS uuid LANGUAGE sql VOLATILE AS 'SELECT gen_random_uuid()';
CREATE OR REPLACE FUNCTION sqlstandin.len(text) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT length(rtrim($1))';
CREATE OR REPLACE FUNCTION sqlstandin.datalength(text) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT 2 * length($1)';
CREATE OR REPLACE FUNCTION sqlstandin.datalength(bytea) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT length($1)';
CREATE OR REPLACE FUNCTION sqlstandin.charindex(text, text) RETURNS integer LANGUAGE sql IMMUTABLE
    AS 'SELECT strpos(lower($2 COLLATE ""und-x-icu""), lower($1 COLLATE ""und-x-icu""))';
CREATE OR REPLACE FUNCTION sqlstandin.charindex(text, text, integer) RETURNS integer LANGUAGE sql IMMUTABLE
    AS 'SELECT CASE WHEN p = 0 THEN 0 ELSE p + greatest($3, 1) - 1 END FROM (SELECT strpos(lower(substr($2, greatest($3, 1)) COLLATE ""und-x-icu""), lower($1 COLLATE ""und-x-icu"")) AS p) x';
CREATE OR REPLACE FUNCTION sqlstandin.space(integer) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT repeat('' '', $1)';
CREATE OR REPLACE FUNCTION sqlstandin.isnumeric(text) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT CASE WHEN $1 ~ ''^\s*[-+]?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?\s*$'' THEN 1 ELSE 0 END';
CREATE OR REPLACE FUNCTION sqlstandin.log(double precision) RETURNS double precision LANGUAGE sql IMMUTABLE AS 'SELECT ln($1)';
CREATE OR REPLACE FUNCTION sqlstandin.square(double precision) RETURNS double precision LANGUAGE sql IMMUTABLE AS 'SELECT $1 * $1';
CREATE OR REPLACE FUNCTION sqlstandin.round(double precision, integer) RETURNS double precision LANGUAGE sql IMMUTABLE AS 'SELECT round($1::numeric, $2)::double precision';
CREATE OR REPLACE FUNCTION sqlstandin.round(numeric, integer, integer) RETURNS numeric LANGUAGE sql IMMUTABLE AS 'SELECT CASE WHEN $3 = 0 THEN round($1, $2) ELSE trunc($1, $2) END';
CREATE OR REPLACE FUNCTION sqlstandin.year(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT extract(year FROM $1)::integer';
CREATE OR REPLACE FUNCTION sqlstandin.month(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT extract(month FROM $1)::integer';
CREATE OR REPLACE FUNCTION sqlstandin.day(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT extract(day FROM $1)::integer';
CREATE OR REPLACE FUNCTION sqlstandin.eomonth(timestamp) RETURNS date LANGUAGE sql IMMUTABLE AS 'SELECT (date_trunc(''month'', $1) + interval ''1 month - 1 day'')::date';
CREATE OR REPLACE FUNCTION sqlstandin.dateadd(p text, n double precision, d timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $f$
    SELECT CASE
        WHEN p = 'year' THEN d + make_interval(years => trunc(n)::int)
        WHEN p = 'quarter' THEN d + make_interval(months => 3 * trunc(n)::int)
        WHEN p = 'month' THEN d + make_interval(months => trunc(n)::int)
        WHEN p = 'week' THEN d + make_interval(days => 7 * trunc(n)::int)
        WHEN p IN ('day', 'dayofyear', 'weekday') THEN d + make_interval(days => trunc(n)::int)
        WHEN p = 'hour' THEN d + make_interval(hours => trunc(n)::int)
        WHEN p = 'minute' THEN d + make_interval(mins => trunc(n)::int)
        WHEN p = 'second' THEN d + make_interval(secs => trunc(n))
        WHEN p = 'millisecond' THEN d + make_interval(secs => trunc(n) / 1000)
        WHEN p = 'microsecond' THEN d + make_interval(secs => trunc(n) / 1000000)
        ELSE d END $f$;
CREATE OR REPLACE FUNCTION sqlstandin.datediff(p text, a timestamp, b timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $f$
    SELECT (CASE
        WHEN p = 'year' THEN extract(year FROM b) - extract(year FROM a)
        WHEN p = 'quarter' THEN extract(year FROM b) * 4 + extract(quarter FROM b) - extract(year FROM a) * 4 - extract(quarter FROM a)
        WHEN p = 'month' THEN extract(year FROM b) * 12 + extract(month FROM b) - extract(year FROM a) * 12 - extract(month FROM a)
        WHEN p = 'week' THEN floor((b::date - date '1900-01-07') / 7.0) - floor((a::date - date '1900-01-07') / 7.0)
        WHEN p IN ('day', 'dayofyear', 'weekday') THEN b::date - a::date
        WHEN p = 'hour' THEN (extract(epoch FROM date_trunc('hour', b)) - extract(epoch FROM date_trunc('hour', a))) / 3600
        WHEN p = 'minute' THEN (extract(epoch FROM date_trunc('minute', b)) - extract(epoch FROM date_trunc('minute', a))) / 60
        WHEN p = 'second' THEN extract(epoch FROM date_trunc('second', b)) - extract(epoch FROM date_trunc('second', a))
        WHEN p = 'millisecond' THEN (extract(epoch FROM date_trunc('milliseconds', b)) - extract(epoch FROM date_trunc('milliseconds', a))) * 1000
        ELSE NULL END)::integer $f$;
CREATE OR REPLACE FUNCTION sqlstandin.datepart(p text, d timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $f$
    SELECT (CASE
        WHEN p IN ('year', 'quarter', 'month', 'day', 'hour', 'minute') THEN date_part(p, d)
        WHEN p = 'dayofyear' THEN extract(doy FROM d)
        WHEN p = 'weekday' THEN extract(dow FROM d) + 1
        WHEN p = 'week' THEN (extract(doy FROM d)::int + extract(dow FROM date_trunc('year', d))::int - 1) / 7 + 1
        WHEN p = 'iso_week' THEN extract(week FROM d)
        WHEN p = 'second' THEN floor(extract(second FROM d))
        WHEN p = 'millisecond' THEN floor(extract(milliseconds FROM d))::int % 1000
        WHEN p = 'microsecond' THEN floor(extract(microseconds FROM d))::int % 1000000
        ELSE NULL END)::integer $f$;
CREATE OR REPLACE FUNCTION sqlstandin.datename(p text, d timestamp) RETURNS text LANGUAGE sql IMMUTABLE AS $f$
    SELECT CASE WHEN p = 'month' THEN to_char(d, 'FMMonth') WHEN p = 'weekday' THEN to_char(d, 'FMDay')
        ELSE sqlstandin.datepart(p, d)::text END $f$;
CREATE OR REPLACE FUNCTION sqlstandin.current_user_login() RETURNS text LANGUAGE sql STABLE AS $f$ SELECT current_setting('sqlstandin.login', true) $f$;
CREATE OR REPLACE FUNCTION sqlstandin.user_name() RETURNS text LANGUAGE sql STABLE AS $f$ SELECT 'dbo'::text $f$;
CREATE OR REPLACE FUNCTION sqlstandin.is_srvrolemember(text) RETURNS integer LANGUAGE sql STABLE AS $f$ SELECT CASE WHEN lower(current_setting('sqlstandin.login', true)) = 'sa' THEN 1 ELSE 0 END $f$;
CREATE OR REPLACE FUNCTION sqlstandin.has_dbaccess(text) RETURNS integer LANGUAGE sql STABLE AS 'SELECT 1';
CREATE OR REPLACE FUNCTION sqlstandin.db_name() RETURNS text LANGUAGE sql STABLE AS 'SELECT current_database()::text';
CREATE OR REPLACE FUNCTION sqlstandin.db_name(integer) RETURNS text LANGUAGE sql STABLE AS 'SELECT datname::text FROM pg_database WHERE oid = $1';
CREATE OR REPLACE FUNCTION sqlstandin.db_id() RETURNS integer LANGUAGE sql STABLE AS 'SELECT oid::integer FROM pg_database WHERE datname = current_database()';
CREATE OR REPLACE FUNCTION sqlstandin.db_id(text) RETURNS integer LANGUAGE sql STABLE
    AS 'SELECT oid::integer FROM pg_database WHERE lower(datname) = lower($1) AND NOT datistemplate AND datname <> ''postgres'' LIMIT 1';
CREATE OR REPLACE FUNCTION sqlstandin.schema_name() RETURNS text LANGUAGE sql STABLE AS $f$ SELECT 'dbo'::text $f$;
CREATE OR REPLACE FUNCTION sqlstandin.schema_name(integer) RETURNS text LANGUAGE sql STABLE AS 'SELECT nspname::text FROM pg_namespace WHERE oid = $1';
CREATE OR REPLACE FUNCTION sqlstandin.col_name(integer, integer) RETURNS text LANGUAGE sql STABLE
    AS 'SELECT attname::text FROM pg_attribute WHERE attrelid = $1 AND attnum = $2 AND NOT attisdropped';
CREATE OR REPLACE FUNCTION sqlstandin.object_name(integer) RETURNS text LANGUAGE sql STABLE
    AS 'SELECT coalesce((SELECT relname::text FROM pg_class WHERE oid = $1), (SELECT conname::text FROM pg_constraint WHERE oid = $1))';
CREATE OR REPLACE FUNCTION sqlstandin.scope_identity() RETURNS numeric LANGUAGE plpgsql VOLATILE AS $f$
    BEGIN RETURN lastval(); EXCEPTION WHEN others THEN RETURN NULL; END $f$;
-- object_id('[dbo].[Name]' or 'dbo.Name' or 'Name', type): tables and views, else constraints.
CREATE OR REPLACE FUNCTION sqlstandin.object_id(name text, kind text DEFAULT NULL) RETURNS integer LANGUAGE plpgsql STABLE AS $f$
DECLARE parts text[]; obj text; sch text; r integer;
BEGIN
    SELECT array_agg(coalesce(replace(m[1], ']]', ']'), m[2], m[3])) INTO parts
        FROM regexp_matches(name, '\[((?:[^\]]|\]\])*)\]|""([^""]*)""|([^.\[\]""]+)', 'g') AS m;
    IF parts IS NULL THEN RETURN NULL; END IF;
    obj := parts[array_length(parts, 1)];
    sch := CASE WHEN array_length(parts, 1) > 1 THEN parts[array_length(parts, 1) - 1] ELSE 'dbo' END;
    IF obj LIKE '#%' THEN
        SELECT c.oid::integer INTO r FROM pg_class c WHERE c.relname = obj AND c.relnamespace = pg_my_temp_schema();
        RETURN r;
    END IF;
    IF kind IS NULL OR upper(kind) IN ('U', 'V', 'S', 'IT') THEN
        SELECT c.oid::integer INTO r FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
            WHERE lower(c.relname) = lower(obj) AND lower(n.nspname) = lower(sch) AND c.relkind IN ('r', 'p', 'v', 'm')
              AND (kind IS NULL OR upper(kind) <> 'U' OR c.relkind IN ('r', 'p')) LIMIT 1;
        IF r IS NOT NULL OR kind IS NOT NULL THEN RETURN r; END IF;
    END IF;
    SELECT c.oid::integer INTO r FROM pg_constraint c JOIN pg_namespace n ON n.oid = c.connamespace
        WHERE lower(c.conname) = lower(obj) AND lower(n.nspname) = lower(sch) LIMIT 1;
    RETURN r;
END $f$;

CREATE OR REPLACE VIEW sys.databases AS
    SELECT datname::text COLLATE sqlstandin.ci AS name, oid::integer AS database_id, now()::timestamp AS create_date,
           150::smallint AS compatibility_level, 0::smallint AS state, 'ONLINE'::text AS state_desc,
           'SQL_Latin1_General_CP1_CI_AS'::text AS collation_name, false AS is_read_only
    FROM pg_database WHERE NOT datistemplate AND datname <> 'postgres';
CREATE OR REPLACE VIEW sqlstandin.sysdatabases AS
    SELECT name, database_id AS dbid, current_setting('data_directory') || '/base/' || database_id AS filename FROM sys.databases;
CREATE OR REPLACE VIEW sys.schemas AS
    SELECT nspname::text COLLATE sqlstandin.ci AS name, oid::integer AS schema_id, 1 AS principal_id
    FROM pg_namespace WHERE nspname NOT LIKE 'pg\_%' AND nspname NOT IN ('information_schema', 'sqlstandin');
CREATE OR REPLACE VIEW sys.objects AS
    SELECT c.relname::text COLLATE sqlstandin.ci AS name, c.oid::integer AS object_id, c.relnamespace::integer AS schema_id, 0 AS parent_object_id,
           (CASE c.relkind WHEN 'v' THEN 'V ' ELSE 'U ' END)::text AS type,
           (CASE c.relkind WHEN 'v' THEN 'VIEW' ELSE 'USER_TABLE' END)::text AS type_desc, now()::timestamp AS create_date, false AS is_ms_shipped
    FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
    WHERE c.relkind IN ('r', 'p', 'v') AND n.nspname NOT LIKE 'pg\_%' AND n.nspname NOT IN ('information_schema', 'sqlstandin', 'sys', 'INFORMATION_SCHEMA')
    UNION ALL
    SELECT k.conname::text, k.oid::integer, k.connamespace::integer, k.conrelid::integer,
           (CASE k.contype WHEN 'p' THEN 'PK' WHEN 'f' THEN 'F ' WHEN 'u' THEN 'UQ' ELSE 'C ' END)::text,
           (CASE k.contype WHEN 'p' THEN 'PRIMARY_KEY_CONSTRAINT' WHEN 'f' THEN 'FOREIGN_KEY_CONSTRAINT' WHEN 'u' THEN 'UNIQUE_CONSTRAINT' ELSE 'CHECK_CONSTRAINT' END)::text,
           now()::timestamp, false
    FROM pg_constraint k JOIN pg_namespace n ON n.oid = k.connamespace WHERE n.nspname = 'dbo' AND k.contype IN ('p', 'f', 'u', 'c');
CREATE OR REPLACE VIEW sys.tables AS SELECT * FROM sys.objects WHERE type = 'U ';
CREATE OR REPLACE VIEW sys.views AS SELECT * FROM sys.objects WHERE type = 'V ';
CREATE OR REPLACE VIEW sys.foreign_keys AS
    SELECT name, object_id, schema_id, parent_object_id, (SELECT confrelid::integer FROM pg_constraint WHERE oid = o.object_id) AS referenced_object_id
    FROM sys.objects o WHERE type = 'F ';
CREATE OR REPLACE VIEW sys.key_constraints AS SELECT * FROM sys.objects WHERE type IN ('PK', 'UQ');
CREATE OR REPLACE VIEW sys.columns AS
    SELECT a.attrelid::integer AS object_id, a.attname::text COLLATE sqlstandin.ci AS name, a.attnum::integer AS column_id,
           NOT a.attnotnull AS is_nullable, a.attidentity <> '' AS is_identity, a.atttypid::integer AS system_type_id
    FROM pg_attribute a JOIN pg_class c ON c.oid = a.attrelid JOIN pg_namespace n ON n.oid = c.relnamespace
    WHERE a.attnum > 0 AND NOT a.attisdropped AND n.nspname = 'dbo';
CREATE OR REPLACE VIEW sys.indexes AS
    SELECT i.indrelid::integer AS object_id,
           (CASE WHEN left(x.relname, length(t.relname) + 1) = t.relname || '_' THEN substr(x.relname, length(t.relname) + 2) ELSE x.relname END)::text COLLATE sqlstandin.ci AS name,
           x.oid::integer AS index_id, i.indisunique AS is_unique, i.indisprimary AS is_primary_key, 2::smallint AS type
    FROM pg_index i JOIN pg_class x ON x.oid = i.indexrelid JOIN pg_class t ON t.oid = i.indrelid JOIN pg_namespace n ON n.oid = t.relnamespace
    WHERE n.nspname = 'dbo';
CREATE OR REPLACE VIEW sys.default_constraints AS
    SELECT NULL::text AS name, 0 AS object_id, 0 AS parent_object_id, 0 AS parent_column_id, NULL::text AS definition WHERE false;
CREATE OR REPLACE VIEW ""INFORMATION_SCHEMA"".""TABLES"" AS
    SELECT current_database()::text AS ""TABLE_CATALOG"", table_schema::text COLLATE sqlstandin.ci AS ""TABLE_SCHEMA"",
           table_name::text COLLATE sqlstandin.ci AS ""TABLE_NAME"", (CASE table_type WHEN 'VIEW' THEN 'VIEW' ELSE 'BASE TABLE' END)::text AS ""TABLE_TYPE""
    FROM information_schema.tables WHERE table_schema NOT IN ('pg_catalog', 'information_schema', 'sqlstandin', 'sys', 'INFORMATION_SCHEMA');
CREATE OR REPLACE VIEW ""INFORMATION_SCHEMA"".""VIEWS"" AS
    SELECT ""TABLE_CATALOG"", ""TABLE_SCHEMA"", ""TABLE_NAME"" FROM ""INFORMATION_SCHEMA"".""TABLES"" WHERE ""TABLE_TYPE"" = 'VIEW';
CREATE OR REPLACE VIEW ""INFORMATION_SCHEMA"".""SCHEMATA"" AS
    SELECT current_database()::text AS ""CATALOG_NAME"", name AS ""SCHEMA_NAME"", 'dbo'::text AS ""SCHEMA_OWNER"" FROM sys.schemas;
CREATE OR REPLACE VIEW ""INFORMATION_SCHEMA"".""COLUMNS"" AS
    SELECT current_database()::text AS ""TABLE_CATALOG"", c.table_schema::text COLLATE sqlstandin.ci AS ""TABLE_SCHEMA"",
           c.table_name::text COLLATE sqlstandin.ci AS ""TABLE_NAME"", c.column_name::text COLLATE sqlstandin.ci AS ""COLUMN_NAME"",
           c.ordinal_position::integer AS ""ORDINAL_POSITION"", c.column_default::text AS ""COLUMN_DEFAULT"", c.is_nullable::text AS ""IS_NULLABLE"",
           (CASE WHEN c.domain_name = 'tinyint' THEN 'tinyint' ELSE CASE c.data_type WHEN 'character varying' THEN 'nvarchar' WHEN 'text' THEN 'nvarchar'
                WHEN 'character' THEN 'nchar' WHEN 'boolean' THEN 'bit' WHEN 'integer' THEN 'int' WHEN 'numeric' THEN 'decimal'
                WHEN 'double precision' THEN 'float' WHEN 'timestamp without time zone' THEN (CASE c.datetime_precision WHEN 3 THEN 'datetime' WHEN 0 THEN 'smalldatetime' ELSE 'datetime2' END) WHEN 'timestamp with time zone' THEN 'datetimeoffset'
                WHEN 'time without time zone' THEN 'time' WHEN 'uuid' THEN 'uniqueidentifier' WHEN 'bytea' THEN 'varbinary' ELSE c.data_type END END)::text AS ""DATA_TYPE"",
           (CASE WHEN c.data_type IN ('text', 'bytea') THEN -1 ELSE c.character_maximum_length END)::integer AS ""CHARACTER_MAXIMUM_LENGTH"",
           c.numeric_precision::smallint AS ""NUMERIC_PRECISION"", c.numeric_scale::integer AS ""NUMERIC_SCALE""
    FROM information_schema.columns c WHERE c.table_schema NOT IN ('pg_catalog', 'information_schema', 'sqlstandin', 'sys', 'INFORMATION_SCHEMA');
";
    }
}
