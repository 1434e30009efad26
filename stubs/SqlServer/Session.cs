// Stands in for Microsoft SQL Server (a replacement for tests and tries on Linux): one client connection. It runs
// T-SQL batches, stored procedures and transactions on the SQLite file of the current database.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using static SqlServerStandIn.Tsql;

namespace SqlServerStandIn
{
    /// <summary>An RPC or EXEC argument.</summary>
    sealed class Arg { public string Name, Given, Type, Target; public object V; public bool Out, Default; }

    sealed partial class Session : IDisposable
    {
        sealed class Var { public string Type; public object V; }
        sealed class Return : Exception { public readonly int V; public Return(int v) { V = v; } }
        sealed class Con { public string Name, Kind, Ref; public List<string> Cols = new List<string>(); }

        readonly Server srv; readonly string loginDb; readonly int spid;
        public Reply W; public string Db;
        SqliteConnection cn; string src = "";
        Dictionary<string, Var> vars = new Dictionary<string, Var>();
        int tranCount, procDepth; long rowCount, tranId; bool nocount;

        public Session(Server server, string db, Reply w, int id) { srv = server; W = w; spid = id; Open(db); loginDb = Db; }

        public void Dispose() => cn?.Dispose();

        void Open(string db)
        {
            var name = srv.Databases().Keys.FirstOrDefault(k => k.Equals(db, IC)) ?? throw new SqlErr(911, "Database '" + db + "' does not exist. Make sure that the name is entered correctly.");
            var c = Server.Connect(srv.Databases()[name], name);
            cn?.Dispose(); cn = c; Db = name; strCols = null;
        }

        // ---- entry points used by the wire protocol ----

        public void Batch(string text)
        {
            vars = new Dictionary<string, Var>();
            if (Guard(() => { src = text; foreach (var n in Parser.Parse(Lex(text))) Run(n); })) W.Done(0xFD, 0, 0, 0);
        }

        public void Rpc(string name, int procId, List<Arg> args)
        {
            vars = new Dictionary<string, Var>();
            Guard(() =>
            {
                int status = 0;
                // Of the built-in procedure ids an RPC request may carry, only 10 (sp_executesql)
                // is served; SQL Server also runs the others, such as sp_prepare and sp_execute,
                // which this stub refuses.
                if (procId == 10 || (name ?? "").Equals("sp_executesql", IC)) ExecuteSql(args);
                else if (procId != 0) throw Unsupported("the system procedure with id " + procId);
                else status = CallProc(name, args);
                W.ReturnStatus(status);
                for (int i = 0; i < args.Count; i++) if (args[i].Out) W.ReturnValue(i, args[i].Given ?? args[i].Name ?? "", Col.For("", args[i].Type, Bind(args[i].V) is DBNull ? null : Bind(args[i].V)), args[i].V);
                W.Done(0xFE, 0, 0, 0);
            }, 0xFE);
        }

        public void TranRequest(int type) { if (Guard(() => Tran(type))) W.Done(0xFD, 0, 0, 0); }

        public void Reset()
        {
            if (tranCount > 0) { tranCount = 0; Exec("ROLLBACK"); }
            if (!Db.Equals(loginDb, IC)) Open(loginDb);
            nocount = false;
        }

        bool Guard(Action a, byte doneToken = 0xFD)
        {
            try { a(); return true; }
            catch (Return) { return true; }
            catch (Exception e)
            {
                var x = e as SqlErr ?? (e is SqliteException s ? Map(s) : new SqlErr(e is OverflowException ? 8115 : e is FormatException || e is InvalidCastException ? 245 : 50000, e.Message));
                W.Error(x.Number, x.Class, x.Message);
                W.Done(doneToken, 2, 0, 0);
                return false;
            }
        }

        // ---- statements ----

        void Run(Node n)
        {
            if (n.Block != null) { foreach (var c in n.Block) Run(c); return; }
            if (n.Cond != null)
            {
                if (Convert.ToInt64(EvalSql("CASE WHEN " + Sql(n.Cond) + " THEN 1 ELSE 0 END")) == 1) Run(n.Then);
                else if (n.Else != null) Run(n.Else);
                return;
            }
            Stmt(n.T);
        }

        void Stmt(List<Tok> t)
        {
            var f = t[0].U;
            switch (f)
            {
                case "SELECT": Select(t); return;
                case "WITH": Query(Sql(t), null); return;
                case "INSERT": case "UPDATE": case "DELETE": Dml(t, f); return;
                // TRUNCATE runs here as a plain DELETE, so an IDENTITY column keeps counting from
                // its last value and a table that other tables reference is still emptied. SQL
                // Server instead resets the identity to its seed and refuses to truncate a
                // referenced table.
                case "TRUNCATE": { int i = 2; Exec("DELETE FROM " + Quote(ObjName(t, ref i))); Done(0, 0, 0); return; }
                case "CREATE": Create(t); DdlDone(); return;
                case "ALTER": Alter(t); DdlDone(); return;
                case "DROP": Drop(t); DdlDone(); return;
                case "DECLARE": Declare(t); return;
                case "SET": Set(t); return;
                case "EXEC": case "EXECUTE": ExecStmt(t); return;
                case "USE": { int i = 1; Use(ObjName(t, ref i)); return; }
                case "BEGIN": Tran(5); Done(0, 0, 0); return;
                case "COMMIT": Tran(7); Done(0, 0, 0); return;
                case "ROLLBACK": Tran(8); Done(0, 0, 0); return;
                case "RETURN": throw new Return(t.Count > 1 ? (int)Convert.ToInt64(Eval(t, 1, t.Count)) : 0);
                case "PRINT": W.Error(0, 0, Convert.ToString(Eval(t, 1, t.Count), CultureInfo.InvariantCulture), true); return;
                case "RAISERROR": case "THROW":
                    {   // RAISERROR (msg, severity, state) | THROW number, msg, state
                        // The RAISERROR message is taken as plain text: further arguments are
                        // dropped and its %s and %d markers stay unfilled, whereas SQL Server
                        // fills them in. THROW with no arguments, which SQL Server allows in a
                        // CATCH block to rethrow, is refused here.
                        var g = f == "THROW" ? Split(t, 1, t.Count) : Split(t, 2, Close(t, 1, t.Count));
                        if (g.Count < 2) throw Unsupported(f + " without arguments");
                        var a = g.Select(x => Convert.ToString(Eval(t, x[0], x[1]), CultureInfo.InvariantCulture)).ToList();
                        var e = f == "THROW" ? new SqlErr(int.Parse(a[0]), a[1]) : new SqlErr(50000, a[0], byte.Parse(a[1]));
                        if (e.Class >= 11) throw e;
                        W.Error(e.Number, e.Class, e.Message, true); return;
                    }
                case "GRANT": case "DENY": case "REVOKE": throw Lacks("logins and permissions (" + f + ")");
                // SQL Server runs these statements; this stub refuses every one, so RECONFIGURE,
                // for one, fails here instead of applying configuration changes.
                case "BACKUP": case "RESTORE": case "DBCC": case "RECONFIGURE": case "KILL": case "SHUTDOWN": case "CHECKPOINT": throw Lacks(f);
                // Savepoints, which SQL Server sets with SAVE TRANSACTION, are refused.
                case "SAVE": throw Unsupported("SAVE TRANSACTION");
            }
            throw Unsupported("the statement " + f + " " + (t.Count > 1 ? t[1].U : ""));
        }

