/*
 * Walks a caller through the library from start to finish. It initializes the engine, lists the
 * controllers and adds two items to the first one. It then subscribes to that controller's four
 * events, starts the engine and writes scalar and array values. Next it fires a trigger and a
 * message and reads the controller's history table back with SQL. Finally it removes an item,
 * stops the engine and disposes it.
 */
using System;
using ORiN2.ManagedCaoSQL;

namespace ORiN2.ManagedCaoSQL.Example
{
	/// <summary>
	/// What a caller does with the library: controllers, items, events and history.
	/// </summary>
	internal static class Program
	{
		private static void Main()
		{
			CCaoSQLEngine engine = new CCaoSQLEngine();
			engine.Initialize();
			foreach (CCaoSQLController c in engine)
			{
				Console.WriteLine("Controller {0}: {1} ({2})", c.Index, c.Name, c.Description);
			}

			// Index 1 is the first controller named in CAOSQL_CONTROLLERS, since the engine
			// numbers them from 1 in that order.
			CCaoSQLController controller = engine.Controller(1);
			controller.AddItem(new CCaoAddItemInfo { ItemName = "Speed", Description = "Axis speed", UseHistory = true, RaiseOnChangeEvent = true });
			controller.AddItem(new CCaoAddItemInfo { ItemName = "Positions", Description = "Axis positions" });
			// The first handler of each event hooks the controller's own event. Later handlers
			// only join the combined delegate.
			controller.OnChangeItem += (sender, e) => Console.WriteLine("OnChangeItem: {0} = {1}", e.Item.Name, e.Item.Value);
			controller.OnChangeState += (sender, e) => Console.WriteLine("OnChangeState: {0}", e.NewVal);
			controller.OnTrigger += (sender, e) => Console.WriteLine("OnTrigger: {0}", e.TriggerId);
			controller.OnMessage += (sender, e) => Console.WriteLine("OnMessage #{0} from {1}: {2}", e.Message.Number, e.Message.Source, e.Message.Description);

			// The engine's history records only while it runs, so item writes before Start would
			// not reach the table.
			engine.Start();
			CCaoSQLItem speed = controller.Item("Speed");
			speed.Value = 12.5m;
			// After this write, PrevValue is 12.5 and DateTime is the time of this write, because
			// each write takes a fresh reading time.
			speed.Value = 20m;
			Console.WriteLine("Speed = {0} (before: {1}, at {2:O})", speed.Value, speed.PrevValue, speed.DateTime);
			CCaoSQLItem positions = controller.Item("Positions");
			positions.Value = new[] { 0.5m, 1.5m, 2.5m };
			// The array has rank 1, so only the first index, 1, is used. The engine writes a
			// changed copy back as a whole, giving {0.5, 9, 2.5}.
			positions.SetElement(1, 0, 0, 9m);
			Console.WriteLine("Positions[1] = {0}", positions.GetElement(1, 0, 0));

			controller.Execute("Trigger", 3);
			// This is the controller's first message, so its Number is 1.
			controller.Execute("Message", "Cycle done");

			CCaoSQLHistory history = engine.CaoSQLHistory;
			string table = history.GetTableName(controller.Index);
			Console.WriteLine("History table {0}: {1} records", table, history.GetMaxRecord(controller.Index));
			object[,] rows = (object[,])history.Execute("SELECT Name, Value, DateTime FROM \"" + table + "\"");
			for (int r = 0; r < rows.GetLength(0); r++)
			{
				Console.WriteLine("  {0} = {1} at {2}", rows[r, 0], rows[r, 1], rows[r, 2]);
			}

			controller.RemoveItem("Positions");
			Console.WriteLine("Items left: {0}", string.Join(", ", controller.ItemNames));
			engine.Stop();
			engine.Dispose();
		}
	}
}
