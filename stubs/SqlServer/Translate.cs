// Stands in for Microsoft SQL Server (a replacement for tests and tries on Linux): turns the T-SQL forms the
// project uses into SQLite. What has no SQLite form is refused with an error naming it.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using static SqlServerStandIn.Tsql;

namespace SqlServerStandIn
{
    sealed partial class Session
    {
        const string Now = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";
        static readonly HashSet<string> SysViews = new HashSet<string> { "sys.objects", "sys.tables", "sys.views", "sys.procedures",
            "sys.columns", "sys.indexes", "sys.index_columns", "sys.databases", "INFORMATION_SCHEMA.COLUMNS", "INFORMATION_SCHEMA.TABLES",
            "INFORMATION_SCHEMA.VIEWS", "INFORMATION_SCHEMA.ROUTINES" };
        readonly HashSet<string> used = new HashSet<string>();
        HashSet<string> strCols, numCols;

        /// <summary>SQLite text for the tokens [a,b); the variables it uses go to <see cref="used"/>.</summary>
        string Sql(List<Tok> t, int a = 0, int b = -1) { used.Clear(); return X(t, a, b < 0 ? t.Count : b).Trim(); }

        string X(List<Tok> t, int a, int b)
        {
            var o = new StringBuilder(); string limit = null;
            for (int i = a; i < b; i++)
            {
                var k = t[i];
                if (k.Name && i + 2 < b && t[i + 1].Is("."))
                {
                    if (k.S.Equals("dbo", IC)) { i++; continue; }
                    // A database part, as in db..t or db.dbo.t, is skipped, so the name resolves
                    // in the current database, unlike SQL Server, which uses the database named.
                    if (t[i + 2].Is(".")) { i += 2; continue; }
                    if (i + 3 < b && t[i + 2].S.Equals("dbo", IC) && t[i + 3].Is(".")) { i += 1; continue; }
                    if ((k.S.Equals("sys", IC) || k.S.Equals("INFORMATION_SCHEMA", IC)) && t[i + 2].Name)
                    {
                        var nm = k.S.Length == 3 ? "sys." + t[i + 2].S.ToLowerInvariant() : "INFORMATION_SCHEMA." + t[i + 2].S.ToUpperInvariant();
                        if (!SysViews.Contains(nm)) throw Lacks(nm);
                        if (nm == "sys.databases") Databases();
                        o.Append(' ').Append(Quote(nm)); i += 2; continue;
                    }
                }
                switch (k.K)
                {
                    case K.Str: o.Append(' ').Append(Lit(Compared(t, i, a, b) ? NormDate(k.S) : k.S)); continue;
                    case K.Var: o.Append(' ').Append(VarSql(k.S)); continue;
                    case K.Sym:
                        if (k.Is("(")) { int e = Close(t, i, b); o.Append(" (").Append(X(t, i + 1, e)).Append(" )"); i = e; continue; }
                        // Here '+' becomes concatenation only when an operand looks like a string,
                        // going by literals, declared variable types and column names over all
                        // tables; SQL Server decides from the operands' actual types.
                        if (k.Is("+") && (IsStr(t, i - 1, a, b, true) || IsStr(t, i + 1, a, b, false))) { o.Append(" ||"); continue; }
                        break;
                    case K.Word:
                        var u = k.U;
                        if (i + 1 < b && t[i + 1].Is("("))
                        {
                            int e = Close(t, i + 1, b);
                            var f = Func(u, t, i + 2, e);
                            if (f != null) { o.Append(' ').Append(f); i = e; continue; }
                            if (u == "WITH" || u == "INCLUDE") { i = e; continue; }   // table hints, index options, INCLUDE columns
                        }
                        switch (u)
                        {
                            case "TOP":
                                {
                                    var pv = i > a ? t[i - 1] : null;
                                    if (pv == null || !(pv.Is("SELECT") || pv.Is("DISTINCT") || pv.Is("ALL"))) throw Unsupported("TOP in " + (pv?.U ?? "this place"));
                                    int j = i + 1; string n;
                                    if (t[j].Is("(")) { int e = Close(t, j, b); n = X(t, j + 1, e); j = e + 1; } else { n = X(t, j, j + 1); j++; }
                                    // Only TOP 100 PERCENT is taken here, while SQL Server accepts
                                    // any percentage.
                                    if (j < b && t[j].Is("PERCENT")) { if (n.Trim() != "100") throw Unsupported("TOP … PERCENT"); j++; } else limit = n;
                                    if (j + 1 < b && t[j].Is("WITH") && t[j + 1].Is("TIES")) throw Unsupported("TOP … WITH TIES");
                                    i = j - 1; continue;
                                }
                            case "CLUSTERED": case "NONCLUSTERED": continue;
                            case "ON": if (i + 1 < b && t[i + 1].S.Equals("PRIMARY", IC) && !(i + 2 < b && t[i + 2].Is("KEY"))) { i++; continue; } break;
                            case "TEXTIMAGE_ON": i++; continue;
                            case "NOT": if (i + 2 < b && t[i + 1].Is("FOR") && t[i + 2].Is("REPLICATION")) { i += 2; continue; } break;
                            // Only a _CS part of the collation name counts here, choosing binary
                            // comparison; SQL Server also applies the collation's accent, kana and
                            // width settings, which are dropped.
                            case "COLLATE": if (i + 1 < b) { o.Append(t[i + 1].S.IndexOf("_CS", IC) >= 0 ? " COLLATE BINARY" : " COLLATE NOCASE"); i++; continue; } break;
                            case "CURRENT_TIMESTAMP": o.Append(' ').Append(Now); continue;
                            // These forms are refused here, though SQL Server supports them.
                            case "APPLY": case "PIVOT": case "UNPIVOT": case "OPENROWSET": case "OPENQUERY": case "OPENXML": case "CURSOR": case "OFFSET": case "OVER":
                                throw Unsupported(u);
                            case "FOR": if (i + 1 < b && (t[i + 1].Is("XML") || t[i + 1].Is("JSON") || t[i + 1].Is("BROWSE"))) throw Unsupported("FOR " + t[i + 1].U); break;
                        }
                        break;
                }
                o.Append(' ').Append(k.ToString());
            }
            if (limit != null) o.Append(" LIMIT ").Append(limit);
            return o.ToString();
        }

