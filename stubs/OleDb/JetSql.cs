// Stand-in for System.Data.OleDb over SQLite (Mono.Data.Sqlite): turns the Jet SQL that the site sends into SQLite SQL.
// Handled here: @name / ? placeholders (renamed @p1.. in order of first use, a repeated @name is one parameter),
// #date# literals, "delete * from", IsNull(x), TOP n (also in subqueries and UNION branches), ORDER BY inside UNION
// branches, and "update (select top n * from T) a set a.x=..".
// True is -1 and IsNull(x) gives -1 or 0, as Jet's Yes is -1 (the Yes/No columns hold -1 or 0, see OleDbConnection.cs).
// Format, Switch, CLng, CInt, DateDiff and Now are SQL functions (JetFunctions.cs); IIf and False are native.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
    internal static class JetSql
    {
        static readonly Regex DerivedUpdate = new Regex(
            @"^\s*update\s*\(\s*select\s+top\s+(\d+)\s[^()]*?\bfrom\s+([\w\[\]]+)\s*\)\s*(\w+)\s+set\s", RegexOptions.IgnoreCase);

        public static string ToSqlite(string sql, out int paramCount)
        {
            string alias = null, tail = "";
            Match m = DerivedUpdate.Match(sql);
            if (m.Success)
            {
                alias = m.Groups[3].Value;
                tail = " where rowid in (select rowid from " + m.Groups[2].Value + " limit " + m.Groups[1].Value + ")";
                sql = "update " + m.Groups[2].Value + " set " + sql.Substring(m.Length);
            }
            List<string> src = Tokenize(sql), t = new List<string>(src);
            int n = t.Count;
            string[] pre = new string[n + 1];
            int[] level = new int[n + 1];
            for (int i = 0, depth = 0; i < n; i++)
            {
                level[i] = depth;
                if (src[i] == "(") depth++;
                else if (src[i] == ")") depth--;
            }
            var names = new List<string>();
            for (int i = 0; i < n; i++)
            {
                string s = src[i];
                if (s == "?") { names.Add("?"); t[i] = "@p" + names.Count; }
                else if (s[0] == '@')
                {
                    int k = names.FindIndex(x => string.Equals(x, s, StringComparison.OrdinalIgnoreCase));
                    if (k < 0) { names.Add(s); k = names.Count - 1; }
                    t[i] = "@p" + (k + 1);
                }
                else if (s[0] == '#' && s.Length > 1) t[i] = DateLiteral(s.Substring(1, s.Length - 2));
                else if (Is(s, "isnull") && Next(src, i) == "(")
                {
                    int open = NextIndex(src, i);
                    t[i] = "";
                    t[open] = "-((";
                    t[Matching(src, open)] = ") IS NULL)";
                }
                else if (Is(s, "true")) t[i] = "-1";
                else if (Is(s, "delete") && Next(src, i) == "*") t[NextIndex(src, i)] = "";
                else if (alias != null && Is(s, alias) && Next(src, i) == ".") t[i] = t[NextIndex(src, i)] = "";
            }
            paramCount = names.Count;

            // TOP n becomes LIMIT n at the end of its SELECT. A UNION branch with TOP, or with ORDER BY before a later
            // UNION, is wrapped in "select * from (..)"; an ORDER BY in the last branch stays, and sorts the whole union.
            for (int i = 0; i < n; i++)
            {
                if (!Is(src[i], "select")) continue;
                int end = i + 1;
                while (end < n && !(level[end] == level[i] && (Is(src[end], "union") || src[end] == ")" || src[end] == ";"))) end++;
                string limit = "";
                int k = NextIndex(src, i);
                if (Is(src[k], "distinct") || Is(src[k], "all")) k = NextIndex(src, k);
                if (Is(src[k], "top"))
                {
                    int num = NextIndex(src, k);
                    limit = " limit " + src[num];
                    t[k] = t[num] = "";
                }
                bool branch = end < n && Is(src[end], "union") || Is(Prev(src, i), "union") || Is(Prev(src, i), "all");
                bool ordered = false;
                for (int j = i; j < end; j++) ordered |= level[j] == level[i] && Is(src[j], "order");
                if (branch && (limit != "" || ordered && end < n && Is(src[end], "union")))
                {
                    pre[i] = "select * from (" + pre[i];
                    pre[end] = limit + ") " + pre[end];
                }
                else pre[end] = limit + pre[end];
            }
            var sb = new StringBuilder();
            for (int i = 0; i <= n; i++) sb.Append(pre[i]).Append(i < n ? t[i] : "");
            return sb.Append(tail).ToString();
        }

        // Tokens: whitespace runs, 'strings', "names", [names], #dates#, @params, words, and single other characters.
        static List<string> Tokenize(string sql)
        {
            var list = new List<string>();
            for (int i = 0; i < sql.Length;)
            {
                char c = sql[i];
                int j = i + 1;
                if (char.IsWhiteSpace(c)) while (j < sql.Length && char.IsWhiteSpace(sql[j])) j++;
                else if (c == '\'' || c == '"')
                {
                    while (j < sql.Length && !(sql[j] == c && (j + 1 == sql.Length || sql[j + 1] != c))) j += sql[j] == c ? 2 : 1;
                    j = Math.Min(j + 1, sql.Length);
                }
                else if (c == '[' || c == '#')
                {
                    j = sql.IndexOf(c == '[' ? ']' : '#', j) + 1;
                    if (j == 0) j = sql.Length;
                }
                else if (c == '@' || char.IsLetterOrDigit(c) || c == '_')
                    while (j < sql.Length && (char.IsLetterOrDigit(sql[j]) || sql[j] == '_')) j++;
                list.Add(sql.Substring(i, j - i));
                i = j;
            }
            return list;
        }

        static string DateLiteral(string text)
        {
            DateTime d;
            if (!JetValue.TryParseDate(text, out d)) return "'" + text.Replace("'", "''") + "'";
            return "'" + d.ToString(text.Contains(":") ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd", CultureInfo.InvariantCulture) + "'";
        }

        static bool Is(string token, string word)
        {
            return string.Equals(token, word, StringComparison.OrdinalIgnoreCase);
        }

        static int NextIndex(List<string> t, int i)
        {
            do i++; while (i < t.Count && char.IsWhiteSpace(t[i][0]));
            return Math.Min(i, t.Count - 1);
        }

        static string Next(List<string> t, int i)
        {
            int k = NextIndex(t, i);
            return k > i ? t[k] : "";
        }

        static string Prev(List<string> t, int i)
        {
            do i--; while (i >= 0 && char.IsWhiteSpace(t[i][0]));
            return i >= 0 ? t[i] : "";
        }

        static int Matching(List<string> t, int open)
        {
            int depth = 0, i = open;
            for (; i < t.Count; i++)
            {
                if (t[i] == "(") depth++;
                else if (t[i] == ")" && --depth == 0) break;
            }
            return Math.Min(i, t.Count - 1);
        }
    }
}
