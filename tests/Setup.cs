/*
 * Creates initialized engines and named items for the tests. It sets the engine's configuration
 * through environment variables before each engine is constructed.
 */
using System;
using Xunit;

// The engine's settings are process-wide environment variables.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ORiN2.ManagedCaoSQL.Tests
{
	internal static class Setup
	{
		internal static CCaoSQLEngine Engine(string history = null)
		{
			Environment.SetEnvironmentVariable("CAOSQL_CONTROLLERS", "RC8:Robot cell, PLC1");
			// A null value removes the variable, so history stays off.
			Environment.SetEnvironmentVariable("CAOSQL_HISTORY", history);
			CCaoSQLEngine engine = new CCaoSQLEngine();
			engine.Initialize();
			return engine;
		}

		internal static CCaoSQLItem AddItem(CCaoSQLController controller, string name, Action<CCaoAddItemInfo> configure = null)
		{
			CCaoAddItemInfo info = new CCaoAddItemInfo { ItemName = name };
			// The callback runs before AddItem, so flags such as UseHistory are in place when the
			// item is created.
			configure?.Invoke(info);
			controller.AddItem(info);
			return controller.Item(name);
		}
	}
}
