// Stand-in for SQL Server and the FoxPro ODBC data source: turns the callers' T-SQL / FoxPro SQL into SQLite and runs it.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using SQLitePCL;

static class Sql
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly HashSet<string> Kw = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "FROM", "WHERE", "AND", "OR", "ORDER", "GROUP", "END", "THEN", "ELSE", "WHEN", "IS", "IN", "LIKE", "BETWEEN", "NOT", "AS", "UNION", "INNER", "LEFT", "RIGHT", "JOIN", "ON", "HAVING", "ASC", "DESC", "SET", "VALUES", "LIMIT", "INTO", "SELECT", "CROSS", "OUTER", "CASE", "NULL", "DISTINCT", "BY" };
    static readonly HashSet<string> Cmp = new HashSet<string> { "=", "<", ">", "<=", ">=", "<>", "!=", "BETWEEN" };
    static readonly HashSet<string> StrFn = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "trim", "ltrim", "rtrim", "fstr", "fdtoc", "upper", "lower", "substr", "strftime", "replace" };
    const string Now = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";

    public static bool Is(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    static bool IsWord(string x) => char.IsLetter(x[0]) || x[0] == '_' || x[0] == '@' || x[0] == '#';
    static bool IsName(string x) => (IsWord(x) || x[0] == '"') && !Kw.Contains(x);

    public static List<string> Tokenize(string s, bool fox)
    {
        var t = new List<string>();
        int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i];
            int j = i + 1;
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && j < n && s[j] == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if ((c == 'N' || c == 'n') && j < n && s[j] == '\'') { c = '\''; i++; j++; }
            if (c == '\'')
            {
                while (j < n && (s[j] != '\'' || j + 1 < n && s[j + 1] == '\'')) j += s[j] == '\'' ? 2 : 1;
                t.Add(s.Substring(i, j + 1 - i));
            }
            else if (c == '[') { j = s.IndexOf(']', i); t.Add("\"" + s.Substring(i + 1, j - i - 1) + "\""); }
            else if (c == '"') { j = s.IndexOf('"', j); t.Add(s.Substring(i, j + 1 - i)); }
            else if (fox && c == '.' && i + 2 < n && s[i + 2] == '.' && "tTfF".IndexOf(s[i + 1]) >= 0) { t.Add("tT".IndexOf(s[i + 1]) >= 0 ? "1" : "0"); j = i + 2; }
            else if (char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '.' && j < n && char.IsDigit(s[j]))
            {
                while (j < n && (char.IsLetterOrDigit(s[j]) || "_.@#$".IndexOf(s[j]) >= 0 || fox && s[j] == '\\')) j++;
                t.Add(s.Substring(i, j - i));
                i = j;
                continue;
            }
            else if (j < n && new[] { "<=", ">=", "<>", "!=", "||" }.Contains(s.Substring(i, 2))) t.Add(s.Substring(i, 2));
            else { t.Add(c.ToString()); j = i; }
            i = j + 1;
        }
        return t;
    }

    // Statements end at ';' or before a "SET option ON|OFF|n" (SqlClient's FMTONLY wrapper has no ';' before its last SET).
    public static List<List<string>> Split(List<string> t)
    {
        var r = new List<List<string>>();
        var cur = new List<string>();
        int d = 0;
        for (int i = 0; i < t.Count; i++)
        {
            string x = t[i];
            if (x == "(") d++;
            else if (x == ")") d--;
            if (d == 0 && x == ";") { if (cur.Count > 0) r.Add(cur); cur = new List<string>(); continue; }
            if (d == 0 && Is(x, "SET") && i + 2 < t.Count && IsWord(t[i + 1]) && (Is(t[i + 2], "ON") || Is(t[i + 2], "OFF") || char.IsDigit(t[i + 2][0])))
            {
                if (cur.Count > 0) r.Add(cur);
                r.Add(t.GetRange(i, 3));
                cur = new List<string>();
                i += 2;
                continue;
            }
            cur.Add(x);
        }
        if (cur.Count > 0) r.Add(cur);
        return r;
    }

    static int Match(List<string> t, int i)
    {
        for (int d = 0; i < t.Count; i++)
        {
            if (t[i] == "(") d++;
            else if (t[i] == ")" && --d == 0) return i;
        }
        return t.Count - 1;
    }

    static void Alias(List<string> t, int c, Dictionary<string, string> types, string ty)
    {
        int k = c + 1;
        if (k < t.Count && Is(t[k], "AS")) k++;
        if (k < t.Count && IsName(t[k])) types[t[k].Trim('"')] = ty;
    }

    public static string Translate(List<string> t, bool fox, Dictionary<string, string> types)
    {
        bool ddl = Is(t[0], "CREATE") || Is(t[0], "ALTER");
        for (int i = 0; i < t.Count; i++)
        {
            string x = t[i], u = x.ToUpperInvariant(), nx = i + 1 < t.Count ? t[i + 1] : ";", pv = i > 0 ? t[i - 1].ToUpperInvariant() : "";
            if (x[0] == '\'')
            {
                var m = Regex.Match(x, @"^'(\d{1,2})/(\d{1,2})/(\d{4})'$");
                if (!fox && m.Success && (Cmp.Contains(pv) || pv == "AND" && i > 2 && Is(t[i - 3], "BETWEEN")))
                    t[i] = $"'{m.Groups[3].Value}-{int.Parse(m.Groups[1].Value):00}-{int.Parse(m.Groups[2].Value):00}'";
                continue;
            }
            if (!IsWord(x)) continue;
            if (fox && x.Contains('\\'))
            {
                t[i] = "\"" + x + "\"";
                if (!IsName(nx)) t.InsertRange(i + 1, new[] { "AS", x.Substring(x.LastIndexOf('\\') + 1) });
                continue;
            }
            if (fox && (u == "TO" || u == "FROM" && (pv == "," || pv == "("))) { t[i] = "\"" + x + "\""; continue; }
            if (u == "TOP" && (pv == "SELECT" || pv == "DISTINCT"))
            {
                string n = nx == "(" ? t[i + 2] : nx;
                t.RemoveRange(i, nx == "(" ? 4 : 2);
                int d = 0, j = i;
                for (; j < t.Count; j++)
                {
                    if (t[j] == "(") d++;
                    else if (t[j] == ")" && --d < 0) break;
                }
                t.InsertRange(j, new[] { "LIMIT", n });
                i--;
                continue;
            }
            if (ddl && u == "IDENTITY")
            {
                t[i - 1] = "INTEGER PRIMARY KEY AUTOINCREMENT";
                t.RemoveRange(i, nx == "(" ? Match(t, i + 1) - i + 1 : 1);
                i--;
                continue;
            }
            if (ddl && u.EndsWith("CHAR"))
            {
                int e = nx == "(" ? Match(t, i + 1) : i;
                t.InsertRange(e + 1, new[] { "COLLATE", "NOCASE" });
                i = e + 2;
                continue;
            }
            if (ddl && u == "ADD" && !Is(nx, "COLUMN")) t.Insert(i + 1, "COLUMN");
            if (nx != "(") continue;
            int c = Match(t, i + 1);
            switch (u)
            {
                case "ISNULL": t[i] = "ifnull"; break;
                case "NVL": if (fox) t[i] = "ifnull"; break;
                case "SCOPE_IDENTITY": t[i] = "last_insert_rowid"; break;
                case "ENCRYPTBYPASSPHRASE": t[i] = "tenc"; break;
                case "DECRYPTBYPASSPHRASE": t[i] = "tdec"; break;
                case "ALLTRIM": if (fox) t[i] = "trim"; break;
                case "STR": if (fox) t[i] = "fstr"; break;
                case "DTOC": if (fox) t[i] = "fdtoc"; break;
                case "CTOD": if (fox) t[i] = "fctod"; break;
                case "EMPTY": if (fox) t[i] = "fempty"; break;
                case "RECNO":
                    if (fox) { t[i] = "rowid"; t.RemoveRange(i + 1, 2); }
                    break;
                case "GETDATE":
                case "DATETIME":
                    if (c == i + 2 && (fox || u == "GETDATE")) { t.RemoveRange(i + 1, 2); t[i] = pv == "DEFAULT" ? "(" + Now + ")" : Now; }
                    break;
                case "CONVERT":
                {
                    int k = i + 3;
                    string ty = t[i + 2];
                    if (t[k] == "(") { int e = Match(t, k); ty += "(" + string.Join("", t.GetRange(k + 1, e - k - 1)) + ")"; k = e + 1; }
                    Alias(t, c, types, ty);
                    t.RemoveRange(i + 2, k - i - 2);
                    t.Insert(i + 2, "'" + ty + "'");
                    t[i] = "tconv";
                    break;
                }
                case "CAST":
                {
                    int a = c;
                    while (!Is(t[a], "AS")) a--;
                    string ty = string.Join("", t.GetRange(a + 1, c - a - 1));
                    Alias(t, c, types, ty);
                    t.RemoveRange(a, c - a);
                    t[i] = "tconv";
                    t.InsertRange(i + 2, new[] { "'" + ty + "'", "," });
                    break;
                }
                case "ROW_NUMBER":
                    if (c + 2 < t.Count && Is(t[c + 1], "OVER")) Alias(t, Match(t, c + 2), types, "bigint");
                    break;
            }
        }
        string tail = "";
        if (Is(t[0], "SELECT"))
        {
            for (int j = 0, d = 0; j < t.Count; j++)
            {
                if (t[j] == "(") d++;
                else if (t[j] == ")") d--;
                else if (d == 0 && Is(t[j], "INTO")) { string n = t[j + 1]; t.RemoveRange(j, 2); t.InsertRange(0, new[] { "CREATE", "TABLE", n, "AS" }); break; }
            }
        }
        else if (ddl && Is(t[1], "TABLE") && t.FindIndex(z => Is(z, "timestamp")) is int ts && ts > 0)
        {
            string tb = t[2].Trim('"'), col = t[ts - 1], body = $" BEGIN UPDATE _ts SET v=v+1; UPDATE \"{tb}\" SET {col}=(SELECT v FROM _ts) WHERE rowid=NEW.rowid; END";
            tail = "; CREATE TABLE IF NOT EXISTS _ts(v INTEGER); INSERT INTO _ts SELECT 0 WHERE NOT EXISTS(SELECT 1 FROM _ts)"
                + $"; CREATE TRIGGER \"{tb}_tsi\" AFTER INSERT ON \"{tb}\"{body}; CREATE TRIGGER \"{tb}_tsu\" AFTER UPDATE ON \"{tb}\" WHEN NEW.{col} IS OLD.{col}{body}";
        }
        // '+' between strings: a chain of operands joined by '+' in which one operand is a string becomes '||'.
        for (int i = 0; i < t.Count; i++)
        {
            if (!IsOperand(t[i])) continue;
            int e = OpEnd(t, i);
            if (e >= t.Count || t[e] != "+") continue;
            var plus = new List<int>();
            bool s = Stringy(t, i);
            while (e + 1 < t.Count && (t[e] == "+" || t[e] == "||") && IsOperand(t[e + 1]))
            {
                plus.Add(e);
                s |= Stringy(t, e + 1);
                e = OpEnd(t, e + 1);
            }
            if (s) foreach (int p in plus) t[p] = "||";
        }
        return string.Join(" ", t) + tail;
    }

    static bool IsOperand(string x) => x[0] == '\'' || x[0] == '"' || x == "(" || char.IsDigit(x[0]) || IsWord(x) && !Kw.Contains(x);
    static int OpEnd(List<string> t, int i) => t[i] == "(" ? Match(t, i) + 1 : IsWord(t[i]) && i + 1 < t.Count && t[i + 1] == "(" ? Match(t, i + 1) + 1 : i + 1;
    static bool Stringy(List<string> t, int i) => t[i][0] == '\'' || i + 2 < t.Count && t[i + 1] == "(" && (StrFn.Contains(t[i]) || t[i] == "tconv" && t[i + 2].Contains("char", StringComparison.OrdinalIgnoreCase));

    // Value helpers shared with the TDS writer.
    public static object N(object o) => o is DBNull ? null : o;
    public static string Str(object o) => o is byte[] b ? Encoding.UTF8.GetString(b) : Convert.ToString(o, Inv);
    public static long? ToLong(object o) => o switch { long l => l, double d => (long)d, string s when long.TryParse(s.Trim(), out long l) => l, string s when ToDec(s) is decimal m => (long)m, _ => ToBool(o) is bool b ? (b ? 1L : 0L) : null };
    public static decimal? ToDec(object o) => o switch { long l => l, double d => (decimal)d, string s when decimal.TryParse(s.Trim(), NumberStyles.Float, Inv, out decimal m) => m, _ => null };
    public static bool? ToBool(object o) => o switch { long l => l != 0, double d => d != 0, string s when s == "1" || Is(s, "true") => true, string s when s == "0" || Is(s, "false") => false, _ => null };
    public static DateTime? ToDate(object o) => o is string s && DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces, out DateTime d) ? d : o is DateTime t ? t : null;

    static object Conv(object type, object x, object style)
    {
        x = N(x);
        string ty = ((string)type).ToLowerInvariant();
        if (x == null) return null;
        if (ty.Contains("char"))
        {
            string s = x is string && style is long st && st == 13 && ToDate(x) is DateTime d ? d.ToString("dd MMM yyyy HH:mm:ss:fff", Inv) : Str(x);
            var m = Regex.Match(ty, @"\((\d+)\)");
            int n = m.Success ? int.Parse(m.Groups[1].Value) : 30;
            return s.Length > n ? s.Substring(0, n) : s;
        }
        // No range check is made for int, smallint or tinyint, so an out-of-range value passes
        // through unchanged, whereas SQL Server raises an arithmetic overflow error. A string such
        // as '1.5' becomes 1 by way of ToDec, whereas SQL Server rejects it with a conversion
        // error.
        if (ty.Contains("int")) return ToLong(x);
        // CONVERT or CAST to a decimal, numeric, money or float type gives a double here and
        // ignores the declared precision and scale. So CONVERT(decimal(5,2), 1.234) stays 1.234,
        // whereas SQL Server rounds it to 1.23 and keeps the value exact.
        if (ty.StartsWith("dec") || ty.StartsWith("num") || ty.StartsWith("money") || ty.StartsWith("float")) return ToDec(x) is decimal v ? (double)v : null;
        // A string that does not parse as a date gives NULL in this stub, whereas SQL Server
        // raises a conversion error.
        if (ty.StartsWith("date")) return ToDate(x)?.ToString(ty == "date" ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss.fff", Inv);
        if (ty == "bit") return ToBool(x) is bool b ? (b ? 1L : 0L) : null;
        if (ty.Contains("binary")) return x is byte[] ? x : Encoding.UTF8.GetBytes(Str(x));
        return x;
    }

    // ENCRYPTBYPASSPHRASE: AES-GCM, key = SHA-256 of the passphrase; output nonce|tag|cipher. A wrong passphrase decrypts to NULL.
    static object Enc(object p, object x)
    {
        x = N(x);
        if (x == null) return null;
        byte[] pt = x as byte[] ?? Encoding.UTF8.GetBytes(Str(x)), r = new byte[28 + pt.Length];
        RandomNumberGenerator.Fill(r.AsSpan(0, 12));
        using var g = new AesGcm(SHA256.HashData(Encoding.UTF8.GetBytes(Str(p))), 16);
        g.Encrypt(r.AsSpan(0, 12), pt, r.AsSpan(28), r.AsSpan(12, 16));
        return r;
    }

    static object Dec(object p, object x)
    {
        if (!(x is byte[] r) || r.Length < 28) return null;
        var pt = new byte[r.Length - 28];
        try
        {
            using var g = new AesGcm(SHA256.HashData(Encoding.UTF8.GetBytes(Str(p))), 16);
            g.Decrypt(r.AsSpan(0, 12), r.AsSpan(28), r.AsSpan(12, 16), pt);
            return pt;
        }
        catch (CryptographicException)
        {
            return null;
        }
    }

    public static void Register(SqliteConnection c)
    {
        c.CreateFunction<object, object, object>("tconv", (a, b) => Conv(a, b, null));
        c.CreateFunction<object, object, object, object>("tconv", Conv);
        c.CreateFunction<object, object, object>("tenc", Enc);
        c.CreateFunction<object, object, object>("tdec", Dec);
        // Math.Round rounds halves to even, so 2.5 gives "2" here, whereas FoxPro STR rounds
        // halves away from zero and gives "3".
        c.CreateFunction<object, object>("fstr", x => ToDec(N(x)) is decimal d ? Math.Round(d).ToString(Inv).PadLeft(10) : null);
        c.CreateFunction<object, object>("fdtoc", x => ToDate(N(x))?.ToString("MM/dd/yyyy", Inv) ?? "  /  /    ");
        c.CreateFunction<object, object>("fctod", x => DateTime.TryParseExact(Str(N(x)), new[] { "M/d/yyyy", "M/d/yyyy H:m:s" }, Inv, DateTimeStyles.AllowWhiteSpaces, out DateTime d) ? d.ToString("yyyy-MM-dd") : null);
        c.CreateFunction<object, long>("fempty", x => N(x) == null || x is string s && s.Trim() == "" || (x is long || x is double) && Convert.ToDouble(x) == 0 ? 1L : 0L);
    }
}

