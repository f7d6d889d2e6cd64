// Stands in for SQL Server: one client connection. It logs the client in, runs its batches, RPC calls
// (sp_executesql, stored procedures) and transactions on SQLite, one database file per SQL Server
// database, and answers as SQL Server does (result sets, rows affected, errors with their numbers).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    class SqlError : Exception
    {
        public int Number; public byte State, Class;
        public SqlError(int number, byte state, byte cls, string msg) : base(msg) { Number = number; State = state; Class = cls; }
    }

    class Ctx
    {
        public TokenWriter W; public Dictionary<string, object> Vars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public bool InProc, Returned;
        public byte DoneToken => InProc ? (byte)0xFF : (byte)0xFD;
    }

    class Session
    {
        static readonly bool Trace = Environment.GetEnvironmentVariable("SQLSERVER_TRACE") == "1";
        readonly TdsStream io; readonly string dir;
        SqliteConnection db;
        string loginDb, curDb, dateFormat = "mdy";
        bool nocount, inTx; byte[] txDesc = new byte[0]; static long txCounter;

        public Session(TcpClient c, string dataDir) { io = new TdsStream(c.GetStream()); dir = dataDir; }

        public void Run()
        {
            try
            {
                if (io.Read(out var pre, out _) != 0x12) return;
                io.Write(0x04, PreloginReply());
                if (io.Read(out var login, out _) != 0x10) return;
                if (!Login(login)) return;
                while (true)
                {
                    int type = io.Read(out var msg, out bool reset);
                    if (type < 0) break;
                    if (reset) Reset();
                    var w = new TokenWriter();
                    switch (type)
                    {
                        case 0x01: Batch(msg, w); break;
                        case 0x03: Rpc(msg, w); break;
                        case 0x0E: TransactionRequest(msg, w); break;
                        default: w.Done(0xFD, TokenWriter.DoneAttn, 0, 0); break;
                    }
                    io.Write(0x04, w.ToArray());
                }
            }
            catch (IOException) { }
            finally { db?.Dispose(); }
        }

        static byte[] PreloginReply()
        {
            var ms = new MemoryStream();
            void Opt(byte t, int off, int len) { ms.WriteByte(t); ms.WriteByte((byte)(off >> 8)); ms.WriteByte((byte)off); ms.WriteByte((byte)(len >> 8)); ms.WriteByte((byte)len); }
            Opt(0, 21, 6); Opt(1, 27, 1); Opt(2, 28, 1); Opt(4, 29, 1); ms.WriteByte(0xFF);
            ms.Write(new byte[] { 15, 0, 0x10, 0x00, 0, 0 }); // version
            ms.WriteByte(2); // encryption not supported
            ms.WriteByte(0); ms.WriteByte(0); // instance, MARS off
            return ms.ToArray();
        }

        bool Login(byte[] p)
        {
            io.PacketSize = Math.Clamp(BitConverter.ToInt32(p, 8), 512, 32767);
            string Field(int at) { int off = BitConverter.ToUInt16(p, at), len = BitConverter.ToUInt16(p, at + 2); return Encoding.Unicode.GetString(p, off, len * 2); }
            string user = Field(40), name = Field(68);
            if (name == "") name = "master";
            var w = new TokenWriter();
            var file = DbFile(name);
            if (file == null)
            {
                w.Message(true, 4060, 1, 11, $"Cannot open database \"{name}\" requested by the login. The login failed.");
                w.Message(true, 18456, 1, 14, $"Login failed for user '{user}'.");
                w.Done(0xFD, TokenWriter.DoneError, 0, 0);
                io.Write(0x04, w.ToArray());
                return false;
            }
            db = new SqliteConnection("Data Source=:memory:");
            db.Open();
            Functions(db);
            loginDb = curDb = Path.GetFileNameWithoutExtension(file);
            Attach(loginDb);
            foreach (var f in Directory.GetFiles(dir, "*.db")) try { Attach(Path.GetFileNameWithoutExtension(f)); } catch (SqliteException) { }
            w.EnvChange(1, curDb, "master");
            w.EnvChangeBytes(7, TokenWriter.Collation, new byte[0]);
            w.Message(false, 5701, 2, 0, $"Changed database context to '{curDb}'.");
            w.LoginAck();
            w.EnvChange(4, io.PacketSize.ToString(), "4096");
            w.Done(0xFD, 0, 0, 0);
            io.Write(0x04, w.ToArray());
            return true;
        }

        void Reset()
        {
            if (inTx) { Exec("ROLLBACK"); inTx = false; }
            curDb = loginDb; dateFormat = "mdy"; nocount = false;
        }

        // ---------- databases ----------

        string DbFile(string name)
        {
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) return null;
            return Directory.GetFiles(dir, "*.db").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }

        readonly HashSet<string> attached = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        void Attach(string name)
        {
            if (attached.Contains(name)) return;
            var c = db.CreateCommand();
            c.CommandText = "ATTACH DATABASE @f AS \"" + name.Replace("\"", "") + "\"";
            c.Parameters.AddWithValue("@f", DbFile(name));
            c.ExecuteNonQuery();
            attached.Add(name);
        }

        /// <summary>The attached name of a database the SQL names; error 911 when it does not exist.</summary>
        string DbAlias(string name)
        {
            var f = DbFile(name);
            if (f == null) throw new SqlError(911, 1, 16, $"Database '{name}' does not exist. Make sure that the name is entered correctly.");
            var canon = Path.GetFileNameWithoutExtension(f);
            Attach(canon);
            return canon;
        }

        static void Functions(SqliteConnection c)
        {
            c.CreateCollation("TSQL", (a, b) => string.Compare(a.TrimEnd(' '), b.TrimEnd(' '), CultureInfo.InvariantCulture, CompareOptions.IgnoreCase));
            c.CreateFunction("tsql_len", (object v) => v is DBNull || v == null ? null : v is byte[] b ? b.Length : (object)Convert.ToString(v, CultureInfo.InvariantCulture).TrimEnd(' ').Length);
            c.CreateFunction("tsql_left", (string s, long n) => s == null ? null : s.Substring(0, (int)Math.Min(n, s.Length)));
            c.CreateFunction("tsql_right", (string s, long n) => s == null ? null : s.Substring(s.Length - (int)Math.Min(n, s.Length)));
            c.CreateFunction("tsql_charindex", (string f, string s) => f == null || s == null ? 0 : s.IndexOf(f, StringComparison.OrdinalIgnoreCase) + 1);
            c.CreateFunction("tsql_char", (object v, long n) => v is DBNull || v == null ? null : Str(v).PadRight((int)n).Substring(0, (int)n));
            c.CreateFunction("tsql_text", (object v, long n) => v is DBNull || v == null ? null : n < 0 || Str(v).Length <= n ? Str(v) : Str(v).Substring(0, (int)n));
            c.CreateFunction("tsql_round", (object v, long n) => v is DBNull || v == null ? null : (object)Math.Round(Convert.ToDouble(v, CultureInfo.InvariantCulture), (int)n, MidpointRounding.AwayFromZero));
            c.CreateFunction("tsql_datetime", (object v, long dateOnly) =>
            {
                var d = ToDate(v); if (d == null) return null;
                return (dateOnly == 1 ? d.Value.Date : d.Value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            });
            c.CreateFunction("tsql_binary", (object v, long n, long fixedLength) =>
            {
                if (v is DBNull || v == null) return null;
                byte[] b = v is byte[] x ? x : v is long l ? (l >= int.MinValue && l <= int.MaxValue ? BitConverter.GetBytes((int)l) : BitConverter.GetBytes(l)).Reverse().ToArray()
                    : Encoding.Latin1.GetBytes(Str(v));
                if (n >= 0 && b.Length != n && (b.Length > n || fixedLength == 1)) Array.Resize(ref b, (int)n);
                return b;
            });
            c.CreateFunction("space", (long n) => new string(' ', (int)Math.Max(0, n)));
            c.CreateFunction("tsql_year", (object v) => (object)ToDate(v)?.Year);
            c.CreateFunction("tsql_month", (object v) => (object)ToDate(v)?.Month);
            c.CreateFunction("tsql_day", (object v) => (object)ToDate(v)?.Day);
        }

        static string Str(object v) => v is double d ? d.ToString(CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);

        static readonly string[] DateFormats = { "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyyMMdd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF" };

        static DateTime? ToDate(object v)
        {
            if (v is string s && DateTime.TryParseExact(s.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) return d;
            return null;
        }

        // ---------- requests ----------

        void Batch(byte[] msg, TokenWriter w)
        {
            var r = new TdsReader(msg, 0); r.SkipAllHeaders();
            string sql = Encoding.Unicode.GetString(msg, r.Pos, msg.Length - r.Pos);
            var ctx = new Ctx { W = w };
            Guarded(ctx, () => RunBatch(sql, ctx));
            w.Done(0xFD, 0, 0, 0);
        }

        void Guarded(Ctx ctx, Action a, string proc = "")
        {
            SqlError err;
            try { a(); return; }
            catch (SqlError e) { err = e; }
            catch (SqliteException e) { err = Map(e, ""); }
            catch (Exception e) when (!(e is IOException)) { err = new SqlError(50000, 1, 16, e.Message); }
            ctx.W.Message(true, err.Number, err.State, err.Class, err.Message, proc);
            ctx.W.Done(ctx.DoneToken, TokenWriter.DoneError | TokenWriter.DoneMore, 0, 0);
        }

        void RunBatch(string sql, Ctx ctx)
        {
            var toks = TSql.Tokenize(sql);
            foreach (var s in TSql.Parse(toks)) { if (ctx.Returned) break; Run(s, ctx); }
        }

        void Rpc(byte[] msg, TokenWriter w)
        {
            var ctx = new Ctx { W = w, InProc = true };
            string procName = "";
            Guarded(ctx, () =>
            {
                var r = new TdsReader(msg, 0); r.SkipAllHeaders();
                ushort nameLen = r.U16();
                string name = nameLen == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "?") : r.Ucs2(nameLen);
                r.U16();
                var args = new List<KeyValuePair<string, object>>();
                while (r.More) { string pn = r.BVarChar(); r.U8(); args.Add(new KeyValuePair<string, object>(pn, r.TypedValue())); }
                procName = name.Split('.').Last().Trim('[', ']');
                if (procName.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                {
                    foreach (var a in args.Skip(2)) ctx.Vars[a.Key] = a.Value;
                    string stmt = Convert.ToString(args[0].Value);
                    Guarded(ctx, () => RunBatch(stmt, ctx));
                }
                else
                {
                    var named = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    foreach (var a in args) named[a.Key] = a.Value;
                    CallProc(name, named, args.Select(a => a.Value).ToList(), w);
                }
            });
            w.ReturnStatus(0);
            w.Done(0xFE, 0, 0, 0);
        }

        void TransactionRequest(byte[] msg, TokenWriter w)
        {
            var r = new TdsReader(msg, 0); r.SkipAllHeaders();
            int req = r.U16();
            Guarded(new Ctx { W = w }, () =>
            {
                if (req == 5) BeginTx(w);
                else if (req == 7) EndTx(w, true);
                else if (req == 8) EndTx(w, false);
            });
            w.Done(0xFD, 0, 0, 0);
        }

        void BeginTx(TokenWriter w)
        {
            if (inTx) return;
            Exec("BEGIN");
            inTx = true;
            txDesc = BitConverter.GetBytes(System.Threading.Interlocked.Increment(ref txCounter));
            w.EnvChangeBytes(8, txDesc, new byte[0]);
        }

        void EndTx(TokenWriter w, bool commit)
        {
            if (!inTx) throw new SqlError(commit ? 3902 : 3903, 1, 16, commit
                ? "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION."
                : "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            try { Exec(commit ? "COMMIT" : "ROLLBACK"); } catch (SqliteException) { }
            inTx = false;
            w.EnvChangeBytes(commit ? (byte)9 : (byte)10, new byte[0], txDesc);
        }

        void Exec(string sql) { using var c = db.CreateCommand(); c.CommandText = sql; c.ExecuteNonQuery(); }

        // ---------- statements ----------

        void Run(Stmt s, Ctx ctx)
        {
            if (ctx.Returned) return;
            switch (s)
            {
                case Block b: foreach (var x in b.Body) Run(x, ctx); break;
                case If f:
                    var c = new List<Tok>(TSql.Tokenize("SELECT CASE WHEN")); c.AddRange(f.Cond); c.AddRange(TSql.Tokenize("THEN 1 ELSE 0 END"));
                    if (Convert.ToInt64(Scalar(c, ctx)) == 1) Run(f.Then, ctx); else if (f.Else != null) Run(f.Else, ctx);
                    break;
                case Simple sm: RunSimple(sm.T, ctx); break;
            }
        }

        void RunSimple(List<Tok> t, Ctx ctx)
        {
            string head = t[0].Text.ToUpperInvariant(), second = t.Count > 1 ? t[1].Text.ToUpperInvariant() : "";
            var w = ctx.W;
            switch (head)
            {
                case "USE":
                    {
                        var canon = DbAlias(t[1].Name);
                        if (!string.Equals(canon, curDb)) { w.EnvChange(1, canon, curDb); curDb = canon; }
                        return;
                    }
                case "SET":
                    if (second.StartsWith("@")) { ctx.Vars[t[1].Text] = Scalar(Select(t.Skip(3)), ctx); return; }
                    if (second == "DATEFORMAT") dateFormat = t[2].Text.ToLowerInvariant();
                    if (second == "NOCOUNT") nocount = t[2].Is("ON");
                    return;
                case "DECLARE":
                    for (int i = 1; i < t.Count; i++)
                    {
                        if (!t[i].Text.StartsWith("@")) continue;
                        string v = t[i].Text; int j = i + 1, d = 0;
                        while (j < t.Count && !(d == 0 && (t[j].IsSym(",") || t[j].IsSym("=")))) { if (t[j].IsSym("(")) d++; else if (t[j].IsSym(")")) d--; j++; }
                        ctx.Vars[v] = DBNull.Value;
                        if (j < t.Count && t[j].IsSym("="))
                        {
                            int k = j + 1; d = 0;
                            while (k < t.Count && !(d == 0 && t[k].IsSym(","))) { if (t[k].IsSym("(")) d++; else if (t[k].IsSym(")")) d--; k++; }
                            ctx.Vars[v] = Scalar(Select(t.GetRange(j + 1, k - j - 1)), ctx); j = k;
                        }
                        i = j;
                    }
                    return;
                case "BEGIN": BeginTx(w); return;
                case "COMMIT": EndTx(w, true); return;
                case "ROLLBACK": EndTx(w, false); return;
                case "RETURN": ctx.Returned = true; return;
                case "PRINT": w.Message(false, 0, 1, 0, Convert.ToString(Scalar(Select(t.Skip(1)), ctx))); return;
                case "EXEC": case "EXECUTE": ExecProc(t, ctx); return;
            }
            if (head == "CREATE" && second == "DATABASE") { CreateDatabase(t[2].Name); w.Done(ctx.DoneToken, TokenWriter.DoneMore, 0, 0); return; }
            if (head == "CREATE" && (second == "PROC" || second == "PROCEDURE")) { StoreProc(t); w.Done(ctx.DoneToken, TokenWriter.DoneMore, 0, 0); return; }
            if (head == "TRUNCATE") t = TSql.Tokenize("DELETE FROM").Concat(t.Skip(2)).ToList();
            Sql(t, ctx);
        }

        static List<Tok> Select(IEnumerable<Tok> expr) => new List<Tok> { new Tok(TokenKind.Word, "SELECT") }.Concat(expr).ToList();

        object Scalar(List<Tok> t, Ctx ctx)
        {
            using var c = Command(t, ctx);
            try { var v = c.ExecuteScalar(); return v ?? DBNull.Value; }
            catch (SqliteException e) { throw Map(e, c.CommandText); }
        }

        List<string> hints;

        SqliteCommand Command(List<Tok> t, Ctx ctx)
        {
            var c = db.CreateCommand();
            c.CommandText = TSql.Translate(Rewrite(t), curDb, DbAlias, dateFormat, out hints);
            // SQLite compiles an ALTER against the schema this connection last read; another session may have changed it since.
            if (t.Count > 0 && t[0].Is("ALTER"))
                foreach (var name in attached) { using var k = db.CreateCommand(); k.CommandText = $"SELECT 1 FROM \"{name.Replace("\"", "")}\".sqlite_master LIMIT 1"; k.ExecuteScalar(); }
            if (Trace) Console.Error.WriteLine(c.CommandText);
            foreach (var v in ctx.Vars) c.Parameters.AddWithValue(v.Key.ToLowerInvariant(), Param(v.Value));
            return c;
        }

        static object Param(object v) => v switch
        {
            DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
            bool b => b ? 1L : 0L,
            decimal m => (double)m,
            null => DBNull.Value,
            _ => v,
        };

        void Sql(List<Tok> t, Ctx ctx)
        {
            string head = t[0].Text.ToUpperInvariant();
            using var c = Command(t, ctx);
            var w = ctx.W;
            try
            {
                using var r = c.ExecuteReader();
                if (r.FieldCount > 0)
                {
                    long n = SendResult(r, w);
                    w.Done(ctx.DoneToken, (ushort)(TokenWriter.DoneMore | (nocount ? 0 : TokenWriter.DoneCount)), 0xC1, n);
                    return;
                }
                ushort cmd = head == "INSERT" ? (ushort)0xC3 : head == "UPDATE" ? (ushort)0xC5 : head == "DELETE" ? (ushort)0xC4 : (ushort)0;
                bool counts = cmd != 0 && !nocount;
                w.Done(ctx.DoneToken, (ushort)(TokenWriter.DoneMore | (counts ? TokenWriter.DoneCount : 0)), cmd, counts ? r.RecordsAffected : 0);
            }
            catch (SqliteException e) { throw Map(e, c.CommandText); }
        }

        // ---------- results ----------

        long SendResult(SqliteDataReader r, TokenWriter w)
        {
            var hints = this.hints;
            int n = r.FieldCount;
            var schema = r.GetSchemaTable();
            var cols = new List<Column>();
            var decl = new string[n];
            for (int i = 0; i < n; i++)
            {
                var row = schema.Rows[i];
                string table = row["BaseTableName"] as string, column = row["BaseColumnName"] as string;
                string dbName = row["BaseCatalogName"] as string ?? row["BaseSchemaName"] as string;
                bool based = !string.IsNullOrEmpty(table) && !string.IsNullOrEmpty(column);
                if (based) decl[i] = DeclType(dbName, table, column);
                else if (i < hints.Count) decl[i] = hints[i];
                // An expression without an alias has no name in SQL Server; SQLite names it by its text.
                string name = r.GetName(i);
                if (!based && !Regex.IsMatch(name, @"^[\p{L}_][\p{L}\d_ ]*$")) name = "";
                cols.Add(new Column { Name = name });
            }
            var rows = new List<object[]>();
            while (r.Read()) { var v = new object[n]; r.GetValues(v); rows.Add(v); }
            for (int i = 0; i < n; i++) Decide(cols[i], decl[i], rows, i);
            w.ColMetadata(cols);
            foreach (var v in rows) w.Row(cols, v);
            return rows.Count;
        }

        string DeclType(string dbName, string table, string column)
        {
            using var c = db.CreateCommand();
            c.CommandText = $"SELECT type FROM \"{(dbName ?? "main").Replace("\"", "")}\".pragma_table_info(@t) WHERE name = @c";
            c.Parameters.AddWithValue("@t", table); c.Parameters.AddWithValue("@c", column);
            return c.ExecuteScalar() as string;
        }

        /// <summary>The SQL Server type of a column: from its declared type when every value fits it,
        /// else from the values; the values are converted in place.</summary>
        static void Decide(Column col, string decl, List<object[]> rows, int i)
        {
            var u = (decl ?? "").ToUpperInvariant();
            var m = Regex.Match(u, @"\(\s*(\d+|MAX)\s*(?:,\s*(\d+)\s*)?\)");
            int len = m.Success && m.Groups[1].Value != "MAX" ? int.Parse(m.Groups[1].Value) : -1;
            ColType? t = null;
            if (u.Contains("BIGINT")) t = ColType.BigInt;
            else if (u.Contains("SMALLINT")) t = ColType.SmallInt;
            else if (u.Contains("TINYINT")) t = ColType.TinyInt;
            else if (u.Contains("INT")) t = ColType.Int;
            else if (u.Contains("BIT")) t = ColType.Bit;
            else if (u.Contains("DEC") || u.Contains("NUMERIC") || u.Contains("MONEY"))
            {
                t = ColType.Decimal;
                col.Precision = (byte)(u.Contains("MONEY") ? 19 : m.Success && len > 0 ? Math.Min(len, 38) : 18);
                col.Scale = (byte)(u.Contains("MONEY") ? 4 : m.Success && m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0);
            }
            else if (u.Contains("FLOAT") || u.Contains("REAL") || u.Contains("DOUBLE")) t = ColType.Float;
            else if (u.Contains("DATE") || u.Contains("TIME")) t = ColType.DateTime;
            else if (u.Contains("BINARY") || u.Contains("IMAGE") || u.Contains("BLOB")) t = ColType.VarBinary;
            else if (u.Contains("CHAR") || u.Contains("TEXT") && u != "TEXT" || u.Contains("SYSNAME")) t = ColType.NVarChar;
            if (t != null && rows.All(r => Fits(t.Value, r[i]))) col.Type = t.Value;
            else
            {
                var vals = rows.Select(r => r[i]).Where(v => !(v is DBNull)).ToList();
                if (vals.Count > 0 && vals.All(v => v is long)) col.Type = vals.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? ColType.Int : ColType.BigInt;
                else if (vals.Count > 0 && vals.All(v => v is long || v is double)) col.Type = ColType.Float;
                else if (vals.Count > 0 && vals.All(v => v is byte[])) col.Type = ColType.VarBinary;
                else if (vals.Count > 0 && vals.All(v => v is string s && Regex.IsMatch(s, @"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d(\.\d+)?$"))) col.Type = ColType.DateTime;
                else col.Type = ColType.NVarChar;
            }
            if (col.Type == ColType.Int && rows.Any(r => r[i] is long l && (l > int.MaxValue || l < int.MinValue))) col.Type = ColType.BigInt;
            foreach (var r in rows) r[i] = To(col.Type, r[i]);
            if (col.Type == ColType.NVarChar) col.Max = len > 4000 || u.Contains("TEXT") || rows.Any(r => r[i] is string s && s.Length > 4000);
            if (col.Type == ColType.VarBinary) col.Max = len > 8000 || len < 0 || rows.Any(r => r[i] is byte[] b && b.Length > 8000);
        }

        static bool Fits(ColType t, object v)
        {
            if (v is DBNull) return true;
            try { To(t, v); return true; } catch { return false; }
        }

        static object To(ColType t, object v)
        {
            if (v is DBNull) return v;
            var inv = CultureInfo.InvariantCulture;
            switch (t)
            {
                case ColType.Int: case ColType.BigInt: case ColType.SmallInt: case ColType.TinyInt:
                    if (v is double d) { if (d != Math.Floor(d)) throw new FormatException(); return (long)d; }
                    return v is string s0 ? long.Parse(s0.Trim(), inv) : System.Convert.ToInt64(v, inv);
                case ColType.Bit:
                    if (v is string s1) return s1.Trim().Equals("true", StringComparison.OrdinalIgnoreCase) || s1.Trim() == "1" ? true
                        : s1.Trim().Equals("false", StringComparison.OrdinalIgnoreCase) || s1.Trim() == "0" ? false : throw new FormatException();
                    return System.Convert.ToDouble(v, inv) != 0;
                case ColType.Float: return System.Convert.ToDouble(v, inv);
                case ColType.Decimal: return v is string s2 ? decimal.Parse(s2, NumberStyles.Float, inv) : System.Convert.ToDecimal(v, inv);
                case ColType.DateTime: return ToDate(v) ?? throw new FormatException();
                case ColType.VarBinary: return v is byte[] ? v : throw new FormatException();
                default: return v is byte[] b ? Encoding.UTF8.GetString(b) : Str(v);
            }
        }

        // ---------- errors ----------

        static SqlError Map(SqliteException e, string sql)
        {
            string m = e.Message;
            var q = Regex.Match(m, @"^SQLite Error \d+: '(.*)'\.?$", RegexOptions.Singleline);
            if (q.Success) m = q.Groups[1].Value;
            Match x;
            if ((x = Regex.Match(m, @"no such table: (?:\S+\.)?(\S+)")).Success) return new SqlError(208, 1, 16, $"Invalid object name '{x.Groups[1].Value}'.");
            if ((x = Regex.Match(m, @"(?:no such column|has no column named): (?:\S+\.)?(\S+)")).Success) return new SqlError(207, 1, 16, $"Invalid column name '{x.Groups[1].Value}'.");
            if ((x = Regex.Match(m, @"UNIQUE constraint failed: (\S+?)\.")).Success) return new SqlError(2627, 1, 14, $"Violation of PRIMARY KEY constraint 'PK_{x.Groups[1].Value}'. Cannot insert duplicate key in object 'dbo.{x.Groups[1].Value}'.");
            if ((x = Regex.Match(m, @"NOT NULL constraint failed: (\S+?)\.(\S+)")).Success) return new SqlError(515, 2, 16, $"Cannot insert the value NULL into column '{x.Groups[2].Value}', table '{x.Groups[1].Value}'; column does not allow nulls. INSERT fails.");
            if (m.Contains("FOREIGN KEY constraint failed")) return new SqlError(547, 0, 16, "The statement conflicted with a FOREIGN KEY constraint.");
            if ((x = Regex.Match(m, @"(?:table|index) (?:\S+\.)?""?(\S+?)""? already exists")).Success) return new SqlError(2714, 6, 16, $"There is already an object named '{x.Groups[1].Value}' in the database.");
            if ((x = Regex.Match(m, @"duplicate column name: (\S+)")).Success) return new SqlError(2705, 4, 16, $"Column names in each table must be unique. Column name '{x.Groups[1].Value}' is specified more than once.");
            if ((x = Regex.Match(m, @"Must add values for the following parameters: (@\S+?)[,\s]|Must add values for the following parameters: (@\S+)$")).Success)
                return new SqlError(137, 2, 15, $"Must declare the scalar variable \"{(x.Groups[1].Success ? x.Groups[1].Value : x.Groups[2].Value)}\".");
            if ((x = Regex.Match(m, @"near ""(.*?)"": syntax error")).Success) return new SqlError(102, 1, 15, $"Incorrect syntax near '{x.Groups[1].Value}'.");
            if (m.Contains("incomplete input")) return new SqlError(102, 1, 15, "Incorrect syntax near the end of the batch.");
            return new SqlError(50000, 1, 16, m);
        }

        // ---------- system views and functions that read the catalog ----------

        List<Tok> Rewrite(List<Tok> src)
        {
            var t = new List<Tok>(src);
            for (int i = 0; i < t.Count; i++)
            {
                var k = t[i];
                int start = i;
                while (start >= 2 && t[start - 1].IsSym(".") && (t[start - 2].IsSym(".") || t[start - 2].Is("sys") || t[start - 2].Is("dbo") || t[start - 2].Is("master"))) start -= 2;
                if (k.Is("sysdatabases") || k.Is("databases") && i >= 2 && t[i - 2].Is("sys"))
                {
                    if (start > 0 && t[start - 1].Is("master")) start--;
                    Exec("DROP TABLE IF EXISTS main.__databases; CREATE TABLE main.__databases(name TEXT COLLATE TSQL, database_id INTEGER)");
                    int id = 1;
                    foreach (var f in Directory.GetFiles(dir, "*.db").OrderBy(f => f))
                    {
                        using var c = db.CreateCommand();
                        c.CommandText = "INSERT INTO main.__databases VALUES (@n, @i)";
                        c.Parameters.AddWithValue("@n", Path.GetFileNameWithoutExtension(f)); c.Parameters.AddWithValue("@i", id++);
                        c.ExecuteNonQuery();
                    }
                    Replace(t, ref i, start, "__databases");
                }
                else if (k.Is("database_files") && i >= 2 && t[i - 2].Is("sys"))
                {
                    Exec("DROP TABLE IF EXISTS main.__files; CREATE TABLE main.__files(physical_name TEXT, type INTEGER)");
                    using (var c = db.CreateCommand())
                    {
                        c.CommandText = "INSERT INTO main.__files VALUES (@p, 0)";
                        c.Parameters.AddWithValue("@p", DbFile(curDb)); c.ExecuteNonQuery();
                    }
                    Replace(t, ref i, start, "__files");
                }
                else if ((k.Is("COLUMNS") || k.Is("TABLES")) && i >= 2 && t[i - 2].Is("INFORMATION_SCHEMA"))
                {
                    start = i - 2;
                    string cat = curDb;
                    if (start >= 2 && t[start - 1].IsSym(".")) { cat = DbAlias(t[start - 2].Name); start -= 2; }
                    Exec("DROP TABLE IF EXISTS main.__columns; DROP TABLE IF EXISTS main.__tables;" +
                         "CREATE TABLE main.__tables(TABLE_CATALOG TEXT, TABLE_SCHEMA TEXT, TABLE_NAME TEXT COLLATE TSQL, TABLE_TYPE TEXT);" +
                         "CREATE TABLE main.__columns(TABLE_CATALOG TEXT, TABLE_SCHEMA TEXT, TABLE_NAME TEXT COLLATE TSQL, COLUMN_NAME TEXT COLLATE TSQL, ORDINAL_POSITION INTEGER, DATA_TYPE TEXT)");
                    using (var c = db.CreateCommand())
                    {
                        string q = $"\"{cat}\"";
                        c.CommandText = $"INSERT INTO main.__tables SELECT @c, 'dbo', name, 'BASE TABLE' FROM {q}.sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%' AND name <> '__procedures';" +
                            $"INSERT INTO main.__columns SELECT @c, 'dbo', m.name, p.name, p.cid + 1, lower(p.type) FROM {q}.sqlite_master m, pragma_table_info(m.name, '{cat}') p WHERE m.type = 'table' AND m.name NOT LIKE 'sqlite%' AND m.name <> '__procedures'";
                        c.Parameters.AddWithValue("@c", cat); c.ExecuteNonQuery();
                    }
                    Replace(t, ref i, start, k.Is("COLUMNS") ? "__columns" : "__tables");
                }
                else if ((k.Is("COL_LENGTH") || k.Is("OBJECT_ID")) && i + 3 < t.Count && t[i + 1].IsSym("(") && t[i + 2].Kind == TokenKind.Str)
                {
                    int close = TSql.Close(t, i + 1);
                    var parts = t[i + 2].Text.Split('.').Select(p => p.Trim('[', ']')).ToArray();
                    string table = parts.Last(), dbn = parts.Length >= 2 && parts[0] != "dbo" && parts.Length == 3 ? DbAlias(parts[0]) : curDb;
                    object val = null;
                    if (k.Is("OBJECT_ID"))
                        val = Lookup($"SELECT rowid FROM \"{dbn}\".sqlite_master WHERE name = @t COLLATE NOCASE AND type = 'table'", table, null);
                    else if (t[i + 4].Kind == TokenKind.Str)
                    {
                        var type = Lookup($"SELECT type FROM \"{dbn}\".pragma_table_info(@t) WHERE name = @c COLLATE NOCASE", table, t[i + 4].Text) as string;
                        if (type != null) { var m = Regex.Match(type, @"\(\s*(\d+)"); val = m.Success ? int.Parse(m.Groups[1].Value) * (type.StartsWith("N", StringComparison.OrdinalIgnoreCase) ? 2 : 1) : type.ToUpperInvariant().Contains("MAX") || type.Contains("2147483647") ? -1 : 4; }
                    }
                    t.RemoveRange(i, close - i + 1);
                    t.Insert(i, val == null ? new Tok(TokenKind.Word, "NULL") : new Tok(TokenKind.Num, val.ToString()));
                }
            }
            return t;
        }

        object Lookup(string sql, string table, string column)
        {
            using var c = db.CreateCommand();
            c.CommandText = sql;
            c.Parameters.AddWithValue("@t", table); c.Parameters.AddWithValue("@c", (object)column ?? DBNull.Value);
            return c.ExecuteScalar();
        }

        static void Replace(List<Tok> t, ref int i, int start, string table)
        {
            t.RemoveRange(start, i - start + 1);
            t.InsertRange(start, new[] { new Tok(TokenKind.Ident, "main"), new Tok(TokenKind.Sym, "."), new Tok(TokenKind.Ident, table) });
            i = start + 2;
        }

        // ---------- databases and procedures ----------

        void CreateDatabase(string name)
        {
            if (DbFile(name) != null) throw new SqlError(1801, 3, 16, $"Database '{name}' already exists. Choose a different database name.");
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) throw new SqlError(102, 1, 15, $"Incorrect syntax near '{name}'.");
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(dir, name + ".db"))) { c.Open(); using var k = c.CreateCommand(); k.CommandText = "PRAGMA user_version = 1"; k.ExecuteNonQuery(); }
            Attach(name);
        }

        void StoreProc(List<Tok> t)
        {
            int i = 2;
            string name = t[i].Name;
            while (i + 2 < t.Count && t[i + 1].IsSym(".")) { i += 2; name = t[i].Name; }
            Exec($"CREATE TABLE IF NOT EXISTS \"{curDb}\".__procedures(name TEXT PRIMARY KEY COLLATE NOCASE, body TEXT)");
            using var c = db.CreateCommand();
            c.CommandText = $"SELECT count(*) FROM \"{curDb}\".__procedures WHERE name = @n";
            c.Parameters.AddWithValue("@n", name);
            if ((long)c.ExecuteScalar() > 0) throw new SqlError(2714, 3, 16, $"There is already an object named '{name}' in the database.");
            c.CommandText = $"INSERT INTO \"{curDb}\".__procedures VALUES (@n, @b)";
            c.Parameters.AddWithValue("@b", string.Join(" ", t.Skip(i + 1)));
            c.ExecuteNonQuery();
        }

        void ExecProc(List<Tok> t, Ctx ctx)
        {
            int i = 1; string name = t[i].Name;
            while (i + 2 < t.Count && t[i + 1].IsSym(".")) { i += 2; name += "." + t[i].Name; }
            i++;
            var named = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase); var pos = new List<object>();
            while (i < t.Count)
            {
                int j = i, d = 0;
                while (j < t.Count && !(d == 0 && t[j].IsSym(","))) { if (t[j].IsSym("(")) d++; else if (t[j].IsSym(")")) d--; j++; }
                var arg = t.GetRange(i, j - i);
                if (arg.Count > 2 && arg[0].Text.StartsWith("@") && arg[1].IsSym("=")) named[arg[0].Text] = Scalar(Select(arg.Skip(2)), ctx);
                else pos.Add(Scalar(Select(arg), ctx));
                i = j + 1;
            }
            CallProc(name, named, pos, ctx.W);
            ctx.W.Done(ctx.DoneToken, TokenWriter.DoneMore, 0, 0);
        }

        void CallProc(string fullName, Dictionary<string, object> named, List<object> positional, TokenWriter w)
        {
            var parts = fullName.Split('.').Select(p => p.Trim('[', ']')).ToArray();
            string name = parts.Last(), dbn = parts.Length == 3 && parts[0] != "" ? DbAlias(parts[0]) : curDb;
            string body;
            using (var c = db.CreateCommand())
            {
                c.CommandText = $"SELECT body FROM \"{dbn}\".__procedures WHERE name = @n";
                c.Parameters.AddWithValue("@n", name);
                try { body = c.ExecuteScalar() as string; } catch (SqliteException) { body = null; }
            }
            if (body == null) throw new SqlError(2812, 62, 16, $"Could not find stored procedure '{name}'.");
            var t = TSql.Tokenize(body);
            int i = 0, d = 0, asAt = -1;
            for (; i < t.Count; i++) { if (t[i].IsSym("(")) d++; else if (t[i].IsSym(")")) d--; else if (d == 0 && t[i].Is("AS")) { asAt = i; break; } }
            var ctx = new Ctx { W = w, InProc = true };
            int p = 0;
            for (int k = 0; k < asAt; k++)
            {
                if (!(t[k].Kind == TokenKind.Word && t[k].Text.StartsWith("@"))) continue;
                string pn = t[k].Text;
                object value;
                if (named.TryGetValue(pn, out value)) { }
                else if (p < positional.Count && named.Count == 0) value = positional[p];
                else
                {
                    int e = k + 1; d = 0;
                    while (e < asAt && !(d == 0 && (t[e].IsSym("=") || t[e].IsSym(",")))) { if (t[e].IsSym("(")) d++; else if (t[e].IsSym(")")) d--; e++; }
                    if (e < asAt && t[e].IsSym("=")) value = t[e + 1].Kind == TokenKind.Str ? t[e + 1].Text : t[e + 1].Is("NULL") ? DBNull.Value : (object)double.Parse(t[e + 1].Text, CultureInfo.InvariantCulture);
                    else throw new SqlError(201, 4, 16, $"Procedure or function '{name}' expects parameter '{pn}', which was not supplied.");
                }
                ctx.Vars[pn] = value; p++;
            }
            // The database context and SET options return to the caller's when the procedure ends.
            var saved = (curDb, nocount, dateFormat);
            curDb = dbn;
            try { foreach (var s in TSql.Parse(t.Skip(asAt + 1).ToList())) Run(s, ctx); }
            finally { (curDb, nocount, dateFormat) = saved; }
        }
    }
}
