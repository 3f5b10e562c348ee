/*
 * Data access for the site's Access database. Every method opens its own connection and closes it
 * before returning; CreateDB() and MyConn hand out a new, unopened connection that the caller opens
 * and closes itself. Values read as text come through ToString(): DB NULL gives "", Yes/No gives
 * "True"/"False". Parameters are passed on in the order given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Web.UI.WebControls;

namespace OleDbHelper
{
    /// <summary>
    /// Every reading method finishes reading before it returns and passes the results back as
    /// strings, lists or DataSets. ReadDataReader is the exception: it binds its Repeater while the
    /// reader is still open.
    /// </summary>
    public class DAL
    {
        // 数据库文件在 App_Data 下，文件名取自 appSettings["dbPath"]
        private string connString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=|DataDirectory|" + ConfigurationManager.AppSettings["dbPath"];

        public DAL()
        {
        }

        // 新的未打开的连接，由调用者自己打开和关闭
        public OleDbConnection CreateDB()
        {
            // Each call builds a new connection object. Every read of MyConn is therefore a
            // different connection, and the caller must keep the reference it opens in order to
            // close it.
            return new OleDbConnection(connString);
        }

        public OleDbConnection MyConn
        {
            get { return CreateDB(); }
        }

        // 读第一行的前 n 列；没有记录时各元素为 null
        public string[] ReadDataReaderStringArray(string sql, int n, params OleDbParameter[] ps)
        {
            // The array is allocated before the read, so when there is no row its elements stay
            // null. This lets callers such as ColumnPage tell a missing row (null) from a DB NULL
            // field ("").
            string[] str = new string[n];
            using (OleDbConnection conn = CreateDB())
            {
                OleDbCommand cmd = new OleDbCommand(sql, conn);
                // OleDb binds parameters by position, not by name, so ps must follow the order of
                // the placeholders in sql. An empty params array adds nothing.
                cmd.Parameters.AddRange(ps);
                conn.Open();
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        for (int i = 0; i < n; i++)
                            str[i] = dr[i].ToString();
                    }
                }
            }
            return str;
        }

        // 每行的前 n 列，没有记录时为空列表
        public List<string[]> ReadDataReaderListStr(string sql, int n, params OleDbParameter[] ps)
        {
            List<string[]> list = new List<string[]>();
            using (OleDbConnection conn = CreateDB())
            {
                OleDbCommand cmd = new OleDbCommand(sql, conn);
                cmd.Parameters.AddRange(ps);
                conn.Open();
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // A new array for each row, so the rows in the list share no storage.
                        string[] str = new string[n];
                        for (int i = 0; i < n; i++)
                            str[i] = dr[i].ToString();
                        list.Add(str);
                    }
                }
            }
            return list;
        }

        // 每行第一列
        public ArrayList ReadDataReaderAL(string sql)
        {
            ArrayList al = new ArrayList();
            using (OleDbConnection conn = CreateDB())
            {
                OleDbCommand cmd = new OleDbCommand(sql, conn);
                conn.Open();
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                        al.Add(dr[0].ToString());
                }
            }
            return al;
        }

        // 把查询结果绑定到 Repeater（第三个参数调用处为 ""，未用）
        public void ReadDataReader(string sql, Repeater rp, string s)
        {
            using (OleDbConnection conn = CreateDB())
            {
                OleDbCommand cmd = new OleDbCommand(sql, conn);
                conn.Open();
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    // DataBind runs inside the using block because the reader can only be
                    // enumerated while it is open, and only once.
                    rp.DataSource = dr;
                    rp.DataBind();
                }
            }
        }

        // 第一行第一列：没有记录为 null，空值为 DBNull
        public object ExecuteScalar(string sql, params OleDbParameter[] ps)
        {
            using (OleDbConnection conn = CreateDB())
            {
                OleDbCommand cmd = new OleDbCommand(sql, conn);
                cmd.Parameters.AddRange(ps);
                conn.Open();
                // Returning from inside the using block still disposes the connection once the
                // value has been read.
                return cmd.ExecuteScalar();
            }
        }

        // 返回受影响的行数
        public int ExecuteNonQuery(string sql, params OleDbParameter[] ps)
        {
            using (OleDbConnection conn = CreateDB())
            {
                OleDbCommand cmd = new OleDbCommand(sql, conn);
                cmd.Parameters.AddRange(ps);
                conn.Open();
                // For an update this is the number of rows that matched the where clause; Landing
                // treats exactly 1 as a successful login.
                return cmd.ExecuteNonQuery();
            }
        }

        // 执行 select count(...) 语句，返回记录数
        public int ExecuteReader(string sql)
        {
            using (OleDbConnection conn = CreateDB())
            {
                OleDbCommand cmd = new OleDbCommand(sql, conn);
                conn.Open();
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                        return Convert.ToInt32(dr[0]);
                }
            }
            return 0;
        }

        public DataSet GetDataSet(string sql, params OleDbParameter[] ps)
        {
            DataSet ds = new DataSet();
            using (OleDbConnection conn = CreateDB())
            {
                OleDbDataAdapter da = new OleDbDataAdapter(sql, conn);
                da.SelectCommand.Parameters.AddRange(ps);
                // Fill opens and closes the connection itself when the connection is closed, so
                // there is no Open call here.
                da.Fill(ds);
            }
            return ds;
        }

        // 从第 start 行起取 size 行
        public DataSet GetDataTablePage(int start, int size, string sql)
        {
            DataSet ds = new DataSet();
            using (OleDbConnection conn = CreateDB())
            {
                OleDbDataAdapter da = new OleDbDataAdapter(sql, conn);
                // start is a zero-based record index, and the adapter reads past the skipped rows.
                // For example, start 20 and size 10 give rows 21 to 30.
                da.Fill(ds, start, size, "Table");
            }
            return ds;
        }

        // 第一列的值，写成 '1','2' 放进 in(...)；没有记录时为 ''
        public string GetINString(string sql)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string s in ReadDataReaderAL(sql))
                sb.Append(",'" + s.Replace("'", "''") + "'");
            return sb.Length > 0 ? sb.ToString(1, sb.Length - 1) : "''";
        }

        // 第一列的值用逗号连接，没有记录时为 ""
        public string GetDelIDINString(string sql)
        {
            // Values are joined as they are, with no quoting or escaping; for example, 3 and 5
            // give "3,5".
            return string.Join(",", (string[])ReadDataReaderAL(sql).ToArray(typeof(string)));
        }

        // 前两列写成 [{"key":"..","value":".."},...]
        public string GetJsonString(string sql, string keyField, string valueField)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string[] row in ReadDataReaderListStr(sql, 2))
            {
                sb.Append(sb.Length == 0 ? "[" : ",");
                // keyField and valueField are written unchanged; only the row values pass through
                // JsonText.
                sb.Append("{\"" + keyField + "\":\"" + JsonText(row[0]) + "\",\"" + valueField + "\":\"" + JsonText(row[1]) + "\"}");
            }
            return sb.Length == 0 ? "[]" : sb.Append("]").ToString();
        }

        private static string JsonText(string s)
        {
            // Backslashes are doubled first so that the backslashes added before quotes are not
            // doubled again; a"b becomes a\"b.
            return s.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /*
         * 批量插入：values 的每一行按 columns 列出的列名排列，类型见 columnTypes（text、int、bool、cur）；
         * insertSql 的参数依次取 paramNames 对应列的值，类型见 paramTypes。
         * schemaSql 和 uids、sqls、uparamNames（调用处都为空）用不到。全部插入成功返回 true。
         */
        public bool BatchInsert(string schemaSql, string insertSql, string[] uids, string[] sqls, string[] uparamNames,
            string[] columns, string[] columnTypes, List<string[]> values, string[] paramNames, string[] paramTypes)
        {
            try
            {
                // Each insert affects one row, so the sum equals values.Count only when every row
                // went in. A parse or database error returns false, and the rows written before it
                // stay, because no transaction is used.
                return ExecuteEachRow(insertSql, paramNames, paramTypes, values, columns) == values.Count;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /*
         * 批量更新：values 的每一行按 paramNames 的顺序给 updateSql 的参数（最后一个是 ID），
         * 类型见 paramTypes。selectSql 选出的就是这些行，用不到。返回更新的行数，出错返回 0。
         */
        public int AdpaterUpdate(string selectSql, string updateSql, string[] paramNames, string[] paramTypes, List<string[]> values)
        {
            try
            {
                // With columns null, row[i] feeds paramNames[i] by position.
                return ExecuteEachRow(updateSql, paramNames, paramTypes, values, null);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        // 对 values 的每一行执行一次 sql：参数依次取 paramNames 对应的值（columns 为空时按位置，否则按 columns 里的列名），返回影响的行数
        private int ExecuteEachRow(string sql, string[] paramNames, string[] paramTypes, List<string[]> values, string[] columns)
        {
            int n = 0;
            using (OleDbConnection conn = CreateDB())
            {
                conn.Open();
                foreach (string[] row in values)
                {
                    // One command per row, all on the one connection opened above.
                    OleDbCommand cmd = new OleDbCommand(sql, conn);
                    for (int i = 0; i < paramNames.Length; i++)
                    {
                        // For example, with columns {"Title","Hits"} and paramNames {"Hits"}, j is
                        // 1. A name missing from columns gives -1, and row[-1] throws.
                        int j = columns == null ? i : Array.IndexOf(columns, paramNames[i]);
                        // The parameter name is only a label; the order of paramNames decides
                        // which placeholder each value fills.
                        cmd.Parameters.Add(new OleDbParameter("@" + paramNames[i], TypedValue(row[j], paramTypes[i])));
                    }
                    n += cmd.ExecuteNonQuery();
                }
            }
            return n;
        }

        // 按类型名转换参数值
        private static object TypedValue(string value, string type)
        {
            switch (type)
            {
                case "int":
                    // An empty or non-numeric value throws here, and the throw ends in the catch
                    // of BatchInsert or AdpaterUpdate.
                    return int.Parse(value);
                case "bool":
                    // "1" and "true" in any letter case give true; every other value gives false.
                    return value == "1" || value.ToLower() == "true";
                case "cur":
                    // decimal.Parse uses the server's current culture for the decimal separator.
                    return decimal.Parse(value);
                default:
                    // "text" and any unknown type name pass the string through unchanged.
                    return value;
            }
        }
    }
}