class Col
{
    public string Name;
    public byte Type;
    public int Len;
    public byte Prec, Scale;
    public bool Ident, Ts;

    // Type from a declared (or CONVERT/CAST) SQL type; false when unknown.
    public bool FromDecl(string d)
    {
        if (string.IsNullOrEmpty(d)) return false;
        d = d.ToLowerInvariant();
        var m = Regex.Match(d, @"\(\s*(\d+)(?:\s*,\s*(\d+))?");
        int a = m.Success ? int.Parse(m.Groups[1].Value) : 0, b = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0;
        if (d.StartsWith("bigint")) Set(0x26, 8);
        else if (d.StartsWith("int") || d.StartsWith("smallint") || d.StartsWith("tinyint")) Set(0x26, 4);
        else if (d.StartsWith("timestamp")) { Set(0xAD, 8); Ts = true; }
        else if (d.StartsWith("bit") || d.StartsWith("logical")) Set(0x68, 1);
        else if (d.Contains("dec") || d.Contains("num") || d.StartsWith("money")) { Set(0x6A, 17); Prec = (byte)(a > 0 ? Math.Min(a, 28) : 18); Scale = (byte)b; }
        else if (d.StartsWith("float") || d.StartsWith("real") || d.StartsWith("double")) Set(0x6D, 8);
        else if (d.StartsWith("date") || d.StartsWith("smalldatetime")) Set(0x6F, 8);
        else if (d.Contains("binary") || d == "image" || d == "blob") Set(0xA5, a > 0 ? Math.Min(a, 8000) : 8000);
        else if (d.Contains("char") || d.Contains("text") || d == "memo") Set(0xE7, a > 0 ? Math.Min(2 * a, 8000) : 8000);
        else return false;
        return true;
    }