        static readonly HashSet<string> Cmp = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "=", "<", ">", "<=", ">=", "<>", "!=", "BETWEEN" };

        /// <summary>Whether the literal at i is compared (a date literal then compares like a datetime).</summary>
        static bool Compared(List<Tok> t, int i, int a, int b) => (i > a && Cmp.Contains(t[i - 1].S)) || (i + 1 < b && Cmp.Contains(t[i + 1].S))
            || (i - 3 >= a && t[i - 1].Is("AND") && t[i - 3].Is("BETWEEN"));

        string VarSql(string s)
        {
            if (!s.StartsWith("@@")) { var n = VarName(s); used.Add(n); return n; }
            switch (s.Substring(2).ToUpperInvariant())
            {
                case "IDENTITY": return "last_insert_rowid()";
                case "ROWCOUNT": return rowCount.ToString();
                case "TRANCOUNT": return tranCount.ToString();
                // @@ERROR is always 0 here, whereas SQL Server gives the error number of the last
                // statement.
                case "ERROR": return "0";
                case "SPID": return spid.ToString();
                // A fixed text here, unlike SQL Server, which reports its own build and platform.
                case "VERSION": return "'Microsoft SQL Server stand-in on SQLite ' || sqlite_version()";
                // Both give a fixed name here rather than the server or service name SQL Server
                // reports.
                case "SERVERNAME": case "SERVICENAME": return "'localhost'";
            }
            throw Unsupported(s);
        }

