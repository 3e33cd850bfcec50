using System;
using System.Collections.Generic;

namespace ORiN2.ManagedCaoSQL
{
	/// <summary>
	/// OROS.SQLcommand Caoエンジン CaoSQLController の C#ラッパークラス
	/// </summary>
	public sealed partial class CCaoSQLController : CCaoSQLBase
	{
		private ORiN2.interop.CaoSQL.CaoSQLController _controller			= null;		///< CaoSQLController 2のインスタンス
		
		private OnChangeItemEventHandler			_changeItemDelg		= null;		///< OnChangeItem イベントデリゲートインスタンス
		private OnChangeStateEventHandler			_stateChangeDelg	= null;		///< OnChangeState イベントデリゲートインスタンス
		private OnTriggerEventHandler				_triggerDelg		= null;		///< OnTrigger イベントデリゲートインスタンス
		private OnMessageEventHandler				_messageDelg		= null;		///< OnMessage イベントデリゲートインスタンス
		
		private CCaoSQLObjectList<CCaoSQLItem>                _itemList		= new CCaoSQLObjectList<CCaoSQLItem>();		///< アイテムリスト
		private Dictionary<string, CCaoSQLItem>     _itemNameMap	= new Dictionary<string, CCaoSQLItem>();	///< アイテム名連想リスト
		private Dictionary<long, CCaoSQLItem>       _itemIndexMap	= new Dictionary<long, CCaoSQLItem>();		///< アイテムインデックス連想リスト

		/// <summary>
		/// CaoSQLControllerインスタンスを作成
		/// </summary>
		///
		/// <param name="controller"> CaoSQLControllerインスタンス </param>
		///
		internal CCaoSQLController(ORiN2.interop.CaoSQL.CaoSQLController controller)
		{
			_controller = controller;

			CCaoSQLItem item;
			foreach(string itemName in this.ItemNames)
			{
				// Each item wraps the COM item fetched by name and is indexed by both name and
				// Index, so Item(int) and Item(string) return the same wrapper instance.
				item = new CCaoSQLItem(_controller.Item(itemName), this);
				_itemList.Add(item);

				_itemNameMap[itemName]  = item;
				// A later item with the same Index replaces the earlier entry in this map, while
				// _itemList keeps both.
				_itemIndexMap[item.Index] = item;
			}
		}

		/// <summary>
		/// ディスポーザブルクラスの管理オブジェクト解放処理
		/// </summary>
		protected override void DisposeManagedObjects()
		{
			// アイテムリスト解放
			if(_itemList != null)
			{
				// Items are released before the controller, so their COM references go before the
				// controller's own reference is dropped; a failure here is swallowed so that
				// disposal continues.
				try{ _itemList.Release(); } catch(Exception) {}
				_itemList = null;
			}

			// イベントハンドラ解除
			if(_changeItemDelg != null)
			{
				// The invocation list is copied first, because each removal replaces the delegate,
				// and iterating the live field would skip handlers.
				Delegate[] delglist = _changeItemDelg.GetInvocationList();
				foreach(Delegate delg in delglist)
				{
					try{ OnChangeItem -= delg as OnChangeItemEventHandler; } catch(Exception) {}
				}
			}
			if(_stateChangeDelg != null)
			{
				Delegate[] delglist = _stateChangeDelg.GetInvocationList();
				foreach(Delegate delg in delglist)
				{
					try{ OnChangeState -= delg as OnChangeStateEventHandler; } catch(Exception) {}
				}
			}
			if(_triggerDelg != null)
			{
				Delegate[] delglist = _triggerDelg.GetInvocationList();
				foreach(Delegate delg in delglist)
				{
					try{ OnTrigger -= delg as OnTriggerEventHandler; } catch(Exception) {}
				}
			}
			if(_messageDelg != null)
			{
				Delegate[] delglist = _messageDelg.GetInvocationList();
				foreach(Delegate delg in delglist)
				{
					try{ OnMessage -= delg as OnMessageEventHandler; } catch(Exception) {}
				}
			}
		}

