/*
 * Checks the engine's history log, which is set up by passing a connection string to the engine.
 * The log records writes only to items flagged with UseHistory, and only between Start and Stop.
 * The log is then queried and cleared through Execute. The second test shows that with no history
 * setting the log stays disabled and Execute throws, while table names are still looked up by a
 * 1-based index into the configured controllers.
 */
using System;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace ORiN2.ManagedCaoSQL.Tests
{
	public class HistoryTests
	{
		[Fact]
		public void HistoryRecordsWritesWhileTheEngineRuns()
		{
			// A unique temp database per run keeps runs from sharing rows.
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
			string connectionString = "Data Source=" + path;
			try
			{
				using CCaoSQLEngine engine = Setup.Engine(connectionString);
				CCaoSQLHistory history = engine.CaoSQLHistory;
				CCaoSQLController plc = engine.Controller("PLC1");
				CCaoSQLItem level = Setup.AddItem(plc, "level", i => i.UseHistory = true);
				CCaoSQLItem plain = Setup.AddItem(plc, "plain");

				Assert.False(history.Enable);
				// Written before Start, so it is not logged, just like the write after Stop and
				// the write to the unflagged item.
				level.Value = 1m;
				engine.Start();
				Assert.True(history.Enable);
				level.Value = 2.5m;
				level.Value = new[] { 1m, 2m };
				plain.Value = 9m;
				engine.Stop();
				Assert.False(history.Enable);
				level.Value = 3m;

				Assert.Equal(connectionString, history.GetConnectionString(2));
				Assert.Equal("PLC1", history.GetTableName(2));
				Assert.Equal(2, history.GetMaxRecord(2));
				object[,] rows = (object[,])history.Execute("SELECT Name, Value, DateTime FROM PLC1 ORDER BY rowid");
				Assert.Equal(2, rows.GetLength(0));
				Assert.Equal("level", rows[0, 0]);
				Assert.Equal(2.5m, Convert.ToDecimal(rows[0, 1], CultureInfo.InvariantCulture));
				// The array value is stored as the text "1,2".
				Assert.Equal("1,2", rows[1, 1]);
				Assert.Equal(level.DateTime.Date, Convert.ToDateTime(rows[1, 2], CultureInfo.InvariantCulture).Date);
				// Of the two rows, only the 2.5 row matches, and the count comes back as a long.
				Assert.Equal(1L, ((object[,])history.Execute("SELECT COUNT(*) FROM PLC1 WHERE Value < 3"))[0, 0]);

				// For a statement that returns no rows, Execute returns the affected-row count
				// instead of a table.
				Assert.Equal(2, history.Execute("DELETE FROM PLC1"));
				Assert.ThrowsAny<DbException>(() => history.Execute("SELECT FROM"));
			}
			finally
			{
				// Runs even when an assertion fails, so no database file is left behind.
				File.Delete(path);
			}
		}

		[Fact]
		public void HistoryIsOffWithoutItsSetting()
		{
			using CCaoSQLEngine engine = Setup.Engine();
			CCaoSQLHistory history = engine.CaoSQLHistory;
			engine.Start();
			Assert.False(history.Enable);
			Assert.Throws<COMException>(() => history.Execute("SELECT 1"));
			// Index 1 is RC8, the first entry in the CAOSQL_CONTROLLERS value set by Setup, and
			// index 3 is past the two configured controllers.
			Assert.Equal("RC8", history.GetTableName(1));
			Assert.ThrowsAny<ArgumentException>(() => history.GetTableName(3));
		}
	}
}
