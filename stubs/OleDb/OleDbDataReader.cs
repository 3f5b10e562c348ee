// Stand-in for System.Data.OleDb over SQLite (Mono.Data.Sqlite): a data reader that gives values as Jet does.
// It reads what SQLite stored and converts it by the column's declared type: INTEGER/LONG (and any whole number
// without a declared type, such as count(*)) to Int32, YESNO to bool, CURRENCY to decimal, DOUBLE to double,
// DATETIME text to DateTime, TEXT/MEMO to string, NULL to DBNull. A stored value that does not convert to its
// column's type (such as text that is no date in a DATETIME column) reads as DBNull, since Jet could not hold it.
// When a name repeats (select *, expr as col), the later column keeps the name and the earlier one gets "1"
// appended, so that the alias is the one found by name.
using System.Collections;
using System.Data.Common;
using System.Globalization;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbDataReader : DbDataReader
    {
        readonly SqliteDataReader reader;
        readonly SqliteCommand command;
        readonly Type[] types;
        readonly string[] names;

        internal OleDbDataReader(SqliteDataReader reader, SqliteCommand command)
        {
            this.reader = reader;
            this.command = command;
            int n = reader.FieldCount;
            types = new Type[n];
            names = new string[n];
            for (int i = 0; i < n; i++)
            {
                Type t = reader.GetFieldType(i);
                types[i] = t == typeof(long) ? typeof(int) : t;
                names[i] = reader.GetName(i);
            }
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                    if (string.Equals(names[i], names[j], StringComparison.OrdinalIgnoreCase)) { names[i] += "1"; break; }
        }

        public override object GetValue(int i)
        {
            object raw = Raw(i);
            Type t = types[i];
            if (raw is long && t == typeof(object)) t = typeof(int);
            if (raw is DBNull || t == raw.GetType() || t == typeof(object)) return raw;
            if (t == typeof(string)) return Convert.ToString(raw, CultureInfo.InvariantCulture);
            if (t == typeof(DateTime)) return JetValue.ToDate(raw) ?? DBNull.Value;
            if (t == typeof(bool) && raw is string) return JetValue.IsTrue(raw);
            try { return Convert.ChangeType(raw, t, CultureInfo.InvariantCulture); }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException) { return DBNull.Value; }
        }

        // The value as SQLite stored it: long, double, string or DBNull. The typed getters throw on another storage class.
        object Raw(int i)
        {
            if (reader.IsDBNull(i)) return DBNull.Value;
            if (types[i] == typeof(string) || types[i] == typeof(DateTime))
                try { return reader.GetString(i); } catch (InvalidCastException) { }
            if (types[i] == typeof(double) || types[i] == typeof(decimal))
                try { return reader.GetDouble(i); } catch (InvalidCastException) { }
            try { return reader.GetInt64(i); } catch (InvalidCastException) { }
            try { return reader.GetDouble(i); } catch (InvalidCastException) { }
            return reader.GetString(i);
        }

        public override Type GetFieldType(int i) { return types[i]; }
        public override string GetName(int i) { return names[i]; }
        public override string GetDataTypeName(int i) { return types[i].Name; }
        public override int FieldCount { get { return names.Length; } }
        public override object this[int i] { get { return GetValue(i); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override bool Read() { return reader.Read(); }

        public override void Close()
        {
            reader.Close();
            command.Dispose();
        }

        public override bool IsClosed { get { return reader.IsClosed; } }
        public override bool HasRows { get { return reader.HasRows; } }
        public override int RecordsAffected { get { return reader.RecordsAffected; } }
        public override int Depth { get { return 0; } }
        public override bool NextResult() { return false; }
        public override bool IsDBNull(int i) { return GetValue(i) is DBNull; }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

        public override int GetOrdinal(string name)
        {
            int i = Array.FindIndex(names, x => string.Equals(x, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0) throw new IndexOutOfRangeException(name);
            return i;
        }

        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++) values[i] = GetValue(i);
            return n;
        }

        public override DataTable GetSchemaTable()
        {
            DataTable table = reader.GetSchemaTable();
            foreach (DataRow row in table.Rows)
            {
                int i = (int)row[SchemaTableColumn.ColumnOrdinal];
                row[SchemaTableColumn.DataType] = types[i];
                row[SchemaTableColumn.ColumnName] = names[i];
            }
            return table;
        }

        public override bool GetBoolean(int i) { return Convert.ToBoolean(GetValue(i)); }
        public override byte GetByte(int i) { return Convert.ToByte(GetValue(i)); }
        public override char GetChar(int i) { return Convert.ToChar(GetValue(i)); }
        public override DateTime GetDateTime(int i) { return Convert.ToDateTime(GetValue(i)); }
        public override decimal GetDecimal(int i) { return Convert.ToDecimal(GetValue(i)); }
        public override double GetDouble(int i) { return Convert.ToDouble(GetValue(i)); }
        public override float GetFloat(int i) { return Convert.ToSingle(GetValue(i)); }
        public override Guid GetGuid(int i) { return reader.GetGuid(i); }
        public override short GetInt16(int i) { return Convert.ToInt16(GetValue(i)); }
        public override int GetInt32(int i) { return Convert.ToInt32(GetValue(i)); }
        public override long GetInt64(int i) { return Convert.ToInt64(GetValue(i)); }
        public override string GetString(int i) { return Convert.ToString(GetValue(i)); }
        public override long GetBytes(int i, long offset, byte[] buffer, int bufferOffset, int length) { return reader.GetBytes(i, offset, buffer, bufferOffset, length); }
        public override long GetChars(int i, long offset, char[] buffer, int bufferOffset, int length) { return reader.GetChars(i, offset, buffer, bufferOffset, length); }
    }
}