        void Done(int status, int cmd, long count) => W.Done(procDepth > 0 ? (byte)0xFF : (byte)0xFD, nocount ? status & ~0x10 : status, cmd, count);
        void DdlDone() { strCols = null; Done(0, 0, 0); }

        void Select(List<Tok> t)
        {
            if (t.Count > 2 && t[1].K == K.Var && t[2].Is("="))
            {   // SELECT @a = x, @b = y FROM …: sets the variables from the last row
                var names = new List<string>(); var nt = new List<Tok> { t[0] };
                for (int i = 1, d = 0; i < t.Count; i++)
                {
                    if (t[i].Is("(")) d++; else if (t[i].Is(")")) d--;
                    if (d == 0 && (i == 1 || t[i - 1].Is(",")) && t[i].K == K.Var && i + 1 < t.Count && t[i + 1].Is("=")) { names.Add(VarName(t[i].S)); i++; continue; }
                    nt.Add(t[i]);
                }
                object[] last = null; long rows = 0;
                using (var c = Cmd(Sql(nt))) using (var r = c.ExecuteReader())
                    while (r.Read()) { rows++; last = new object[r.FieldCount]; for (int i = 0; i < last.Length; i++) last[i] = Value(r, i); }
                if (last != null) for (int i = 0; i < names.Count; i++) Assign(names[i], last[i]);
                rowCount = rows;
                return;
            }
            // SELECT … INTO, which SQL Server uses to make a new table from a query, is refused at
            // the top nesting level.
            for (int i = 1, d = 0; i < t.Count; i++)
            {
                if (t[i].Is("(")) d++; else if (t[i].Is(")")) d--;
                else if (d == 0 && t[i].Is("INTO")) throw Unsupported("SELECT … INTO");
            }
            Query(Sql(t), Items(t));
        }

        void Query(string sql, List<(string, bool)> items)
        {
            using (var c = Cmd(sql)) using (var r = c.ExecuteReader())
            {
                int n = r.FieldCount; var rows = new List<object[]>();
                var decls = Enumerable.Range(0, n).Select(r.GetDataTypeName).ToArray();
                while (r.Read()) { var a = new object[n]; for (int i = 0; i < n; i++) a[i] = Value(r, i); rows.Add(a); }
                var cols = new Col[n];
                bool fit = items != null && items.Count == n;
                for (int i = 0; i < n; i++)
                {
                    var decl = decls[i];
                    cols[i] = Col.For(fit && items[i].Item2 ? "" : r.GetName(i), string.IsNullOrEmpty(decl) ? (fit ? items[i].Item1 : null) : decl, rows, i);
                    foreach (var row in rows) row[i] = cols[i].Norm(row[i]);
                }
                W.Rows(cols, rows); rowCount = rows.Count; Done(0x10, 0xC1, rows.Count);
            }
        }

        static object Value(SqliteDataReader r, int i)
        {
            try { var v = r.GetValue(i); return v is DBNull ? null : v; }
            catch (FormatException) { throw new SqlErr(241, "Conversion failed when converting date and/or time from character string."); }
        }

        void Dml(List<Tok> t, string verb)
        {
            int i = 1;
            // TOP in INSERT, UPDATE or DELETE is refused here, and so is the OUTPUT clause checked
            // below; SQL Server accepts both.
            if (t[i].Is("TOP")) throw Unsupported("TOP in " + verb);
            if (t[i].Is("INTO") || t[i].Is("FROM")) i++;
            var target = ObjName(t, ref i);
            foreach (var k in t) if (k.Is("OUTPUT")) throw Unsupported("the OUTPUT clause");
            var sql = Sql(t); int n;
            try { using (var c = Cmd(sql)) n = c.ExecuteNonQuery(); }
            catch (SqliteException e) { throw Constraint(e, sql, verb, target); }
            rowCount = n; Done(0x10, verb == "INSERT" ? 0xC3 : verb == "DELETE" ? 0xC4 : 0xC5, n);
        }

        void Declare(List<Tok> t)
        {
            foreach (var g in Split(t, 1, t.Count))
            {
                int i = g[0];
                if (t[i].K != K.Var) throw new SqlErr(102, "Incorrect syntax near '" + t[i].S + "'.");
                var n = t[i++].S.ToLowerInvariant();
                if (t[i].Is("AS")) i++;
                // Table variables and cursors, both available in SQL Server, are refused.
                if (t[i].Is("TABLE")) throw Unsupported("table variables");
                if (t[i].Is("CURSOR")) throw Unsupported("cursors");
                var ty = TypeAt(t, ref i);
                vars[n] = new Var { Type = ty };
                if (i < g[1] && t[i].Is("=")) Assign(n, Eval(t, i + 1, g[1]));
            }
        }

        void Set(List<Tok> t)
        {
            if (t[1].K == K.Var)
            {
                var n = VarName(t[1].S);
                if (t.Count > 3 && t[3].Is("=") && "+-*/".Contains(t[2].S))   // SET @x += …
                {
                    var e = new List<Tok> { t[1], t[2], new Tok(K.Sym, "(", 0) }; e.AddRange(t.Skip(4)); e.Add(new Tok(K.Sym, ")", 0));
                    Assign(n, Eval(e, 0, e.Count)); return;
                }
                if (!t[2].Is("=")) throw new SqlErr(102, "Incorrect syntax near '" + t[2].S + "'.");
                Assign(n, Eval(t, 3, t.Count)); return;
            }
            var opt = t[1].U; bool off = t[t.Count - 1].Is("OFF") || (opt == "ROWCOUNT" && t[2].S == "0");
            if (opt == "NOCOUNT") { nocount = !off; return; }
            // options that change nothing SQLite does; those that would (FMTONLY ON, ROWCOUNT n, …) are refused
            if (Regex.IsMatch(opt, "^(ANSI_NULLS|QUOTED_IDENTIFIER|ANSI_PADDING|ANSI_WARNINGS|ARITHABORT|CONCAT_NULL_YIELDS_NULL|NUMERIC_ROUNDABORT|XACT_ABORT|"
                + "DATEFORMAT|DATEFIRST|LANGUAGE|TRANSACTION|LOCK_TIMEOUT|DEADLOCK_PRIORITY|IDENTITY_INSERT|TEXTSIZE|ANSI_NULL_DFLT_ON|CURSOR_CLOSE_ON_COMMIT|"
                + "NO_BROWSETABLE|ANSI_DEFAULTS)$") || (off && Regex.IsMatch(opt, "^(IMPLICIT_TRANSACTIONS|FMTONLY|NOEXEC|PARSEONLY|STATISTICS|ROWCOUNT)$"))) return;
            // Several of the options let through above change nothing here. XACT_ABORT ON does not
            // roll back the transaction after an error as it does in SQL Server. Explicit values
            // go into an IDENTITY column even while IDENTITY_INSERT is OFF, where SQL Server
            // refuses them. Settings that would change results, such as SET ROWCOUNT 10 or FMTONLY
            // ON, are refused.
            throw Unsupported("SET " + string.Join(" ", t.Skip(1).Select(k => k.S)));
        }

        void Use(string db)
        {
            // SQL Server lets USE change the database inside an open transaction; this stub
            // refuses it.
            if (tranCount > 0) throw Unsupported("USE inside a transaction");
            var old = Db; Open(db); W.EnvDb(Db, old); Done(0, 0, 0);
        }

