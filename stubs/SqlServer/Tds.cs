// Stands in for Microsoft SQL Server (a replacement for tests and tries on Linux): a TDS 7.4 server without TLS
// for Mono's System.Data.SqlClient, listening on 127.0.0.1 only. Each database is a SQLite file in the data folder.
// Start: mono SqlServer.exe <port> <data folder> [script.sql …]; the scripts run (split on GO lines) when the
// data folder is new. Tests: new SqlServerStandIn.Server(folder).Start(0) gives the port; Stop() ends it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public sealed class Server
    {
        public readonly string Dir;
        public int Port { get; private set; }
        TcpListener listener; readonly List<TcpClient> clients = new List<TcpClient>(); int spid = 50;
        static Server() { Tsql.RegisterFunctions(); }

        public Server(string dataFolder)
        {
            Dir = Path.GetFullPath(dataFolder); Directory.CreateDirectory(Dir);
            if (!Databases().ContainsKey("master")) CreateDb("master");
        }

        public static int Main(string[] args)
        {
            if (args.Length < 2) { Console.Error.WriteLine("usage: mono SqlServer.exe <port> <data folder> [script.sql …]"); return 2; }
            bool fresh = !File.Exists(Path.Combine(args[1], "master.db"));
            var s = new Server(args[1]);
            if (fresh) foreach (var f in args.Skip(2)) foreach (var e in s.RunScript(f)) Console.Error.WriteLine(f + ": " + e);
            s.Start(int.Parse(args[0]));
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + s.Port + ", data in " + s.Dir);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>Listens on 127.0.0.1 (port 0: a free one) and returns the port.</summary>
        public int Start(int port = 0)
        {
            listener = new TcpListener(IPAddress.Loopback, port); listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(() =>
            {
                try { while (true) { var c = listener.AcceptTcpClient(); lock (clients) clients.Add(c); new Thread(() => Serve(c)) { IsBackground = true }.Start(); } }
                catch (SocketException) { } catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
            return Port;
        }

        public void Stop()
        {
            listener?.Stop();
            lock (clients) { foreach (var c in clients) c.Close(); clients.Clear(); }
        }

        /// <summary>Runs a T-SQL script split on GO lines like sqlcmd, starting in master; returns the error messages.</summary>
        public IList<string> RunScript(string path)
        {
            var errors = new List<string>();
            using (var ses = new Session(this, "master", new Reply(), 0))
                foreach (var b in Regex.Split(File.ReadAllText(path), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                {
                    if (b.Trim() == "") continue;
                    ses.W = new Reply(); ses.Batch(b); errors.AddRange(ses.W.Errors);
                }
            return errors;
        }

        // ---- databases: <name>.db files, or <name>.link naming a file attached with CREATE DATABASE … FOR ATTACH ----

        /// <summary>Name → file of each database, master first.</summary>
        public Dictionary<string, string> Databases()
        {
            var r = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var f in Directory.GetFiles(Dir).OrderBy(f => !f.EndsWith("/master.db")))
                if (f.EndsWith(".db") || f.EndsWith(".link")) r[Path.GetFileNameWithoutExtension(f)] = f.EndsWith(".db") ? f : File.ReadAllText(f).Trim();
            return r;
        }

        public void CreateDb(string name) => Connect(Path.Combine(Dir, name + ".db"), name).Dispose();

        public void Link(string name, string file) => File.WriteAllText(Path.Combine(Dir, name + ".link"), file);

        public static bool IsStandIn(string file)
        {
            try
            {
                using (var c = new SqliteConnection("Data Source=" + file + ";Journal Mode=WAL")) using (var k = c.CreateCommand())
                { c.Open(); k.CommandText = "SELECT count(*) FROM sqlite_master WHERE name = '__procs'"; return Convert.ToInt64(k.ExecuteScalar()) == 1; }
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// The catalog is a small subset of SQL Server's: objects are only of type U, V or P, every
        /// one has schema_id 1 and schema dbo, and sys.indexes gives is_primary_key and
        /// is_unique_constraint as 0 for every index. SQL Server has many more object types and
        /// real schemas, and it flags the index behind a primary key.
        /// </summary>
        const string SysViews = @"
CREATE TABLE IF NOT EXISTS main.__procs(name TEXT PRIMARY KEY COLLATE NOCASE, def TEXT);
CREATE TEMP TABLE ""sys.databases""(name TEXT COLLATE NOCASE, database_id INTEGER);
CREATE TEMP VIEW ""sys.objects"" AS
  SELECT rowid AS object_id, name COLLATE NOCASE AS name, CASE type WHEN 'table' THEN 'U' ELSE 'V' END AS type,
         CASE type WHEN 'table' THEN 'USER_TABLE' ELSE 'VIEW' END AS type_desc, 1 AS schema_id
  FROM main.sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite!_%' ESCAPE '!' AND name NOT LIKE '!_!_%' ESCAPE '!'
  UNION ALL SELECT 1000000 + rowid, name, 'P', 'SQL_STORED_PROCEDURE', 1 FROM main.__procs;
CREATE TEMP VIEW ""sys.tables"" AS SELECT * FROM ""sys.objects"" WHERE type = 'U';
CREATE TEMP VIEW ""sys.views"" AS SELECT * FROM ""sys.objects"" WHERE type = 'V';
CREATE TEMP VIEW ""sys.procedures"" AS SELECT * FROM ""sys.objects"" WHERE type = 'P';
CREATE TEMP TABLE ""constraints""(object_id INTEGER, name TEXT COLLATE NOCASE, type TEXT);
CREATE TEMP VIEW ""sys.indexes"" AS SELECT (SELECT object_id FROM ""sys.objects"" o WHERE o.name = m.tbl_name) AS object_id, m.name COLLATE NOCASE AS name,
  CASE WHEN m.sql LIKE 'CREATE UNIQUE%' THEN 1 ELSE 0 END AS is_unique, m.rowid AS index_id, 0 AS is_primary_key, 0 AS is_unique_constraint
  FROM main.sqlite_master m WHERE m.type = 'index' AND m.name NOT LIKE 'sqlite!_%' ESCAPE '!';
CREATE TEMP VIEW ""colinfo"" AS SELECT o.object_id, o.name AS tn, o.type AS ot, p.cid, p.name AS cn, p.type AS ty, p.""notnull"" AS nn, p.dflt_value AS dv,
  CASE lower(trim(CASE WHEN instr(p.type, '(') THEN substr(p.type, 1, instr(p.type, '(') - 1) ELSE p.type END)) WHEN 'integer' THEN 'int'
    ELSE lower(trim(CASE WHEN instr(p.type, '(') THEN substr(p.type, 1, instr(p.type, '(') - 1) ELSE p.type END)) END AS b,
  CASE WHEN instr(p.type, '(') THEN CAST(substr(p.type, instr(p.type, '(') + 1) AS INTEGER) END AS n
  FROM ""sys.objects"" o JOIN pragma_table_info(o.name) p WHERE o.type IN ('U','V');
CREATE TEMP VIEW ""INFORMATION_SCHEMA.COLUMNS"" AS SELECT '$db' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, tn AS TABLE_NAME, cn COLLATE NOCASE AS COLUMN_NAME,
  cid + 1 AS ORDINAL_POSITION, dv AS COLUMN_DEFAULT, CASE WHEN nn THEN 'NO' ELSE 'YES' END AS IS_NULLABLE, b AS DATA_TYPE,
  CASE WHEN b IN ('char','varchar','nchar','nvarchar','binary','varbinary') THEN ifnull(n, 1) WHEN b IN ('text','image') THEN 2147483647
    WHEN b = 'ntext' THEN 1073741823 END AS CHARACTER_MAXIMUM_LENGTH FROM ""colinfo"";
CREATE TEMP VIEW ""sys.columns"" AS SELECT object_id, cn COLLATE NOCASE AS name, cid + 1 AS column_id, tn AS table_name, CASE WHEN nn THEN 0 ELSE 1 END AS is_nullable,
  CASE WHEN n = -1 THEN -1 WHEN b IN ('nchar','nvarchar') THEN 2 * ifnull(n, 1) WHEN b IN ('char','varchar','binary','varbinary') THEN ifnull(n, 1)
    WHEN b IN ('int','real','smalldatetime') THEN 4 WHEN b IN ('bigint','float','datetime','money') THEN 8 WHEN b = 'smallint' THEN 2
    WHEN b IN ('tinyint','bit') THEN 1 WHEN b = 'date' THEN 3 WHEN b IN ('text','ntext','image','uniqueidentifier') THEN 16 ELSE 17 END AS max_length FROM ""colinfo"";
CREATE TEMP VIEW ""sys.index_columns"" AS SELECT i.object_id, i.index_id, x.seqno + 1 AS key_ordinal, x.""desc"" AS is_descending_key, 0 AS is_included_column,
  (SELECT c.column_id FROM ""sys.columns"" c WHERE c.object_id = i.object_id AND c.name = x.name) AS column_id FROM ""sys.indexes"" i JOIN pragma_index_xinfo(i.name) x WHERE x.key;
CREATE TEMP VIEW ""INFORMATION_SCHEMA.TABLES"" AS SELECT '$db' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name AS TABLE_NAME,
  CASE type WHEN 'U' THEN 'BASE TABLE' ELSE 'VIEW' END AS TABLE_TYPE FROM ""sys.objects"" WHERE type IN ('U','V');
CREATE TEMP VIEW ""INFORMATION_SCHEMA.VIEWS"" AS SELECT '$db' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name COLLATE NOCASE AS TABLE_NAME, sql AS VIEW_DEFINITION
  FROM main.sqlite_master WHERE type = 'view';
CREATE TEMP VIEW ""INFORMATION_SCHEMA.ROUTINES"" AS SELECT '$db' AS ROUTINE_CATALOG, 'dbo' AS ROUTINE_SCHEMA, name AS SPECIFIC_NAME, name AS ROUTINE_NAME,
  'PROCEDURE' AS ROUTINE_TYPE, def AS ROUTINE_DEFINITION FROM main.__procs;";

        /// <summary>Opens a database file with foreign keys on and the catalog views SQL Server code reads.</summary>
        public static SqliteConnection Connect(string file, string db)
        {
            var c = new SqliteConnection("Data Source=" + file + ";Journal Mode=WAL");
            c.Open();
            using (var k = c.CreateCommand())
            {
                k.CommandText = "PRAGMA foreign_keys=ON; PRAGMA busy_timeout=10000;" + SysViews.Replace("$db", db.Replace("'", "''"));
                k.ExecuteNonQuery();
            }
            return c;
        }

        // ---- the wire ----

        internal static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        void Serve(TcpClient tc)
        {
            Session ses = null; var s = tc.GetStream(); int size = 4096, id = Interlocked.Increment(ref spid);
            try
            {
                while (true)
                {
                    var d = Read(s, out int type, out int status);
                    if (d == null) break;
                    var w = new Reply();
                    if (type == 0x12) { Send(s, PreLogin(id), size); continue; }
                    if (type == 0x10)
                    {
                        ses = Login(d, w, ref size, id);
                        if (ses == null) { Send(s, w.Bytes(), size); break; }
                    }
                    else if (ses == null) break;
                    else
                    {
                        ses.W = w;
                        if ((status & 0x08) != 0) ses.Reset();
                        int h = type == 0x06 ? 0 : BitConverter.ToInt32(d, 0);   // ALL_HEADERS
                        // Only SQL batches, RPCs, transaction requests and attentions are handled,
                        // and any other request type, such as a bulk load, ends the connection,
                        // while SQL Server accepts bulk loads. An attention only gets a DONE with
                        // the attention flag: the request before it has already run to its end on
                        // this thread, so nothing is cancelled, whereas SQL Server stops the
                        // running request.
                        if (type == 0x01) ses.Batch(Encoding.Unicode.GetString(d, h, d.Length - h));
                        else if (type == 0x03) Rpc(ses, d, h);
                        else if (type == 0x0E) ses.TranRequest(d[h] | d[h + 1] << 8);
                        else if (type == 0x06) w.Done(0xFD, 0x20, 0, 0);
                        else break;
                    }
                    Send(s, w.Bytes(), size);
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            catch (Exception e) { Console.Error.WriteLine("SQL Server stand-in: " + e); }
            finally { ses?.Dispose(); tc.Close(); lock (clients) clients.Remove(tc); }
        }

        static byte[] Read(Stream s, out int type, out int status)
        {
            var m = new MemoryStream(); var h = new byte[8]; type = status = 0; int st;
            do
            {
                if (!Fill(s, h, 8)) return null;
                if (m.Length == 0) { type = h[0]; status = h[1]; }
                st = h[1]; var b = new byte[((h[2] << 8) | h[3]) - 8];
                if (!Fill(s, b, b.Length)) return null;
                m.Write(b, 0, b.Length);
            } while ((st & 1) == 0);
            return m.ToArray();
        }

        static bool Fill(Stream s, byte[] b, int n)
        {
            for (int o = 0, r; o < n; o += r) if ((r = s.Read(b, o, n - o)) <= 0) return false;
            return true;
        }

        static void Send(Stream s, byte[] data, int size)
        {
            int o = 0; byte id = 1;
            do
            {
                int n = Math.Min(size - 8, data.Length - o); var p = new byte[n + 8];
                p[0] = 0x04; p[1] = (byte)(o + n >= data.Length ? 1 : 0); p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8); p[6] = id++;
                Buffer.BlockCopy(data, o, p, 8, n); s.Write(p, 0, p.Length); o += n;
            } while (o < data.Length);
            s.Flush();
        }

        static byte[] PreLogin(int id) => new byte[] {
            0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 4, 4, 0, 38, 0, 1, 0xFF,
            0x0F, 0x00, 0x07, 0xD0, 0, 0,  2,  0,  (byte)(id >> 24), (byte)(id >> 16), (byte)(id >> 8), (byte)id,  0 };

        /// <summary>
        /// Only the user name and database are read from the login. The password is never checked,
        /// so any login succeeds when its database opens, while SQL Server rejects wrong
        /// credentials with error 18456.
        /// </summary>
        Session Login(byte[] d, Reply w, ref int size, int id)
        {
            string Str(int at) => Encoding.Unicode.GetString(d, d[at] | d[at + 1] << 8, 2 * (d[at + 2] | d[at + 3] << 8));
            int pkt = BitConverter.ToInt32(d, 8); if (pkt >= 512 && pkt <= 32767) size = pkt;
            string user = Str(40), db = Str(68);
            if (db == "") db = "master";
            Session ses;
            try { ses = new Session(this, db, w, id); }
            catch (SqlErr)
            {
                w.Error(4060, 11, "Cannot open database \"" + db + "\" requested by the login. The login failed.");
                w.Error(18456, 14, "Login failed for user '" + user + "'.");
                w.Done(0xFD, 2, 0, 0);
                return null;
            }
            w.EnvDb(ses.Db, "master");
            w.Env(7, new byte[] { 5 }.Concat(Collation).Concat(new byte[] { 0 }).ToArray());
            var ps = Encoding.Unicode.GetBytes(size.ToString());
            w.Env(4, new[] { (byte)(ps.Length / 2) }.Concat(ps).Concat(new byte[] { 4 }).Concat(Encoding.Unicode.GetBytes("4096")).ToArray());
            w.LoginAck("Microsoft SQL Server");
            w.Done(0xFD, 0, 0, 0);
            return ses;
        }

        static void Rpc(Session ses, byte[] d, int p)
        {
            while (p < d.Length)
            {
                int nl = d[p] | d[p + 1] << 8; p += 2; string name = null; int procId = 0;
                if (nl == 0xFFFF) { procId = d[p] | d[p + 1] << 8; p += 2; }
                else { name = Encoding.Unicode.GetString(d, p, 2 * nl); p += 2 * nl; }
                p += 2;   // option flags
                var args = new List<Arg>();
                while (p < d.Length && d[p] != 0x80 && d[p] != 0xFF)
                {
                    int n = d[p++]; var a = new Arg { Given = n == 0 ? null : Encoding.Unicode.GetString(d, p, 2 * n) }; p += 2 * n;
                    a.Name = a.Given?.ToLowerInvariant();
                    a.Out = (d[p++] & 1) != 0;
                    try { a.V = Param(d, ref p, out a.Type); }
                    catch (SqlErr e) { ses.W.Error(e.Number, e.Class, e.Message); ses.W.Done(0xFE, 2, 0, 0); return; }
                    args.Add(a);
                }
                ses.Rpc(name, procId, args);
                if (p < d.Length) p++;   // batch separator
            }
        }

        /// <summary>Reads one RPC parameter value (TYPE_INFO + data) and gives its SQL type name.</summary>
        static object Param(byte[] d, ref int p, out string type)
        {
            byte t = d[p++]; int len;
            switch (t)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
                    int ml = d[p++]; len = d[p++]; p += len;
                    type = t == 0x68 ? "bit" : t == 0x6D ? "float" : t == 0x6E ? "money" : t == 0x6F ? "datetime" : t == 0x24 ? "uniqueidentifier"
                        : ml == 1 ? "tinyint" : ml == 2 ? "smallint" : ml == 8 ? "bigint" : "int";
                    if (len == 0) return null;
                    int q = p - len;
                    switch (t)
                    {
                        case 0x68: return d[q] != 0;
                        case 0x6D: return len == 4 ? BitConverter.ToSingle(d, q) : BitConverter.ToDouble(d, q);
                        case 0x6E: return (len == 4 ? BitConverter.ToInt32(d, q) : ((long)BitConverter.ToInt32(d, q) << 32 | BitConverter.ToUInt32(d, q + 4))) / 10000m;
                        case 0x6F: return len == 8 ? Reply.DateTime(d, q) : new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(d, q)).AddMinutes(BitConverter.ToUInt16(d, q + 2));
                        case 0x24: var g = new byte[16]; Buffer.BlockCopy(d, q, g, 0, 16); return new Guid(g);
                        default: return len == 1 ? d[q] : len == 2 ? BitConverter.ToInt16(d, q) : len == 4 ? BitConverter.ToInt32(d, q) : (object)BitConverter.ToInt64(d, q);
                    }
                case 0x6A: case 0x6C:
                    {
                        p++; p++; int scale = d[p++]; len = d[p++]; type = "decimal(38," + scale + ")";
                        if (len == 0) return null;
                        decimal m = 0; for (int i = len - 2; i >= 0; i--) m = m * 256 + d[p + 1 + i];
                        var v = (d[p] == 1 ? m : -m) / (decimal)Math.Pow(10, scale); p += len; return v;
                    }
                case 0xE7: case 0xA7: case 0xEF: case 0xAF: case 0xA5: case 0xAD:
                    {
                        bool text = t != 0xA5 && t != 0xAD, uni = t == 0xE7 || t == 0xEF;
                        int max = d[p] | d[p + 1] << 8; p += 2; if (text) p += 5;
                        type = text ? (uni ? "nvarchar" : "varchar") + (max == 0xFFFF ? "(-1)" : "(" + (uni ? max / 2 : max) + ")") : "varbinary(-1)";
                        byte[] b;
                        if (max == 0xFFFF) b = Plp(d, ref p);
                        else { len = d[p] | d[p + 1] << 8; p += 2; if (len == 0xFFFF) return null; b = new byte[len]; Buffer.BlockCopy(d, p, b, 0, len); p += len; }
                        if (b == null) return null;
                        return !text ? b : uni ? Encoding.Unicode.GetString(b) : (object)Encoding.GetEncoding(1252).GetString(b);
                    }
                case 0x63: case 0x23: case 0x22:
                    {
                        p += 4; if (t != 0x22) p += 5;
                        type = t == 0x63 ? "ntext" : t == 0x23 ? "text" : "image";
                        uint n = BitConverter.ToUInt32(d, p); p += 4;
                        if (n == 0xFFFFFFFF) return null;
                        var b = new byte[n]; Buffer.BlockCopy(d, p, b, 0, (int)n); p += (int)n;
                        return t == 0x22 ? b : t == 0x63 ? Encoding.Unicode.GetString(b) : (object)Encoding.GetEncoding(1252).GetString(b);
                    }
                case 0x28: case 0x29: case 0x2A: case 0x2B:
                    {
                        int scale = t == 0x28 ? 0 : d[p++]; len = d[p++]; type = t == 0x28 ? "date" : t == 0x29 ? "time" : "datetime";
                        if (len == 0) return null;
                        int tl = t == 0x28 ? 0 : t == 0x2B ? len - 5 : len - 3 + (t == 0x29 ? 3 : 0); long ticks = 0;
                        for (int i = tl - 1; i >= 0; i--) ticks = ticks * 256 + d[p + i];
                        var time = TimeSpan.FromTicks(ticks * (long)Math.Pow(10, 7 - scale)); p += tl;
                        if (t == 0x29) { p += len - tl; return time.ToString(); }
                        int days = d[p] | d[p + 1] << 8 | d[p + 2] << 16; p += len - tl;
                        return new DateTime(1, 1, 1).AddDays(days).Add(time);
                    }
            }
            // Parameter types not listed above, such as xml, sql_variant or table-valued
            // parameters, give an unsupported error here, while SQL Server accepts them.
            throw Tsql.Unsupported("the parameter type 0x" + t.ToString("X2"));
        }

        static byte[] Plp(byte[] d, ref int p)
        {
            ulong total = BitConverter.ToUInt64(d, p); p += 8;
            if (total == ulong.MaxValue) return null;
            var m = new MemoryStream();
            for (int n; (n = BitConverter.ToInt32(d, p)) != 0; p += n) { p += 4; m.Write(d, p, n); }
            p += 4;
            return m.ToArray();
        }
    }

    /// <summary>A result column: its TDS type ('i' int, 'l' bigint, 's' smallint, 'b' tinyint, 'x' bit, 'r' real, 'f' float,
    /// 'm' decimal, 'd' datetime, 'n' nvarchar, 'v' varbinary, 'g' uniqueidentifier) as declared, or else as the values are.</summary>
    sealed class Col
    {
        public string Name; public char T; public int Scale; public bool Max;

        public static Col For(string name, string type, object v) => For(name, type, new List<object[]> { new[] { v } }, 0);

        public static Col For(string name, string type, List<object[]> rows, int i)
        {
            var c = new Col { Name = name }; var m = Regex.Match(type ?? "", @"\((-?\d+)(?:\s*,\s*(\d+))?");
            int n = m.Success ? int.Parse(m.Groups[1].Value) : 0;
            switch (Tsql.Base(type))
            {
                case "int": c.T = 'i'; break;
                case "bigint": c.T = 'l'; break;
                case "smallint": c.T = 's'; break;
                case "tinyint": c.T = 'b'; break;
                case "bit": c.T = 'x'; break;
                case "real": c.T = 'r'; break;
                case "float": case "double": c.T = 'f'; break;
                case "decimal": case "numeric": c.T = 'm'; c.Scale = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0; break;
                case "money": case "smallmoney": c.T = 'm'; c.Scale = 4; break;
                // date, datetime2 and datetimeoffset values go out as an 8-byte datetime, while
                // SQL Server sends each of them as its own TDS type to TDS 7.3 and later clients.
                case "datetime": case "smalldatetime": case "datetime2": case "date": case "datetimeoffset": c.T = 'd'; break;
                // char, varchar and time also go out as nvarchar, while SQL Server sends char and
                // varchar as single-byte types and time as its own type.
                case "char": case "varchar": case "nchar": case "nvarchar": case "sysname": case "time": c.T = 'n'; c.Max = n == -1 || n > 4000; break;
                case "text": case "ntext": case "xml": c.T = 'n'; c.Max = true; break;
                case "binary": case "varbinary": case "timestamp": case "rowversion": c.T = 'v'; c.Max = n == -1 || n > 8000; break;
                case "image": c.T = 'v'; c.Max = true; break;
                case "uniqueidentifier": c.T = 'g'; break;
            }
            if (rows == null) return c;
            if (c.T == 0)
                foreach (var r in rows)
                {
                    var v = r[i]; if (v == null) continue;
                    char k = v is long l ? (l < int.MinValue || l > int.MaxValue ? 'l' : 'i') : v is double ? 'f' : v is byte[] ? 'v' : v is DateTime ? 'd'
                        : v is bool ? 'x' : v is decimal ? 'm' : v is string s && s.Length == 23 && IsoFull.IsMatch(s) ? 'd' : 'n';
                    c.T = c.T == 0 || c.T == k ? k : "il".Contains(c.T) && "il".Contains(k) ? 'l' : "ilf".Contains(c.T) && "ilf".Contains(k) ? 'f' : 'n';
                    if (k == 'm') c.Scale = 4;
                }
            if (c.T == 0) c.T = 'i';
            foreach (var r in rows)
                if ((c.T == 'n' && r[i] is string s && s.Length > 4000) || (c.T == 'v' && r[i] is byte[] b && b.Length > 8000)) c.Max = true;
            return c;
        }

        static readonly Regex IsoFull = new Regex(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}$");

        /// <summary>The value as the column's .NET type; a value that does not convert is an error like SQL Server's.</summary>
        public object Norm(object v)
        {
            if (v == null || v is DBNull) return null;
            var inv = CultureInfo.InvariantCulture;
            try
            {
                switch (T)
                {
                    case 'i': case 'l': case 's': case 'b':
                        long l = v is string s ? long.Parse(s.Trim(), inv) : v is double x ? (long)Math.Truncate(x) : Convert.ToInt64(v, inv);
                        if ((T == 'i' && (l < int.MinValue || l > int.MaxValue)) || (T == 's' && (l < short.MinValue || l > short.MaxValue)) || (T == 'b' && (l < 0 || l > 255)))
                            throw new SqlErr(8115, "Arithmetic overflow error converting expression to data type " + (T == 'i' ? "int" : T == 's' ? "smallint" : "tinyint") + ".");
                        return l;
                    // A string other than 1 or true becomes false here, while SQL Server turns a
                    // non-zero number string into 1 and fails on text that is neither a number nor
                    // true or false.
                    case 'x': return v is string sb ? sb == "1" || sb.Equals("true", StringComparison.OrdinalIgnoreCase) : Convert.ToInt64(v, inv) != 0;
                    case 'r': case 'f': return Convert.ToDouble(v, inv);
                    case 'm': return Math.Round(Convert.ToDecimal(v, inv), Scale);
                    case 'd': return Tsql.Date(v).Value;
                    case 'n': return v is byte[] by ? Encoding.Unicode.GetString(by) : v is DateTime dt ? Tsql.Iso(dt) : v is double dd ? dd.ToString("R", inv) : Convert.ToString(v, inv);
                    // A string becomes its UTF-16 bytes here, while SQL Server refuses an implicit
                    // conversion from character types to varbinary with error 257.
                    case 'v': return v is byte[] ? v : v is string st ? Encoding.Unicode.GetBytes(st) : throw new SqlErr(257, "Implicit conversion to varbinary is not allowed.");
                    default: return v is Guid ? v : Guid.Parse(Convert.ToString(v, inv));
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException)
            { throw new SqlErr(245, "Conversion failed when converting the value '" + v + "' to the column's data type."); }
        }
    }

    /// <summary>The tokens of one reply message.</summary>
    sealed class Reply
    {
        readonly MemoryStream m = new MemoryStream(); int lastDone = -1;
        public readonly List<string> Errors = new List<string>();
        public byte[] Bytes() => m.ToArray();

        void B(int b) => m.WriteByte((byte)b);
        void U16(int v) { B(v); B(v >> 8); }
        void U32(long v) { U16((int)(v & 0xFFFF)); U16((int)((v >> 16) & 0xFFFF)); }
        void U64(long v) { U32(v & 0xFFFFFFFF); U32((v >> 32) & 0xFFFFFFFF); }
        void Raw(byte[] b) => m.Write(b, 0, b.Length);
        void BStr(string s) { B(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }

        void Token(int t)
        {
            if (lastDone >= 0) { m.GetBuffer()[lastDone] |= 1; lastDone = -1; }   // the DONE before gets "more follows"
            B(t);
        }

        public void Done(byte token, int status, int cmd, long count) { Token(token); lastDone = (int)m.Position; U16(status); U16(cmd); U64(count); }

        public void Error(int number, byte cls, string msg, bool info = false)
        {
            if (!info) Errors.Add(msg);
            const string server = "localhost";
            Token(info ? 0xAB : 0xAA); U16(4 + 1 + 1 + 2 + 2 * msg.Length + 1 + 2 * server.Length + 1 + 4);
            U32(number); B(1); B(cls); U16(msg.Length); Raw(Encoding.Unicode.GetBytes(msg)); BStr(server); BStr(""); U32(1);
        }

        public void Env(int type, byte[] v) { Token(0xE3); U16(1 + v.Length); B(type); Raw(v); }
        public void EnvDb(string nw, string old) { Token(0xE3); U16(3 + 2 * (nw.Length + old.Length)); B(1); BStr(nw); BStr(old); }

        public void EnvTran(byte type, long id)
        {
            var v = BitConverter.GetBytes(id);
            Env(type, type == 8 ? new byte[] { 8 }.Concat(v).Concat(new byte[] { 0 }).ToArray() : new byte[] { 0, 8 }.Concat(v).ToArray());
        }

        public void LoginAck(string prog) { Token(0xAD); U16(1 + 4 + 1 + 2 * prog.Length + 4); B(1); Raw(new byte[] { 0x74, 0, 0, 4 }); BStr(prog); Raw(new byte[] { 0x0F, 0, 0x07, 0xD0 }); }
        public void ReturnStatus(int v) { Token(0x79); U32(v); }

        public void ReturnValue(int ordinal, string name, Col c, object v)
        {
            v = c.Norm(v);
            Token(0xAC); U16(ordinal); BStr(name); B(1); U32(0); U16(0x0009); TypeInfo(c); Value(c, v);
        }

        public void Rows(Col[] cols, List<object[]> rows)
        {
            Token(0x81); U16(cols.Length);
            foreach (var c in cols) { U32(0); U16(0x0009); TypeInfo(c); BStr(c.Name); }
            foreach (var r in rows) { Token(0xD1); for (int i = 0; i < cols.Length; i++) Value(cols[i], r[i]); }
        }

        void TypeInfo(Col c)
        {
            switch (c.T)
            {
                case 'b': B(0x26); B(1); break; case 's': B(0x26); B(2); break; case 'i': B(0x26); B(4); break; case 'l': B(0x26); B(8); break;
                case 'x': B(0x68); B(1); break; case 'r': B(0x6D); B(4); break; case 'f': B(0x6D); B(8); break;
                // Every decimal and money column is described as decimal with precision 38, while
                // SQL Server gives the declared precision and sends money as its own type.
                case 'm': B(0x6A); B(17); B(38); B(c.Scale); break;
                case 'd': B(0x6F); B(8); break;
                case 'n': B(0xE7); U16(c.Max ? 0xFFFF : 8000); Raw(Server.Collation); break;
                case 'v': B(0xA5); U16(c.Max ? 0xFFFF : 8000); break;
                default: B(0x24); B(16); break;
            }
        }

        void Value(Col c, object v)
        {
            if (c.T == 'n' || c.T == 'v')
            {
                var b = v == null ? null : c.T == 'n' ? Encoding.Unicode.GetBytes((string)v) : (byte[])v;
                if (!c.Max) { if (b == null) U16(0xFFFF); else { U16(b.Length); Raw(b); } return; }
                if (b == null) { U64(-1); return; }
                U64(b.Length); if (b.Length > 0) { U32(b.Length); Raw(b); } U32(0); return;
            }
            if (v == null) { B(0); return; }
            switch (c.T)
            {
                case 'b': B(1); B((int)(long)v); break; case 's': B(2); U16((int)(long)v); break;
                case 'i': B(4); U32((long)v); break; case 'l': B(8); U64((long)v); break;
                case 'x': B(1); B((bool)v ? 1 : 0); break;
                case 'r': B(4); Raw(BitConverter.GetBytes((float)(double)v)); break;
                case 'f': B(8); Raw(BitConverter.GetBytes((double)v)); break;
                case 'm':
                    {
                        var x = (decimal)v; var u = decimal.Truncate(Math.Abs(x) * (decimal)Math.Pow(10, c.Scale)); var bits = decimal.GetBits(u);
                        B(17); B(x < 0 ? 0 : 1); U32((uint)bits[0]); U32((uint)bits[1]); U32((uint)bits[2]); U32(0); break;
                    }
                case 'd':
                    {
                        var d = (DateTime)v; long days = (d.Date - new DateTime(1900, 1, 1)).Days; long t = (long)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3);
                        if (t >= 25920000) { t = 0; days++; }
                        B(8); U32(days); U32(t); break;
                    }
                default: B(16); Raw(((Guid)v).ToByteArray()); break;
            }
        }

        public static DateTime DateTime(byte[] d, int p) =>
            new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(d, p)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(d, p + 4) / 0.3));
    }
}
