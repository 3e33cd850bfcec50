/*
 * Wraps the engine COM object in a designer-visible component that creates it lazily. Most public
 * members first call Initialize, which builds the engine (retrying on failure), a history wrapper,
 * and a cached list of controller wrappers with lookup maps by name and index. Refresh rebuilds
 * the list and maps from the engine's current controller names. Disposal releases the history and
 * controller wrappers only when disposing is true, then always releases the engine; after that,
 * Initialize throws ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace ORiN2.ManagedCaoSQL
{
	//-----------------------------------------------------------------------------
	/// <summary>
	///	CaoSql の Engine オブジェクトを .NET マネージド・オブジェクトでラップしたクラス．
	/// </summary>
	//-----------------------------------------------------------------------------
	[DesignTimeVisible(true)]
	public sealed class CCaoSQLEngine : Component
	{
		/// <summary>
		/// Set only once both release hooks finish without throwing. Initialize checks it and
		/// refuses to run afterwards.
		/// </summary>
		private bool _disposed = false;
		/// <summary>
		/// Set at the end of Initialize, after the controller list is built, so later calls return
		/// at once.
		/// </summary>
		private bool _initialized = false;

		/// <summary>
		/// Null before the first Initialize and after disposal, and released in
		/// DisposeUnmanagedObjects.
		/// </summary>
		private ORiN2.interop.CaoSQL.CaoSQLEngine _engine = null;
		private CCaoSQLHistory _history = null;
		/// <summary>
		/// Cached wrappers for the engine's controllers, built once per Initialize or Refresh. The
		/// two maps below point at the same wrapper objects.
		/// </summary>
		private CCaoSQLObjectList<CCaoSQLController> _controllerList = null;
		private Dictionary<string, CCaoSQLController> _controllerNameMap = new Dictionary<string, CCaoSQLController>();
		/// <summary>
		/// Keyed by each controller's Index. Controller(int) looks up here, and its int argument
		/// widens to long.
		/// </summary>
		private Dictionary<long, CCaoSQLController> _controllerIndexMap = new Dictionary<long, CCaoSQLController>();


		public CCaoSQLEngine()
		{
		}

		/// <summary>
		/// Adding to the container lets the container's disposal reach this component. A null
		/// container is skipped.
		/// </summary>
		public CCaoSQLEngine(IContainer container)
			: this()
		{
			if (container != null)
			{
				container.Add(this);
			}
		}

		[Browsable(false)]
		public bool IsDisposed
		{
			get { return _disposed; }
		}

		/// <summary>
		/// The managed hook runs only when disposing is true, the unmanaged hook runs in both
		/// cases, and base.Dispose always runs afterwards.
		/// </summary>
		sealed protected override void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				// Any exception from the hooks is swallowed. _disposed then stays false, so a
				// later Dispose call attempts the release again.
				try
				{
					if (disposing)
					{
						DisposeManagedObjects();
					}
					DisposeUnmanagedObjects();

					_disposed = true;
				}
				catch (Exception)
				{
				}

				base.Dispose(disposing);

			}
		}

		/// <summary>
		/// Does not call Initialize. It releases the cached controller wrappers and clears both
		/// maps, then rebuilds them from the engine's current names, so controllers added or
		/// removed since the last build show up afterwards.
		/// </summary>
		public void Refresh()
		{
			ReleaseControllerList();
			InitializeControllerList();
		}

		public void Initialize()
		{
			// Locking on this instance means concurrent first calls create the engine once: the
			// second caller waits, then sees _initialized and returns.
			lock (this)
			{
				// 既に廃棄されている場合は初期化できない
				if (_disposed)
				{
					throw new ObjectDisposedException("CCaoSQLEngine");
				}

				// すでに初期化されている場合は再初期化しない
				if (_initialized)
				{
					return;
				}

				// Up to three attempts. Each failure increments retryCount, and when the third
				// failure brings it to 3 the exception is rethrown. The thread sleeps 100 ms
				// between attempts, so a failing start spends about 200 ms waiting.
				int retryCount = 0;
				while (true)
				{
					try
					{
						// After a failure the catch block has released and cleared the engine, so
						// the next attempt creates a fresh one.
						if (_engine == null)
						{
							_engine = new ORiN2.interop.CaoSQL.CaoSQLEngineClass();
						}

						_history = new CCaoSQLHistory(_engine.CaoSQLHistory);
						break;
					}
					catch (Exception ex)
					{
						if (_engine != null)
						{
							// The engine is released and cleared so the next attempt starts from a
							// new instance; GC.Collect then runs a collection before the wait.
							MarshalUtil.ReleaseComObject(_engine);
							_engine = null;
							GC.Collect();
						}

						System.Diagnostics.Trace.WriteLine(ex);
						System.Diagnostics.Trace.WriteLine("ManagedCaoSQL : CaoSQLEngine create failed.");

						retryCount++;
						if (retryCount >= 3)
						{
							throw;
						}
						Thread.Sleep(100);

						System.Diagnostics.Trace.WriteLine("ManagedCaoSQL : Retry CaoSQLEngine create.");
					}
				}

				// If building the list throws, _initialized stays false and the next call runs
				// Initialize again.
				InitializeControllerList();
				_initialized = true;
			}
		}
		/// <summary>
		/// Does not clear the maps; ReleaseControllerList does that before Refresh rebuilds.
		/// ToStringArray turns a single non-array names value into one element, so it still yields
		/// one controller.
		/// </summary>
		private void InitializeControllerList()
		{
			_controllerList = new CCaoSQLObjectList<CCaoSQLController>();

			String[] controllerNames = CCaoSQLUtil.ToStringArray(_engine.ControllerNames);
			foreach (string controllerName in controllerNames)
			{
				// Each wrapper holds one COM controller fetched by name. The list owns the
				// wrappers and releases them in ReleaseControllerList.
				CCaoSQLController controller = new CCaoSQLController(_engine.Controller(controllerName));

				_controllerList.Add(controller);

				// 以下のインデックスアクセスの高速化のためのDictionaryオブジェクトの生成
				_controllerNameMap[controller.Name] = controller;
				// Assigning through the indexer means a repeated Name or Index does not throw. The
				// controller added later replaces the earlier one in the map, while both stay in
				// the list.
				_controllerIndexMap[controller.Index] = controller;
			}
		}

		#region プロパティ
		//-----------------------------------------------------------------------------
		/// <summary>
		///	CaoSQLHistoryオブジェクトを返す．
		/// </summary>
		/// <value>
		///	データタイプ :	CaoSQLHistory
		/// </value>
		//-----------------------------------------------------------------------------
		[Browsable(false)]
		public CCaoSQLHistory CaoSQLHistory
		{
			get
			{
				// Returns the same history wrapper on every call until disposal.
				Initialize();
				return _history;
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	CaoSQL オブジェクトに登録されている Controller オブジェクトの名前
		///	を文字列配列で返す
		/// </summary>
		/// <value>
		///	データタイプ :	String[]
		/// </value>
		/// <retval>
		///	配列の要素数が Controller オブジェクトの総数になる．
		/// </retval>
		//-----------------------------------------------------------------------------
		[Browsable(false)]
		public String[] ControllerNames
		{
			get
			{
				Initialize();
				// Asks the engine on each call rather than reading the cached list, so after
				// controllers change this can differ from ControllerList until Refresh runs.
				return CCaoSQLUtil.ToStringArray(_engine.ControllerNames);
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	CaoSQL オブジェクトに登録されている全 Controller オブジェクトの数
		///	を返す．
		/// </summary>
		/// <value>データタイプ : long</value>
		/// <retval>
		///	Controller オブジェクトの総数が返る．
		/// </retval>
		//-----------------------------------------------------------------------------
		[Browsable(false)]
		public int Count
		{
			get
			{
				Initialize();
				// Also read from the engine, not from the cached list.
				return _engine.Count;
			}
		}

		#endregion

		#region コレクション要素アクセスメソッド

		public System.Collections.IEnumerator GetEnumerator()
		{
			Initialize();
			// Enumerates the cached list itself. A Refresh during enumeration clears that list,
			// and the next MoveNext throws InvalidOperationException.
			return _controllerList.GetEnumerator();
		}
		#endregion

		#region コレクションオブジェクトアクセスメソッド

		//-----------------------------------------------------------------------------
		/// <summary>
		///	登録されているControllerオブジェクトのリストを取得する
		/// </summary>
		/// <value>Controllerオブジェクトのリスト</value>
		/// <seealso cref="Controller(String)"/>
		//-----------------------------------------------------------------------------
		public List<CCaoSQLController> ControllerList
		{
			get
			{
				Initialize();
				// Copies into a new List on each call, so callers can add or remove entries
				// without touching the cache. The wrapper objects themselves are shared.
				List<CCaoSQLController> list = new List<CCaoSQLController>();
				foreach (CCaoSQLController controller in _controllerList)
				{
					list.Add(controller);
				}
				return list;
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	CaoSQL の Contoroller オブジェクトを引数 index で指定されたインデックスで
		///	参照し，ユーザーに返す．
		/// </summary>
		/// <param name="index">
		///	in: インデックス値
		/// </param>
		/// <retval>
		///	Contoroller オブジェクトが返る
		/// </retval>
		/// <seealso cref="ControllerNames"/>
		/// <seealso cref="Controller(String)"/>
		//-----------------------------------------------------------------------------
		public CCaoSQLController Controller(int index)
		{
			Initialize();
			// A missing index returns null rather than throwing.
			if (_controllerIndexMap.ContainsKey(index))
			{
				return _controllerIndexMap[index];
			}
			return null;
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	CaoSQL の Contoroller オブジェクトを引数 name で指定された名前で
		///	参照し，ユーザーに返す．
		/// </summary>
		/// <param name="name">
		///	in:	Controllerの名前
		/// </param>
		/// <retval>
		///	Contoroller オブジェクトが返る
		/// </retval>
		/// <seealso cref="ControllerNames"/>
		/// <seealso cref="Controller(int)"/>
		//-----------------------------------------------------------------------------
		public CCaoSQLController Controller(String name)
		{
			Initialize();
			// Uses the dictionary's default comparison, which is case-sensitive. A missing name
			// returns null, and a null name makes ContainsKey throw ArgumentNullException.
			if (_controllerNameMap.ContainsKey(name))
			{
				return _controllerNameMap[name];
			}
			return null;
		}
		#endregion

		#region メソッド
		//-----------------------------------------------------------------------------
		/// <summary>
		///	CaoSQL オブジェクトを起動する．
		/// </summary>
		//-----------------------------------------------------------------------------
		public void Start()
		{
			Initialize();
			_engine.Start();
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	CaoSQL オブジェクトを停止する．
		/// </summary>
		//-----------------------------------------------------------------------------
		public void Stop()
		{
			Initialize();
			_engine.Stop();
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	CaoSQL オブジェクトを更新する．
		/// </summary>
		//-----------------------------------------------------------------------------
		public void Snapshot()
		{
			Initialize();
			_engine.Snapshot();
		}
		#endregion

		#region CCaoSQLExecuter
		//-----------------------------------------------------------------------------
		/// <summary>
		///	CaoSQL Engine オブジェクトの拡張メソッドを実行する
		/// </summary>
		/// <param name="bstrCmdText">
		///	in: 文字列
		/// </param>
		//-----------------------------------------------------------------------------
		public Object Execute(String bstrCmdText)
		{
			Initialize();
			try
			{
				return _engine.Execute(bstrCmdText);
			}
			catch
			{
				// Only a failing Execute("Dispose") is swallowed and reported as null. Any other
				// command's exception propagates.
				if (bstrCmdText == "Dispose")
				{
					return null;
				}
				else
				{
					throw;
				}
			}
		}
		#endregion

		#region private functions
		/// <summary>
		/// Runs only from Dispose(true). It releases the history wrapper, ignoring its errors, then
		/// the controller wrappers; the engine is left for DisposeUnmanagedObjects, which runs
		/// next.
		/// </summary>
		private void DisposeManagedObjects()
		{
			if (_history != null)
			{
				try
				{
					_history.Release();
				}
				catch
				{
				}
				_history = null;
			}
			ReleaseControllerList();
		}
		private void ReleaseControllerList()
		{
			// Clearing the maps first means lookups stop returning these wrappers even if
			// releasing the list throws.
			_controllerNameMap.Clear();
			_controllerIndexMap.Clear();
			if (_controllerList != null)
			{
				try
				{
					_controllerList.Release();
					_controllerList = null;
				}
				catch
				{
				}
			}
		}
		/// <summary>
		/// Runs on every Dispose path, releasing the engine's COM reference through MarshalUtil and
		/// clearing the field.
		/// </summary>
		private void DisposeUnmanagedObjects()
		{
			if (_engine != null)
			{
				MarshalUtil.ReleaseComObject(_engine);
				_engine = null;
			}
		}
		#endregion
	}
}