    public void Set(byte t, int l) { Type = t; Len = l; }
}

// One client connection's database: the project's file (T-SQL) or the FoxPro file.
class Session : IDisposable
{
    public readonly SqliteConnection Conn;
    readonly sqlite3 db;
    readonly bool fox;
    Dictionary<string, string> decs;

    public Session(string path, bool fox)
    {
        this.fox = fox;
        Conn = new SqliteConnection("Data Source=" + path + ";Pooling=False");
        Conn.Open();
        Sql.Register(Conn);
        db = Conn.Handle;
        raw.sqlite3_busy_timeout(db, 15000);
    }

    public void Dispose() => Conn.Dispose();

    // Runs the statements, writing TDS tokens to o; returns the error text or null.
    public string Run(string sql, Dictionary<string, object> prm, Out o)
    {
        bool fmt = false;
        List<List<string>> stmts;
        try
        {
            stmts = Sql.Split(Sql.Tokenize(sql, fox));
        }
        catch (Exception)
        {
            o.Error("Incorrect syntax: unclosed quote or bracket.");
            o.Done(2, 0, 0);
            return "syntax";
        }
        foreach (var st in stmts)
        {
            string kind = st[0].ToUpperInvariant();
            if (kind == "SET")
            {
                if (st.Count > 2 && Sql.Is(st[1], "FMTONLY")) fmt = Sql.Is(st[2], "ON");
                o.Done(0, 0, 0);
                continue;
            }
            ushort cmd = kind switch { "SELECT" => 0xC1, "INSERT" => 0xC3, "DELETE" => 0xC4, "UPDATE" => 0xC5, _ => 0 };
            if (fmt && cmd != 0xC1) { o.Done(0, 0, 0); continue; }
            try
            {
                var types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                sql = Sql.Translate(st, fox, types);
                while (sql.Trim().Length > 0)
                {
                    if (raw.sqlite3_prepare_v2(db, sql, out sqlite3_stmt s, out sql) != raw.SQLITE_OK) throw new Exception(raw.sqlite3_errmsg(db).utf8_to_string());
                    if (s == null) continue;
                    using (s)
                    {
                        Exec(s, prm, o, fmt, cmd, types);
                    }
                }
            }
            catch (Exception e)
            {
                o.Error(e.Message);
                o.Done(2, 0, 0);
                return e.Message;
            }
        }
        return null;
    }