        void Tran(int type)
        {
            if (type == 5) { if (tranCount++ == 0) { Exec("BEGIN IMMEDIATE"); W.EnvTran(8, ++tranId); } return; }
            if (tranCount == 0) throw new SqlErr(type == 7 ? 3902 : 3903, "The " + (type == 7 ? "COMMIT" : "ROLLBACK") + " TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            if (type == 7 && --tranCount > 0) return;
            tranCount = 0; Exec(type == 7 ? "COMMIT" : "ROLLBACK"); W.EnvTran(type == 7 ? (byte)9 : (byte)10, tranId);
        }

        // ---- variables and values ----

        string VarName(string s)
        {
            var n = s.ToLowerInvariant();
            if (!vars.ContainsKey(n)) throw new SqlErr(137, "Must declare the scalar variable \"" + s + "\".");
            return n;
        }

        void Assign(string n, object v) => vars[n].V = Coerce(v, vars[n].Type);

        static object Coerce(object v, string type)
        {
            v = Bind(v);
            if (v is DBNull) return null;
            var c = Col.For("", type, null);
            return c.T == 'd' ? Iso((DateTime)c.Norm(v)) : Bind(c.Norm(v));
        }

        /// <summary>The value as SQLite stores it: datetimes as ISO text, booleans as 0/1.</summary>
        static object Bind(object v) => v == null ? DBNull.Value : v is DateTime d ? Iso(d) : v is bool b ? (b ? 1L : 0L) : v is decimal || v is float ? Convert.ToDouble(v)
            : v is Guid g ? g.ToString().ToUpperInvariant() : v is int || v is short || v is byte ? Convert.ToInt64(v) : v;

        object Eval(List<Tok> t, int a, int b) => EvalSql(Sql(t, a, b));

        object EvalSql(string expr)
        {
            using (var c = Cmd("SELECT " + expr)) using (var r = c.ExecuteReader()) return r.Read() ? Value(r, 0) : null;
        }

        SqliteCommand Cmd(string sql, bool bind = true)
        {
            var c = cn.CreateCommand(); c.CommandText = sql;
            if (bind) foreach (var n in used) c.Parameters.Add(new SqliteParameter(n, Bind(vars[n].V)));
            return c;
        }

        void Exec(string sql, bool bind = false) { using (var c = Cmd(sql, bind)) c.ExecuteNonQuery(); }

        List<object[]> Q(string sql, params object[] a)
        {
            var r = new List<object[]>();
            using (var c = Cmd(sql, false))
            {
                for (int i = 0; i < a.Length; i++) c.Parameters.Add(new SqliteParameter("@p" + i, a[i]));
                using (var d = c.ExecuteReader())
                    while (d.Read()) { var o = new object[d.FieldCount]; for (int i = 0; i < o.Length; i++) o[i] = d.IsDBNull(i) ? null : d.GetValue(i); r.Add(o); }
            }
            return r;
        }

        // ---- procedures ----

        void ExecStmt(List<Tok> t)
        {
            int i = 1; string ret = null;
            if (t[i].K == K.Var && t[i + 1].Is("=")) { ret = VarName(t[i].S); i += 2; }
            if (t[i].Is("("))
            {   // EXEC ('statements'): a batch of its own
                var text = Convert.ToString(Eval(t, i + 1, Close(t, i, t.Count)));
                Nested(new Dictionary<string, Var>(), text, () => { foreach (var n in Parser.Parse(Lex(text))) Run(n); });
                return;
            }
            int s = i; var name = ObjName(t, ref i);
            // Every EXEC of an msdb procedure, and of a master procedure starting with sp_, is
            // refused here, for example msdb.dbo.sp_purge_jobhistory, which SQL Server runs.
            if (t[s].S.Equals("msdb", IC) || t[s].S.Equals("master", IC) && name.StartsWith("sp_", IC)) throw Lacks(string.Join("", t.Skip(s).Take(i - s).Select(k => k.S)));
            var args = new List<Arg>();
            foreach (var g in Split(t, i, t.Count))
            {
                int a = g[0], b = g[1]; var arg = new Arg();
                if (t[a].K == K.Var && a + 1 < b && t[a + 1].Is("=")) { arg.Name = t[a].S.ToLowerInvariant(); a += 2; }
                if (t[b - 1].Is("OUT") || t[b - 1].Is("OUTPUT")) { arg.Out = true; b--; if (t[a].K == K.Var) arg.Target = VarName(t[a].S); }
                if (t[a].Is("DEFAULT")) arg.Default = true; else arg.V = Eval(t, a, b);
                args.Add(arg);
            }
            int st = name.Equals("sp_executesql", IC) ? ExecuteSql(args) : CallProc(name, args);
            foreach (var a in args) if (a.Target != null) Assign(a.Target, a.V);
            if (ret != null) Assign(ret, (long)st);
            W.ReturnStatus(st); W.Done(0xFE, 0, 0, 0);
        }

        int ExecuteSql(List<Arg> args)
        {
            var text = Convert.ToString(args[0].V); var scope = new Dictionary<string, Var>();
            var types = new Dictionary<string, string>();
            if (args.Count > 1 && args[1].V is string decl && decl.Trim() != "")
            {
                var t = Lex(decl);
                foreach (var g in Split(t, 0, t.Count)) { int i = g[0] + 1; if (t[i].Is("AS")) i++; types[t[g[0]].S.ToLowerInvariant()] = TypeAt(t, ref i); }
            }
            foreach (var a in args.Skip(2)) scope[a.Name] = new Var { Type = types.TryGetValue(a.Name, out var ty) ? ty : a.Type, V = Bind(a.V) is DBNull ? null : Bind(a.V) };
            Nested(scope, text, () => { foreach (var n in Parser.Parse(Lex(text))) Run(n); });
            foreach (var a in args.Skip(2)) if (a.Out) a.V = scope[a.Name].V;
            return 0;
        }

        int Nested(Dictionary<string, Var> scope, string text, Action body)
        {
            var saved = vars; var savedSrc = src; bool savedNocount = nocount; vars = scope; src = text; procDepth++;
            try { body(); return 0; }
            catch (Return r) { return r.V; }
            finally { vars = saved; src = savedSrc; nocount = savedNocount; procDepth--; }
        }

        sealed class Param { public string Name, Type; public List<Tok> Def; public bool Out; }

        static List<Param> ProcDef(List<Tok> t, out int body)
        {
            int i = 1; if (t[i].Is("OR")) i += 2; i++;
            ObjName(t, ref i);
            if (t[i].Is(";")) i += 2;
            bool paren = t[i].Is("("); if (paren) i++;
            var ps = new List<Param>();
            while (i < t.Count && t[i].K == K.Var)
            {
                var p = new Param { Name = t[i++].S.ToLowerInvariant() };
                if (t[i].Is("AS")) i++;
                p.Type = TypeAt(t, ref i);
                if (t[i].Is("VARYING")) i++;
                if (t[i].Is("="))
                {
                    int s = ++i;
                    while (i < t.Count && !t[i].Is(",") && !t[i].Is("OUT") && !t[i].Is("OUTPUT") && !t[i].Is("READONLY") && !t[i].Is("AS") && !(paren && t[i].Is(")"))) i++;
                    p.Def = t.GetRange(s, i - s);
                }
                if (t[i].Is("OUT") || t[i].Is("OUTPUT")) { p.Out = true; i++; }
                if (t[i].Is("READONLY")) i++;
                ps.Add(p);
                if (t[i].Is(",")) i++;
            }
            if (paren && t[i].Is(")")) i++;
            while (i < t.Count && !(t[i].Is("AS") && !t[i - 1].Is("EXECUTE"))) i++;
            if (i >= t.Count) throw new SqlErr(156, "Incorrect syntax: the procedure has no AS.");
            body = i + 1;
            return ps;
        }

        int CallProc(string name, List<Arg> args)
        {
            var row = Q("SELECT def FROM __procs WHERE name = @p0", name);
            if (row.Count == 0)
            {
                if (name.Equals("sp_rename", IC)) { Rename(args); DdlDone(); return 0; }
                if (name.Equals("sp_attach_db", IC)) { Attach(args[0].V.ToString(), args[1].V.ToString()); DdlDone(); return 0; }
                // Apart from sp_rename and sp_attach_db, and sp_executesql, which the callers
                // handle, every sp_ or xp_ system procedure, such as sp_configure, is refused
                // here, whereas SQL Server provides them.
                if (name.StartsWith("sp_", IC) || name.StartsWith("xp_", IC)) throw Lacks("the system procedure " + name);
                throw new SqlErr(2812, "Could not find stored procedure '" + name + "'.");
            }
            var def = (string)row[0][0]; var t = Lex(def); var ps = ProcDef(t, out int at);
            var body = Parser.Parse(t.GetRange(at, t.Count - at));
            foreach (var a in args)
                if (a.Name != null && !ps.Any(p => p.Name == a.Name)) throw new SqlErr(8145, a.Name + " is not a parameter for procedure " + name + ".");
            var scope = new Dictionary<string, Var>();
            var given = ps.Select((p, k) => args.FirstOrDefault(x => x.Name == p.Name) ?? (k < args.Count && args[k].Name == null ? args[k] : null)).ToList();
            for (int k = 0; k < ps.Count; k++)
            {
                var p = ps[k]; var a = given[k];
                if ((a == null || a.Default) && p.Def == null) throw new SqlErr(201, "Procedure or function '" + name + "' expects parameter '" + p.Name + "', which was not supplied.");
                scope[p.Name] = new Var { Type = p.Type, V = Coerce(a != null && !a.Default ? a.V : Eval(p.Def, 0, p.Def.Count), p.Type) };
            }
            int st = Nested(scope, def, () => { foreach (var n in body) Run(n); });
            for (int k = 0; k < ps.Count; k++)
                if (given[k] != null && given[k].Out) { given[k].V = scope[ps[k].Name].V; given[k].Type = ps[k].Type; given[k].Name = given[k].Name ?? ps[k].Name; }
            return st;
        }

        void Rename(List<Arg> args)
        {
            var obj = Lex(Convert.ToString(args[0].V)).Where(k => k.Name).Select(k => k.S).ToList();
            var nw = Convert.ToString(args[1].V); var ty = args.Count > 2 ? Convert.ToString(args[2].V).ToUpperInvariant() : "OBJECT";
            var table = obj.Count >= 2 && ty == "COLUMN" ? obj[obj.Count - 2] : obj.Last();
            // Only tables and their columns can be renamed here; SQL Server's sp_rename also
            // renames indexes, constraints, views and procedures, which this stub refuses.
            if ((ty != "COLUMN" || obj.Count < 2) && (ty != "OBJECT" || Q("SELECT 1 FROM sqlite_master WHERE type='table' AND name=@p0 COLLATE NOCASE", table).Count == 0))
                throw Unsupported("sp_rename of '" + args[0].V + "' as " + ty);
            Triggers(table, false);
            try { Exec("ALTER TABLE " + Quote(table) + (ty == "COLUMN" ? " RENAME COLUMN " + Quote(obj.Last()) + " TO " : " RENAME TO ") + Quote(nw)); if (ty == "OBJECT") table = nw; }
            finally { Triggers(table, true); }
        }

        // ---- DDL ----

        void Create(List<Tok> t)
        {
            int i = 1, mode = 0;
            if (t[i].Is("OR")) { mode = 2; i += 2; }
            while (t[i].Is("UNIQUE") || t[i].Is("CLUSTERED") || t[i].Is("NONCLUSTERED")) i++;
            switch (t[i].U)
            {
                case "TABLE": CreateTable(t, i + 1); return;
                case "INDEX": Exec(Sql(t)); return;
                case "VIEW": View(t, i + 1, mode); return;
                case "PROC": case "PROCEDURE": Proc(t, i + 1, mode); return;
                case "DATABASE": CreateDb(t, i + 1); return;
                // Logins, users and roles are not kept: creating them is refused, and so are ALTER
                // and DROP of them below.
                case "LOGIN": case "USER": case "ROLE": throw Lacks("CREATE " + t[i].U);
            }
            throw Unsupported("CREATE " + t[i].U);
        }

        void Alter(List<Tok> t)
        {
            switch (t[1].U)
            {
                case "TABLE":
                    int i = 2; var name = ObjName(t, ref i); Triggers(name, false);
                    try { AlterTable(t, i, name); } finally { Triggers(name, true); }
                    return;
                case "VIEW": View(t, 2, 1); return;
                case "PROC": case "PROCEDURE": Proc(t, 2, 1); return;
                // ALTER DATABASE (for example MODIFY FILE), ALTER INDEX and server or login
                // changes, all of which SQL Server runs, are refused here.
                case "DATABASE": case "LOGIN": case "SERVER": case "INDEX": case "USER": case "ROLE": throw Lacks("ALTER " + t[1].U);
            }
            throw Unsupported("ALTER " + t[1].U);
        }

        void Drop(List<Tok> t)
        {
            int i = 2; var what = t[1].U; bool ifExists = false;
            if (t[i].Is("IF") && t[i + 1].Is("EXISTS")) { ifExists = true; i += 2; }
            foreach (var g in Split(t, i, t.Count))
            {
                int j = g[0]; var n = ObjName(t, ref j);
                switch (what)
                {
                    case "TABLE": case "VIEW": case "INDEX": Exec("DROP " + what + (ifExists ? " IF EXISTS " : " ") + Quote(n)); break;
                    case "PROC": case "PROCEDURE":
                        if (Q("DELETE FROM __procs WHERE name = @p0 RETURNING name", n).Count == 0 && !ifExists)
                            throw new SqlErr(3701, "Cannot drop the procedure '" + n + "', because it does not exist or you do not have permission.");
                        break;
                    case "DATABASE": case "LOGIN": case "USER": throw Lacks("DROP " + what);
                    default: throw Unsupported("DROP " + what);
                }
            }
        }

        void CreateDb(List<Tok> t, int i)
        {
            var name = t[i].S;
            if (srv.Databases().ContainsKey(name)) throw new SqlErr(1801, "Database '" + name + "' already exists. Choose a different database name.");
            // Without FOR ATTACH only the name is passed on, so any ON and LOG ON file names and
            // sizes that SQL Server would use are dropped.
            if (!t.Any(k => k.Is("FOR"))) { srv.CreateDb(name); return; }
            int f = t.FindIndex(k => k.Is("FILENAME"));
            if (f < 0 || !t.Any(k => k.Is("ATTACH") || k.Is("ATTACH_REBUILD_LOG"))) throw Unsupported("this form of CREATE DATABASE");
            Attach(name, t[f + 2].S);
        }

        void Attach(string name, string file)
        {
            if (srv.Databases().ContainsKey(name)) throw new SqlErr(1801, "Database '" + name + "' already exists. Choose a different database name.");
            var path = file.Replace('\\', '/'); var dir = Path.GetDirectoryName(path);
            if (!File.Exists(path) && Directory.Exists(dir))   // Windows names ignore case
                path = Directory.GetFiles(dir).FirstOrDefault(p => p.Equals(path, IC)) ?? path;
            if (!File.Exists(path)) throw new SqlErr(5120, "Unable to open the physical file \"" + file + "\". Operating system error 2: \"2(The system cannot find the file specified.)\".");
            if (!Server.IsStandIn(path)) throw new SqlErr(5172, "The header for file '" + file + "' is not a valid database file header.");
            srv.Link(name, path);
        }

        void CreateTable(List<Tok> t, int i)
        {
            var name = ObjName(t, ref i);
            // Temporary tables (#name), which SQL Server keeps in tempdb, are refused.
            if (name.StartsWith("#")) throw Unsupported("temporary tables");
            if (!t[i].Is("(")) throw new SqlErr(102, "Incorrect syntax near '" + t[i].S + "'.");
            var items = Split(t, i + 1, Close(t, i, t.Count));
            string id = null, pk = null; var defs = new List<string>();
            foreach (var g in items) for (int j = g[0]; j < g[1]; j++) if (t[j].Is("IDENTITY")) id = t[g[0]].S;
            foreach (var g in items)
            {
                int a = g[0]; string cname = null;
                if (t[a].Is("CONSTRAINT")) { cname = t[a + 1].S; a += 2; }
                if (id == null || !t[a].Is("PRIMARY")) continue;
                int o = a; while (!t[o].Is("(")) o++;
                var cols = t.Skip(o + 1).Take(Close(t, o, g[1]) - o - 1).Where(k => k.Name && !k.Is("ASC") && !k.Is("DESC")).Select(k => k.S).ToList();
                // SQL Server lets an IDENTITY column stand outside the primary key or share it
                // with other columns; this stub refuses both, because the column becomes SQLite's
                // INTEGER PRIMARY KEY.
                if (cols.Count != 1 || !cols[0].Equals(id, IC)) throw Unsupported("an IDENTITY column that is not the whole primary key");
                pk = cname ?? "PK__" + name;
            }
            foreach (var g in items)
            {
                int a = g[0]; if (t[a].Is("CONSTRAINT")) a += 2;
                if (id == null || !t[a].Is("PRIMARY")) defs.Add(IsConStart(t[g[0]]) ? X(t, g[0], g[1]) : ColDef(t, g[0], g[1], pk));
            }
            used.Clear();
            Exec("CREATE TABLE " + Quote(name) + " (" + string.Join(", ", defs) + ")");
            Triggers(name, true);
        }

        static bool IsConStart(Tok k) => k.Is("CONSTRAINT") || k.Is("PRIMARY") || k.Is("UNIQUE") || k.Is("FOREIGN") || k.Is("CHECK");
        static readonly HashSet<string> ColCons = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "CONSTRAINT", "NOT", "NULL", "PRIMARY", "UNIQUE", "CHECK", "DEFAULT", "REFERENCES", "COLLATE", "IDENTITY", "ROWGUIDCOL", "SPARSE", "FOREIGN" };

