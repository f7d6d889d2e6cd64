// Stands in for SQL Server: reads the T-SQL that 002_ActualizadorDB and 005_obdazoidad send (tokens,
// statements without separators, IF/BEGIN..END) and rewrites each statement for SQLite.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServer
{
    enum TokenKind { Word, Ident, Str, Num, Sym }

    class Tok
    {
        public TokenKind Kind; public string Text;
        public string Hint; // the SQL Server type of a CAST that this token starts
        public Tok(TokenKind k, string t) { Kind = k; Text = t; }
        public bool Is(string w) => Kind == TokenKind.Word && string.Equals(Text, w, StringComparison.OrdinalIgnoreCase);
        public bool IsSym(string s) => Kind == TokenKind.Sym && Text == s;
        public bool IsName => Kind == TokenKind.Ident || Kind == TokenKind.Word && !Text.StartsWith("@");
        public string Name => Text;
        public override string ToString() => Kind switch
        {
            TokenKind.Ident => "\"" + Text.Replace("\"", "\"\"") + "\"",
            TokenKind.Str => "'" + Text.Replace("'", "''") + "'",
            _ => Text,
        };
    }

    abstract class Stmt { }
    class Simple : Stmt { public List<Tok> T; }
    class Block : Stmt { public List<Stmt> Body = new List<Stmt>(); }
    class If : Stmt { public List<Tok> Cond; public Stmt Then, Else; }

    static class TSql
    {
        public static List<Tok> Tokenize(string s)
        {
            var r = new List<Tok>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && At(s, i + 1) == '-') { while (i < s.Length && s[i] != '\n') i++; continue; }
                if (c == '/' && At(s, i + 1) == '*') { int e = s.IndexOf("*/", i + 2); i = e < 0 ? s.Length : e + 2; continue; }
                if (c == '\'' || (c == 'N' || c == 'n') && At(s, i + 1) == '\'')
                {
                    if (c != '\'') i++;
                    var sb = new StringBuilder(); i++;
                    while (i < s.Length) { if (s[i] == '\'') { if (At(s, i + 1) == '\'') { sb.Append('\''); i += 2; continue; } i++; break; } sb.Append(s[i++]); }
                    r.Add(new Tok(TokenKind.Str, sb.ToString())); continue;
                }
                if (c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : '"'; int e = s.IndexOf(close, i + 1); if (e < 0) e = s.Length;
                    r.Add(new Tok(TokenKind.Ident, s.Substring(i + 1, e - i - 1))); i = e + 1; continue;
                }
                if (c == '0' && (At(s, i + 1) == 'x' || At(s, i + 1) == 'X'))
                {
                    int st = i += 2; while (i < s.Length && Uri.IsHexDigit(s[i])) i++;
                    r.Add(new Tok(TokenKind.Num, "X'" + s.Substring(st, i - st) + "'")); continue;
                }
                if (char.IsDigit(c) || c == '.' && char.IsDigit(At(s, i + 1)))
                {
                    int st = i; while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    r.Add(new Tok(TokenKind.Num, s.Substring(st, i - st))); continue;
                }
                if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
                {
                    int st = i; i++;
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '@' || s[i] == '#' || s[i] == '$')) i++;
                    r.Add(new Tok(TokenKind.Word, s.Substring(st, i - st))); continue;
                }
                string two = i + 1 < s.Length ? s.Substring(i, 2) : "";
                if (two == "<>" || two == "!=" || two == "<=" || two == ">=" || two == "||") { r.Add(new Tok(TokenKind.Sym, two)); i += 2; continue; }
                r.Add(new Tok(TokenKind.Sym, c.ToString())); i++;
            }
            return r;
        }

        static char At(string s, int i) => i < s.Length ? s[i] : '\0';

        static readonly HashSet<string> Starts = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "SELECT", "INSERT", "UPDATE", "DELETE", "USE", "SET", "CREATE", "ALTER", "DROP", "IF", "BEGIN", "END", "DECLARE",
          "EXEC", "EXECUTE", "TRUNCATE", "RETURN", "PRINT", "COMMIT", "ROLLBACK", "ELSE" };

        public static List<Stmt> Parse(List<Tok> t)
        {
            int i = 0; var r = new List<Stmt>();
            while (i < t.Count) { var s = One(t, ref i); if (s != null) r.Add(s); }
            return r;
        }

        static Stmt One(List<Tok> t, ref int i)
        {
            while (i < t.Count && t[i].IsSym(";")) i++;
            if (i >= t.Count) return null;
            if (t[i].Is("IF"))
            {
                i++; var cond = new List<Tok>(); int depth = 0;
                while (i < t.Count && !(depth == 0 && t[i].Kind == TokenKind.Word && Starts.Contains(t[i].Text) && cond.Count > 0))
                {
                    if (t[i].IsSym("(")) depth++; else if (t[i].IsSym(")")) depth--;
                    cond.Add(t[i++]);
                }
                var f = new If { Cond = cond, Then = One(t, ref i) };
                while (i < t.Count && t[i].IsSym(";")) i++;
                if (i < t.Count && t[i].Is("ELSE")) { i++; f.Else = One(t, ref i); }
                return f;
            }
            if (t[i].Is("BEGIN") && !(i + 1 < t.Count && (t[i + 1].Is("TRAN") || t[i + 1].Is("TRANSACTION"))))
            {
                i++; var b = new Block();
                while (i < t.Count && !t[i].Is("END")) { var s = One(t, ref i); if (s != null) b.Body.Add(s); }
                i++;
                return b;
            }
            var toks = new List<Tok> { t[i++] };
            string head = toks[0].Text.ToUpperInvariant();
            if (head == "CREATE" && i < t.Count && (t[i].Is("PROC") || t[i].Is("PROCEDURE")))
            {
                toks.AddRange(t.Skip(i)); i = t.Count;
                return new Simple { T = toks };
            }
            int d = 0, caseDepth = 0; bool sawSet = false, sawSelect = false, sawValues = false;
            while (i < t.Count)
            {
                var k = t[i];
                if (k.IsSym(";") && d == 0) break;
                if (k.IsSym("(")) d++; else if (k.IsSym(")")) d--;
                else if (k.Is("CASE")) caseDepth++;
                else if (k.Is("END") && caseDepth > 0) { caseDepth--; toks.Add(k); i++; continue; }
                if (d == 0 && caseDepth == 0 && k.Kind == TokenKind.Word && Starts.Contains(k.Text))
                {
                    var prev = toks[toks.Count - 1];
                    bool cont =
                        k.Is("SELECT") && (prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT") || prev.Is("AS")
                            || head == "INSERT" && !sawSelect && !sawValues)
                        || k.Is("SET") && head == "UPDATE" && !sawSet
                        || head == "SET" && toks.Count == 1
                        || k.Is("DELETE") && prev.Is("ON") || k.Is("UPDATE") && prev.Is("ON");
                    if (!cont) break;
                }
                if (k.Is("SET")) sawSet = true;
                if (k.Is("SELECT")) sawSelect = true;
                if (k.Is("VALUES")) sawValues = true;
                toks.Add(k); i++;
            }
            return new Simple { T = toks };
        }

        public static int Close(List<Tok> t, int open)
        {
            int d = 0;
            for (int j = open; j < t.Count; j++)
            {
                if (t[j].IsSym("(")) d++;
                else if (t[j].IsSym(")") && --d == 0) return j;
            }
            return t.Count - 1;
        }

        static readonly HashSet<string> TextTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "CHAR", "VARCHAR", "NCHAR", "NVARCHAR", "TEXT", "NTEXT", "SYSNAME" };
        static readonly HashSet<string> TextFuncs = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "tsql_char", "substr", "substring", "upper", "lower", "replace", "ltrim", "rtrim", "tsql_left", "tsql_right", "strftime", "tsql_text", "trim", "space" };
        static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "SELECT", "WHERE", "SET", "VALUES", "ON", "AS", "GROUP", "ORDER", "HAVING", "UNION", "LEFT", "RIGHT", "INNER", "OUTER", "JOIN", "CROSS", "FULL" };

        /// <summary>Rewrites one statement for SQLite. cur is the current database; qualify turns
        /// db..table, db.dbo.table and [names] in table positions into "db".table.</summary>
        public static string Translate(List<Tok> src, string cur, Func<string, string> dbAlias, string dateFormat, out List<string> hints)
        {
            var t = new List<Tok>(src);
            bool ddl = t.Count > 1 && (t[0].Is("CREATE") || t[0].Is("ALTER")) && t[1].Is("TABLE");
            // Names: db..t, db.dbo.t, dbo.t, and the system views.
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].IsName) continue;
                if (i + 3 < t.Count && t[i + 1].IsSym(".") && t[i + 2].IsSym(".") && t[i + 3].IsName)
                { t[i] = new Tok(TokenKind.Ident, dbAlias(t[i].Name)); t.RemoveAt(i + 2); i += 2; continue; }
                if (i + 4 < t.Count && t[i + 1].IsSym(".") && t[i + 2].IsName && t[i + 3].IsSym(".") && t[i + 4].IsName)
                { t[i] = new Tok(TokenKind.Ident, dbAlias(t[i].Name)); t.RemoveRange(i + 2, 2); i += 2; continue; }
                if (i + 2 < t.Count && t[i].Is("dbo") && t[i + 1].IsSym(".") && t[i + 2].IsName && !(i > 0 && t[i - 1].IsSym(".")))
                { t.RemoveRange(i, 2); i--; continue; }
            }
            // UPDATE t SET t.col = ... -> SET col = ... (SQLite takes no qualified SET targets).
            if (t.Count > 0 && t[0].Is("UPDATE"))
                for (int i = 1, d = 0; i + 3 < t.Count; i++)
                {
                    if (t[i].IsSym("(")) d++; else if (t[i].IsSym(")")) d--;
                    if (d == 0 && (t[i].Is("WHERE") || t[i].Is("FROM"))) break;
                    if (d == 0 && (t[i - 1].Is("SET") || t[i - 1].IsSym(",")) && t[i].IsName && t[i + 1].IsSym(".") && t[i + 2].IsName && t[i + 3].IsSym("="))
                        t.RemoveRange(i, 2);
                }
            // Table positions get the current database.
            int fromDepth = -1, depth = 0;
            for (int i = 0; i < t.Count; i++)
            {
                var k = t[i];
                if (k.IsSym("(")) depth++;
                else if (k.IsSym(")")) { depth--; if (depth < fromDepth) fromDepth = -1; }
                bool tablePos = false;
                if (k.Is("FROM") || k.Is("JOIN") || k.Is("INTO") || k.Is("UPDATE") || k.Is("TABLE")) { tablePos = true; if (k.Is("FROM")) fromDepth = depth; }
                else if (k.IsSym(",") && depth == fromDepth) tablePos = true;
                else if (k.Kind == TokenKind.Word && Keywords.Contains(k.Text) && !k.Is("AS")) { if (depth == fromDepth) fromDepth = -1; }
                if (!tablePos || i + 1 >= t.Count || !t[i + 1].IsName || t[i + 1].Kind == TokenKind.Word && Keywords.Contains(t[i + 1].Text)) continue;
                if (i + 2 < t.Count && t[i + 2].IsSym(".")) continue;
                if (t[i + 1].Text.StartsWith("#")) continue;
                t.Insert(i + 1, new Tok(TokenKind.Ident, cur)); t.Insert(i + 2, new Tok(TokenKind.Sym, "."));
                i += 3;
            }
            // CONVERT(type, e[, style]) -> CAST(e AS type); then CAST by target type.
            for (int i = t.Count - 1; i >= 0; i--)
            {
                if (t[i].Is("CONVERT") && i + 1 < t.Count && t[i + 1].IsSym("("))
                {
                    int close = Close(t, i + 1), comma = -1, innerDepth = 0;
                    for (int j = i + 2; j < close; j++) { if (t[j].IsSym("(")) innerDepth++; else if (t[j].IsSym(")")) innerDepth--; else if (t[j].IsSym(",") && innerDepth == 0) { if (comma < 0) comma = j; else { t.RemoveRange(j, close - j); close = j; break; } } }
                    if (comma < 0) continue;
                    var type = t.GetRange(i + 2, comma - i - 2);
                    var expr = t.GetRange(comma + 1, close - comma - 1);
                    var repl = new List<Tok> { new Tok(TokenKind.Word, "CAST"), new Tok(TokenKind.Sym, "(") };
                    repl.AddRange(expr); repl.Add(new Tok(TokenKind.Word, "AS")); repl.AddRange(type); repl.Add(new Tok(TokenKind.Sym, ")"));
                    t.RemoveRange(i, close - i + 1); t.InsertRange(i, repl);
                }
            }
            for (int i = t.Count - 1; i >= 0; i--)
            {
                if (!(t[i].Is("CAST") && i + 1 < t.Count && t[i + 1].IsSym("("))) continue;
                int close = Close(t, i + 1), asAt = -1, innerDepth = 0;
                for (int j = i + 2; j < close; j++) { if (t[j].IsSym("(")) innerDepth++; else if (t[j].IsSym(")")) innerDepth--; else if (t[j].Is("AS") && innerDepth == 0) asAt = j; }
                if (asAt < 0) continue;
                var expr = t.GetRange(i + 2, asAt - i - 2);
                string type = t[asAt + 1].Text.ToUpperInvariant();
                string len = asAt + 3 < close && t[asAt + 2].IsSym("(") ? t[asAt + 3].Text : null;
                var repl = new List<Tok>();
                void Fn(string name, params Tok[] extra) { repl.Add(new Tok(TokenKind.Word, name)); repl.Add(new Tok(TokenKind.Sym, "(")); repl.AddRange(expr); foreach (var x in extra) { repl.Add(new Tok(TokenKind.Sym, ",")); repl.Add(x); } repl.Add(new Tok(TokenKind.Sym, ")")); }
                if (type == "CHAR" || type == "NCHAR") { Fn("tsql_char", new Tok(TokenKind.Num, len ?? "1")); repl.Add(new Tok(TokenKind.Word, "COLLATE")); repl.Add(new Tok(TokenKind.Word, "TSQL")); } // padded text compares without its trailing spaces
                else if (TextTypes.Contains(type)) Fn("tsql_text", new Tok(TokenKind.Num, len != null && !len.Equals("MAX", StringComparison.OrdinalIgnoreCase) ? len : "-1"));
                else if (type.Contains("BINARY") || type == "IMAGE")
                    Fn("tsql_binary", new Tok(TokenKind.Num, len != null && !len.Equals("MAX", StringComparison.OrdinalIgnoreCase) ? len : "-1"), new Tok(TokenKind.Num, type == "BINARY" ? "1" : "0"));
                else if (type.Contains("DATE") || type == "TIME") Fn("tsql_datetime", new Tok(TokenKind.Num, type == "DATE" ? "1" : "0"));
                else if (type.Contains("INT") || type == "BIT") { repl.AddRange(new[] { new Tok(TokenKind.Word, "CAST"), new Tok(TokenKind.Sym, "(") }); repl.AddRange(expr); repl.AddRange(new[] { new Tok(TokenKind.Word, "AS"), new Tok(TokenKind.Word, "INTEGER"), new Tok(TokenKind.Sym, ")") }); }
                else if (type == "DECIMAL" || type == "NUMERIC" || type == "MONEY")
                    Fn("tsql_round", new Tok(TokenKind.Num, asAt + 5 < close && t[asAt + 4].IsSym(",") ? t[asAt + 5].Text : type == "MONEY" ? "4" : "0"));
                else { repl.AddRange(new[] { new Tok(TokenKind.Word, "CAST"), new Tok(TokenKind.Sym, "(") }); repl.AddRange(expr); repl.AddRange(new[] { new Tok(TokenKind.Word, "AS"), new Tok(TokenKind.Word, "REAL"), new Tok(TokenKind.Sym, ")") }); }
                repl[0].Hint = string.Concat(t.GetRange(asAt + 1, close - asAt - 1).Select(x => x.Text));
                t.RemoveRange(i, close - i + 1); t.InsertRange(i, repl);
            }
            // TOP n -> LIMIT n at the end of that SELECT.
            for (int i = 0; i < t.Count; i++)
            {
                if (!(t[i].Is("TOP") && i > 0 && (t[i - 1].Is("SELECT") || t[i - 1].Is("DISTINCT")))) continue;
                List<Tok> n;
                if (t[i + 1].IsSym("(")) { int c = Close(t, i + 1); n = t.GetRange(i + 1, c - i); t.RemoveRange(i, c - i + 1); }
                else { n = new List<Tok> { t[i + 1] }; t.RemoveRange(i, 2); }
                int innerDepth = 0, end = t.Count;
                for (int j = i; j < t.Count; j++)
                {
                    if (t[j].IsSym("(")) innerDepth++;
                    else if (t[j].IsSym(")") && --innerDepth < 0) { end = j; break; }
                    else if (innerDepth == 0 && (t[j].Is("UNION") || t[j].Is("EXCEPT") || t[j].Is("INTERSECT"))) { end = j; break; }
                }
                t.Insert(end, new Tok(TokenKind.Word, "LIMIT")); t.InsertRange(end + 1, n);
            }
            // Functions, variables, literals, types.
            for (int i = 0; i < t.Count; i++)
            {
                var k = t[i];
                bool call = i + 1 < t.Count && t[i + 1].IsSym("(");
                if (ddl && k.Is("IDENTITY") && call)
                {
                    int c = Close(t, i + 1); t.RemoveRange(i, c - i + 1);
                    if (i > 0 && t[i - 1].Kind == TokenKind.Word && t[i - 1].Text.ToUpperInvariant().Contains("INT")) t[i - 1] = new Tok(TokenKind.Word, "INTEGER");
                    int j = i; bool pk = false;
                    while (j < t.Count && !t[j].IsSym(",") && !t[j].IsSym(")")) { if (t[j].Is("KEY")) { pk = true; break; } j++; }
                    if (pk) t.Insert(j + 1, new Tok(TokenKind.Word, "AUTOINCREMENT"));
                    else t.InsertRange(i, new[] { new Tok(TokenKind.Word, "PRIMARY"), new Tok(TokenKind.Word, "KEY"), new Tok(TokenKind.Word, "AUTOINCREMENT") });
                    i--;
                }
                else if (k.Is("COLLATE") && i + 1 < t.Count && t[i + 1].Text.StartsWith("SQL_", StringComparison.OrdinalIgnoreCase))
                    t[i + 1] = new Tok(TokenKind.Word, t[i + 1].Text.IndexOf("_CS_", StringComparison.OrdinalIgnoreCase) >= 0 ? "BINARY" : "TSQL"); // named SQL Server collations
                else if (ddl && (k.Is("CLUSTERED") || k.Is("NONCLUSTERED"))) { t.RemoveAt(i); i--; }
                else if (ddl && k.Is("ON") && i + 1 < t.Count && t[i + 1].Is("PRIMARY")) { t.RemoveRange(i, 2); i--; }
                else if (ddl && k.Kind == TokenKind.Word && TextTypes.Contains(k.Text) && i > 0 && (t[i - 1].IsName || t[i - 1].Is("ADD")))
                {
                    int j = i + 1; if (j < t.Count && t[j].IsSym("(")) j = Close(t, j) + 1;
                    t.InsertRange(j, new[] { new Tok(TokenKind.Word, "COLLATE"), new Tok(TokenKind.Word, "TSQL") });
                }
                else if (k.Kind == TokenKind.Word && call)
                {
                    switch (k.Text.ToUpperInvariant())
                    {
                        case "ISNULL":
                            // ISNULL takes the type of its first argument; a 'true'/'false' replacement only fits a BIT.
                            int isnullEnd = Close(t, i + 1);
                            bool bitDefault = isnullEnd - 2 > i + 2 && t[isnullEnd - 2].IsSym(",") && t[isnullEnd - 1].Kind == TokenKind.Str
                                && (t[isnullEnd - 1].Text.Equals("true", StringComparison.OrdinalIgnoreCase) || t[isnullEnd - 1].Text.Equals("false", StringComparison.OrdinalIgnoreCase));
                            t[i] = new Tok(TokenKind.Word, "ifnull") { Hint = bitDefault ? "BIT" : null }; break;
                        case "LEN": t[i] = new Tok(TokenKind.Word, "tsql_len"); break;
                        case "LEFT": t[i] = new Tok(TokenKind.Word, "tsql_left"); break;
                        case "RIGHT": t[i] = new Tok(TokenKind.Word, "tsql_right"); break;
                        case "CHARINDEX": t[i] = new Tok(TokenKind.Word, "tsql_charindex"); break;
                        case "YEAR": case "MONTH": case "DAY": t[i] = new Tok(TokenKind.Word, "tsql_" + k.Text.ToLowerInvariant()); break;
                        case "SCOPE_IDENTITY": t[i] = new Tok(TokenKind.Word, "last_insert_rowid"); break;
                        case "GETDATE":
                            t.RemoveRange(i, 3);
                            t.InsertRange(i, Tokenize("strftime('%Y-%m-%d %H:%M:%f','now','localtime')")); break;
                    }
                }
                else if (k.Kind == TokenKind.Word && k.Text.StartsWith("@@"))
                {
                    var u = k.Text.ToUpperInvariant();
                    t[i] = u == "@@IDENTITY" ? new Tok(TokenKind.Word, "last_insert_rowid()") : u == "@@ROWCOUNT" ? new Tok(TokenKind.Word, "changes()")
                        : u == "@@VERSION" ? new Tok(TokenKind.Str, "Microsoft SQL Server (stand-in on SQLite)") : new Tok(TokenKind.Num, "0");
                }
                else if (k.Kind == TokenKind.Word && k.Text.StartsWith("@")) t[i] = new Tok(TokenKind.Word, k.Text.ToLowerInvariant());
                else if (k.Kind == TokenKind.Str)
                {
                    if (k.Text.Equals("true", StringComparison.OrdinalIgnoreCase)) t[i] = new Tok(TokenKind.Num, "1");
                    else if (k.Text.Equals("false", StringComparison.OrdinalIgnoreCase)) t[i] = new Tok(TokenKind.Num, "0");
                    else { var iso = DateLiteral(k.Text, dateFormat); if (iso != null) t[i] = new Tok(TokenKind.Str, iso); }
                }
                else if (k.Is("MAX") && !call && i > 1 && t[i - 1].IsSym("(")) t[i] = new Tok(TokenKind.Num, "2147483647");
            }
            ConcatPlus(t);
            hints = Hints(t);
            return string.Join(" ", t);
        }

        /// <summary>For each item of the first SELECT list that is a CAST: the type it casts to. SQLite
        /// gives no type for such expressions, SQL Server does.</summary>
        static List<string> Hints(List<Tok> t)
        {
            var r = new List<string>();
            int i = t.FindIndex(x => x.Is("SELECT"));
            if (i < 0) return r;
            i++;
            if (i < t.Count && t[i].Is("DISTINCT")) i++;
            while (i < t.Count)
            {
                int j = i, d = 0;
                while (j < t.Count && !(d == 0 && (t[j].IsSym(",") || t[j].Is("FROM") || t[j].Is("WHERE") || t[j].Is("LIMIT") || t[j].Is("UNION") || t[j].Is("ORDER") || t[j].Is("INTO"))))
                { if (t[j].IsSym("(")) d++; else if (t[j].IsSym(")")) d--; j++; }
                if (t.Skip(i).Take(j - i).Any(x => x.IsSym("*"))) break;
                string h = null;
                if (t[i].Hint != null && i + 1 < j && t[i + 1].IsSym("("))
                {
                    int close = Close(t, i + 1), rest = j - close - 1;
                    if (rest >= 2 && t[close + 1].Is("COLLATE")) rest -= 2;
                    if (rest == 0 || rest == 1 || rest == 2 && t[j - 2].Is("AS")) h = t[i].Hint;
                }
                // A lone decimal literal (0.00 AS x) is numeric in SQL Server, with the literal's scale.
                if (h == null && t[i].Kind == TokenKind.Num && t[i].Text.Contains(".") && (j == i + 1 || j == i + 2 || j == i + 3 && t[i + 1].Is("AS")))
                    h = "DECIMAL(38," + (t[i].Text.Length - t[i].Text.IndexOf('.') - 1) + ")";
                r.Add(h);
                if (j >= t.Count || !t[j].IsSym(",")) break;
                i = j + 1;
            }
            return r;
        }

        /// <summary>SQL Server adds strings with +; SQLite joins them with ||. A + chain is a join when
        /// one of its operands is a string literal or a text-valued call.</summary>
        static void ConcatPlus(List<Tok> t)
        {
            bool Textual(int at, bool left)
            {
                if (at < 0 || at >= t.Count) return false;
                if (left && at >= 2 && t[at].Is("TSQL") && t[at - 1].Is("COLLATE")) at -= 2;
                if (t[at].Kind == TokenKind.Str) return true;
                if (left && t[at].IsSym(")")) { int d = 0, j = at; for (; j >= 0; j--) { if (t[j].IsSym(")")) d++; else if (t[j].IsSym("(") && --d == 0) break; } return j > 0 && t[j - 1].Kind == TokenKind.Word && TextFuncs.Contains(t[j - 1].Text); }
                return !left && t[at].Kind == TokenKind.Word && TextFuncs.Contains(t[at].Text) && at + 1 < t.Count && t[at + 1].IsSym("(");
            }
            var plus = new List<int>();
            for (int i = 0; i < t.Count; i++) if (t[i].IsSym("+")) plus.Add(i);
            var concat = new HashSet<int>(plus.Where(p => Textual(p - 1, true) || Textual(p + 1, false)));
            bool changed = true;
            while (changed)
            {
                changed = false;
                foreach (var p in plus.Where(x => !concat.Contains(x)))
                {
                    // Same chain: another + at the same depth with only operands in between.
                    foreach (var q in concat.ToList())
                    {
                        int a = Math.Min(p, q), b = Math.Max(p, q), d = 0; bool ok = true;
                        for (int j = a + 1; j < b && ok; j++)
                        {
                            if (t[j].IsSym("(")) d++; else if (t[j].IsSym(")")) { d--; if (d < 0) ok = false; }
                            else if (d == 0 && (t[j].Kind == TokenKind.Sym && t[j].Text != "." || t[j].Kind == TokenKind.Word && Keywords.Contains(t[j].Text) || t[j].Is("AND") || t[j].Is("OR") || t[j].Is("THEN") || t[j].Is("ELSE") || t[j].Is("WHEN") || t[j].Is("END") || t[j].Is("FROM") || t[j].Is("LIKE"))) ok = false;
                        }
                        if (ok && d == 0) { concat.Add(p); changed = true; break; }
                    }
                }
            }
            foreach (var p in concat) t[p] = new Tok(TokenKind.Sym, "||");
        }

        /// <summary>A literal such as '31/12/2024' under SET DATEFORMAT dmy, as yyyy-MM-dd HH:mm:ss.fff.</summary>
        static string DateLiteral(string s, string fmt)
        {
            var m = Regex.Match(s.TrimEnd(' '), @"^(\d{4}-\d{1,2}|\d{1,2}/\d{1,2})[/\-](\d{1,4})(?:[ T](\d{1,2}:\d{2}(?::\d{2}(?:\.\d{1,3})?)?))?$");
            if (!m.Success) return null;
            var ab = m.Groups[1].Value.Split('/', '-');
            int a = int.Parse(ab[0]), b = int.Parse(ab[1]), c = int.Parse(m.Groups[2].Value);
            int y, mo, d;
            if (ab[0].Length == 4) { y = a; mo = b; d = c; }
            else if (fmt == "dmy") { d = a; mo = b; y = c; }
            else if (fmt == "ymd") { y = a; mo = b; d = c; }
            else { mo = a; d = b; y = c; }
            if (y < 100) y += 2000;
            try
            {
                var dt = new DateTime(y, mo, d);
                if (m.Groups[3].Success) dt = dt.Add(TimeSpan.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture));
                return dt.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            }
            catch { return null; }
        }
    }
}