    void Exec(sqlite3_stmt s, Dictionary<string, object> prm, Out o, bool fmt, ushort cmd, Dictionary<string, string> types)
    {
        for (int i = 1; i <= raw.sqlite3_bind_parameter_count(s); i++)
        {
            string n = raw.sqlite3_bind_parameter_name(s, i).utf8_to_string();
            if (prm == null || !prm.TryGetValue(n ?? "", out object v)) throw new Exception("Must declare the scalar variable \"" + n + "\".");
            _ = v switch
            {
                null => raw.sqlite3_bind_null(s, i),
                long l => raw.sqlite3_bind_int64(s, i, l),
                bool b => raw.sqlite3_bind_int64(s, i, b ? 1 : 0),
                decimal m => raw.sqlite3_bind_double(s, i, (double)m),
                double d => raw.sqlite3_bind_double(s, i, d),
                DateTime t => raw.sqlite3_bind_text(s, i, t.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)),
                byte[] b => raw.sqlite3_bind_blob(s, i, b),
                _ => raw.sqlite3_bind_text(s, i, v.ToString()),
            };
        }
        int nc = raw.sqlite3_column_count(s), rc = raw.SQLITE_DONE;
        if (nc == 0)
        {
            if (raw.sqlite3_step(s) != raw.SQLITE_DONE) throw new Exception(raw.sqlite3_errmsg(db).utf8_to_string());
            if (cmd > 0xC1) o.Done(0x10, cmd, raw.sqlite3_changes(db));
            else o.Done(0, cmd, 0);
            return;
        }
        var cols = new Col[nc];
        for (int i = 0; i < nc; i++)
        {
            var c = cols[i] = new Col { Name = raw.sqlite3_column_name(s, i).utf8_to_string() };
            string tb = raw.sqlite3_column_table_name(s, i).utf8_to_string(), org = raw.sqlite3_column_origin_name(s, i).utf8_to_string();
            if (tb != null)
            {
                raw.sqlite3_table_column_metadata(db, raw.sqlite3_column_database_name(s, i).utf8_to_string(), tb, org, out string _, out string _, out int _, out int _, out int ai);
                c.Ident = ai != 0;
            }
            else if (c.Name.Contains('(')) c.Name = "";
            if (!c.FromDecl(raw.sqlite3_column_decltype(s, i).utf8_to_string()) && types.TryGetValue(c.Name, out string ty)) c.FromDecl(ty);
        }
        var rows = new List<object[]>();
        while (!fmt && (rc = raw.sqlite3_step(s)) == raw.SQLITE_ROW)
        {
            var r = new object[nc];
            for (int i = 0; i < nc; i++)
            {
                r[i] = raw.sqlite3_column_type(s, i) switch
                {
                    raw.SQLITE_INTEGER => raw.sqlite3_column_int64(s, i),
                    raw.SQLITE_FLOAT => raw.sqlite3_column_double(s, i),
                    raw.SQLITE_TEXT => raw.sqlite3_column_text(s, i).utf8_to_string(),
                    raw.SQLITE_BLOB => raw.sqlite3_column_blob(s, i).ToArray(),
                    _ => null,
                };
            }
            rows.Add(r);
        }
        if (rc != raw.SQLITE_DONE) throw new Exception(raw.sqlite3_errmsg(db).utf8_to_string());
        for (int i = 0; i < nc; i++)
        {
            if (cols[i].Type == 0) Infer(cols[i], rows, i);
        }
        o.Meta(cols);
        foreach (var r in rows) o.Row(cols, r);
        o.Done(0x10, 0xC1, rows.Count);
    }

    // A column without a declared type (an expression) takes its type from its values.
    void Infer(Col c, List<object[]> rows, int i)
    {
        bool s = false, b = false, d = false, l = false, big = false;
        int sc = 0;
        foreach (var r in rows)
        {
            switch (r[i])
            {
                case string _: s = true; break;
                case byte[] _: b = true; break;
                case double v: d = true; sc = Math.Max(sc, (decimal.GetBits((decimal)v)[3] >> 16) & 0xFF); break;
                case long v: l = true; big |= v < int.MinValue || v > int.MaxValue; break;
            }
        }
        if (s || b && (d || l)) c.Set(0xE7, 8000);
        else if (b) c.Set(0xA5, 8000);
        else if (Decimals().TryGetValue(c.Name, out string dt) && (d || l)) c.FromDecl(dt);
        else if (d) { c.Set(0x6A, 17); c.Prec = 28; c.Scale = (byte)Math.Clamp(sc, 2, 6); }
        else if (l) c.Set(0x26, big ? 8 : 4);
        else c.Set(0xE7, 8000);
    }

    Dictionary<string, string> Decimals()
    {
        if (decs != null) return decs;
        decs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        using var cmd = Conn.CreateCommand();
        cmd.CommandText = "SELECT p.name, p.type FROM sqlite_master m, pragma_table_info(m.name) p WHERE m.type = 'table' AND (p.type LIKE '%dec%' OR p.type LIKE '%num%')";
        using var r = cmd.ExecuteReader();
        while (r.Read()) decs.TryAdd(r.GetString(0), r.GetString(1));
        return decs;
    }
}