        string Func(string u, List<Tok> t, int a, int e)
        {
            var g = Split(t, a, e);
            string A(int n) => n < g.Count ? X(t, g[n][0], g[n][1]) : throw new SqlErr(174, "The " + u + " function requires more arguments.");
            string P() => Lit(t[g[0][0]].S);
            switch (u)
            {
                // SYSDATETIME gets the same millisecond text as GETDATE here, while SQL Server
                // returns a datetime2 with up to seven fractional digits.
                case "GETDATE": case "SYSDATETIME": return Now;
                case "GETUTCDATE": case "SYSUTCDATETIME": return "strftime('%Y-%m-%d %H:%M:%f','now')";
                // ifnull keeps the type of whichever argument it returns, whereas SQL Server's
                // ISNULL converts the result to the type of the first argument.
                case "ISNULL": return "ifnull(" + A(0) + "," + A(1) + ")";
                case "LEN": return "length(rtrim(" + A(0) + "))";
                case "DATALENGTH": return "tsql_datalength(" + A(0) + ")";
                case "SCOPE_IDENTITY": return "last_insert_rowid()";
                case "LEFT": return "substr(" + A(0) + ",1," + A(1) + ")";
                case "RIGHT": return "substr(" + A(0) + ",-(" + A(1) + "))";
                case "CHARINDEX": return "tsql_charindex(" + A(0) + "," + A(1) + "," + (g.Count > 2 ? A(2) : "NULL") + ")";
                case "YEAR": case "MONTH": case "DAY": return "tsql_datepart('" + u + "'," + A(0) + ")";
                case "DATEPART": return "tsql_datepart(" + P() + "," + A(1) + ")";
                case "DATEADD": return "tsql_dateadd(" + P() + "," + A(1) + "," + A(2) + ")";
                case "DATEDIFF": return "tsql_datediff(" + P() + "," + A(1) + "," + A(2) + ")";
                case "CAST": case "TRY_CAST":
                    {
                        int s = -1;
                        for (int i = a, d = 0; i < e; i++) { if (t[i].Is("(")) d++; else if (t[i].Is(")")) d--; else if (d == 0 && t[i].Is("AS")) s = i; }
                        if (s < 0) throw new SqlErr(102, "Incorrect syntax near 'CAST'.");
                        int j = s + 1;
                        return Conv(TypeAt(t, ref j), X(t, a, s), null);
                    }
                case "CONVERT": case "TRY_CONVERT": { int j = a; return Conv(TypeAt(t, ref j), A(1), g.Count > 2 ? A(2) : null); }
                case "OBJECT_ID":   // tables, views, procedures and, as in SQL Server, named constraints
                    Constraints();
                    return "(SELECT object_id FROM (SELECT object_id, name, type FROM \"sys.objects\" UNION ALL SELECT * FROM temp.constraints) WHERE name = tsql_objname(" + A(0) + ")" + (g.Count > 1 ? " AND type = trim(" + A(1) + ")" : "") + ")";
                case "COL_LENGTH": return "(SELECT max_length FROM \"sys.columns\" WHERE table_name = tsql_objname(" + A(0) + ") AND name = " + A(1) + ")";
                case "DB_NAME": return g.Count == 0 ? Lit(Db) : null;
                case "DB_ID": Databases(); return g.Count == 0 ? "(SELECT database_id FROM \"sys.databases\" WHERE name = " + Lit(Db) + ")"
                        : "(SELECT database_id FROM \"sys.databases\" WHERE name = " + A(0) + ")";
                case "NEWID": return "tsql_newid()";
                case "REPLICATE": return "replace(hex(zeroblob(" + A(1) + ")),'00'," + A(0) + ")";
                case "SPACE": return "replace(hex(zeroblob(" + A(0) + ")),'00',' ')";
            }
            return null;
        }