        /// <summary>Ranges of the column constraints in [a,b): NOT NULL, DEFAULT x, CONSTRAINT n, REFERENCES …</summary>
        static List<int[]> Clauses(List<Tok> t, int a, int b)
        {
            var r = new List<int[]>(); int s = a;
            for (int j = a; j < b; j++)
            {
                var k = t[j];
                if (j > s && k.K == K.Word && ColCons.Contains(k.S) && !(k.Is("NULL") && t[j - 1].Is("NOT")) && !(k.Is("NOT") && j + 1 < b && t[j + 1].Is("FOR")))
                { r.Add(new[] { s, j }); s = j; }
                if (k.Is("(")) j = Close(t, j, b);
            }
            if (b > s) r.Add(new[] { s, b });
            return r;
        }

        /// <summary>A column definition in SQLite: IDENTITY becomes INTEGER PRIMARY KEY AUTOINCREMENT, strings compare without case.</summary>
        string ColDef(List<Tok> t, int a, int b, string pk)
        {
            var name = Quote(t[a].S); int i = a + 1;
            if (t[i].Is("AS")) return name + " AS (" + X(t, i + 1, b) + ")";
            var type = TypeAt(t, ref i);
            bool identity = Clauses(t, i, b).Any(x => t[x[0]].Is("IDENTITY")), collate = false; var rest = new StringBuilder(); string pend = null;
            foreach (var c in Clauses(t, i, b))
            {
                var k = t[c[0]];
                if (k.Is("CONSTRAINT")) { pend = t[c[0] + 1].S; continue; }
                // The IDENTITY seed and increment are dropped with the clause, so IDENTITY(100,
                // 10) still numbers rows 1, 2, 3 here, where SQL Server would give 100, 110, 120.
                if (k.Is("IDENTITY") || k.Is("ROWGUIDCOL") || k.Is("SPARSE")) continue;
                if (k.Is("PRIMARY") && identity) { pk = pend ?? pk; pend = null; continue; }
                if (pend != null) rest.Append(" CONSTRAINT ").Append(Quote(pend));
                pend = null;
                if (k.Is("DEFAULT")) rest.Append(" DEFAULT (").Append(X(t, c[0] + 1, c[1])).Append(" )");
                else { collate |= k.Is("COLLATE"); rest.Append(X(t, c[0], c[1])); }
            }
            if (identity) return name + " integer" + (pk != null ? " CONSTRAINT " + Quote(pk) : "") + " PRIMARY KEY AUTOINCREMENT" + rest;
            // NOCASE folds only the ASCII letters A to Z, so 'É' and 'é' still differ here, unlike
            // in SQL Server's case-insensitive collations.
            return name + " " + type + (IsChar(type) && !collate ? " COLLATE NOCASE" : "") + rest;
        }

