// Stand-in for Microsoft SQL Server: turns the T-SQL forms that the site sends into PostgreSQL.
// Bracketed names lose their brackets (unquoted names fold to lower case, as the schema's do),
// N'' literals become plain ones and TOP (n) becomes LIMIT n. @ parameters are Npgsql's own.
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    static class SqlTranslator
    {
        public static string Translate(string sql)
        {
            sql = Regex.Replace(sql, @"\[([^\]]*)\]", "$1");
            sql = Regex.Replace(sql, @"\bN'", "'");
            sql = Regex.Replace(sql, @"^\s*dbo\.", "");
            var top = Regex.Match(sql, @"^(\s*SELECT\s+)TOP\s*\(?\s*(\d+)\s*\)?", RegexOptions.IgnoreCase);
            if (top.Success)
                sql = top.Groups[1].Value + sql.Substring(top.Length).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[2].Value;
            return sql;
        }
    }
}
