/*
 * Opens an SQLite database through SqliteDBHelper, keeps the helper in db, and makes sure the
 * announcement table exists. Table creation statements are kept by name, and InsertInto builds an
 * INSERT statement from plain string values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Mono.Data.Sqlite;
using AutoUpdate;

public class SQLiteManager {
	private SqliteConnection conn;
	private bool _enabled = false;
	public SqliteDBHelper db;

    private Dictionary<string, string> tableDefinition = new Dictionary<string, string> {
		{ "T_MainUpgrade", "CREATE TABLE T_MainUpgrade ( M_UID        VARCHAR( 100 )  UNIQUE,M_VersionTime DATETIME,M_CreateTime   DATETIME );" },
		{ "T_HelpUpgrade", "CREATE TABLE T_HelpUpgrade ( H_UID        VARCHAR( 100 )  UNIQUE,H_VersionTime DATETIME,H_CreateTime   DATETIME );" },
		{ "T_UserInfo",    "CREATE TABLE T_UserInfo ( U_UID        VARCHAR( 100 )  UNIQUE,U_Login      VARCHAR( 20 )   UNIQUE,U_LoginTime DATETIME,U_CreateTime   DATETIME );" },
		{ "T_Proclamation",    "CREATE TABLE T_Proclamation ( P_UID        VARCHAR( 100 )  UNIQUE,P_Title    VARCHAR( 100 ),P_Read      INTEGER( 1 ), P_Time DATETIME );" },
    };

	public SQLiteManager(string database, string[] tables) {
		try {
			// FailIfMissing=false lets the provider create the database file when it does not
			// exist yet.
			string connection = @"Data Source=" + database + ";" + @"Pooling=true;FailIfMissing=false";
			db = new SqliteDBHelper(connection);
			db.ExecuteQuery(tableDefinition["T_Proclamation"]);
        }
		catch(Exception ex) {
			// Any failure is only logged, so the object is still built, and db stays null if the
			// helper itself could not be created.
			Debug.Log(ex.ToString());
		}
	}

	public bool Enabled {
		get {
			return _enabled;
		}
	}

	public SqliteDataReader InsertInto(string tableName, string[] values) {
		// Every value is wrapped in double quotes, so values {"a","b"} for table T give INSERT
		// INTO T VALUES ( "a", "b"); an empty array throws here because values[0] is read first.
		string query = "INSERT INTO " + tableName + " VALUES ( \"" + values[0] + "\"";
		for (int i = 1; i < values.Length; i++) {
			query = query + ", \"" + values[i] + "\"";
		}
		query += ")";
		Debug.Log(query);
		return null;
	}
}