        void View(List<Tok> t, int i, int mode)
        {
            var name = ObjName(t, ref i); var cols = "";
            if (t[i].Is("(")) { int e = Close(t, i, t.Count); cols = X(t, i, e + 1); i = e + 1; }
            while (i < t.Count && !t[i].Is("AS")) i++;
            var body = Sql(t, i + 1, t.Count);
            bool exists = Q("SELECT 1 FROM sqlite_master WHERE type='view' AND name=@p0 COLLATE NOCASE", name).Count > 0;
            if (mode == 1 && !exists) throw new SqlErr(208, "Invalid object name '" + name + "'.");
            Exec("SAVEPOINT make_view");
            try
            {
                if (mode > 0 && exists) Exec("DROP VIEW " + Quote(name));
                Exec("CREATE VIEW " + Quote(name) + cols + " AS " + body);
                using (var c = Cmd("SELECT * FROM " + Quote(name) + " LIMIT 0", false)) c.ExecuteNonQuery();   // SQL Server binds the names when the view is made
                Exec("RELEASE make_view");
            }
            catch { Exec("ROLLBACK TO make_view"); Exec("RELEASE make_view"); throw; }
        }

        void Proc(List<Tok> t, int i, int mode)
        {
            var name = ObjName(t, ref i);
            bool exists = Q("SELECT 1 FROM __procs WHERE name = @p0", name).Count > 0;
            if (mode == 0 && exists) throw new SqlErr(2714, "There is already an object named '" + name + "' in the database.");
            if (mode == 1 && !exists) throw new SqlErr(208, "Invalid object name '" + name + "'.");
            var def = src.Substring(t[0].P);
            Parser.Parse(Lex(def).Skip(ProcDefBody(def)).ToList());
            Q("INSERT OR REPLACE INTO __procs(name, def) VALUES (@p0, @p1) RETURNING name", name, def);
        }