		/// <summary>
		/// ディスポーザブルクラスの非管理オブジェクト解放処理
		/// </summary>
		protected override void DisposeUnmanagedObjects()
		{
			// コントローラの解放
			if(_controller != null)
			{
				try
				{
					// Failures are ignored so that disposal still completes, and the field is
					// cleared afterwards so a second dispose skips the release.
					MarshalUtil.ReleaseComObject(_controller);
				}
				catch(Exception){}
				_controller = null;
			}
		}

		#region プロパティ
		/// <summary>
		/// アイテム数の取得
		/// </summary>
		public int Count
		{
			get
			{
				return _controller.Count;
			}
		}

		/// <summary>
		/// CaoSQLControllerの識別インデックスの取得
		/// </summary>
		public int Index
		{
			get
			{
				return _controller.Index;
			}
		}

		/// <summary>
		/// アイテム名文字列配列の取得(1オリジン)
		/// </summary>
		public string[] ItemNames
		{
			get
			{
				return CCaoSQLUtil.ToStringArray(_controller.ItemNames);
			}
		}

		/// <summary>
		/// アイテムリストの取得(1オリジン)
		/// </summary>
		public List<CCaoSQLItem> ItemList
		{
			get
			{
				// A new list is returned, so callers can change it without touching the maps or
				// _itemList.
				List<CCaoSQLItem> items = new List<CCaoSQLItem>();

				foreach(CCaoSQLItem obj in _itemList)
				{
					items.Add(obj);
				}
				
				return items;
			}
		}
		#endregion

		/// <summary>
		/// アイテムスキャンタイムの取得
		/// </summary>
		///
		/// <param name="index"> アイテムインデックス(1オリジン) </param>
		///
		/// <returns> スキャンタイム(ns) </returns>
		///
		public int GetScanTimes(int index)
		{
			// The index is 1-based, and the value is in nanoseconds as the COM engine reports it.
			return _controller.get_ScanTimes(index);
		}

		/// <summary>
		/// CaoSQLController状態量
		/// </summary>
		public int State
		{
			get
			{
				return _controller.State;
			}
		}

		/// <summary>
		/// 比較コード
		/// </summary>
		public Object Tag
		{
			get
			{
				return _controller.Tag;
			}
			set
			{
				// Decimal values are converted to currency before the COM call; other values are
				// passed as given.
				_controller.Tag = CCaoSQLUtil.ConvertDecimalToCy(value);
			}
		}

		/// <summary>
		/// detail
		/// </summary>
		public string Description
		{
			get
			{
				return _controller.Description;
			}
		}

		/// <summary>
		/// CaoSQLController名。CaoEngine.Workspaceメソッドの引数と等しい
		/// </summary>
		public string Name
		{
			get
			{
				return _controller.Name;
			}
		}

		/// <summary>
		/// 設定データ取得
		/// </summary>
		///
		/// <param name="vntName"> 設定データ名(setting.yml内でのindex, もしくは、name属性指定) </param>
		///
		/// <returns> 指定キーの設定データ </returns>
		///
		public object GetSettingData(int vntName)
		{
			return _controller.get_SettingData(vntName);
		}

		/// <summary>
		/// 設定データ取得
		/// </summary>
		///
		/// <param name="vntName"> 設定データ名(setting.yml内でのindex, もしくは、name属性指定) </param>
		///
		/// <returns> 指定キーの設定データ </returns>
		///
		public object GetSettingData(string vntName)
		{
			return _controller.get_SettingData(vntName);
		}
	
		/// <summary>
		/// 設定データ設定
		/// </summary>
		///
		/// <param name="vntName"> 設定データ名(setting.yml内でのindex, もしくは、name属性指定) </param>
		/// <param name="pvntVal"> 設定値 </param>
		///
		public void SetSettingData(int vntName, object pvntVal)
		{
			_controller.set_SettingData(vntName, pvntVal);
		}

