/*
 * Exercises a single item through its value round trip and its state and timestamp. Lists are
 * converted to typed arrays, and read-only items reject writes. The tests also cover delayed
 * writes, access to single array elements, and the item's flags, tags and setting data. The last
 * test checks CCaoSQLUtil's conversions to string arrays and to COM currency wrappers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Xunit;

namespace ORiN2.ManagedCaoSQL.Tests
{
	public class ItemTests
	{
		[Fact]
		public void ValuesAreWrittenAndReadBack()
		{
			using CCaoSQLEngine engine = Setup.Engine();
			CCaoSQLItem item = Setup.AddItem(engine.Controller("RC8"), "v");
			// A new item stays undefined, with DateTime.MinValue as its timestamp, until its first
			// write.
			Assert.Equal((int)CaoSQLItemState.ItemUndefined, item.State);
			Assert.Equal(DateTime.MinValue, item.DateTime);

			item.Value = 1.5m;
			Assert.Equal(1.5m, item.Value);
			Assert.Equal((int)CaoSQLItemState.ItemSucceeded, item.State);
			Assert.InRange(item.DateTime, DateTime.Now.AddMinutes(-1), DateTime.Now);

			item.Value = new[] { 1m, 2m };
			Assert.Equal(new[] { 1m, 2m }, (decimal[])item.Value);
			// PrevValue holds the value from before the most recent write.
			Assert.Equal(1.5m, item.PrevValue);
			// Generic lists come back as arrays of their element type, and a mixed ArrayList comes
			// back as object[].
			item.Value = new List<decimal> { 3m };
			Assert.Equal(new[] { 3m }, (decimal[])item.Value);
			item.Value = new List<double> { 0.5 };
			Assert.Equal(new[] { 0.5 }, (double[])item.Value);
			item.Value = new ArrayList { 4m, "a" };
			Assert.Equal(new object[] { 4m, "a" }, (object[])item.Value);

			CCaoSQLItem readOnly = Setup.AddItem(engine.Controller("RC8"), "r", i => i.ReadWriteAttribute = ReadWriteAttribute.ReadOnly);
			// The rejected write throws COMException and leaves the value null.
			Assert.Throws<COMException>(() => readOnly.Value = 1);
			Assert.Null(readOnly.Value);
		}

		[Fact]
		public void SetValueExWritesAfterTheDelay()
		{
			using CCaoSQLEngine engine = Setup.Engine();
			CCaoSQLItem item = Setup.AddItem(engine.Controller("RC8"), "v");
			Stopwatch watch = Stopwatch.StartNew();
			// SetValueEx waits the given number of milliseconds, here at least 50 as measured, and
			// then writes.
			item.SetValueEx(50, 2.5m);
			Assert.True(watch.ElapsedMilliseconds >= 50);
			Assert.Equal(2.5m, item.Value);
		}

		[Fact]
		public void ElementsOfAnArrayValueAreReadAndWritten()
		{
			using CCaoSQLEngine engine = Setup.Engine();
			CCaoSQLItem item = Setup.AddItem(engine.Controller("RC8"), "v");
			item.Value = new[] { 1m, 2m, 3m };
			item.SetElement(1, 0, 0, 9m);
			Assert.Equal(9m, item.GetElement(1, 0, 0));
			Assert.Equal(new[] { 1m, 9m, 3m }, (decimal[])item.Value);
			// PrevValue still holds 1, 2, 3, so SetElement does not change the earlier array in
			// place.
			Assert.Equal(new[] { 1m, 2m, 3m }, (decimal[])item.PrevValue);

			item.Value = new[,] { { 1, 2 }, { 3, 4 } };
			// For a 2-D value, GetElement(1, 0, 0) reads row 1, column 0, which is 3.
			Assert.Equal(3, item.GetElement(1, 0, 0));
		}

		[Fact]
		public void ItemKeepsItsFlagsTagsAndSettings()
		{
			using CCaoSQLEngine engine = Setup.Engine();
			CCaoSQLController rc8 = engine.Controller("RC8");
			CCaoSQLItem item = Setup.AddItem(rc8, "v");
			Assert.Same(rc8, item.ParentController);

			item.Activation = false;
			item.LinkActivation = true;
			item.Tag = 1.25m;
			item.ID = new[] { 7m };
			Assert.False(item.Activation);
			Assert.True(item.LinkActivation);
			Assert.Equal(1.25m, item.Tag);
			Assert.Equal(new[] { 7m }, (decimal[])item.ID);

			// Setting data can be read or written by name or by 1-based position, and "unit" is
			// position 1.
			item.SetSettingData("unit", "mm");
			Assert.Equal("mm", item.GetSettingData(1));
			item.SetSettingData(1, "cm");
			Assert.Equal("cm", item.GetSettingData("unit"));

			// Snapshot stamps the time even though no value is written.
			item.Snapshot();
			Assert.NotEqual(DateTime.MinValue, item.DateTime);
		}

		[Fact]
		public void UtilConvertsArraysAndDecimals()
		{
			Assert.Equal(new[] { "1", "a" }, CCaoSQLUtil.ToStringArray(new object[] { 1, "a" }));
			// A single value becomes a one-element array.
			Assert.Equal(new[] { "5" }, CCaoSQLUtil.ToStringArray(5));

			// Decimals are wrapped in CurrencyWrapper, decimal lists become CurrencyWrapper[], and
			// mixed lists become object[] in which only the decimals are wrapped. Other values and
			// null pass through unchanged.
			Assert.Equal(1.5m, ((CurrencyWrapper)CCaoSQLUtil.ConvertDecimalToCy(1.5m)).WrappedObject);
			CurrencyWrapper[] list = (CurrencyWrapper[])CCaoSQLUtil.ConvertDecimalToCy(new List<decimal> { 1m, 2m });
			Assert.Equal(2m, list[1].WrappedObject);
			object[] mixed = (object[])CCaoSQLUtil.ConvertDecimalToCy(new ArrayList { 3m, "a" });
			Assert.IsType<CurrencyWrapper>(mixed[0]);
			Assert.Equal("a", mixed[1]);
			Assert.Equal(2.0, CCaoSQLUtil.ConvertDecimalToCy(2.0));
			Assert.Null(CCaoSQLUtil.ConvertDecimalToCy(null));
		}
	}
}
