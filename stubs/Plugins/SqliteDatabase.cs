// Stand-in for the SQLite wrapper script that DataTable.cs and SqliteException.cs came with: it
// hands on to Microsoft.Data.Sqlite, on a database file under Application.streamingAssetsPath.
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

public class SqliteDatabase {
	private readonly string path;

	public SqliteDatabase(string dbName) {
		path = Path.Combine(Application.streamingAssetsPath, dbName);
	}

	// Each value as SQLite returns it; an SQL error is a SqliteException.
	public DataTable ExecuteQuery(string query) {
		try {
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + path)) {
				connection.Open();
				SqliteCommand command = connection.CreateCommand();
				command.CommandText = query;
				using (SqliteDataReader reader = command.ExecuteReader()) {
					DataTable table = new DataTable();
					for (int i = 0; i < reader.FieldCount; i++) {
						table.Columns.Add(reader.GetName(i));
					}
					while (reader.Read()) {
						object[] values = new object[reader.FieldCount];
						for (int i = 0; i < values.Length; i++) {
							values[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
						}
						table.AddRow(values);
					}
					return table;
				}
			}
		} catch (Microsoft.Data.Sqlite.SqliteException e) {
			throw new global::SqliteException(e.Message);
		}
	}
}
