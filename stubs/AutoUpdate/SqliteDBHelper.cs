// Small working replacement of the updater library (AutoUpdate): a thin helper over Mono.Data.Sqlite
// (native sqlite3 from the system). The connection opens in the constructor and stays open.
// New statements take their values as parameters; table names are quoted as identifiers.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace AutoUpdate
{
    public class SqliteDBHelper
    {
        private SqliteConnection connection;

        public SqliteDBHelper(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            if (builder.ContainsKey("Data Source"))
            {
                builder["Data Source"] = LocalPath.Of((string)builder["Data Source"]);
            }
            connection = new SqliteConnection(builder.ConnectionString);
            connection.Open();
        }

        //执行 SQL 语句, 返回结果
        public SqliteDataReader ExecuteQuery(string sql)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            return command.ExecuteReader();
        }

        //读取整张表 (SELECT *)
        public SqliteDataReader ReadFullTable(string tableName)
        {
            return ExecuteQuery("SELECT * FROM " + Quote(tableName));
        }

        //插入一行, 主键或唯一列相同的旧行被替换 (INSERT OR REPLACE)
        public int ReplacetInto(string tableName, string[] values)
        {
            using (SqliteCommand command = connection.CreateCommand())
            {
                string sql = "INSERT OR REPLACE INTO " + Quote(tableName) + " VALUES (";
                for (int i = 0; i < values.Length; i++)
                {
                    string name = "@v" + i;
                    sql += (i > 0 ? ", " : "") + name;
                    command.Parameters.Add(new SqliteParameter(name, values[i]));
                }
                command.CommandText = sql + ")";
                return command.ExecuteNonQuery();
            }
        }

        static string Quote(string identifier)
        {
            return "\"" + identifier.Replace("\"", "\"\"") + "\"";
        }
    }
}
