// Stand-in for System.Data.OleDb over SQLite (Mono.Data.Sqlite): the connection. Of the connection string only
// "Data Source" is used; |DataDirectory| in it is the AppDomain's DataDirectory. A database file that does not exist
// is made by running schema.sql from the same folder. On the first open of a file in the process, triggers are added
// that keep every YESNO column at -1 (Yes, as in Jet, so that Yes sorts before No) or 0, as Jet's Yes/No type turns
// any value it is given into a boolean; the rows already there (such as the seed's) are brought to the same values,
// and the triggers of an older stand-in are replaced.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : DbConnection
    {
        static readonly HashSet<string> prepared = new HashSet<string>();
        SqliteConnection inner;

        static OleDbConnection()
        {
            JetValue.Register();
        }

        public OleDbConnection()
        {
        }

        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString { get; set; }
        public override string Database { get { return ""; } }
        public override string DataSource { get { return DataFile(); } }
        /// <summary>
        /// This is a fixed string that can be read even while the connection is closed, unlike
        /// OleDbConnection, which gets the version from the open provider.
        /// </summary>
        public override string ServerVersion { get { return "04.00.0000"; } }
        public override ConnectionState State { get { return inner == null ? ConnectionState.Closed : inner.State; } }

        internal SqliteConnection Inner
        {
            get
            {
                if (State != ConnectionState.Open) throw new InvalidOperationException("The connection is not open.");
                return inner;
            }
        }

        public override void Open()
        {
            string path = DataFile();
            lock (prepared)
            {
                // The Jet provider fails on a file that does not exist; here that happens only
                // when schema.sql is missing as well (see Create).
                if (!File.Exists(path)) { Create(path); prepared.Remove(path); }
                // Calling Open on a connection that is already open reconnects here, where the
                // real OleDbConnection throws InvalidOperationException.
                if (inner != null) inner.Dispose();
                inner = new SqliteConnection("Data Source=" + path);
                inner.Open();
                if (prepared.Add(path)) AddYesNoTriggers(inner);
            }
        }

        public override void Close()
        {
            if (inner != null) inner.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && inner != null) inner.Dispose();
            inner = null;
            base.Dispose(disposing);
        }

        public new OleDbCommand CreateCommand()
        {
            return new OleDbCommand(null, this);
        }

        protected override DbCommand CreateDbCommand() { return CreateCommand(); }
        /// <summary>
        /// The isolation level is ignored in this stub; the real connection passes it to the
        /// provider.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel level) { return Inner.BeginTransaction(); }
        public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }

        string DataFile()
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = ConnectionString };
            string path = Convert.ToString(builder["Data Source"]);
            string dataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory") as string ?? "";
            if (dataDirectory != "" && !dataDirectory.EndsWith("/") && !dataDirectory.EndsWith("\\")) dataDirectory += "/";
            return path.Replace("|DataDirectory|", dataDirectory).Replace('\\', '/');
        }

        static void Create(string path)
        {
            string script = Path.Combine(Path.GetDirectoryName(path), "schema.sql");
            if (!File.Exists(script)) throw new OleDbException("Could not find file '" + path + "'.", null);
            string temp = path + ".new";
            File.Delete(temp);
            using (var conn = new SqliteConnection("Data Source=" + temp))
            {
                conn.Open();
                using (SqliteTransaction tran = conn.BeginTransaction())
                using (var cmd = new SqliteCommand(File.ReadAllText(script), conn, tran))
                {
                    cmd.ExecuteNonQuery();
                    tran.Commit();
                }
            }
            File.Move(temp, path);
        }

        static void AddYesNoTriggers(SqliteConnection conn)
        {
            var tables = new List<string>();
            using (var cmd = new SqliteCommand("select name from sqlite_master where type='table' and name not like 'sqlite%'", conn))
            using (SqliteDataReader r = cmd.ExecuteReader())
                while (r.Read()) tables.Add(r.GetString(0));
            var sql = new StringBuilder();
            foreach (string table in tables)
            {
                var columns = new List<string>();
                using (var cmd = new SqliteCommand("pragma table_info(\"" + table + "\")", conn))
                using (SqliteDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                        if (string.Equals(r["type"].ToString(), "YESNO", StringComparison.OrdinalIgnoreCase)) columns.Add("\"" + r["name"] + "\"");
                if (columns.Count == 0) continue;
                string set = string.Join(",", columns.ConvertAll(c => c + "=CASE WHEN NEW." + c + " IN (1,-1) OR lower(trim(NEW." + c
                    + ")) IN ('true','on','yes','-1','1') THEN -1 ELSE 0 END"));
                string body = " ON \"" + table + "\" BEGIN UPDATE \"" + table + "\" SET " + set + " WHERE rowid=NEW.rowid; END;\n";
                sql.Append("DROP TRIGGER IF EXISTS \"" + table + "_yesno_insert\"; DROP TRIGGER IF EXISTS \"" + table + "_yesno_update\";\n");
                sql.Append("UPDATE \"" + table + "\" SET " + set.Replace("NEW.", "") + ";\n");
                sql.Append("CREATE TRIGGER IF NOT EXISTS \"" + table + "_yesno_insert\" AFTER INSERT" + body);
                sql.Append("CREATE TRIGGER IF NOT EXISTS \"" + table + "_yesno_update\" AFTER UPDATE OF " + string.Join(",", columns) + body);
            }
            if (sql.Length == 0) return;
            using (var cmd = new SqliteCommand("BEGIN;" + sql + "COMMIT;", conn)) cmd.ExecuteNonQuery();
        }
    }
}
