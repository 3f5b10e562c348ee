// Stand-in for System.Data.OleDb over SQLite (Mono.Data.Sqlite): the Jet functions that SQLite lacks, as SQLite
// functions (Format, Switch, CLng, CInt, DateDiff, Now), and the value conversions shared by the stand-in.
using System.Globalization;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal static class JetValue
    {
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";
        static readonly string[] IsoFormats = { DateFormat, "yyyy-MM-dd", "yyyy-MM-dd HH:mm", "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss" };

        public static void Register()
        {
            SqliteFunction.RegisterFunction(typeof(FormatFunction));
            SqliteFunction.RegisterFunction(typeof(SwitchFunction));
            SqliteFunction.RegisterFunction(typeof(CLngFunction));
            SqliteFunction.RegisterFunction(typeof(CIntFunction));
            SqliteFunction.RegisterFunction(typeof(DateDiffFunction));
            SqliteFunction.RegisterFunction(typeof(NowFunction));
        }

        public static bool TryParseDate(string s, out DateTime d)
        {
            s = s.Trim();
            return DateTime.TryParseExact(s, IsoFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                || DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out d)
                || DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d);
        }

        public static bool IsTrue(object v)
        {
            string s = Convert.ToString(v, CultureInfo.InvariantCulture).Trim().ToLowerInvariant();
            return s == "1" || s == "-1" || s == "true" || s == "on" || s == "yes";
        }

        // A .NET value as SQLite stores it: bool -1/0 (Jet's Yes/No), DateTime as text, decimal as a number, null as NULL.
        public static object ToSqlite(object v, OleDbType? type)
        {
            string s = v as string;
            DateTime d;
            decimal m;
            if (s != null && (type == OleDbType.Date || type == OleDbType.DBDate) && TryParseDate(s, out d)) v = d;
            if (s != null && (type == OleDbType.Currency || type == OleDbType.Double || type == OleDbType.Decimal)
                && decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out m)) v = m;
            if (v == null) return DBNull.Value;
            if (v is bool) return (bool)v ? -1 : 0;
            if (v is DateTime) return ((DateTime)v).ToString(DateFormat, CultureInfo.InvariantCulture);
            if (v is decimal) return (double)(decimal)v;
            return v;
        }

        public static object ToDate(object v)
        {
            DateTime d;
            return v is string && TryParseDate((string)v, out d) ? (object)d : null;
        }
    }

    [SqliteFunction(Name = "format", Arguments = 2, FuncType = FunctionType.Scalar)]
    internal class FormatFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            // Only values that parse as dates use the format string; any other value comes back as
            // plain text with the second argument ignored, whereas Jet's Format also formats
            // numbers.
            if (args[0] is DBNull) return null;
            object d = JetValue.ToDate(args[0]);
            return d == null ? Convert.ToString(args[0], CultureInfo.InvariantCulture)
                : ((DateTime)d).ToString(Convert.ToString(args[1]), CultureInfo.InvariantCulture);
        }
    }

    [SqliteFunction(Name = "switch", Arguments = -1, FuncType = FunctionType.Scalar)]
    internal class SwitchFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            for (int i = 0; i + 1 < args.Length; i += 2)
                if (!(args[i] is DBNull) && JetValue.IsTrue(args[i])) return args[i + 1];
            return null;
        }
    }

    [SqliteFunction(Name = "clng", Arguments = 1, FuncType = FunctionType.Scalar)]
    internal class CLngFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            double v;
            if (args[0] is long) return args[0];
            if (!double.TryParse(Convert.ToString(args[0], CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out v)) return null;
            return (long)Math.Round(v);
        }
    }

    /// <summary>
    /// Here cint is clng under another name, so it gives a long with no Int16 range check, where
    /// Jet's CInt raises an overflow outside -32768 to 32767.
    /// </summary>
    [SqliteFunction(Name = "cint", Arguments = 1, FuncType = FunctionType.Scalar)]
    internal class CIntFunction : CLngFunction
    {
    }

    [SqliteFunction(Name = "datediff", Arguments = 3, FuncType = FunctionType.Scalar)]
    internal class DateDiffFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            object a = JetValue.ToDate(args[1]), b = JetValue.ToDate(args[2]);
            if (a == null || b == null) return null;
            DateTime from = (DateTime)a, to = (DateTime)b;
            // Only the yyyy, m and d intervals are known; any other interval, such as q, ww, h, n
            // or s, gives NULL, where Jet's DateDiff computes it.
            switch (Convert.ToString(args[0]).ToLowerInvariant())
            {
                case "yyyy": return to.Year - from.Year;
                case "m": return (to.Year - from.Year) * 12 + to.Month - from.Month;
                case "d": return (int)(to.Date - from.Date).TotalDays;
                default: return null;
            }
        }
    }

    [SqliteFunction(Name = "now", Arguments = 0, FuncType = FunctionType.Scalar)]
    internal class NowFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            return DateTime.Now.ToString(JetValue.DateFormat, CultureInfo.InvariantCulture);
        }
    }
}
