// Stand-in for System.Data.OleDb over SQLite (Mono.Data.Sqlite): the command, the data adapter and the exception.
// The command text is rewritten from Jet SQL (JetSql.cs) and its parameters are bound by position.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbCommand : DbCommand
    {
        readonly OleDbParameterCollection parameters = new OleDbParameterCollection();

        public OleDbCommand()
        {
        }

        public OleDbCommand(string commandText)
        {
            CommandText = commandText;
        }

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public override string CommandText { get; set; }
        /// <summary>
        /// The timeout is stored but never passed to the SQLite command, and CommandType is not
        /// read either, so every command runs as text, unlike the real OleDbCommand.
        /// </summary>
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.Both;
        public new OleDbConnection Connection { get; set; }
        public new OleDbParameterCollection Parameters { get { return parameters; } }
        protected override DbConnection DbConnection { get { return Connection; } set { Connection = (OleDbConnection)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }
        protected override DbTransaction DbTransaction { get; set; }

        public override int ExecuteNonQuery()
        {
            using (SqliteCommand cmd = ToSqlite())
                try { return cmd.ExecuteNonQuery(); }
                catch (SqliteException e) { throw new OleDbException(e.Message, e); }
        }

        public override object ExecuteScalar()
        {
            using (OleDbDataReader reader = ExecuteReader())
                return reader.Read() ? reader.GetValue(0) : null;
        }

        public new OleDbDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public new OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            SqliteCommand cmd = ToSqlite();
            try { return new OleDbDataReader(cmd.ExecuteReader(behavior), cmd); }
            catch (SqliteException e)
            {
                cmd.Dispose();
                throw new OleDbException(e.Message, e);
            }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return ExecuteReader(behavior); }
        protected override DbParameter CreateDbParameter() { return new OleDbParameter(); }
        /// <summary>
        /// Both do nothing in this stub, while the real OleDbCommand prepares the command on the
        /// provider and tries to cancel one that is running.
        /// </summary>
        public override void Prepare() { }
        public override void Cancel() { }

        SqliteCommand ToSqlite()
        {
            int count;
            string sql = JetSql.ToSqlite(CommandText, out count);
            if (parameters.Count < count) throw new OleDbException("No value given for one or more required parameters.", null);
            var cmd = new SqliteCommand(sql, Connection.Inner, (SqliteTransaction)DbTransaction);
            for (int i = 0; i < count; i++)
                cmd.Parameters.Add(new SqliteParameter("@p" + (i + 1), JetValue.ToSqlite(parameters[i].Value, parameters[i].GivenType)));
            return cmd;
        }
    }

    public sealed class OleDbDataAdapter : DbDataAdapter
    {
        public OleDbDataAdapter()
        {
        }

        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            SelectCommand = new OleDbCommand(selectCommandText, selectConnection);
        }

        public new OleDbCommand SelectCommand { get { return (OleDbCommand)base.SelectCommand; } set { base.SelectCommand = value; } }
        public new OleDbCommand InsertCommand { get { return (OleDbCommand)base.InsertCommand; } set { base.InsertCommand = value; } }
        public new OleDbCommand UpdateCommand { get { return (OleDbCommand)base.UpdateCommand; } set { base.UpdateCommand = value; } }
        public new OleDbCommand DeleteCommand { get { return (OleDbCommand)base.DeleteCommand; } set { base.DeleteCommand = value; } }
    }

    public sealed class OleDbException : DbException
    {
        public OleDbException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