        static int ProcDefBody(string def) { ProcDef(Lex(def), out int at); return at; }

        void AlterTable(List<Tok> t, int i, string name)
        {
            // WITH NOCHECK is skipped: a key or check added by a rebuild is still tested against
            // the rows already in the table, which SQL Server leaves unchecked under NOCHECK.
            if (t[i].Is("WITH")) i += 2;   // WITH CHECK | NOCHECK
            var k = t[i];
            // NOCHECK CONSTRAINT and ALTER TABLE … SET are accepted and do nothing, so a
            // constraint that SQL Server would disable stays enforced here.
            if (((k.Is("CHECK") || k.Is("NOCHECK")) && t[i + 1].Is("CONSTRAINT")) || k.Is("SET")) return;
            if (k.Is("ADD"))
            {
                foreach (var g in Split(t, i + 1, t.Count))
                {
                    int a = g[0];
                    if (t[a].Is("CONSTRAINT") && t[a + 2].Is("DEFAULT"))
                    {   // ADD CONSTRAINT DF DEFAULT (x) FOR col
                        int f = a + 3; while (f < g[1] && !t[f].Is("FOR")) { if (t[f].Is("(")) f = Close(t, f, g[1]); f++; }
                        var dflt = "CONSTRAINT " + Quote(t[a + 1].S) + " DEFAULT (" + X(t, a + 3, f) + " )"; var col = t[f + 1].S;
                        Rebuild(name, items => { var it = Column(items, col); Remove(it, "DEFAULT"); it.AddRange(Lex(dflt)); });
                    }
                    else if (IsConStart(t[a])) { var con = X(t, g[0], g[1]); Rebuild(name, items => items.Add(Lex(con))); }
                    else { var def = ColDef(t, g[0], g[1], null); used.Clear(); Exec("ALTER TABLE " + Quote(name) + " ADD COLUMN " + def); }
                }
                return;
            }
            if (k.Is("DROP"))
            {
                bool column = t[++i].Is("COLUMN");
                if (column || t[i].Is("CONSTRAINT")) i++;
                bool ifExists = t[i].Is("IF") && t[i + 1].Is("EXISTS"); if (ifExists) i += 2;
                foreach (var g in Split(t, i, t.Count))
                {
                    var n = t[g[0]].S;
                    if (column)
                    {
                        if (ifExists && Q("SELECT 1 FROM pragma_table_info(@p0) WHERE name = @p1 COLLATE NOCASE", name, n).Count == 0) continue;
                        // A DEFAULT on the column is dropped along with it here, whereas SQL
                        // Server refuses to drop the column until that default constraint is
                        // dropped.
                        Dependent(name, n, false);
                        // SQLite checks every view after the drop; SQL Server leaves an ordinary view to fail at its next use.
                        Exec("PRAGMA writable_schema=ON");
                        try { Exec("ALTER TABLE " + Quote(name) + " DROP COLUMN " + Quote(n)); }
                        finally { Exec("PRAGMA writable_schema=OFF"); }
                        continue;
                    }
                    Rebuild(name, items =>
                    {
                        int before = items.Sum(x => x.Count);
                        items.RemoveAll(it => it[0].Is("CONSTRAINT") && it[1].S.Equals(n, IC));
                        foreach (var it in items) Remove(it, n);
                        if (items.Sum(x => x.Count) == before && !ifExists) throw new SqlErr(3728, "'" + n + "' is not a constraint.");
                    });
                }
                return;
            }
            if (k.Is("ALTER") && t[i + 1].Is("COLUMN"))
            {
                int j = i + 2; var col = t[j++].S; var type = TypeAt(t, ref j);
                bool notNull = j + 1 < t.Count && t[j].Is("NOT") && t[j + 1].Is("NULL");
                var old = Q("SELECT type FROM pragma_table_info(@p0) WHERE name = @p1 COLLATE NOCASE", name, col).Select(r => (string)r[0]).FirstOrDefault() ?? "";
                Dependent(name, col, Base(old) == Base(type) && (Base(type) == "varchar" || Base(type) == "nvarchar" || Base(type) == "varbinary") && Size(type) >= Size(old));
                (Affinity(old) == Affinity(type) ? (Action<string, Action<List<List<Tok>>>>)Redefine : Rebuild)(name, items =>
                {
                    var it = Column(items, col); int e = 1; TypeAt(it, ref e);
                    var rest = it.Skip(e).ToList(); it.RemoveRange(1, it.Count - 1);
                    it.AddRange(Lex(type + (IsChar(type) ? " COLLATE NOCASE" : "") + (notNull ? " NOT NULL" : "")));
                    foreach (var c in Clauses(rest, 0, rest.Count))
                        if (!rest[c[0]].Is("NOT") && !rest[c[0]].Is("NULL") && !rest[c[0]].Is("COLLATE")) it.AddRange(rest.Skip(c[0]).Take(c[1] - c[0]));
                });
                return;
            }
            throw Unsupported("ALTER TABLE … " + k.S);
        }

        static int Size(string type) { var m = Regex.Match(type, @"\((-?\d+)"); int n = m.Success ? int.Parse(m.Groups[1].Value) : 1; return n < 0 ? int.MaxValue : n; }

        /// <summary>SQLite's type affinity: a change of declared type within one leaves the stored values as they are.</summary>
        static char Affinity(string type)
        {
            var u = type.ToUpperInvariant();
            return u.Contains("INT") ? 'I' : u.Contains("CHAR") || u.Contains("CLOB") || u.Contains("TEXT") ? 'T' : u.Contains("BLOB") || u == "" ? 'B'
                : u.Contains("REAL") || u.Contains("FLOA") || u.Contains("DOUB") ? 'R' : 'N';
        }

        /// <summary>SQL Server refuses to drop or alter a column an index or key depends on; a var type may widen under an index that is no primary key.</summary>
        void Dependent(string table, string col, bool widen)
        {
            foreach (var ix in Q("SELECT l.name, l.origin FROM pragma_index_list(@p0) l JOIN pragma_index_info(l.name) c WHERE c.name = @p1 COLLATE NOCASE", table, col))
                if (!widen || (string)ix[1] == "pk")
                    throw new SqlErr(5074, ((string)ix[1] == "c" ? "The index '" + ix[0] : "The object '" + (Cons(table).FirstOrDefault(c => c.Kind != "FK" && c.Kind != "CK"
                        && c.Cols.Contains(col, StringComparer.OrdinalIgnoreCase))?.Name ?? ix[0])) + "' is dependent on column '" + col + "'.");
        }

        static List<Tok> Column(List<List<Tok>> items, string col) =>
            items.FirstOrDefault(it => !IsConStart(it[0]) && it[0].S.Equals(col, IC)) ?? throw new SqlErr(4924, "ALTER TABLE failed because column '" + col + "' does not exist.");

        /// <summary>Removes from a column item the constraint named n, or its DEFAULT when n is "DEFAULT".</summary>
        static void Remove(List<Tok> it, string n)
        {
            if (IsConStart(it[0])) return;
            var cs = Clauses(it, 1, it.Count);
            for (int c = cs.Count - 1; c >= 0; c--)
            {
                var k = it[cs[c][0]];
                bool hit = n == "DEFAULT" ? k.Is("DEFAULT") : k.Is("CONSTRAINT") && it[cs[c][0] + 1].S.Equals(n, IC);
                if (!hit) continue;
                int a = cs[c][0], e = c + 1 < cs.Count && k.Is("CONSTRAINT") ? cs[c + 1][1] : cs[c][1];
                if (n == "DEFAULT" && c > 0 && it[cs[c - 1][0]].Is("CONSTRAINT")) a = cs[c - 1][0];
                it.RemoveRange(a, e - a);
                return;
            }
        }

