using System;
using System.Collections.Generic;
using System.IO;
using AutoUpdate;
using Mono.Data.Sqlite;
using Xunit;

public class SqliteDBHelperTests : IDisposable
{
    readonly string folder;
    readonly SqliteDBHelper db;

    public SqliteDBHelperTests()
    {
        folder = Path.Combine(Path.GetTempPath(), "SqliteDBHelperTests_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        // As SQLiteManager opens it; the file does not exist yet.
        db = new SqliteDBHelper("Data Source=" + folder + "\\ClientDatabase.db3;Pooling=true;FailIfMissing=false");
        db.ExecuteQuery("CREATE TABLE T_Proclamation ( P_UID        VARCHAR( 100 )  UNIQUE,P_Title    VARCHAR( 100 ),P_Read      INTEGER( 1 ), P_Time DATETIME );");
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    List<string[]> Rows()
    {
        List<string[]> rows = new List<string[]>();
        SqliteDataReader reader = db.ReadFullTable("T_Proclamation");
        while (reader.Read())
        {
            rows.Add(new string[] { reader.GetString(0), reader.GetString(1), Convert.ToString(reader.GetValue(2)), reader.GetString(3) });
        }
        reader.Close();
        return rows;
    }

    [Fact]
    public void TheDatabaseFileIsCreatedWhereTheWindowsPathPoints()
    {
        Assert.True(File.Exists(Path.Combine(folder, "ClientDatabase.db3")));
    }

    [Fact]
    public void ReplaceIntoAddsARow()
    {
        db.ReplacetInto("T_Proclamation", new string[] { "m1", "Notice", "1", "2014-05-01 10:00:00" });

        string[] row = Assert.Single(Rows());
        Assert.Equal(new string[] { "m1", "Notice", "1", "2014-05-01 10:00:00" }, row);
    }

    [Fact]
    public void ReplaceIntoReplacesTheRowWithTheSameUniqueKey()
    {
        db.ReplacetInto("T_Proclamation", new string[] { "m1", "Old", "1", "2014-05-01 10:00:00" });
        db.ReplacetInto("T_Proclamation", new string[] { "m2", "Other", "1", "2014-05-02 10:00:00" });
        db.ReplacetInto("T_Proclamation", new string[] { "m1", "New", "1", "2014-05-03 10:00:00" });

        List<string[]> rows = Rows();
        Assert.Equal(2, rows.Count);
        Assert.Equal("New", rows.Find(r => r[0] == "m1")[1]);
    }

    [Fact]
    public void ReplaceIntoStoresQuotesAsText()
    {
        string title = "it's \"new\"); DROP TABLE T_Proclamation; --";
        db.ReplacetInto("T_Proclamation", new string[] { "m1", title, "1", "2014-05-01 10:00:00" });

        Assert.Equal(title, Assert.Single(Rows())[1]);
    }
}
