/*
 * Checks the engine wrapper: creation with retries, and listing and lookup of controllers. It also
 * checks that Start, Stop and Snapshot reach every controller, then covers Execute, Refresh and
 * disposal. The engine constructor throws a COMException while CAOSQL_CONTROLLERS is unset, so the
 * first test clears that variable and sets it again. Because this is process-wide state, other
 * tests that build an engine in the same run read it too.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;

namespace ORiN2.ManagedCaoSQL.Tests
{
	public class EngineTests
	{
		/// <summary>
		/// Collects every traced line so the test can count the creation failures and retries.
		/// </summary>
		private sealed class LineListener : TraceListener
		{
			internal readonly List<string> Lines = new List<string>();
			public override void Write(string message) => Lines.Add(message);
			public override void WriteLine(string message) => Lines.Add(message);
		}

		[Fact]
		public void InitializeCreatesTheEngineOrRethrowsAfterThreeAttempts()
		{
			using (CCaoSQLEngine engine = Setup.Engine())
			{
				Assert.Equal(2, engine.Count);
			}

			Environment.SetEnvironmentVariable("CAOSQL_CONTROLLERS", null);
			LineListener listener = new LineListener();
			Trace.Listeners.Add(listener);
			using CCaoSQLEngine failed = new CCaoSQLEngine();
			try
			{
				Assert.Throws<COMException>(() => failed.Initialize());
			}
			finally
			{
				Trace.Listeners.Remove(listener);
			}
			// Three failed attempts produce three failure lines, with one retry line between each
			// pair, which makes two.
			Assert.Equal(3, listener.Lines.Count(l => l == "ManagedCaoSQL : CaoSQLEngine create failed."));
			Assert.Equal(2, listener.Lines.Count(l => l == "ManagedCaoSQL : Retry CaoSQLEngine create."));

			Environment.SetEnvironmentVariable("CAOSQL_CONTROLLERS", "RC8,PLC1");
			// Once the variable is set again, the same wrapper can still be initialized after a
			// failed Initialize.
			failed.Initialize();
			Assert.Equal(2, failed.Count);
		}

		[Fact]
		public void EngineListsItsControllers()
		{
			using CCaoSQLEngine engine = Setup.Engine();
			string[] names = { "RC8", "PLC1" };
			Assert.Equal(names, engine.ControllerNames);
			Assert.Equal(2, engine.Count);
			Assert.Equal(names, engine.ControllerList.Select(c => c.Name));
			List<string> enumerated = new List<string>();
			foreach (CCaoSQLController controller in engine)
			{
				enumerated.Add(controller.Name);
			}
			Assert.Equal(names, enumerated);
		}

		[Fact]
		public void ControllerIsFoundByNameAndByIndex()
		{
			using CCaoSQLEngine engine = Setup.Engine();
			Assert.Same(engine.Controller("PLC1"), engine.Controller(2));
			Assert.Equal("RC8", engine.Controller(1).Name);
			// An unknown name or an index past the last controller is expected to give null.
			Assert.Null(engine.Controller("Missing"));
			Assert.Null(engine.Controller(3));
		}

		[Fact]
		public void StartStopAndSnapshotReachEveryController()
		{
			using CCaoSQLEngine engine = Setup.Engine();
			CCaoSQLItem[] items = engine.ControllerList.Select(c => Setup.AddItem(c, "x")).ToArray();

			engine.Start();
			Assert.All(engine.ControllerList, c => Assert.Equal(CaoSQLCtrlState.CtrlThreadActivate, (CaoSQLCtrlState)c.State));
			engine.Stop();
			Assert.All(engine.ControllerList, c => Assert.Equal(CaoSQLCtrlState.CtrlThreadDeactivate, (CaoSQLCtrlState)c.State));

			// Items added without an initial value have never taken a reading, so their DateTime
			// must read as DateTime.MinValue.
			Assert.All(items, i => Assert.Equal(DateTime.MinValue, i.DateTime));
			// Snapshot gives every item of every controller a reading time of now.
			engine.Snapshot();
			Assert.All(items, i => Assert.NotEqual(DateTime.MinValue, i.DateTime));
		}

		[Fact]
		public void ExecuteGivesNullForAFailedDisposeAndRethrowsOtherFailures()
		{
			using CCaoSQLEngine engine = Setup.Engine();
			// The first Dispose terminates every controller. After that the engine refuses
			// Dispose, and this failure is expected to come back as null. Any other refused
			// command, such as "Reboot", is still thrown.
			Assert.Null(engine.Execute("Dispose"));
			Assert.All(engine.ControllerList, c => Assert.Equal(CaoSQLCtrlState.CtrlThreadTerminated, (CaoSQLCtrlState)c.State));
			Assert.Null(engine.Execute("Dispose"));
			Assert.Throws<COMException>(() => engine.Execute("Reboot"));
		}

		[Fact]
		public void RefreshPicksUpItemsAddedSince()
		{
			using CCaoSQLEngine engine = Setup.Engine();
			CCaoSQLController before = engine.Controller("RC8");
			Setup.AddItem(before, "counter");

			engine.Refresh();
			CCaoSQLController after = engine.Controller("RC8");
			// Refresh wraps the controllers anew, yet the new wrapper sees the item added through
			// the old one.
			Assert.NotSame(before, after);
			Assert.Equal(new[] { "counter" }, after.ItemList.Select(i => i.Name));
			Assert.Same(after.Item("counter"), after.Item(1));
		}

		[Fact]
		public void DisposeReleasesEverythingAndForbidsInitialize()
		{
			CCaoSQLEngine engine = Setup.Engine();
			CCaoSQLHistory history = engine.CaoSQLHistory;
			CCaoSQLController controller = engine.Controller(1);
			CCaoSQLItem item = Setup.AddItem(controller, "x");

			engine.Dispose();
			Assert.True(engine.IsDisposed);
			// After Dispose, the history, controller and item wrappers are expected to fail with
			// NullReferenceException when used.
			Assert.Throws<NullReferenceException>(() => history.Enable);
			Assert.Throws<NullReferenceException>(() => controller.Name);
			Assert.Throws<NullReferenceException>(() => item.Name);
			Assert.Throws<ObjectDisposedException>(() => engine.Initialize());

			Container container = new Container();
			// An engine created with a Container is disposed together with that container.
			CCaoSQLEngine owned = new CCaoSQLEngine(container);
			owned.Initialize();
			container.Dispose();
			Assert.True(owned.IsDisposed);
			Assert.Throws<ObjectDisposedException>(() => owned.Initialize());
		}
	}
}