        static string Conv(string ty, string x, string style)
        {
            var m = Regex.Match(ty, @"\((-?\d+)(?:\s*,\s*(\d+))?");
            int n = m.Success ? int.Parse(m.Groups[1].Value) : 0;
            switch (Base(ty))
            {
                case "char": case "varchar": case "nchar": case "nvarchar": case "text": case "ntext":
                    var s = style != null ? "tsql_datestr(" + x + "," + style + ")" : "CAST(" + x + " AS TEXT)";
                    return n > 0 ? "substr(" + s + ",1," + n + ")" : s;
                case "int": case "bigint": case "smallint": case "tinyint": return "tsql_int(" + x + ")";
                case "bit": return "(CAST(" + x + " AS INTEGER) <> 0)";
                case "float": case "real": case "money": case "smallmoney": return "CAST(" + x + " AS REAL)";
                // Decimal values pass through a floating-point REAL and round, so digits beyond
                // double precision are lost, unlike SQL Server's exact decimal arithmetic.
                case "decimal": case "numeric": return "round(CAST(" + x + " AS REAL)," + (m.Groups[2].Success ? m.Groups[2].Value : "0") + ")";
                case "datetime": case "smalldatetime": case "datetime2": case "datetimeoffset": return "tsql_todate(" + x + "," + (style ?? "NULL") + ",0)";
                case "date": return "tsql_todate(" + x + "," + (style ?? "NULL") + ",1)";
                case "binary": case "varbinary": case "image": return "CAST(" + x + " AS BLOB)";
                case "uniqueidentifier": return "CAST(" + x + " AS TEXT)";
            }
            throw Unsupported("conversion to " + ty);
        }

        /// <summary>Whether the operand of '+' at j (left or right of it) is a string: then '+' is concatenation.</summary>
        bool IsStr(List<Tok> t, int j, int lo, int hi, bool left)
        {
            if (j < lo || j >= hi) return false;
            var k = t[j];
            switch (k.K)
            {
                case K.Str: return true;
                case K.Var: return !k.S.StartsWith("@@") && vars.TryGetValue(k.S.ToLowerInvariant(), out var v) && IsChar(v.Type);
                case K.Sym:
                    if (!left || !k.Is(")")) return false;
                    int o = Open(t, j, lo);
                    return o > lo && t[o - 1].K == K.Word && StrFunc(t, o - 1, j);
                default:
                    if (!k.Name) return false;
                    if (!left && k.K == K.Word && j + 1 < hi && t[j + 1].Is("(")) return StrFunc(t, j, Close(t, j + 1, hi));
                    if (!left) while (j + 2 < hi && t[j + 1].Is(".") && t[j + 2].Name) j += 2;
                    Columns();
                    return strCols.Contains(t[j].S) && !numCols.Contains(t[j].S);
            }
        }

        static int Open(List<Tok> t, int j, int lo)
        {
            for (int d = 0; j >= lo; j--)
                if (t[j].Is(")")) d++;
                else if (t[j].Is("(") && --d == 0) return j;
            return -1;
        }

        bool StrFunc(List<Tok> t, int f, int close)
        {
            switch (t[f].U)
            {
                case "LTRIM": case "RTRIM": case "TRIM": case "UPPER": case "LOWER": case "SUBSTRING": case "LEFT": case "RIGHT": case "REPLACE":
                case "STR": case "SPACE": case "REPLICATE": case "CHAR": case "NCHAR": case "DB_NAME": case "CONCAT": case "DATENAME": return true;
                case "CAST": case "TRY_CAST": return IsChar(t[close - 1].Is(")") ? t[Open(t, close - 1, f) - 1].S : t[close - 1].S);
                case "CONVERT": case "TRY_CONVERT": return IsChar(t[f + 2].S);
                case "ISNULL": case "COALESCE": return IsStr(t, f + 2, f + 2, close, false);
            }
            return false;
        }

