// Stand-in for the CaoSQL COM engine (ORiN2.interop.CaoSQL), which commands other machines and
// can't be had here. Plain managed classes that keep everything in memory; settings come from the
// environment when CaoSQLEngineClass is constructed:
//   CAOSQL_CONTROLLERS  comma-separated controllers, each "Name" or "Name:Description"
//   CAOSQL_HISTORY      SQLite connection string of the history database (optional)
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace ORiN2.interop.CaoSQL
{
	/// <summary>
	/// The engine: its controllers, in the order of the setting.
	/// </summary>
	public abstract class CaoSQLEngine
	{
		private readonly List<CaoSQLController> _controllers = new List<CaoSQLController>();
		private bool _terminated;

		protected CaoSQLEngine()
		{
			string setting = Environment.GetEnvironmentVariable("CAOSQL_CONTROLLERS");
			if (string.IsNullOrWhiteSpace(setting))
			{
				// As creating a COM class that is not registered fails (REGDB_E_CLASSNOTREG).
				throw new COMException("CaoSQL engine is not available: CAOSQL_CONTROLLERS is not set.", unchecked((int)0x80040154));
			}
			CaoSQLHistory = new CaoSQLHistory(this);
			foreach (string entry in setting.Split(','))
			{
				string[] parts = entry.Split(':', 2, StringSplitOptions.TrimEntries);
				_controllers.Add(new CaoSQLController(CaoSQLHistory, parts[0], parts.Length > 1 ? parts[1] : "", _controllers.Count + 1));
			}
		}

		public CaoSQLHistory CaoSQLHistory { get; }

		public string[] ControllerNames => _controllers.Select(c => c.Name).ToArray();

		public int Count => _controllers.Count;

		internal IEnumerable<CaoSQLController> Controllers => _controllers;

		/// <summary>
		/// From Start to Stop.
		/// </summary>
		internal bool Running { get; private set; }

		public CaoSQLController Controller(string name)
		{
			return _controllers.FirstOrDefault(c => c.Name == name) ?? throw new ArgumentException("Unknown controller: " + name);
		}

		public void Start()
		{
			Running = true;
			_controllers.ForEach(c => c.Start());
		}

		public void Stop()
		{
			Running = false;
			_controllers.ForEach(c => c.Stop());
		}

		public void Snapshot()
		{
			_controllers.ForEach(c => c.Snapshot());
		}

		public object Execute(string command)
		{
			if (command != "Dispose" || _terminated)
			{
				throw new COMException("Command not available: " + command);
			}
			_terminated = true;
			Running = false;
			_controllers.ForEach(c => c.Terminate());
			return null;
		}
	}

	/// <summary>
	/// The class that callers create with new.
	/// </summary>
	public sealed class CaoSQLEngineClass : CaoSQLEngine
	{
	}

	/// <summary>
	/// The history database of the engine, in SQLite: each controller records into a table named
	/// after it (Name, Value, DateTime).
	/// </summary>
	public class CaoSQLHistory
	{
		private readonly CaoSQLEngine _engine;
		private readonly string _connectionString = Environment.GetEnvironmentVariable("CAOSQL_HISTORY");

		internal CaoSQLHistory(CaoSQLEngine engine)
		{
			_engine = engine;
		}

		public bool Enable => _engine.Running && !string.IsNullOrEmpty(_connectionString);

		public string get_ConnectionString(int index)
		{
			Controller(index);
			return _connectionString;
		}

		public string get_TableName(int index) => Controller(index).Name;

		/// <summary>
		/// The number of records in the controller's table.
		/// </summary>
		public int get_MaxRecord(int index)
		{
			string table = Controller(index).Name;
			using SqliteConnection connection = Open(table);
			using SqliteCommand command = connection.CreateCommand();
			command.CommandText = "SELECT COUNT(*) FROM " + Quote(table);
			return Convert.ToInt32(command.ExecuteScalar());
		}

		/// <summary>
		/// Runs the caller's SQL: a query gives its rows as object[rows, columns], any other
		/// statement the number of rows it changed.
		/// </summary>
		public object Execute(string sql)
		{
			using SqliteConnection connection = Open(null);
			using SqliteCommand command = connection.CreateCommand();
			command.CommandText = sql;
			using SqliteDataReader reader = command.ExecuteReader();
			if (reader.FieldCount == 0)
			{
				return reader.RecordsAffected;
			}
			List<object[]> rows = new List<object[]>();
			while (reader.Read())
			{
				object[] row = new object[reader.FieldCount];
				reader.GetValues(row);
				rows.Add(row);
			}
			object[,] result = new object[rows.Count, reader.FieldCount];
			for (int r = 0; r < rows.Count; r++)
			{
				for (int c = 0; c < reader.FieldCount; c++)
				{
					result[r, c] = rows[r][c];
				}
			}
			return result;
		}

		/// <summary>
		/// Inserts the item's value into the table of its controller while the history is enabled.
		/// </summary>
		internal void Record(string table, CaoSQLItem item)
		{
			if (!Enable)
			{
				return;
			}
			object value = item.Value is Array array
				? string.Join(",", array.Cast<object>().Select(e => Convert.ToString(e, CultureInfo.InvariantCulture)))
				: item.Value;
			using SqliteConnection connection = Open(table);
			using SqliteCommand command = connection.CreateCommand();
			command.CommandText = "INSERT INTO " + Quote(table) + " (Name, Value, DateTime) VALUES ($name, $value, $dateTime)";
			command.Parameters.AddWithValue("$name", item.Name);
			command.Parameters.AddWithValue("$value", value ?? DBNull.Value);
			command.Parameters.AddWithValue("$dateTime", item.DateTime);
			command.ExecuteNonQuery();
		}

		private CaoSQLController Controller(int index)
		{
			return _engine.Controllers.FirstOrDefault(c => c.Index == index) ?? throw new ArgumentException("Unknown controller index: " + index);
		}

		/// <summary>
		/// Opens the database, creating the table when it is given and not there yet.
		/// </summary>
		private SqliteConnection Open(string table)
		{
			if (string.IsNullOrEmpty(_connectionString))
			{
				throw new COMException("History is not available: CAOSQL_HISTORY is not set.");
			}
			SqliteConnection connection = new SqliteConnection(_connectionString);
			connection.Open();
			if (table != null)
			{
				using SqliteCommand command = connection.CreateCommand();
				command.CommandText = "CREATE TABLE IF NOT EXISTS " + Quote(table) + " (Name TEXT, Value NUMERIC, DateTime TEXT)";
				command.ExecuteNonQuery();
			}
			return connection;
		}

		private static string Quote(string table) => "\"" + table.Replace("\"", "\"\"") + "\"";
	}

	/// <summary>
	/// A controller (robot or PLC) and the items added to it.
	/// </summary>
	public class CaoSQLController
	{
		private readonly List<CaoSQLItem> _items = new List<CaoSQLItem>();
		private readonly SettingStore _settings = new SettingStore();
		private readonly int[] _scanTimes = new int[3];
		private int _snapshots;
		private int _lastItemIndex;
		private int _messages;
		private object _tag;

		internal CaoSQLController(CaoSQLHistory history, string name, string description, int index)
		{
			History = history;
			Name = name;
			Description = description;
			Index = index;
		}

		public string Name { get; }

		public string Description { get; }

		public int Index { get; }

		internal CaoSQLHistory History { get; }

		public int Count => _items.Count;

		public string[] ItemNames => _items.Select(i => i.Name).ToArray();

		public int State { get; private set; }

		public object Tag
		{
			get => _tag;
			set => _tag = Marshalled.Unwrap(value);
		}

		public event Action<CaoSQLItem> OnChangeItem;

		public event Action<int> OnChangeState;

		public event Action<int> OnTrigger;

		public event Action<ICaoSQLMessage> OnMessage;

		public CaoSQLItem Item(string name)
		{
			return _items.FirstOrDefault(i => i.Name == name) ?? throw new ArgumentException("Unknown item: " + name);
		}

		/// <summary>
		/// The last, shortest and longest Snapshot in ns, by CaoSQLCtrlScantime.
		/// </summary>
		public int get_ScanTimes(int kind) => _scanTimes[kind];

		public object get_SettingData(object name) => _settings.Get(name);

		public void set_SettingData(object name, object value) => _settings.Set(name, value);

		public void Start() => SetState(1);

		public void Stop() => SetState(2);

		internal void Terminate() => SetState(4);

		private void SetState(int state)
		{
			if (State != state)
			{
				State = state;
				OnChangeState?.Invoke(state);
			}
		}

		internal void RaiseChangeItem(CaoSQLItem item) => OnChangeItem?.Invoke(item);

		public void Snapshot()
		{
			Stopwatch watch = Stopwatch.StartNew();
			_items.ForEach(i => i.Snapshot());
			int ns = (int)(watch.ElapsedTicks * 1_000_000_000 / Stopwatch.Frequency);
			_scanTimes[0] = ns;
			_scanTimes[1] = _snapshots == 0 ? ns : Math.Min(_scanTimes[1], ns);
			_scanTimes[2] = Math.Max(_scanTimes[2], ns);
			_snapshots++;
		}

		/// <summary>
		/// Takes the parameters in the order of CCaoAddItemInfo.GetParameter.
		/// </summary>
		public void AddItem(object[] parameters)
		{
			string name = (string)parameters[0];
			if (string.IsNullOrEmpty(name) || _items.Any(i => i.Name == name))
			{
				throw new ArgumentException("Item name is empty or already present: " + name);
			}
			_items.Add(new CaoSQLItem(this, ++_lastItemIndex, parameters));
		}

		/// <summary>
		/// Removes the item with that Index (int) or Name (string).
		/// </summary>
		public void RemoveItem(object key)
		{
			CaoSQLItem item = key is string name ? Item(name) : _items.FirstOrDefault(i => i.Index == Convert.ToInt32(key));
			_items.Remove(item ?? throw new ArgumentException("Unknown item: " + key));
		}

		/// <summary>
		/// "Trigger" raises OnTrigger with the id in param; "Message" raises OnMessage with param as
		/// its value.
		/// </summary>
		public object Execute(string command, object param)
		{
			param = Marshalled.Unwrap(param);
			switch (command)
			{
				case "Trigger":
					OnTrigger?.Invoke(Convert.ToInt32(param, CultureInfo.InvariantCulture));
					return null;
				case "Message":
					_messages++;
					OnMessage?.Invoke(new CaoSQLMessage
					{
						Source = Name,
						Value = param,
						Description = Convert.ToString(param, CultureInfo.InvariantCulture),
						DateTime = System.DateTime.Now,
						Number = _messages,
						SerialNumber = _messages,
					});
					return null;
				default:
					throw new COMException("Command not available: " + command);
			}
		}
	}

	/// <summary>
	/// A variable on a controller.
	/// </summary>
	public class CaoSQLItem
	{
		// By the VariantType enum of the managed library: VT_BOOL = 0 ... VT_VARIANT = 12.
		private static readonly Type[] VariantTypes =
		{
			typeof(bool), typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint),
			typeof(float), typeof(double), typeof(string), typeof(DateTime), typeof(decimal), typeof(object),
		};
		private const int ReadOnly = 1;

		private readonly CaoSQLController _controller;
		private readonly SettingStore _settings = new SettingStore();
		private readonly bool _useHistory;
		private readonly bool _raiseOnChange;
		private object _value;
		private object _tag;
		private object _id;

		internal CaoSQLItem(CaoSQLController controller, int index, object[] parameters)
		{
			_controller = controller;
			Index = index;
			Name = (string)parameters[0];
			Description = (string)parameters[6];
			Attribute = (int)parameters[7];
			string links = (string)parameters[8];
			LinkItemNames = string.IsNullOrEmpty(links) ? null : links.Split(',', StringSplitOptions.TrimEntries);
			_useHistory = (bool)parameters[13];
			_raiseOnChange = (bool)parameters[14];
			Activation = !(bool)parameters[35];
			State = 2;
			if ((bool)parameters[9])
			{
				_value = Convert.ChangeType(parameters[10], VariantTypes[(int)parameters[11]], CultureInfo.InvariantCulture);
				State = 0;
				Snapshot();
			}
		}

		public string Name { get; }

		public int Index { get; }

		public string Description { get; }

		public int Attribute { get; }

		public object LinkItemNames { get; }

		public bool Activation { get; set; }

		public bool LinkActivation { get; set; }

		public object Value
		{
			get => _value;
			set => Write(value);
		}

		public object PrevValue { get; private set; }

		public object DateTime { get; private set; }

		public int Microsecond { get; private set; }

		public int State { get; private set; }

		public object Tag
		{
			get => _tag;
			set => _tag = Marshalled.Unwrap(value);
		}

		public object ID
		{
			get => _id;
			set => _id = Marshalled.Unwrap(value);
		}

		public void set_ValueEx(int delay, object value)
		{
			Thread.Sleep(delay);
			Write(value);
		}

		public object get_Element(int index1, int index2, int index3)
		{
			Array array = (Array)_value;
			return array.GetValue(Indexes(array, index1, index2, index3));
		}

		public void set_Element(int index1, int index2, int index3, object value)
		{
			Array array = (Array)((Array)_value).Clone();
			array.SetValue(Marshalled.Unwrap(value), Indexes(array, index1, index2, index3));
			Write(array);
		}

		public object get_SettingData(object name) => _settings.Get(name);

		public void set_SettingData(object name, object value) => _settings.Set(name, value);

		/// <summary>
		/// Re-reads the item: the reading time becomes now.
		/// </summary>
		public void Snapshot()
		{
			System.DateTime now = System.DateTime.Now;
			DateTime = now;
			Microsecond = (int)(now.Ticks / 10 % 1_000_000);
		}

		private static int[] Indexes(Array array, int index1, int index2, int index3)
		{
			return new[] { index1, index2, index3 }.Take(array.Rank).ToArray();
		}

		private void Write(object value)
		{
			if (Attribute == ReadOnly)
			{
				throw new COMException("Item is read-only: " + Name);
			}
			value = Marshalled.Unwrap(value);
			bool changed = !SameValue(_value, value);
			PrevValue = _value;
			_value = value;
			State = 0;
			Snapshot();
			if (_useHistory)
			{
				_controller.History.Record(_controller.Name, this);
			}
			if (_raiseOnChange && changed)
			{
				_controller.RaiseChangeItem(this);
			}
		}

		private static bool SameValue(object a, object b)
		{
			if (a is Array x && b is Array y)
			{
				return x.Rank == y.Rank && x.Cast<object>().SequenceEqual(y.Cast<object>());
			}
			return Equals(a, b);
		}
	}

	public interface ICaoSQLMessage
	{
		object DateTime { get; }
		string Description { get; }
		string Destination { get; }
		int Number { get; }
		int SerialNumber { get; }
		string Source { get; }
		object Value { get; }
	}

	/// <summary>
	/// A message that a controller raises.
	/// </summary>
	internal sealed class CaoSQLMessage : ICaoSQLMessage
	{
		public object DateTime { get; init; }
		public string Description { get; init; }
		public string Destination { get; init; }
		public int Number { get; init; }
		public int SerialNumber { get; init; }
		public string Source { get; init; }
		public object Value { get; init; }
	}

	/// <summary>
	/// Setting data keyed by name; an int key is the 1-based position of an entry.
	/// </summary>
	internal sealed class SettingStore
	{
		private readonly OrderedDictionary<string, object> _entries = new OrderedDictionary<string, object>();

		internal object Get(object key)
		{
			return key is int position ? _entries.GetAt(position - 1).Value : _entries[(string)key];
		}

		internal void Set(object key, object value)
		{
			if (key is int position)
			{
				_entries.SetAt(position - 1, value);
			}
			else
			{
				_entries[(string)key] = value;
			}
		}
	}

	/// <summary>
	/// Values as COM marshalling delivers them: a CurrencyWrapper as its decimal, a CurrencyWrapper[]
	/// as decimal[], an object[] element by element.
	/// </summary>
	internal static class Marshalled
	{
		internal static object Unwrap(object value)
		{
			switch (value)
			{
				case CurrencyWrapper currency:
					return currency.WrappedObject;
				case CurrencyWrapper[] currencies:
					return currencies.Select(c => (decimal)c.WrappedObject).ToArray();
				case object[] values when values.GetType() == typeof(object[]):
					return values.Select(Unwrap).ToArray();
				default:
					return value;
			}
		}
	}
}
