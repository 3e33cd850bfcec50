/*
 * Checks the controller wrapper: its identity, state and tag, scan times and setting data. It also
 * checks how AddItem turns a CCaoAddItemInfo into an item, and how items are listed, looked up and
 * removed. Each test takes its own engine from Setup and disposes it at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace ORiN2.ManagedCaoSQL.Tests
{
	public class ControllerTests
	{
		[Fact]
		public void ControllerReportsItsPropertiesScanTimesAndSettings()
		{
			using CCaoSQLEngine engine = Setup.Engine();
			CCaoSQLController rc8 = engine.Controller("RC8");
			Assert.Equal("RC8", rc8.Name);
			Assert.Equal(1, rc8.Index);
			Assert.Equal("Robot cell", rc8.Description);
			// Until Start sets a state, the engine's controller keeps its default state, which
			// must read as CtrlThreadUninit.
			Assert.Equal(CaoSQLCtrlState.CtrlThreadUninit, (CaoSQLCtrlState)rc8.State);
			rc8.Start();
			Assert.Equal(CaoSQLCtrlState.CtrlThreadActivate, (CaoSQLCtrlState)rc8.State);

			rc8.Tag = 2.5m;
			Assert.Equal(2.5m, rc8.Tag);

			Setup.AddItem(rc8, "x");
			// Two snapshots are needed so the minimum is compared against an earlier run. The
			// first snapshot sets min to its own time, and later ones keep the smaller value. The
			// last time must therefore lie between min and max.
			rc8.Snapshot();
			rc8.Snapshot();
			int last = rc8.GetScanTimes((int)CaoSQLCtrlScantime.CtrlScanTimeLast);
			int min = rc8.GetScanTimes((int)CaoSQLCtrlScantime.CtrlScanTimeMin);
			int max = rc8.GetScanTimes((int)CaoSQLCtrlScantime.CtrlScanTimeMax);
			Assert.True(max > 0);
			Assert.InRange(last, min, max);

			// Settings keep insertion order, and an int key is a 1-based position: "speed" is 1
			// and "mode" is 2.
			rc8.SetSettingData("speed", 50);
			rc8.SetSettingData("mode", "auto");
			Assert.Equal(50, rc8.GetSettingData(1));
			// Position 2 is "mode", so writing there overwrites the value that "mode" reads back.
			rc8.SetSettingData(2, "manual");
			Assert.Equal("manual", rc8.GetSettingData("mode"));
		}

		[Fact]
		public void AddItemGivesTheItemWhatTheInfoSays()
		{
			using CCaoSQLEngine engine = Setup.Engine();
			CCaoSQLController rc8 = engine.Controller("RC8");
			CCaoSQLItem item = Setup.AddItem(rc8, "speed", info =>
			{
				info.Description = "Axis speed";
				info.ReadWriteAttribute = ReadWriteAttribute.ReadOnly;
				info.LinkItemSetting = "PLC1.a,PLC1.b";
				info.InitializationExistance = true;
				info.InitializeValue = "42";
				// VT_I4 selects int, so the engine converts "42" to the int 42. Because an initial
				// value exists, the item's state becomes ItemSucceeded and it takes a reading.
				info.InitializeType = VariantType.VT_I4;
				info.Deactivate = true;
			});
			Assert.Equal("speed", item.Name);
			Assert.Equal("Axis speed", item.Description);
			Assert.Equal((int)CaoSQLItemAttribute.ItemReadOnly, item.Attribute);
			// The link setting is split on commas and trimmed. An empty setting gives null, as
			// "plain" shows.
			Assert.Equal(new[] { "PLC1.a", "PLC1.b" }, item.LinkItemNames);
			Assert.Equal(42, item.Value);
			Assert.Equal((int)CaoSQLItemState.ItemSucceeded, item.State);
			Assert.False(item.Activation);
			Assert.Same(rc8, item.ParentController);

			CCaoSQLItem plain = Setup.AddItem(rc8, "plain");
			Assert.Null(plain.LinkItemNames);
			Assert.Null(plain.Value);
			Assert.True(plain.Activation);

			// A name already present is refused, and the controller keeps what it had.
			Assert.ThrowsAny<Exception>(() => Setup.AddItem(rc8, "speed"));
			// The refused AddItem leaves the count at 2 and the first "speed" item in place.
			Assert.Equal(2, rc8.Count);
			Assert.Same(item, rc8.Item("speed"));
		}

		[Fact]
		public void ItemsAreListedAndFoundByIndexAndName()
		{
			using CCaoSQLEngine engine = Setup.Engine();
			CCaoSQLController rc8 = engine.Controller("RC8");
			Assert.Empty(rc8.ItemNames);
			CCaoSQLItem a = Setup.AddItem(rc8, "a");
			CCaoSQLItem b = Setup.AddItem(rc8, "b");

			Assert.Equal(new[] { "a", "b" }, rc8.ItemNames);
			Assert.Equal(new[] { a, b }, rc8.ItemList);
			List<CCaoSQLItem> enumerated = new List<CCaoSQLItem>();
			foreach (CCaoSQLItem item in rc8)
			{
				enumerated.Add(item);
			}
			Assert.Equal(new[] { a, b }, enumerated);
			Assert.Same(b, rc8.Item(2));
			Assert.Same(a, rc8.Item("a"));
			// The engine throws ArgumentException for an unknown name. The wrapper is expected to
			// return null for both a missing index and a missing name.
			Assert.Null(rc8.Item(3));
			Assert.Null(rc8.Item("c"));
		}

		[Fact]
		public void RemoveItemByIndexAndByNameIgnoresUnknownOnes()
		{
			using CCaoSQLEngine engine = Setup.Engine();
			CCaoSQLController rc8 = engine.Controller("RC8");
			Setup.AddItem(rc8, "a");
			Setup.AddItem(rc8, "b");
			Setup.AddItem(rc8, "c");

			// Index 1 is "a", so one removal by index and one by name leave only "b". Index 7 and
			// "missing" are expected to be ignored rather than thrown.
			rc8.RemoveItem(1);
			rc8.RemoveItem("c");
			rc8.RemoveItem(7);
			rc8.RemoveItem("missing");
			Assert.Equal(new[] { "b" }, rc8.ItemNames);
			Assert.Equal(new[] { "b" }, rc8.ItemList.Select(i => i.Name));
			Assert.Null(rc8.Item(1));
			Assert.Null(rc8.Item("c"));

			// An index is not reused.
			Assert.Equal(4, Setup.AddItem(rc8, "a").Index);
		}
	}
}