        /// <summary>Names of string and of other columns over all tables and views, for the '+' decision.</summary>
        void Columns()
        {
            if (strCols != null) return;
            strCols = new HashSet<string>(StringComparer.OrdinalIgnoreCase); numCols = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var r in Q("SELECT p.name, p.type FROM main.sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type IN ('table','view')"))
                if (r[1] is string ty && ty != "") (IsChar(ty) ? strCols : numCols).Add((string)r[0]);
        }

        static readonly HashSet<string> NotAlias = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "END", "NULL", "AND", "OR", "NOT", "IS", "LIKE", "IN", "THEN", "ELSE", "WHEN", "CASE", "DISTINCT", "ALL", "BETWEEN", "EXISTS", "SELECT" };

        /// <summary>For each item of the outer select list: a type it sets (CAST, COUNT, GETDATE, a variable…) and
        /// whether it is an expression without a name. Null when the list holds a '*'.</summary>
        List<(string, bool)> Items(List<Tok> t)
        {
            int i = 1;
            while (i < t.Count && (t[i].Is("DISTINCT") || t[i].Is("ALL"))) i++;
            if (i < t.Count && t[i].Is("TOP")) { i++; if (t[i].Is("(")) i = Close(t, i, t.Count); i++; if (i < t.Count && t[i].Is("PERCENT")) i++; }
            int end = i;
            for (int d = 0; end < t.Count; end++)
            {
                if (t[end].Is("(")) d++; else if (t[end].Is(")")) d--;
                else if (d == 0 && t[end].K == K.Word && (t[end].Is("FROM") || t[end].Is("INTO") || t[end].Is("WHERE") || t[end].Is("UNION")
                    || t[end].Is("ORDER") || t[end].Is("GROUP") || t[end].Is("HAVING") || t[end].Is("EXCEPT") || t[end].Is("INTERSECT"))) break;
            }
            var r = new List<(string, bool)>();
            foreach (var g in Split(t, i, end))
            {
                int a = g[0], b = g[1];
                if (t[b - 1].Is("*")) return null;
                bool alias = false;
                if (b - a >= 3 && t[b - 2].Is("AS")) { b -= 2; alias = true; }
                else if (b - a >= 2 && ((t[b - 1].Name && !NotAlias.Contains(t[b - 1].S)) || t[b - 1].K == K.Str)
                    && (t[b - 2].Is(")") || t[b - 2].Is("END") || (t[b - 2].Name && !NotAlias.Contains(t[b - 2].S)) || t[b - 2].K == K.Str || t[b - 2].K == K.Num || t[b - 2].K == K.Var))
                { b--; alias = true; }
                bool col = (b - a == 1 && t[a].Name) || (b - a >= 3 && t[b - 1].Name && t[b - 2].Is("."));
                r.Add((Hint(t, a, b), !alias && !col));
            }
            return r;
        }

        string Hint(List<Tok> t, int a, int b)
        {
            var k = t[a];
            if (b - a == 1 && k.K == K.Var)
            {
                if (!k.S.StartsWith("@@")) return vars.TryGetValue(k.S.ToLowerInvariant(), out var v) ? v.Type : null;
                var s = k.S.ToUpperInvariant();
                return s == "@@IDENTITY" ? "numeric(38,0)" : s == "@@VERSION" || s == "@@SERVERNAME" ? "nvarchar(256)" : "int";
            }
            if (k.K != K.Word || b - a < 3 || !t[a + 1].Is("(") || Close(t, a + 1, b) != b - 1) return null;
            switch (k.U)
            {
                case "SCOPE_IDENTITY": return "numeric(38,0)";
                case "GETDATE": case "GETUTCDATE": case "SYSDATETIME": case "DATEADD": return "datetime";
                case "COUNT": case "LEN": case "DATALENGTH": case "CHARINDEX": case "DATEDIFF": case "DATEPART": case "YEAR": case "MONTH": case "DAY": case "OBJECT_ID": case "DB_ID": return "int";
                case "COUNT_BIG": return "bigint";
                case "COL_LENGTH": return "smallint";
                case "CONVERT": case "TRY_CONVERT": { int j = a + 2; return TypeAt(t, ref j); }
                case "CAST": case "TRY_CAST": for (int i = b - 2; i > a; i--) if (t[i].Is("AS")) { int j = i + 1; return TypeAt(t, ref j); } break;
            }
            return null;
        }
    }
}
