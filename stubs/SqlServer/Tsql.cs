// Stands in for Microsoft SQL Server (a replacement for tests and tries on Linux): T-SQL lexer, statement
// parser and the functions the translated SQL calls inside SQLite.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    enum K { Word, Id, Str, Num, Var, Sym, Hex }

    sealed class Tok
    {
        public readonly K K; public readonly string S; public readonly int P;
        public Tok(K k, string s, int p) { K = k; S = s; P = p; }
        public bool Is(string w) => K == K.Word ? string.Equals(S, w, StringComparison.OrdinalIgnoreCase) : K == K.Sym && S == w;
        public bool Name => K == K.Word || K == K.Id;
        public string U => S.ToUpperInvariant();
        public override string ToString() => K == K.Id ? Tsql.Quote(S) : K == K.Str ? Tsql.Lit(S)
            : K == K.Hex ? "X'" + S + "'" : K == K.Var ? S.ToLowerInvariant() : S;
    }

    /// <summary>A statement: plain tokens, a BEGIN…END block, or IF cond Then [ELSE Else].</summary>
    sealed class Node { public List<Tok> T, Cond; public List<Node> Block; public Node Then, Else; }

    /// <summary>An error that goes to the client as a SQL Server ERROR token.</summary>
    sealed class SqlErr : Exception
    {
        public readonly int Number; public readonly byte Class;
        public SqlErr(int number, string message, byte cls = 16) : base(message) { Number = number; Class = cls; }
    }

    static class Tsql
    {
        public const StringComparison IC = StringComparison.OrdinalIgnoreCase;
        public static string Quote(string s) => "\"" + s.Replace("\"", "\"\"") + "\"";
        public static string Lit(string s) => "'" + s.Replace("'", "''") + "'";
        public static SqlErr Unsupported(string what) => new SqlErr(50000, "The SQL Server stand-in does not support " + what + ".");
        public static SqlErr Lacks(string what) => new SqlErr(50000, "The SQL Server stand-in lacks " + what + ": SQL Server administration is not rebuilt on SQLite.");

        public static List<Tok> Lex(string s)
        {
            var r = new List<Tok>(); int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i]; int st = i;
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
                if (c == '/' && i + 1 < n && s[i + 1] == '*')
                {
                    int d = 0;
                    do
                    {
                        if (s[i] == '/' && i + 1 < n && s[i + 1] == '*') { d++; i += 2; }
                        else if (s[i] == '*' && i + 1 < n && s[i + 1] == '/') { d--; i += 2; }
                        else i++;
                    } while (d > 0 && i < n);
                    continue;
                }
                // The N prefix is dropped, so N'x' and 'x' give the same token. Unlike SQL Server,
                // a literal without N keeps characters that lie outside the collation's code page.
                if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'') { i++; c = '\''; }
                if (c == '\'' || c == '[' || c == '"')
                {
                    char e = c == '[' ? ']' : c; var sb = new StringBuilder(); i++;
                    while (true)
                    {
                        if (i >= n) throw new SqlErr(105, "Unclosed quotation mark after the character string '" + sb + "'.");
                        if (s[i] == e) { if (i + 1 < n && s[i + 1] == e) { sb.Append(e); i += 2; continue; } i++; break; }
                        sb.Append(s[i++]);
                    }
                    r.Add(new Tok(c == '\'' ? K.Str : K.Id, sb.ToString(), st)); continue;
                }
                if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
                {
                    i += 2; while (i < n && Uri.IsHexDigit(s[i])) i++;
                    var h = s.Substring(st + 2, i - st - 2); r.Add(new Tok(K.Hex, h.Length % 2 == 1 ? "0" + h : h, st)); continue;
                }
                if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
                {
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i + 1 < n && (s[i] == 'e' || s[i] == 'E') && (char.IsDigit(s[i + 1]) || s[i + 1] == '-' || s[i + 1] == '+'))
                    { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                    r.Add(new Tok(K.Num, s.Substring(st, i - st), st)); continue;
                }
                if (char.IsLetter(c) || c == '_' || c == '#' || c == '@')
                {
                    i++; while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '@' || s[i] == '$')) i++;
                    r.Add(new Tok(c == '@' ? K.Var : K.Word, s.Substring(st, i - st), st)); continue;
                }
                var two = i + 1 < n ? s.Substring(i, 2) : "";
                if (two == "<>" || two == "!=" || two == "<=" || two == ">=" || two == "!<" || two == "!>")
                { r.Add(new Tok(K.Sym, two == "!<" ? ">=" : two == "!>" ? "<=" : two, st)); i += 2; continue; }
                r.Add(new Tok(K.Sym, c.ToString(), st)); i++;
            }
            return r;
        }

        /// <summary>Index of the ')' that closes the '(' at i.</summary>
        public static int Close(List<Tok> t, int i, int b)
        {
            for (int d = 0; i < b; i++)
                if (t[i].Is("(")) d++;
                else if (t[i].Is(")") && --d == 0) return i;
            throw new SqlErr(102, "Incorrect syntax near ')': a parenthesis is not closed.");
        }

        /// <summary>Ranges [a,b) of the items between a and b separated by commas outside parentheses.</summary>
        public static List<int[]> Split(List<Tok> t, int a, int b)
        {
            var r = new List<int[]>(); int d = 0, s = a;
            for (int i = a; i < b; i++)
            {
                if (t[i].Is("(")) d++; else if (t[i].Is(")")) d--;
                else if (d == 0 && t[i].Is(",")) { r.Add(new[] { s, i }); s = i + 1; }
            }
            if (b > s) r.Add(new[] { s, b });
            return r;
        }

        /// <summary>Reads [db.][dbo.]name at i; returns the bare name.</summary>
        public static string ObjName(List<Tok> t, ref int i)
        {
            if (i >= t.Count || !t[i].Name) throw new SqlErr(102, "Incorrect syntax near '" + (i < t.Count ? t[i].S : "end of statement") + "'.");
            string name = t[i++].S;
            while (i + 1 < t.Count && t[i].Is("."))
            {
                if (t[i + 1].Is(".")) { i++; continue; }
                if (!t[i + 1].Name) break;
                name = t[i + 1].S; i += 2;
            }
            // Only the last part of a dotted name is kept. So db1.dbo.t, other.t and t all name
            // the same object here, whereas SQL Server resolves the database and schema parts.
            return name;
        }

        /// <summary>Reads a type name with its arguments at i: "nvarchar(50)", "nvarchar(-1)" for (max), "int".</summary>
        public static string TypeAt(List<Tok> t, ref int i)
        {
            int j = i;
            var name = ObjName(t, ref j).ToLowerInvariant();
            if (j < t.Count && t[j].Is("("))
            {
                int e = Close(t, j, t.Count); var a = new StringBuilder();
                for (int k = j + 1; k < e; k++) a.Append(t[k].Is("max") ? "-1" : t[k].S);
                name += "(" + a + ")"; j = e + 1;
            }
            i = j;
            return name == "integer" ? "int" : name == "sysname" ? "nvarchar(128)" : name;
        }

        public static string Base(string type)
        {
            var b = (type ?? "").ToLowerInvariant(); int p = b.IndexOf('(');
            b = (p >= 0 ? b.Substring(0, p) : b).Trim();
            return b == "integer" ? "int" : b;
        }

        public static bool IsChar(string type)
        {
            switch (Base(type)) { case "char": case "varchar": case "nchar": case "nvarchar": case "text": case "ntext": case "sysname": case "xml": return true; }
            return false;
        }

        static readonly Regex IsoDate = new Regex(@"^\d{4}-\d{2}-\d{2}([ T]\d{1,2}:\d{2}(:\d{2}(\.\d{1,7})?)?)?$");

        /// <summary>Date literals become the stored text form so that they compare like SQL Server datetimes.</summary>
        public static string NormDate(string s)
        {
            if (s.Length < 10 || !IsoDate.IsMatch(s)) return s;
            return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? Iso(d) : s;
        }

        /// <summary>
        /// Stored times always have exactly three fractional digits, because the fff format
        /// truncates. A datetime2 value therefore loses everything below the millisecond, and
        /// datetime values are not rounded to SQL Server's .000/.003/.007 steps.
        /// </summary>
        public static string Iso(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

        static readonly string[] Formats = { "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm", "yyyyMMdd", "yyyyMMdd HH:mm:ss.FFF" };

        public static DateTime? Date(object v, string style = null)
        {
            if (v == null || v is DBNull) return null;
            if (v is DateTime dt) return dt;
            var s = Convert.ToString(v, CultureInfo.InvariantCulture).Trim();
            string[] f = null;
            switch (style)
            {
                case "103": case "3": f = new[] { "d/M/yyyy", "d/M/yyyy H:mm", "d/M/yyyy H:mm:ss", "d/M/yy" }; break;
                case "101": case "1": f = new[] { "M/d/yyyy", "M/d/yyyy H:mm", "M/d/yyyy H:mm:ss", "M/d/yy" }; break;
                case "104": f = new[] { "d.M.yyyy" }; break;
                case "105": f = new[] { "d-M-yyyy" }; break;
            }
            if (f != null && DateTime.TryParseExact(s, f, CultureInfo.InvariantCulture, DateTimeStyles.None, out var r)) return r;
            if (DateTime.TryParseExact(s, Formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out r)) return r;
            if (style == null && DateTime.TryParse(s, CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out r)) return r;
            throw new SqlErr(241, "Conversion failed when converting date and/or time from character string.");
        }

        static DateTime D(object v) => Date(v).Value;

        static string Part(object p)
        {
            switch (Convert.ToString(p).ToLowerInvariant())
            {
                case "year": case "yy": case "yyyy": return "y";
                case "quarter": case "qq": case "q": return "q";
                case "month": case "mm": case "m": return "m";
                case "dayofyear": case "dy": case "y": return "dy";
                case "day": case "dd": case "d": return "d";
                case "week": case "wk": case "ww": return "wk";
                case "weekday": case "dw": case "w": return "dw";
                case "hour": case "hh": return "h";
                case "minute": case "mi": case "n": return "mi";
                case "second": case "ss": case "s": return "s";
                case "millisecond": case "ms": return "ms";
            }
            // SQL Server also accepts microsecond and nanosecond, and for DATEPART also iso_week
            // and tzoffset; here these throw as unsupported.
            throw Unsupported("the date part '" + p + "'");
        }

        public static long DatePart(string p, DateTime d)
        {
            switch (Part(p))
            {
                case "y": return d.Year; case "q": return (d.Month + 2) / 3; case "m": return d.Month; case "dy": return d.DayOfYear;
                // Weekday counts from Sunday as 1, as SQL Server does under the us_english default
                // SET DATEFIRST 7. SET DATEFIRST is not followed here, so a Monday always gives 2,
                // and the week branch below always starts weeks on Sunday.
                case "d": return d.Day; case "dw": return (int)d.DayOfWeek + 1; case "h": return d.Hour; case "mi": return d.Minute;
                case "s": return d.Second; case "ms": return d.Millisecond;
                default: return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(d, CalendarWeekRule.FirstDay, DayOfWeek.Sunday);
            }
        }

        public static DateTime DateAdd(string p, long n, DateTime d)
        {
            switch (Part(p))
            {
                case "y": return d.AddYears((int)n); case "q": return d.AddMonths(3 * (int)n); case "m": return d.AddMonths((int)n);
                case "wk": return d.AddDays(7 * n); case "h": return d.AddHours(n); case "mi": return d.AddMinutes(n);
                case "s": return d.AddSeconds(n); case "ms": return d.AddMilliseconds(n); default: return d.AddDays(n);
            }
        }

        public static long DateDiff(string p, DateTime a, DateTime b)
        {
            switch (Part(p))
            {
                case "y": return b.Year - a.Year;
                case "q": return (b.Year - a.Year) * 4 + (b.Month + 2) / 3 - (a.Month + 2) / 3;
                case "m": return (b.Year - a.Year) * 12 + b.Month - a.Month;
                case "wk": return (b.Date.AddDays(-(int)b.DayOfWeek) - a.Date.AddDays(-(int)a.DayOfWeek)).Days / 7;
                case "h": return (long)Math.Round((Trunc(b, TimeSpan.TicksPerHour) - Trunc(a, TimeSpan.TicksPerHour)).TotalHours);
                case "mi": return (long)Math.Round((Trunc(b, TimeSpan.TicksPerMinute) - Trunc(a, TimeSpan.TicksPerMinute)).TotalMinutes);
                case "s": return (long)Math.Round((Trunc(b, TimeSpan.TicksPerSecond) - Trunc(a, TimeSpan.TicksPerSecond)).TotalSeconds);
                case "ms": return (long)(b - a).TotalMilliseconds;
                default: return (b.Date - a.Date).Days;
            }
        }

        static DateTime Trunc(DateTime d, long unit) => new DateTime(d.Ticks - d.Ticks % unit);

        public static string DateText(object v, string style)
        {
            DateTime d;
            if (v is DateTime x) d = x;
            else if (v is string s && s.Length >= 10 && IsoDate.IsMatch(s)) d = D(s);
            else return Convert.ToString(v, CultureInfo.InvariantCulture);
            string f;
            switch (style)
            {
                case "1": f = "MM/dd/yy"; break; case "101": f = "MM/dd/yyyy"; break; case "3": f = "dd/MM/yy"; break;
                case "103": f = "dd/MM/yyyy"; break; case "104": f = "dd.MM.yyyy"; break; case "105": f = "dd-MM-yyyy"; break;
                case "108": f = "HH:mm:ss"; break; case "112": f = "yyyyMMdd"; break; case "20": case "120": f = "yyyy-MM-dd HH:mm:ss"; break;
                // With no style the result takes the style 121 form here. SQL Server's CONVERT
                // without a style uses style 0 instead, 'mon dd yyyy hh:miAM'.
                case "21": case "121": case null: f = "yyyy-MM-dd HH:mm:ss.fff"; break; case "126": f = "yyyy-MM-ddTHH:mm:ss.fff"; break;
                case "23": f = "yyyy-MM-dd"; break;
                // Styles not listed above throw here; SQL Server also supports others, such as 0,
                // 100, 109 and 113.
                default: throw Unsupported("CONVERT style " + style);
            }
            return d.ToString(f, CultureInfo.InvariantCulture);
        }

        public static void RegisterFunctions()
        {
            foreach (var t in typeof(Tsql).GetNestedTypes(System.Reflection.BindingFlags.NonPublic))
                if (t.IsSubclassOf(typeof(Fn))) SqliteFunction.RegisterFunction(t);
        }

        /// <summary>The error a function gave SQLite last (SQLite passes on only its text).</summary>
        [ThreadStatic] public static SqlErr Failed;

        /// <summary>A function SQLite calls; null in its first Req arguments gives null, an error fails the statement.</summary>
        abstract class Fn : SqliteFunction
        {
            protected virtual int Req => int.MaxValue;
            protected abstract object Call(object[] a);
            public override object Invoke(object[] a)
            {
                for (int i = 0; i < a.Length && i < Req; i++) if (a[i] == null || a[i] is DBNull) return null;
                try { return Call(a); }
                catch (Exception e) { return Failed = e as SqlErr ?? new SqlErr(245, e.Message); }
            }
        }

        static string S(object v) => v == null || v is DBNull ? null : Convert.ToString(v, CultureInfo.InvariantCulture);

        [SqliteFunction(Name = "tsql_datepart", Arguments = 2)] sealed class FDatePart : Fn { protected override object Call(object[] a) => DatePart(S(a[0]), D(a[1])); }
        [SqliteFunction(Name = "tsql_dateadd", Arguments = 3)] sealed class FDateAdd : Fn { protected override object Call(object[] a) => Iso(DateAdd(S(a[0]), Convert.ToInt64(a[1]), D(a[2]))); }
        [SqliteFunction(Name = "tsql_datediff", Arguments = 3)] sealed class FDateDiff : Fn { protected override object Call(object[] a) => DateDiff(S(a[0]), D(a[1]), D(a[2])); }
        [SqliteFunction(Name = "tsql_datestr", Arguments = 2)] sealed class FDateStr : Fn { protected override object Call(object[] a) => DateText(a[0], S(a[1])); }
        /// <summary>
        /// Every string counts two bytes per character, as for nvarchar, where SQL Server gives one
        /// per character for varchar. A number gives the length of its text, so 12345 gives 5 here,
        /// while SQL Server gives 4 for an int.
        /// </summary>
        [SqliteFunction(Name = "tsql_datalength", Arguments = 1)]
        sealed class FDataLength : Fn { protected override object Call(object[] a) => a[0] is byte[] b ? b.Length : a[0] is string s ? 2L * s.Length : S(a[0]).Length; }
        [SqliteFunction(Name = "tsql_newid", Arguments = 0)] sealed class FNewId : Fn { protected override object Call(object[] a) => Guid.NewGuid().ToString().ToUpperInvariant(); }
        [SqliteFunction(Name = "tsql_todate", Arguments = 3)]
        sealed class FToDate : Fn
        {
            protected override int Req => 1;
            protected override object Call(object[] a) { var d = Date(a[0], S(a[1])).Value; return Iso(Convert.ToInt64(a[2]) == 1 ? d.Date : d); }
        }
        [SqliteFunction(Name = "tsql_objname", Arguments = 1)]
        sealed class FObjName : Fn { protected override object Call(object[] a) { var t = Lex(S(a[0])); int i = 0; return t.Count == 0 ? "" : ObjName(t, ref i); } }
        [SqliteFunction(Name = "tsql_charindex", Arguments = 3)]
        sealed class FCharIndex : Fn
        {
            protected override int Req => 2;
            /// <summary>
            /// Matching always ignores case ordinally. SQL Server follows the collation, so under a
            /// case-sensitive collation it would not find 'A' in 'a', though this code does.
            /// </summary>
            protected override object Call(object[] a)
            {
                int st = a[2] == null || a[2] is DBNull ? 0 : Math.Max(0, Convert.ToInt32(a[2]) - 1); var s = S(a[1]);
                return st >= s.Length ? 0L : s.IndexOf(S(a[0]), st, StringComparison.OrdinalIgnoreCase) + 1L;
            }
        }
        [SqliteFunction(Name = "tsql_int", Arguments = 1)]
        sealed class FInt : Fn
        {
            protected override object Call(object[] a)
            {
                if (a[0] is long) return a[0];
                if (a[0] is double d) return (long)Math.Truncate(d);
                if (long.TryParse(S(a[0]).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var l)) return l;
                throw new SqlErr(245, "Conversion failed when converting the nvarchar value '" + a[0] + "' to data type int.");
            }
        }
    }

    /// <summary>Splits a batch into statements. T-SQL needs no semicolons, so a statement ends where the next one starts.</summary>
    sealed class Parser
    {
        static readonly HashSet<string> Starters = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "SELECT", "INSERT", "UPDATE", "DELETE", "CREATE", "ALTER", "DROP", "DECLARE", "SET", "IF", "ELSE", "BEGIN", "END",
            "EXEC", "EXECUTE", "RETURN", "USE", "PRINT", "WHILE", "TRUNCATE", "COMMIT", "ROLLBACK", "RAISERROR", "THROW", "GRANT",
            "DENY", "REVOKE", "BACKUP", "RESTORE", "DBCC", "RECONFIGURE", "MERGE", "BREAK", "CONTINUE", "GOTO", "SAVE", "KILL",
            "SHUTDOWN", "CHECKPOINT", "WAITFOR", "OPEN", "FETCH", "CLOSE", "DEALLOCATE" };
        readonly List<Tok> t; int p;
        Parser(List<Tok> toks) { t = toks; }

        public static List<Node> Parse(List<Tok> toks)
        {
            var ps = new Parser(toks); var r = new List<Node>();
            while (ps.p < toks.Count) { var n = ps.Stmt(); if (n != null) r.Add(n); }
            return r;
        }

        bool Is(int i, string w) => i < t.Count && t[i].Is(w);

        Node Required()
        {
            while (Is(p, ";")) p++;
            if (p >= t.Count) throw new SqlErr(102, "Incorrect syntax near the end of the batch: a statement is missing.");
            return Stmt() ?? Required();
        }

        Node Stmt()
        {
            if (Is(p, ";")) { p++; return null; }
            var f = t[p];
            if (f.Is("BEGIN") && !Is(p + 1, "TRAN") && !Is(p + 1, "TRANSACTION"))
            {
                // TRY…CATCH blocks and BEGIN DISTRIBUTED TRANSACTION, which SQL Server runs, fail
                // here with error 50000.
                if (Is(p + 1, "TRY") || Is(p + 1, "CATCH") || Is(p + 1, "DISTRIBUTED")) throw Tsql.Unsupported("BEGIN " + t[p + 1].U);
                p++; var b = new List<Node>();
                while (true)
                {
                    if (p >= t.Count) throw new SqlErr(102, "Incorrect syntax: BEGIN without END.");
                    if (Is(p, "END")) { p++; return new Node { Block = b }; }
                    var n = Stmt(); if (n != null) b.Add(n);
                }
            }
            if (f.Is("IF"))
            {
                int s = ++p, d = 0;
                for (; p < t.Count; p++)
                {
                    if (t[p].Is("(")) d++; else if (t[p].Is(")")) d--;
                    else if (d == 0 && p > s && t[p].K == K.Word && Starters.Contains(t[p].S)) break;
                }
                var node = new Node { Cond = t.GetRange(s, p - s), Then = Required() };
                int q = p; while (Is(q, ";")) q++;
                if (Is(q, "ELSE")) { p = q + 1; node.Else = Required(); }
                return node;
            }
            // WHILE loops, GOTO, cursor OPEN and FETCH, WAITFOR, MERGE, BREAK and CONTINUE are all
            // valid in SQL Server, but here they are refused as unsupported.
            if (f.Is("WHILE") || f.Is("GOTO") || f.Is("OPEN") || f.Is("FETCH") || f.Is("WAITFOR") || f.Is("MERGE") || f.Is("BREAK") || f.Is("CONTINUE"))
                throw Tsql.Unsupported(f.U);
            if (f.Is("ELSE") || f.Is("END")) throw new SqlErr(156, "Incorrect syntax near the keyword '" + f.U + "'.");
            int st = p, kindAt = p + 1;
            if (Is(kindAt, "OR") && Is(kindAt + 1, "ALTER")) kindAt += 2;
            if ((f.Is("CREATE") || f.Is("ALTER")) && (Is(kindAt, "PROC") || Is(kindAt, "PROCEDURE") || Is(kindAt, "VIEW") || Is(kindAt, "FUNCTION") || Is(kindAt, "TRIGGER")))
            {
                p = t.Count; return new Node { T = t.GetRange(st, p - st) };
            }
            string first = f.U; bool seenSet = false, seenRows = false; int depth = 0, cases = 0;
            for (p++; p < t.Count; p++)
            {
                var k = t[p];
                if (k.Is("(")) { depth++; continue; }
                if (k.Is(")")) { depth--; continue; }
                if (k.Is("CASE")) { cases++; continue; }
                if (k.Is("END") && cases > 0) { cases--; continue; }
                if (depth > 0) continue;
                if (k.Is(";")) break;
                if (k.K != K.Word) continue;
                if (k.Is("VALUES")) seenRows = true;
                if (!Starters.Contains(k.S) || cases > 0) continue;
                var prev = t[p - 1];
                if (k.Is("ELSE") || k.Is("END")) break;
                if (prev.Is("GRANT") || prev.Is("DENY") || prev.Is("REVOKE") || ((k.Is("DELETE") || k.Is("UPDATE") || k.Is("INSERT"))
                    && (prev.Is("ON") || prev.Is("FOR") || prev.Is("AFTER") || prev.Is("OF")))) continue;
                if (k.Is("SET") && (prev.Is("DELETE") || prev.Is("UPDATE")) && t[p - 2].Is("ON")) continue;
                if (k.Is("SET") && ((first == "UPDATE" && !seenSet) || first == "ALTER")) { seenSet = true; continue; }
                if (k.Is("SELECT") && (prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT") || (first == "INSERT" && !seenRows)))
                { seenRows = true; continue; }
                if ((k.Is("ALTER") || k.Is("DROP")) && first == "ALTER" && (Is(p + 1, "COLUMN") || Is(p + 1, "CONSTRAINT"))) continue;
                if (k.Is("IF") && (prev.Is("TABLE") || prev.Is("VIEW") || prev.Is("PROCEDURE") || prev.Is("PROC") || prev.Is("INDEX") || prev.Is("COLUMN") || prev.Is("CONSTRAINT") || prev.Is("DATABASE"))) continue;
                break;
            }
            var statement = new Node { T = t.GetRange(st, p - st) };
            if (Is(p, ";")) p++;
            return statement;
        }
    }
}
