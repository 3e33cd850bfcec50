/*
 * Checks that each of the controller's four events reaches subscribers with the right arguments.
 * It also checks that a removed handler, or a wrapper released by Refresh, hears nothing more.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace ORiN2.ManagedCaoSQL.Tests
{
	public class EventTests
	{
		[Fact]
		public void OnChangeItemReportsChangesOfItemsThatRaiseThem()
		{
			using CCaoSQLEngine engine = Setup.Engine();
			CCaoSQLController rc8 = engine.Controller("RC8");
			CCaoSQLItem raising = Setup.AddItem(rc8, "raising", i => i.RaiseOnChangeEvent = true);
			CCaoSQLItem silent = Setup.AddItem(rc8, "silent");
			List<string> heard = new List<string>();
			OnChangeItemEventHandler handler = (sender, e) => heard.Add(e.Item.Name + "=" + e.Item.Value);
			rc8.OnChangeItem += handler;

			raising.Value = 3m;
			// Writing 3 again compares equal to the held value, so it raises nothing. The "silent"
			// item never raises, so only the first write is heard.
			raising.Value = 3m;
			silent.Value = 4m;
			Assert.Equal(new[] { "raising=3" }, heard);

			// Removing the only handler unhooks the controller's event, so the write of 5 goes
			// unheard.
			rc8.OnChangeItem -= handler;
			raising.Value = 5m;
			Assert.Single(heard);
		}

		[Fact]
		public void OnChangeStateReportsEachNewState()
		{
			using CCaoSQLEngine engine = Setup.Engine();
			List<CaoSQLCtrlState> heard = new List<CaoSQLCtrlState>();
			engine.Controller("PLC1").OnChangeState += (sender, e) => heard.Add(e.NewVal);

			engine.Start();
			engine.Stop();
			engine.Execute("Dispose");
			// A controller raises OnChangeState only when its state actually changes, so each of
			// the three steps is heard once.
			Assert.Equal(new[] { CaoSQLCtrlState.CtrlThreadActivate, CaoSQLCtrlState.CtrlThreadDeactivate, CaoSQLCtrlState.CtrlThreadTerminated }, heard);
		}

		[Fact]
		public void OnTriggerReportsTheTriggerId()
		{
			using CCaoSQLEngine engine = Setup.Engine();
			CCaoSQLController rc8 = engine.Controller("RC8");
			int heard = 0;
			rc8.OnTrigger += (sender, e) => heard = e.TriggerId;

			rc8.Execute("Trigger", 7);
			Assert.Equal(7, heard);
		}

		[Fact]
		public void OnMessageReportsTheMessage()
		{
			using CCaoSQLEngine engine = Setup.Engine();
			CCaoSQLController rc8 = engine.Controller("RC8");
			List<string> heard = new List<string>();
			rc8.OnMessage += (sender, e) =>
			{
				CCaoMessage m = e.Message;
				Assert.InRange((DateTime)m.DateTime, DateTime.Now.AddMinutes(-1), DateTime.Now);
				heard.Add($"{m.Source} {m.Value} {m.Description} {m.Number} {m.SerialNumber}");
			};

			rc8.Execute("Message", 12.5m);
			rc8.Execute("Message", "done");
			// Number and SerialNumber both come from one counter per controller, starting at 1.
			// Description is the value formatted with the invariant culture, so 12.5m gives
			// "12.5".
			Assert.Equal(new[] { "RC8 12.5 12.5 1 1", "RC8 done done 2 2" }, heard);
		}

		[Fact]
		public void ReleasedControllerHearsNoMore()
		{
			using CCaoSQLEngine engine = Setup.Engine();
			CCaoSQLController released = engine.Controller("RC8");
			Setup.AddItem(released, "x", i => i.RaiseOnChangeEvent = true);
			int heard = 0;
			released.OnChangeItem += (sender, e) => heard++;
			released.OnChangeState += (sender, e) => heard++;
			released.OnTrigger += (sender, e) => heard++;
			released.OnMessage += (sender, e) => heard++;

			// Refresh releases the controllers as Dispose does, and wraps the same ones anew.
			engine.Refresh();
			CCaoSQLController rc8 = engine.Controller("RC8");
			rc8.Item("x").Value = 1;
			rc8.Start();
			rc8.Execute("Trigger", 1);
			rc8.Execute("Message", 1);
			// The new wrapper's item change, state change, trigger and message all occur, yet none
			// of them reaches the handlers of the released wrapper.
			Assert.Equal(0, heard);
		}
	}
}
