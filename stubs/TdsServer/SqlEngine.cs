/*
 * Stand-in for SQL Server (stubs/TdsServer): runs the T-SQL a client sends on one SQLite
 * connection and writes the TDS answer tokens. Only the SQL Server syntax that JalmeLia and the
 * sample need is rewritten: @@IDENTITY / SCOPE_IDENTITY(), INT IDENTITY(..) PRIMARY KEY, (MAX)
 * sizes, SET options (FMTONLY, NO_BROWSETABLE, NOCOUNT; others are ignored), variable assignment
 * (SET @v = ..., SELECT @v = ... FROM ...), and stored procedures (CREATE [OR ALTER] PROCEDURE,
 * DROP PROCEDURE [IF EXISTS], RETURN), which are kept in a table __procedures of the database.
 * Everything else goes to SQLite as written; [brackets] and @parameters are SQLite syntax too.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Stubs.TdsServer
{
    /// <summary>A parameter or variable of a batch, an RPC call or a procedure.</summary>
    internal sealed class Variable
    {
        public string Name;
        public TdsType Type;
        public object Value;
        public bool Output;
        public int Ordinal;
    }

    /// <summary>An error with a SQL Server error number.</summary>
    internal sealed class SqlServerError : Exception
    {
        public readonly int Number;
        public SqlServerError(int number, string message) : base(message) { Number = number; }
    }

    internal sealed class SqlEngine : IDisposable
    {
        private const byte CmdSelect = 0xC1, CmdInsert = 0xC3, CmdDelete = 0xC4, CmdUpdate = 0xC5;
        private const RegexOptions Opts = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        private static readonly Regex OptionRx = new Regex(@"\GSET\s+(\w+)\s+(ON|OFF)\b", Opts);
        private static readonly Regex ReturnRx = new Regex(@"^RETURN\b(.*)$", Opts);
        private static readonly Regex SetVarRx = new Regex(@"^SET\s+(@\w+)\s*=\s*(.*)$", Opts);
        private static readonly Regex SelectAssignRx = new Regex(@"^SELECT\s+(?=@\w+\s*=[^=])", Opts);
        private static readonly Regex CreateProcRx = new Regex(@"^\s*CREATE\s+(?:OR\s+ALTER\s+)?PROC(?:EDURE)?\s+([\[\]\w.]+)\s*(.*?)\s+AS\s+(.*)$", Opts);
        private static readonly Regex DropProcRx = new Regex(@"^DROP\s+PROC(?:EDURE)?\s+(IF\s+EXISTS\s+)?([\[\]\w.]+)\s*$", Opts);
        private static readonly Regex BeginEndRx = new Regex(@"^\s*BEGIN\b(?!\s+TRAN)(.*)\bEND\s*;?\s*$", Opts);
        private static readonly Regex ParamDeclRx = new Regex(@"^\s*(@\w+)\s+(\w+(?:\s*\([^)]*\))?)\s*(?:=\s*(.*?))?\s*(?:OUT|OUTPUT)?\s*$", Opts);
        private static readonly Regex VariableRx = new Regex(@"(?<![@\w])@\w+");
        private static readonly Regex IdentityRx = new Regex(@"@@IDENTITY|SCOPE_IDENTITY\s*\(\s*\)", Opts);
        private static readonly Regex IdentityColumnRx = new Regex(@"\b(?:BIG|SMALL|TINY)?INT(?:EGER)?\s+IDENTITY\s*(?:\(\s*\d+\s*,\s*\d+\s*\))?\s+(?:NOT\s+NULL\s+)?PRIMARY\s+KEY\b", Opts);
        private static readonly Regex MaxSizeRx = new Regex(@"\(\s*MAX\s*\)", Opts);

        private readonly SqliteConnection _db;
        private readonly TextWriter _log;
        private bool _fmtOnly, _browse, _noCount;
        private int _tranDepth;
        private long _tranId;

        public SqlEngine(string path, TextWriter log)
        {
            _log = log;
            _db = new SqliteConnection("Data Source=" + path + ";Version=3;Journal Mode=WAL");
            _db.Open();
            Exec("PRAGMA busy_timeout=10000");
            Exec("PRAGMA journal_mode=WAL");
            Exec("PRAGMA foreign_keys=ON");
            // Procedures live in this ordinary table of the database. Plain queries can therefore
            // read and change them, whereas SQL Server keeps procedures in its system catalog.
            Exec("CREATE TABLE IF NOT EXISTS __procedures (Name TEXT PRIMARY KEY COLLATE NOCASE, Params TEXT, Body TEXT)");
        }

        public void Dispose()
        {
            if (_tranDepth > 0) Exec("ROLLBACK");
            _db.Dispose();
        }

        #region Requests
        public void Batch(PayloadReader r, TokenWriter w)
        {
            string text = r.Unicode((r.Length - r.Position) / 2);
            bool ok = Guarded(w, () => Run(text, NewVariables(), w, Tokens.DoneToken));
            Tokens.Done(w, Tokens.DoneToken, ok ? 0 : Tokens.DoneError, 0, 0);
        }

        /// <summary>sp_executesql (by id or name) or a procedure made with CREATE PROCEDURE.</summary>
        public void Rpc(PayloadReader r, TokenWriter w)
        {
            int nameLength = r.UShort();
            // Of the procedure ids a client may send in place of a name, only 10 is known. Any
            // other id is one SQL Server maps to a system procedure such as sp_prepare; here it
            // becomes an empty name and fails as a missing procedure with 2812.
            string proc = nameLength == 0xFFFF ? (r.UShort() == 10 ? "sp_executesql" : "") : r.Unicode(nameLength);
            r.UShort(); // option flags
            List<Variable> parameters = new List<Variable>();
            Exception readError = null;
            try
            {
                while (!r.AtEnd)
                {
                    Variable p = new Variable { Name = r.BVarChar(), Ordinal = parameters.Count };
                    p.Output = (r.Byte() & 0x01) != 0;
                    p.Type = TdsType.Read(r);
                    p.Value = p.Type.ReadValue(r);
                    p.Type = p.Type.Answer();
                    parameters.Add(p);
                }
            }
            catch (Exception ex) { readError = ex; }

            // SET options made inside a procedure or sp_executesql end with it, as on SQL Server
            // (SqlClient puts " SET FMTONLY ON;" into the sp_executesql text for schema queries).
            bool fmtOnly = _fmtOnly, browse = _browse, noCount = _noCount;
            int? status = null;
            bool ok = Guarded(w, () =>
            {
                if (readError != null) throw readError;
                status = CallProcedure(proc, parameters, w);
            });
            _fmtOnly = fmtOnly;
            _browse = browse;
            _noCount = noCount;
            w.Byte(0x79);
            w.Int(status ?? (ok ? 0 : -6));
            if (ok)
            {
                foreach (Variable p in parameters)
                {
                    if (!p.Output) continue;
                    w.Byte(0xAC);
                    w.UShort(p.Ordinal);
                    w.BVarChar(p.Name);
                    w.Byte(1);
                    w.UInt(0);
                    w.UShort(1);
                    p.Type.Write(w);
                    p.Type.WriteValue(w, p.Value);
                }
            }
            Tokens.Done(w, Tokens.DoneProc, ok ? 0 : Tokens.DoneError, 0, 0);
        }

        /// <summary>Begin, commit, rollback (and save, which is accepted) from SqlTransaction.</summary>
        public void Transaction(PayloadReader r, TokenWriter w)
        {
            int request = r.UShort();
            bool ok = Guarded(w, () =>
            {
                byte[] descriptor = BitConverter.GetBytes(_tranId);
                switch (request)
                {
                    case 5:
                        if (_tranDepth++ == 0) { Exec("BEGIN"); _tranId++; }
                        Tokens.EnvChange(w, 8, Tokens.BVarByte(BitConverter.GetBytes(_tranId)), new byte[] { 0 });
                        break;
                    case 7:
                        if (_tranDepth == 0) throw new SqlServerError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                        if (--_tranDepth == 0) Exec("COMMIT");
                        Tokens.EnvChange(w, 9, new byte[] { 0 }, Tokens.BVarByte(descriptor));
                        break;
                    case 8:
                        if (_tranDepth == 0) throw new SqlServerError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                        _tranDepth = 0;
                        Exec("ROLLBACK");
                        Tokens.EnvChange(w, 10, new byte[] { 0 }, Tokens.BVarByte(descriptor));
                        break;
                    // A save request makes no savepoint. The rollback request below always undoes
                    // the whole transaction, whereas SQL Server can roll back to a named savepoint
                    // only.
                    case 9:
                        break;
                    default:
                        throw new SqlServerError(50000, "Transaction request " + request + " is not supported by the stand-in.");
                }
            });
            Tokens.Done(w, Tokens.DoneToken, ok ? 0 : Tokens.DoneError, 0, 0);
        }
        #endregion

        #region Statements
        private bool Guarded(TokenWriter w, Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception ex)
            {
                SqlServerError e = ex as SqlServerError;
                string message = ex.Message.Replace("\r", "").Replace("\n", " ");
                // For exceptions other than SqlServerError, the number is guessed from the SQLite
                // message text. It matches SQL Server only for the few cases ErrorNumber knows,
                // and any other failure reports 50000.
                Tokens.Error(w, e != null ? e.Number : ErrorNumber(message), message);
                if (_log != null) _log.WriteLine("error: " + message);
                return false;
            }
        }

        private static int ErrorNumber(string message)
        {
            string m = message.ToUpperInvariant();
            // SQL Server gives 2601 for a duplicate in a unique index and 2627 for a unique or
            // primary key constraint. Both come out as 2627 here.
            if (m.Contains("UNIQUE")) return 2627;
            if (m.Contains("CHECK") || m.Contains("FOREIGN KEY")) return 547;
            if (m.Contains("NOT NULL")) return 515;
            if (m.Contains("NO SUCH TABLE")) return 208;
            if (m.Contains("SYNTAX")) return 102;
            return 50000;
        }

        private static Dictionary<string, Variable> NewVariables()
        {
            return new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);
        }

        private int? CallProcedure(string proc, List<Variable> parameters, TokenWriter w)
        {
            Dictionary<string, Variable> vars = NewVariables();
            if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                if (parameters.Count == 0) throw new SqlServerError(201, "sp_executesql expects parameter '@statement'.");
                // The parameter definition string, the second parameter, is skipped. Passed
                // parameters are therefore not checked against it as SQL Server does, and every
                // parameter after it simply becomes a variable.
                for (int i = 2; i < parameters.Count; i++) vars[parameters[i].Name] = parameters[i];
                return Run(Convert.ToString(parameters[0].Value), vars, w, Tokens.DoneInProc);
            }
            string name = CleanName(proc), declared = null, body = null;
            using (SqliteCommand cmd = new SqliteCommand("SELECT Params, Body FROM __procedures WHERE Name = @n", _db))
            {
                cmd.Parameters.AddWithValue("@n", name);
                using (SqliteDataReader r = cmd.ExecuteReader())
                    if (r.Read()) { declared = r.GetString(0); body = r.GetString(1); }
            }
            if (body == null) throw new SqlServerError(2812, "Could not find stored procedure '" + proc + "'.");
            foreach (string decl in SplitTopLevel(declared, ','))
            {
                Match m = ParamDeclRx.Match(decl);
                if (!m.Success) continue;
                Variable given = parameters.Find(p => string.Equals(p.Name, m.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
                if (given == null)
                {
                    given = new Variable { Name = m.Groups[1].Value, Type = TdsType.ForColumn(m.Groups[2].Value, null), Value = DBNull.Value };
                    if (m.Groups[3].Success && m.Groups[3].Value.Length > 0) given.Value = Scalar("SELECT " + m.Groups[3].Value, vars);
                }
                vars[given.Name] = given;
            }
            foreach (Variable p in parameters)
                if (!vars.ContainsKey(p.Name))
                    throw new SqlServerError(8145, p.Name + " is not a parameter for procedure " + name + ".");
            return Run(body, vars, w, Tokens.DoneInProc) ?? 0;
        }

        /// <summary>Runs each statement of a batch or body; returns the value of a RETURN, if one ran.</summary>
        private int? Run(string text, Dictionary<string, Variable> vars, TokenWriter w, byte doneToken)
        {
            if (_log != null && Environment.GetEnvironmentVariable("TDS_TRACE") != null)
            {
                StringBuilder t = new StringBuilder("sql: " + text);
                foreach (Variable v in vars.Values) t.Append(" " + v.Name + "=" + (v.Value is byte[] ? "<" + ((byte[])v.Value).Length + " bytes>" : Convert.ToString(v.Value, CultureInfo.InvariantCulture)));
                _log.WriteLine(t);
            }
            Match create = CreateProcRx.Match(text);
            if (create.Success)
            {
                CreateProcedure(create);
                Tokens.Done(w, doneToken, Tokens.DoneMore, 0, 0);
                return null;
            }
            foreach (string statement in Split(text))
            {
                if (statement.StartsWith("\u0001"))
                {
                    bool on = statement.EndsWith("ON", StringComparison.OrdinalIgnoreCase);
                    string option = statement.Substring(1, statement.IndexOf(' ') - 1).ToUpperInvariant();
                    if (option == "FMTONLY") _fmtOnly = on;
                    else if (option == "NO_BROWSETABLE") _browse = on;
                    else if (option == "NOCOUNT") _noCount = on;
                    // Any ON/OFF option other than these three, for instance XACT_ABORT or
                    // ANSI_NULLS, is dropped with no effect, where SQL Server would apply it.
                    continue;
                }
                string sql = statement.Trim();
                if (sql.Length == 0) continue;
                Match m;
                if ((m = ReturnRx.Match(sql)).Success)
                {
                    string expr = m.Groups[1].Value.Trim();
                    return expr.Length == 0 ? 0 : Convert.ToInt32(Scalar("SELECT " + expr, vars), CultureInfo.InvariantCulture);
                }
                if ((m = SetVarRx.Match(sql)).Success)
                    Assign(vars, new[] { m.Groups[1].Value }, "SELECT " + m.Groups[2].Value);
                else if (SelectAssignRx.IsMatch(sql))
                    AssignSelect(sql, vars);
                else if (sql.StartsWith("SET ", StringComparison.OrdinalIgnoreCase))
                    continue; // other session options: nothing to do on SQLite
                else if ((m = DropProcRx.Match(sql)).Success)
                {
                    int n = Exec("DELETE FROM __procedures WHERE Name = @n", CleanName(m.Groups[2].Value));
                    if (n == 0 && !m.Groups[1].Success)
                        throw new SqlServerError(3701, "Cannot drop the procedure '" + m.Groups[2].Value + "', because it does not exist.");
                    Tokens.Done(w, doneToken, Tokens.DoneMore, 0, 0);
                }
                else
                    Execute(Rewrite(sql), vars, w, doneToken, CurrentCommand(sql));
            }
            return null;
        }

        private void CreateProcedure(Match m)
        {
            string body = m.Groups[3].Value;
            Match be = BeginEndRx.Match(body);
            if (be.Success) body = be.Groups[1].Value;
            string decl = m.Groups[2].Value.Trim();
            if (decl.StartsWith("(") && decl.EndsWith(")")) decl = decl.Substring(1, decl.Length - 2);
            Exec("INSERT OR REPLACE INTO __procedures (Name, Params, Body) VALUES (@n, @p, @b)", CleanName(m.Groups[1].Value), decl, body);
        }

        private static string CleanName(string name)
        {
            name = name.Replace("[", "").Replace("]", "");
            return name.StartsWith("dbo.", StringComparison.OrdinalIgnoreCase) ? name.Substring(4) : name;
        }

        private static byte CurrentCommand(string sql)
        {
            string first = sql.Split(new[] { ' ', '\t', '\r', '\n', '(' }, 2)[0].ToUpperInvariant();
            switch (first)
            {
                case "SELECT": case "WITH": return CmdSelect;
                case "INSERT": return CmdInsert;
                case "DELETE": return CmdDelete;
                case "UPDATE": return CmdUpdate;
                default: return 0;
            }
        }

        /// <summary>The SQL Server syntax JalmeLia and the sample use, in SQLite's words.</summary>
        private static string Rewrite(string sql)
        {
            // Both become SQLite's last_insert_rowid(). The distinction SQL Server makes between
            // SCOPE_IDENTITY(), limited to the current scope, and @@IDENTITY, the last identity in
            // any scope including triggers, is lost.
            sql = IdentityRx.Replace(sql, "last_insert_rowid()");
            // The seed and increment are dropped. SQLite numbers the new rows itself, starting at
            // 1 and stepping by 1 in a new table, where SQL Server would start at the seed and
            // step by the increment.
            sql = IdentityColumnRx.Replace(sql, "INTEGER PRIMARY KEY AUTOINCREMENT");
            return MaxSizeRx.Replace(sql, "");
        }

        /// <summary>One statement on SQLite: a result set (rows unless FMTONLY) or a row count.</summary>
        private void Execute(string sql, Dictionary<string, Variable> vars, TokenWriter w, byte doneToken, byte cmd)
        {
            if (_fmtOnly && cmd != CmdSelect)
                return;
            using (SqliteCommand command = Command(sql, vars))
            using (SqliteDataReader r = command.ExecuteReader(_browse ? CommandBehavior.KeyInfo : CommandBehavior.Default))
            {
                int fields = r.VisibleFieldCount;
                if (fields == 0)
                {
                    bool count = cmd != 0 && !_noCount && r.RecordsAffected >= 0;
                    Tokens.Done(w, doneToken, Tokens.DoneMore | (count ? Tokens.DoneCount : 0), cmd, count ? r.RecordsAffected : 0);
                    return;
                }
                DataTable schema = _browse ? r.GetSchemaTable() : null;
                List<object[]> rows = new List<object[]>();
                while (!_fmtOnly && r.Read())
                {
                    object[] row = new object[fields];
                    for (int i = 0; i < fields; i++) row[i] = r.GetValue(i);
                    rows.Add(row);
                }
                TdsType[] types = new TdsType[fields];
                string[] names = new string[fields];
                for (int i = 0; i < fields; i++)
                {
                    object sample = null;
                    foreach (object[] row in rows)
                        if (!(row[i] is DBNull)) { sample = row[i]; break; }
                    types[i] = TdsType.ForColumn(r.GetDataTypeName(i), sample);
                    names[i] = r.GetName(i);
                }
                TokenWriter body = new TokenWriter();
                foreach (object[] row in rows)
                {
                    body.Byte(0xD1);
                    for (int i = 0; i < fields; i++)
                    {
                        try { types[i].WriteValue(body, row[i]); }
                        catch (Exception ex) { throw new SqlServerError(245, "Conversion failed for column " + names[i] + ": " + ex.Message); }
                    }
                }
                WriteMetadata(w, types, names, schema);
                w.Bytes(body.ToArray());
                bool counted = !_noCount && !_fmtOnly;
                Tokens.Done(w, doneToken, Tokens.DoneMore | (counted ? Tokens.DoneCount : 0), CmdSelect, rows.Count);
            }
        }

        /// <summary>
        /// COLMETADATA; in browse mode (NO_BROWSETABLE ON, as SqlCommandBuilder asks) also TABNAME
        /// and COLINFO, which carry base table, base column, key and expression flags.
        /// </summary>
        private static void WriteMetadata(TokenWriter w, TdsType[] types, string[] names, DataTable schema)
        {
            w.Byte(0x81);
            w.UShort(types.Length);
            List<string> tables = new List<string>();
            for (int i = 0; i < types.Length; i++)
            {
                int flags = 0x01 | (2 << 2); // nullable, updatability unknown
                if (schema != null)
                {
                    DataRow c = schema.Rows[i];
                    string table = c["BaseTableName"] as string;
                    bool identity = c["IsAutoIncrement"] is bool && (bool)c["IsAutoIncrement"];
                    bool nullable = !(c["AllowDBNull"] is bool) || (bool)c["AllowDBNull"];
                    // Updatability "unknown" (2) for base columns: SqlClient reads "read/write" (1) as read-only.
                    flags = (nullable ? 0x01 : 0) | (identity ? 0x10 : 0) | ((string.IsNullOrEmpty(table) || identity ? 0 : 2) << 2);
                    if (!string.IsNullOrEmpty(table) && !tables.Contains(table)) tables.Add(table);
                }
                w.UInt(0);
                w.UShort(flags);
                types[i].Write(w);
                w.BVarChar(names[i]);
            }
            if (schema == null) return;

            TokenWriter t = new TokenWriter();
            foreach (string table in tables) { t.Byte(1); t.USVarChar(table); }
            w.Byte(0xA4);
            w.UShort((int)t.Length);
            w.Bytes(t.ToArray());

            TokenWriter ci = new TokenWriter();
            for (int i = 0; i < types.Length; i++)
            {
                DataRow c = schema.Rows[i];
                string table = c["BaseTableName"] as string;
                string column = c["BaseColumnName"] as string;
                bool key = c["IsKey"] is bool && (bool)c["IsKey"];
                int status = string.IsNullOrEmpty(table) ? 0x04 : 0;
                if (key) status |= 0x08;
                bool renamed = !string.IsNullOrEmpty(column) && column != names[i];
                if (renamed) status |= 0x20;
                ci.Byte(i + 1);
                ci.Byte(string.IsNullOrEmpty(table) ? 0 : tables.IndexOf(table) + 1);
                ci.Byte(status);
                if (renamed) ci.BVarChar(column);
            }
            w.Byte(0xA5);
            w.UShort((int)ci.Length);
            w.Bytes(ci.ToArray());
        }

        /// <summary>SELECT @a = x, @b = y FROM ...: runs the SELECT and keeps the last row's values.</summary>
        private void AssignSelect(string sql, Dictionary<string, Variable> vars)
        {
            string rest = sql.Substring(SelectAssignRx.Match(sql).Length);
            int from = FindTopLevel(rest, "FROM");
            string list = from < 0 ? rest : rest.Substring(0, from);
            string tail = from < 0 ? "" : rest.Substring(from);
            List<string> targets = new List<string>(), exprs = new List<string>();
            foreach (string item in SplitTopLevel(list, ','))
            {
                int eq = item.IndexOf('=');
                if (eq < 0) throw new SqlServerError(141, "A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.");
                targets.Add(item.Substring(0, eq).Trim());
                exprs.Add(item.Substring(eq + 1).Trim());
            }
            Assign(vars, targets.ToArray(), "SELECT " + string.Join(", ", exprs.ToArray()) + " " + tail);
        }

        private void Assign(Dictionary<string, Variable> vars, string[] targets, string sql)
        {
            foreach (string t in targets)
                if (!vars.ContainsKey(t)) throw new SqlServerError(137, "Must declare the scalar variable \"" + t + "\".");
            using (SqliteCommand command = Command(Rewrite(sql), vars))
            using (SqliteDataReader r = command.ExecuteReader())
                while (r.Read())
                    for (int i = 0; i < targets.Length; i++)
                        vars[targets[i]].Value = r.GetValue(i);
        }

        private object Scalar(string sql, Dictionary<string, Variable> vars)
        {
            using (SqliteCommand command = Command(Rewrite(sql), vars))
            {
                object v = command.ExecuteScalar();
                return v ?? DBNull.Value;
            }
        }

        /// <summary>A SQLite command with every @variable of the text bound.</summary>
        private SqliteCommand Command(string sql, Dictionary<string, Variable> vars)
        {
            SqliteCommand command = new SqliteCommand(sql, _db);
            HashSet<string> bound = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (Match m in VariableRx.Matches(StripLiterals(sql)))
            {
                if (!bound.Add(m.Value)) continue;
                Variable v;
                if (vars.TryGetValue(m.Value, out v))
                    command.Parameters.AddWithValue(m.Value, ToSqlite(v.Value));
                else if (_fmtOnly)
                    command.Parameters.AddWithValue(m.Value, DBNull.Value);
                else
                {
                    command.Dispose();
                    throw new SqlServerError(137, "Must declare the scalar variable \"" + m.Value + "\".");
                }
            }
            return command;
        }

        private static object ToSqlite(object value)
        {
            if (value == null) return DBNull.Value;
            // Decimals go to SQLite as doubles, so values beyond about 15 significant digits lose
            // precision, unlike SQL Server's exact decimal type.
            if (value is decimal) return (double)(decimal)value;
            if (value is bool) return (bool)value ? 1L : 0L;
            if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);
            return value;
        }

        private int Exec(string sql, params object[] args)
        {
            using (SqliteCommand command = new SqliteCommand(sql, _db))
            {
                for (int i = 0; i < args.Length; i++)
                    command.Parameters.AddWithValue(new[] { "@n", "@p", "@b" }[i], args[i]);
                return command.ExecuteNonQuery();
            }
        }
        #endregion

        #region Text scanning
        /// <summary>
        /// Splits a batch at top-level semicolons and around SET option commands (SqlClient appends
        /// " SET FMTONLY OFF;" right after the command text, with no separator). Option commands
        /// come back as "\u0001NAME ON|OFF".
        /// </summary>
        private static List<string> Split(string text)
        {
            // SQL Server needs no separators between statements, but here statements split only at
            // semicolons and SET option commands. Two statements with only a line break between
            // them stay one piece.
            List<string> result = new List<string>();
            int start = 0, i = 0;
            while (i < text.Length)
            {
                int skip = SkipQuoted(text, i);
                if (skip > i) { i = skip; continue; }
                char c = text[i];
                if (c == ';')
                {
                    result.Add(text.Substring(start, i - start));
                    start = ++i;
                    continue;
                }
                if ((c == 'S' || c == 's') && (i == 0 || !(char.IsLetterOrDigit(text[i - 1]) || text[i - 1] == '_' || text[i - 1] == '@')))
                {
                    Match m = OptionRx.Match(text, i);
                    if (m.Success)
                    {
                        result.Add(text.Substring(start, i - start));
                        result.Add("\u0001" + m.Groups[1].Value + " " + m.Groups[2].Value);
                        i = start = m.Index + m.Length;
                        continue;
                    }
                }
                i++;
            }
            result.Add(text.Substring(start));
            return result;
        }

        /// <summary>Past a string, quoted name or comment starting at i; i itself when there is none.</summary>
        private static int SkipQuoted(string text, int i)
        {
            char c = text[i];
            char next = i + 1 < text.Length ? text[i + 1] : '\0';
            if (c == '-' && next == '-')
            {
                int eol = text.IndexOf('\n', i);
                return eol < 0 ? text.Length : eol + 1;
            }
            if (c == '/' && next == '*')
            {
                int end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
                return end < 0 ? text.Length : end + 2;
            }
            char close = c == '\'' ? '\'' : c == '"' ? '"' : c == '[' ? ']' : '\0';
            if (close == '\0') return i;
            int j = i + 1;
            while (j < text.Length)
            {
                if (text[j] == close)
                {
                    if (j + 1 < text.Length && text[j + 1] == close) { j += 2; continue; }
                    return j + 1;
                }
                j++;
            }
            return text.Length;
        }

        private static string StripLiterals(string text)
        {
            StringBuilder sb = new StringBuilder(text.Length);
            int i = 0;
            while (i < text.Length)
            {
                int skip = SkipQuoted(text, i);
                if (skip > i && text[i] != '[') { sb.Append(' ', skip - i); i = skip; continue; }
                if (skip > i) { sb.Append(text, i, skip - i); i = skip; continue; }
                sb.Append(text[i++]);
            }
            return sb.ToString();
        }

        private static List<string> SplitTopLevel(string text, char separator)
        {
            List<string> parts = new List<string>();
            int depth = 0, start = 0, i = 0;
            while (i < text.Length)
            {
                int skip = SkipQuoted(text, i);
                if (skip > i) { i = skip; continue; }
                char c = text[i];
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == separator && depth == 0) { parts.Add(text.Substring(start, i - start)); start = i + 1; }
                i++;
            }
            if (text.Substring(start).Trim().Length > 0) parts.Add(text.Substring(start));
            return parts;
        }

        private static int FindTopLevel(string text, string keyword)
        {
            int depth = 0, i = 0;
            while (i < text.Length)
            {
                int skip = SkipQuoted(text, i);
                if (skip > i) { i = skip; continue; }
                char c = text[i];
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (depth == 0 && string.Compare(text, i, keyword, 0, keyword.Length, StringComparison.OrdinalIgnoreCase) == 0
                    && (i == 0 || char.IsWhiteSpace(text[i - 1]))
                    && (i + keyword.Length == text.Length || !char.IsLetterOrDigit(text[i + keyword.Length])))
                    return i;
                i++;
            }
            return -1;
        }
        #endregion
    }
}