        /// <summary>Makes the table anew from its edited definition (SQLite cannot alter columns or constraints).</summary>
        void Rebuild(string table, Action<List<List<Tok>>> edit)
        {
            // SQL Server can alter a table inside a transaction; here a change that needs a
            // rebuild is refused while a transaction is open.
            if (tranCount > 0) throw Unsupported("ALTER TABLE that rebuilds a table inside a transaction");
            var items = Definition(table, out string real);
            edit(items);
            var old = Q("SELECT name FROM pragma_table_info(@p0)", real).Select(r => (string)r[0]).ToList();
            var cols = string.Join(", ", items.Where(it => !IsConStart(it[0]) && old.Contains(it[0].S, StringComparer.OrdinalIgnoreCase)).Select(it => Quote(it[0].S)));
            var idx = Q("SELECT sql FROM sqlite_master WHERE type='index' AND tbl_name=@p0 AND sql IS NOT NULL", real).Select(r => (string)r[0]).ToList();
            Exec("PRAGMA foreign_keys=OFF"); Exec("PRAGMA legacy_alter_table=ON");
            try
            {
                Exec("BEGIN IMMEDIATE");
                try
                {
                    Exec("CREATE TABLE \"__rebuild\" (" + string.Join(", ", items.Select(it => string.Join(" ", it))) + ")");
                    Exec("INSERT INTO \"__rebuild\" (" + cols + ") SELECT " + cols + " FROM " + Quote(real));
                    Exec("DROP TABLE " + Quote(real));
                    Exec("ALTER TABLE \"__rebuild\" RENAME TO " + Quote(real));
                    foreach (var s in idx) Exec(s);
                    if (Q("PRAGMA foreign_key_check(" + Quote(real) + ")").Count > 0)
                        throw new SqlErr(547, "The ALTER TABLE statement conflicted with a FOREIGN KEY constraint in table \"dbo." + real + "\".");
                    Exec("COMMIT");
                }
                catch (SqliteException e) { Exec("ROLLBACK"); throw new SqlErr(4922, "ALTER TABLE " + real + " failed: " + Last(e.Message).Replace("__rebuild", real)); }
                catch { Exec("ROLLBACK"); throw; }
            }
            finally { Exec("PRAGMA legacy_alter_table=OFF"); Exec("PRAGMA foreign_keys=ON"); }
        }

        List<List<Tok>> Definition(string table, out string real)
        {
            var row = Q("SELECT name, sql FROM sqlite_master WHERE type='table' AND name=@p0 COLLATE NOCASE", table);
            if (row.Count == 0) throw new SqlErr(4902, "Cannot find the object \"" + table + "\" because it does not exist or you do not have permissions.");
            real = (string)row[0][0]; var t = Lex((string)row[0][1]); int o = t.FindIndex(x => x.Is("("));
            return Split(t, o + 1, Close(t, o, t.Count)).Select(g => t.GetRange(g[0], g[1] - g[0])).ToList();
        }

        /// <summary>Writes the edited definition over the stored one, for a change that leaves the stored values as they are:
        /// unlike a rebuild it runs inside a transaction, and views and indexes stay.</summary>
        void Redefine(string table, Action<List<List<Tok>>> edit)
        {
            var items = Definition(table, out string real);
            edit(items);
            Exec("SAVEPOINT redefine");
            try
            {
                long version = Convert.ToInt64(Q("PRAGMA schema_version")[0][0]);
                Exec("PRAGMA writable_schema=ON");
                Q("UPDATE sqlite_master SET sql = @p0 WHERE type = 'table' AND name = @p1 RETURNING name",
                    "CREATE TABLE " + Quote(real) + " (" + string.Join(", ", items.Select(it => string.Join(" ", it))) + ")", real);
                Exec("PRAGMA schema_version=" + (version + 1));
                Exec("PRAGMA writable_schema=OFF");
                Exec("REINDEX " + Quote(real));
                Exec("RELEASE redefine");
            }
            catch { Exec("PRAGMA writable_schema=OFF"); Exec("ROLLBACK TO redefine"); Exec("RELEASE redefine"); throw; }
        }

        /// <summary>Triggers that store whatever goes into a datetime column as ISO text, as SQL Server converts it on the way in.</summary>
        void Triggers(string table, bool make)
        {
            foreach (var k in new[] { "i", "u" }) Exec("DROP TRIGGER IF EXISTS " + Quote("__dt_" + k + "_" + table));
            var cols = make ? Q("SELECT name, type FROM pragma_table_info(@p0)", table).Where(r => Col.For("", (string)r[1], null).T == 'd').ToList() : null;
            if (cols == null || cols.Count == 0) return;
            var body = " ON " + Quote(table) + " BEGIN UPDATE " + Quote(table) + " SET " + string.Join(", ", cols.Select(r => Quote((string)r[0])
                + " = tsql_todate(" + Quote((string)r[0]) + ", NULL, " + (Base((string)r[1]) == "date" ? 1 : 0) + ")")) + " WHERE rowid = NEW.rowid; END";
            Exec("CREATE TRIGGER " + Quote("__dt_i_" + table) + " AFTER INSERT" + body);
            Exec("CREATE TRIGGER " + Quote("__dt_u_" + table) + " AFTER UPDATE OF " + string.Join(", ", cols.Select(r => Quote((string)r[0]))) + body);
        }

        void Constraints()
        {
            Exec("DELETE FROM temp.constraints");
            int id = 2000000;
            foreach (var r in Q("SELECT name FROM main.sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite!_%' ESCAPE '!'"))
                foreach (var c in Cons((string)r[0]))
                    Q("INSERT INTO temp.constraints VALUES (@p0, @p1, @p2) RETURNING name", id++, c.Name, c.Kind == "FK" ? "F" : c.Kind == "CK" ? "C" : c.Kind);
        }

        void Databases()
        {
            Exec("DELETE FROM temp.\"sys.databases\"");
            int id = 1;
            foreach (var n in srv.Databases().Keys) Q("INSERT INTO temp.\"sys.databases\" VALUES (@p0, @p1) RETURNING name", n, id++);
        }

        // ---- errors as SQL Server words them ----

        static string Last(string m) { m = m.Trim(); int i = m.LastIndexOf('\n'); return i >= 0 ? m.Substring(i + 1).Trim() : m; }