		/// <summary>
		/// 設定データ設定
		/// </summary>
		///
		/// <param name="vntName"> 設定データ名(setting.yml内でのindex, もしくは、name属性指定) </param>
		/// <param name="pvntVal"> 設定値 </param>
		///
		public void SetSettingData(string vntName, object pvntVal)
		{
			_controller.set_SettingData(vntName, pvntVal);
		}
		
		/// <summary>
		/// CaoSQLItemリストをIEnumeratorインタフェースのforeach用に返す
		/// </summary>
		///
		public IEnumerator<CCaoSQLItem> GetEnumerator()
		{
			return _itemList.GetEnumerator();
		}

		/// <summary>
		/// 各変数オブジェクト(CaoSQLItem)を取得(1オリジン)
		/// </summary>
		///
		/// <param name="index"> アイテムインデックス(1オリジン) </param>
		///
		/// <returns> CaoSQLItemインスタンス </returns>
		///
		public CCaoSQLItem Item(int index)
		{
			// A missing index gives null instead of an exception; callers must check the result.
			if(_itemIndexMap.ContainsKey(index))
			{
				return _itemIndexMap[index];
			}
			return null;
		}

		/// <summary>
		/// 各変数オブジェクト(CaoSQLItem)を取得
		/// </summary>
		///
		/// <param name="name"> アイテム名 </param>
		///
		/// <returns> CaoSQLItemインスタンス </returns>
		///
		public CCaoSQLItem Item(string name)
		{
			// A missing name gives null; names are matched with the Dictionary's default ordinal,
			// case-sensitive comparison.
			if(_itemNameMap.ContainsKey(name))
			{
				return _itemNameMap[name];
			}
			return null;
		}

		/// <summary>
		/// 登録項目の「状態」を取得し、内部バッファを更新する
		/// </summary>
		public void Start()
		{
			_controller.Start();
		}

		/// <summary>
		/// 登録項目の「状態」の取得スレッドへの停止要求を行う
		/// </summary>
		public void Stop()
		{
			_controller.Stop();
		}

		/// <summary>
		/// 単発での変数一括取得を行う
		/// </summary>
		public void Snapshot()
		{
			_controller.Snapshot();
		}

		/// <summary>
		/// 変数を追加する
		/// </summary>
		///
		/// <param name="itemInfo"> 追加項目情報 </param>
		///
		public void AddItem(CCaoAddItemInfo itemInfo)
		{
			// The new item is read back by its name, so the ItemName in itemInfo must match the
			// name the engine stores.
			_controller.AddItem(itemInfo.GetParameter());

			// 追加したアイテムを取得して、管理リスト追加
			CCaoSQLItem item = new CCaoSQLItem(_controller.Item(itemInfo.ItemName), this);
			_itemList.Add(item);
			// The maps are keyed by what the item reports, not by the values in itemInfo.
			_itemNameMap[item.Name]  = item;
			_itemIndexMap[item.Index] = item;
		}

		/// <summary>
		/// 変数を削除する
		/// </summary>
		///
		/// <param name="vntIndex"> 有効アイテムインデックス(1オリジン) </param>
		///
		public void RemoveItem(int vntIndex)
		{
			// An unknown index is ignored silently; nothing is sent to the controller.
			CCaoSQLItem item = this.Item(vntIndex);
			if(item != null)
			{
				string itemName = item.Name;

				// 管理リストから削除
				_itemNameMap.Remove(itemName);
				// The maps are cleared before the COM removal, so if _controller.RemoveItem
				// throws, lookups no longer find the item but it stays in _itemList and is not
				// released.
				_itemIndexMap.Remove(vntIndex);
				
				// 変数削除
				_controller.RemoveItem(vntIndex);

				// アイテムコレクションから削除
				_itemList.Remove(item);
				// The wrapper is released only after it is gone from every collection, so no
				// lookup can return a released item.
				item.Release();
			}
		}

