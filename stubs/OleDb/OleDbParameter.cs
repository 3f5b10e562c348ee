// Stand-in for System.Data.OleDb over SQLite (Mono.Data.Sqlite): parameters. As with Jet, they bind by position;
// their names are not used.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace System.Data.OleDb
{
    /// <summary>
    /// Only some members of the real System.Data.OleDb enum appear here, at the same numbers as
    /// there.
    /// </summary>
    public enum OleDbType
    {
        SmallInt = 2, Integer = 3, Single = 4, Double = 5, Currency = 6, Date = 7, Boolean = 11, Decimal = 14, BigInt = 20,
        Numeric = 131, DBDate = 133, VarChar = 200, LongVarChar = 201, VarWChar = 202, LongVarWChar = 203
    }

    public sealed class OleDbParameter : DbParameter
    {
        internal OleDbType? GivenType;

        public OleDbParameter()
        {
        }

        public OleDbParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
        }

        public OleDbParameter(string name, OleDbType dataType, int size = 0, string sourceColumn = null)
        {
            ParameterName = name;
            GivenType = dataType;
            Size = size;
            SourceColumn = sourceColumn;
        }

        public OleDbType OleDbType
        {
            // With no type set, this stub always answers VarWChar whatever Value holds, while the
            // real OleDbParameter infers the type from Value.
            get { return GivenType ?? OleDbType.VarWChar; }
            set { GivenType = value; }
        }

        /// <summary>
        /// DbType here is a separate property left at String: unlike the real class, setting it or
        /// OleDbType never changes the other.
        /// </summary>
        public override DbType DbType { get; set; } = DbType.String;
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }

        public override void ResetDbType()
        {
            // Clears only the OleDb type; the real ResetDbType also resets DbType, which here
            // keeps whatever was set.
            GivenType = null;
        }
    }

    public sealed class OleDbParameterCollection : DbParameterCollection
    {
        readonly List<OleDbParameter> list = new List<OleDbParameter>();

        public OleDbParameter Add(OleDbParameter parameter)
        {
            list.Add(parameter);
            return parameter;
        }

        public OleDbParameter Add(string name, OleDbType dataType, int size = 0, string sourceColumn = null)
        {
            return Add(new OleDbParameter(name, dataType, size, sourceColumn));
        }

        public OleDbParameter AddWithValue(string name, object value)
        {
            return Add(new OleDbParameter(name, value));
        }

        public new OleDbParameter this[int index]
        {
            get { return list[index]; }
            set { list[index] = value; }
        }

        public override int Count { get { return list.Count; } }
        public override object SyncRoot { get { return list; } }

        public override int Add(object value)
        {
            list.Add((OleDbParameter)value);
            return list.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (object value in values) Add(value);
        }

        public override void Clear() { list.Clear(); }
        public override bool Contains(object value) { return list.Contains((OleDbParameter)value); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)list).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return list.GetEnumerator(); }
        public override int IndexOf(object value) { return list.IndexOf((OleDbParameter)value); }
        public override int IndexOf(string name) { return list.FindIndex(p => string.Equals(p.ParameterName, name, StringComparison.OrdinalIgnoreCase)); }
        public override void Insert(int index, object value) { list.Insert(index, (OleDbParameter)value); }
        public override void Remove(object value) { list.Remove((OleDbParameter)value); }
        public override void RemoveAt(int index) { list.RemoveAt(index); }
        public override void RemoveAt(string name) { list.RemoveAt(IndexOf(name)); }
        protected override DbParameter GetParameter(int index) { return list[index]; }
        protected override DbParameter GetParameter(string name) { return list[IndexOf(name)]; }
        protected override void SetParameter(int index, DbParameter value) { list[index] = (OleDbParameter)value; }
        protected override void SetParameter(string name, DbParameter value) { list[IndexOf(name)] = (OleDbParameter)value; }
    }
}