        static SqlErr Map(SqliteException e)
        {
            var m = Last(e.Message); Match x;
            if (Failed != null && Failed.Message == m) { var f = Failed; Failed = null; return f; }
            if ((x = Regex.Match(m, @"^no such table: (?:main\.|temp\.)?(.+)$")).Success) return new SqlErr(208, "Invalid object name '" + x.Groups[1].Value + "'.");
            if ((x = Regex.Match(m, @"^no such (index|view): (.+)$")).Success)
                return new SqlErr(3701, "Cannot drop the " + x.Groups[1].Value + " '" + x.Groups[2].Value + "', because it does not exist or you do not have permission.");
            if ((x = Regex.Match(m, @"^no such column: (?:.*\.)?(.+)$")).Success) return new SqlErr(207, "Invalid column name '" + x.Groups[1].Value + "'.");
            if ((x = Regex.Match(m, "^near \"(.*)\": syntax error$")).Success) return new SqlErr(102, "Incorrect syntax near '" + x.Groups[1].Value + "'.");
            if ((x = Regex.Match(m, @"^no such function: (.+)$")).Success) return new SqlErr(195, "'" + x.Groups[1].Value + "' is not a recognized built-in function name.");
            if ((x = Regex.Match(m, "^(?:table|index|view) \"?(.+?)\"? already exists$")).Success) return new SqlErr(2714, "There is already an object named '" + x.Groups[1].Value + "' in the database.");
            if (m.Contains("locked") || m.Contains("busy")) return new SqlErr(1222, "Lock request time out period exceeded.");
            return new SqlErr(50000, m);
        }

        SqlErr Constraint(SqliteException e, string sql, string verb, string target)
        {
            var m = Last(e.Message);
            if (m.StartsWith("FOREIGN KEY constraint failed")) return ForeignKey(sql, verb, target);
            if (m.StartsWith("UNIQUE constraint failed: ")) return Duplicate(m.Substring(26).Split(new[] { ", " }, StringSplitOptions.None));
            if (m.StartsWith("NOT NULL constraint failed: "))
            {
                var tc = m.Substring(28).Split('.');
                return new SqlErr(515, "Cannot insert the value NULL into column '" + tc[1] + "', table '" + Db + ".dbo." + tc[0] + "'; column does not allow nulls. " + verb + " fails.");
            }
            if (m.StartsWith("CHECK constraint failed: "))
                return new SqlErr(547, "The " + verb + " statement conflicted with the CHECK constraint \"" + (m.Substring(25).Contains(" ") ? "CK__" + target : m.Substring(25)) + "\". The conflict occurred in database \"" + Db + "\", table \"dbo." + target + "\".");
            return Map(e);
        }

        /// <summary>SQLite does not name the foreign key that failed: run the statement again with the check
        /// deferred, ask foreign_key_check which row breaks which key, and undo.</summary>
        SqlErr ForeignKey(string sql, string verb, string target)
        {
            string table = null, parent = null; long id = -1;
            Exec("SAVEPOINT fk_probe");
            try
            {
                Exec("PRAGMA defer_foreign_keys=ON");
                using (var c = Cmd(sql)) c.ExecuteNonQuery();
                var r = Q("PRAGMA foreign_key_check");
                if (r.Count > 0) { table = (string)r[0][0]; parent = (string)r[0][2]; id = Convert.ToInt64(r[0][3]); }
            }
            finally { Exec("ROLLBACK TO fk_probe"); Exec("RELEASE fk_probe"); Exec("PRAGMA defer_foreign_keys=OFF"); }
            if (table == null) return new SqlErr(547, "The " + verb + " statement conflicted with a FOREIGN KEY constraint.");
            var fk = Q("SELECT \"from\", \"to\" FROM pragma_foreign_key_list(@p0) WHERE id = @p1", table, id);
            string from = (string)fk[0][0], to = fk[0][1] as string ?? (string)Q("SELECT name FROM pragma_table_info(@p0) WHERE pk = 1", parent)[0][0];
            var name = Cons(table).OrderBy(k => k.Name.StartsWith("FK__")).FirstOrDefault(k => k.Kind == "FK" && k.Cols.Contains(from, StringComparer.OrdinalIgnoreCase) && k.Ref.Equals(parent, IC))?.Name;
            if (verb != "DELETE" && table.Equals(target, IC))
                return new SqlErr(547, "The " + verb + " statement conflicted with the FOREIGN KEY constraint \"" + name + "\". The conflict occurred in database \"" + Db + "\", table \"dbo." + parent + "\", column '" + to + "'.");
            return new SqlErr(547, "The " + verb + " statement conflicted with the REFERENCE constraint \"" + name + "\". The conflict occurred in database \"" + Db + "\", table \"dbo." + table + "\", column '" + from + "'.");
        }

        SqlErr Duplicate(string[] tc)
        {
            var table = tc[0].Substring(0, tc[0].IndexOf('.')); var cols = tc.Select(x => x.Substring(x.IndexOf('.') + 1)).ToList();
            bool Same(IEnumerable<string> a) => a.Count() == cols.Count && a.All(c => cols.Contains(c, StringComparer.OrdinalIgnoreCase));
            foreach (var ix in Q("SELECT name, origin FROM pragma_index_list(@p0) WHERE \"unique\" AND origin = 'c'", table))
                if (Same(Q("SELECT name FROM pragma_index_info(@p0)", ix[0]).Select(r => (string)r[0])))
                    return new SqlErr(2601, "Cannot insert duplicate key row in object 'dbo." + table + "' with unique index '" + ix[0] + "'.");
            var k = Cons(table).FirstOrDefault(c => (c.Kind == "PK" || c.Kind == "UQ") && Same(c.Cols));
            return new SqlErr(2627, "Violation of " + (k?.Kind == "UQ" ? "UNIQUE KEY" : "PRIMARY KEY") + " constraint '" + (k?.Name ?? "PK__" + table)
                + "'. Cannot insert duplicate key in object 'dbo." + table + "'.");
        }

        /// <summary>The constraints of a table, read from its stored definition (SQLite keeps the names only there).</summary>
        List<Con> Cons(string table)
        {
            var r = new List<Con>(); var ddl = Q("SELECT sql FROM sqlite_master WHERE type='table' AND name=@p0 COLLATE NOCASE", table);
            if (ddl.Count == 0) return r;
            var t = Lex((string)ddl[0][0]); int o = t.FindIndex(x => x.Is("("));
            foreach (var g in Split(t, o + 1, Close(t, o, t.Count)))
            {
                int i = g[0], b = g[1]; string name = null, col = null;
                if (!IsConStart(t[i])) col = t[i++].S;
                for (; i < b; i++)
                {
                    var k = t[i];
                    if (k.Is("CONSTRAINT")) { name = t[++i].S; continue; }
                    var kind = k.Is("PRIMARY") ? "PK" : k.Is("UNIQUE") ? "UQ" : k.Is("FOREIGN") || k.Is("REFERENCES") ? "FK" : k.Is("CHECK") ? "CK" : null;
                    if (kind == null) { if (k.Is("(")) i = Close(t, i, b); continue; }
                    var c = new Con { Kind = kind, Name = name ?? kind + "__" + table + (col != null ? "__" + col : "") }; name = null;
                    if (k.Is("FOREIGN") || k.Is("PRIMARY")) i++;
                    if (kind != "CK" && !k.Is("REFERENCES") && i + 1 < b && t[i + 1].Is("("))
                    {
                        int ce = Close(t, i + 1, b);
                        for (int j = i + 2; j < ce; j++) if (t[j].Name && !t[j].Is("ASC") && !t[j].Is("DESC")) c.Cols.Add(t[j].S);
                        i = ce;
                    }
                    else if (col != null) c.Cols.Add(col);
                    if (kind == "FK") { while (i < b && !t[i].Is("REFERENCES")) i++; c.Ref = t[++i].S; if (i + 1 < b && t[i + 1].Is("(")) i = Close(t, i + 1, b); }
                    if (kind == "CK" && i + 1 < b && t[i + 1].Is("(")) i = Close(t, i + 1, b);
                    r.Add(c);
                }
            }
            return r;
        }
    }
}