		/// <summary>
		/// 変数を削除する
		/// </summary>
		///
		/// <param name="vntIndex"> 有効アイテム名 </param>
		///
		public void RemoveItem(string vntIndex)
		{
			CCaoSQLItem item = this.Item(vntIndex);
			if(item != null)
			{
				// The index is read before any removal, since the item is released at the end.
				long itemIndex = item.Index;
				
				// 管理リストから削除
				_itemNameMap.Remove(vntIndex);
				_itemIndexMap.Remove(itemIndex);

				// 変数削除
				_controller.RemoveItem(vntIndex);

				// アイテムコレクションから削除
				_itemList.Remove(item);
				item.Release();
			}
		}

		/// <summary>
		/// コマンド実行
		/// </summary>
		///
		/// <param name="bstrCommand"> 実行命令 </param>
		/// <param name="vntParam"> 実行パラメータ </param>
		///
		/// <returns> 実行結果 </returns>
		///
		public Object Execute(string bstrCommand, Object vntParam)
		{
			// Decimal parameters are converted to currency, the same as for Tag.
			return _controller.Execute(bstrCommand, CCaoSQLUtil.ConvertDecimalToCy(vntParam));
		}
		#region OnChangeItemイベント
		/// <summary>
		///OnChangeItemイベント処理を実行
		/// </summary>
		///
		///<param name="pICSItem"> 対象のCaoSQLItem</param>
		///
		private void _controller_OnChangeItem(global::ORiN2.interop.CaoSQL.CaoSQLItem pICSItem)
		{
			if(_changeItemDelg != null)
			{
				// A temporary wrapper is made for each event; it is not the instance held in
				// _itemList.
				CCaoSQLItem caoSqlItem = null;
				try
				{
					// CaoSQLItemを生成
				    caoSqlItem = new CCaoSQLItem(pICSItem, this);

					// The second check covers handlers removed while the wrapper was being
					// created.
					if(_changeItemDelg != null)
					{
				        // イベント生成
						OnChangeItemEventArgs args = new OnChangeItemEventArgs(caoSqlItem);

				        _changeItemDelg(this, args);
				    }
				}
			    finally
			    {
			        if(caoSqlItem != null)
			        {
			            // The wrapper is released as soon as the handlers return, so handlers must
			            // not keep args.Item afterwards.
			            caoSqlItem.Release();
			        }
				}
			}
		}
		#endregion
		
		#region OnMessageイベント
		/// <summary>
		///OnMessageイベント処理を実行
		/// </summary>
		///
		///<param name="pMsg"> 対象の CaoSQLMessage</param>
		///
		private void _controller_OnMessage(global::ORiN2.interop.CaoSQL.ICaoSQLMessage pMsg)
		{
			// OnMessageイベントであることを判断
			if(_messageDelg != null)
			{
				// メッセージ生成
				OnMessageEventArgs args = new OnMessageEventArgs(new CCaoMessage(pMsg));
				
				// Handler exceptions still propagate, but the finally block releases the COM
				// message first.
				try
				{
					// OnMessageイベント処理を実行
					_messageDelg(this, args);
				}
				finally
				{
					// COMメッセージ解放
					try
					{
						// The message is released after the handlers return, so a CCaoMessage kept
						// past the handler refers to a released object.
						MarshalUtil.ReleaseComObject(pMsg);
					}
					catch {}
			    }
			}
		}
		#endregion
		
		#region OnTriggerイベント
		/// <summary>
		///OnTriggerイベント処理を実行
		/// </summary>
		///
		///<param name="lTriggerId"> 対象のTriggerId</param>
		///
		private void _controller_OnTrigger(int lTriggerId)
		{
			if(_triggerDelg != null)
			{
				// Trigger and state events pass the raw integer values, and no COM objects need
				// releasing.
				_triggerDelg(this, new OnTriggerEventArgs(lTriggerId));
			}
		}
		#endregion
		
		#region OnChangeStateイベント
		/// <summary>
		///OnChangeStateイベント処理を実行
		/// </summary>
		///
		///<param name="lNewVal"> 対象のlNewVal</param>
		///
		private void _controller_OnChangeState(int lNewVal)
		{
			if(_stateChangeDelg != null)
			{
				_stateChangeDelg(this, new OnChangeStateEventArgs(lNewVal));
			}
		}
		#endregion

	}
}
