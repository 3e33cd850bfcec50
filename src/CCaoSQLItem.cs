using System;


namespace ORiN2.ManagedCaoSQL
{
	//-----------------------------------------------------------------------------
	/// <summary>
	/// CaoSQL の Item オブジェクトを .NET マネージド・オブジェクトでラップし
	///	たクラス．
	/// </summary>
	//-----------------------------------------------------------------------------
	public sealed class CCaoSQLItem : CCaoSQLBase
	{
		private ORiN2.interop.CaoSQL.CaoSQLItem _item;
		private CCaoSQLController _parent;

		/// <summary>
		/// Takes over the COM item reference, which is released on dispose. The parent controller
		/// is only referenced, not owned.
		/// </summary>
		internal CCaoSQLItem(ORiN2.interop.CaoSQL.CaoSQLItem item, CCaoSQLController parent)
		{
			_item = item;
			_parent = parent;
		}

		#region プロパティ
		//-----------------------------------------------------------------------------
		/// <summary>
		///	Item の親である Controller を返す．
		/// </summary>
		/// <value>データタイプ : CCaoSQLController</value>
		//-----------------------------------------------------------------------------
		public CCaoSQLController ParentController
		{
			get
			{
				return _parent;
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	Item に対し，今回読んだ値を取得／設定する．
		/// </summary>
		/// <value>データタイプ : VARIANT</value>
		//-----------------------------------------------------------------------------
		public object Value
		{
			get
			{
				return _item.Value;
			}

			set
			{
				// Decimal values, and decimal arrays or lists, are wrapped as COM currency before
				// the write. All other values pass through unchanged.
				_item.Value = CCaoSQLUtil.ConvertDecimalToCy(value);
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	Item に対し，一つ前に読んだ値を返す．
		/// </summary>
		/// <value>データタイプ : VARIANT</value>
		//-----------------------------------------------------------------------------
		public object PrevValue
		{
			get
			{
				return _item.PrevValue;
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	Item に対し，アクティベーションフラグを設定または取得する。
		/// </summary>
		/// <value>データタイプ : VARIANT_BOOL</value>
		//-----------------------------------------------------------------------------
		public bool Activation
		{
			get
			{
				return _item.Activation;
			}
			set
			{
				_item.Activation = value;
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	Item の取得時刻を返す．
		/// </summary>
		/// <value>データタイプ : DATE</value>
		//-----------------------------------------------------------------------------
		public DateTime DateTime
		{
			get
			{
				// Convert.ToDateTime throws if the COM value is not convertible. A null value
				// yields DateTime.MinValue.
				return Convert.ToDateTime(_item.DateTime);
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	Item のインデックスを返す．
		/// </summary>
		/// <value>データタイプ : long</value>
		//-----------------------------------------------------------------------------
		public int Index
		{
			get
			{
				return _item.Index;
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	Item のリンク実行を設定または取得する．
		/// </summary>
		/// <value>データタイプ : VARIANT_BOOL</value>
		//-----------------------------------------------------------------------------
		public bool LinkActivation
		{
			get
			{
				return _item.LinkActivation;
			}
			set
			{
				_item.LinkActivation = value;
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	Item の読み取り時刻（マイクロ秒）を返す．
		/// </summary>
		/// <value>データタイプ : long</value>
		//-----------------------------------------------------------------------------
		public int Microsecond
		{
			get
			{
				return _item.Microsecond;
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	Item の読み取り状態を返す．
		/// </summary>
		/// <value>データタイプ : CaoVariableState</value>
		//-----------------------------------------------------------------------------
		public int State
		{
			get
			{
				return _item.State;
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	Item のユーザタグを設定または取得する．
		/// </summary>
		/// <value>データタイプ : VARIANT</value>
		//-----------------------------------------------------------------------------
		public object Tag
		{
			get
			{
				return _item.Tag;
			}
			set
			{
				_item.Tag = CCaoSQLUtil.ConvertDecimalToCy(value);
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	Item に対し，lDelay で指定した値だけ遅延させて書き込む．
		///	現在設定されているライトモードは制御しない．
		/// </summary>
		/// <param name="lDelay">
		///	in: 値を書き込むまでの時間（ミリ秒）
		/// </param>
		/// <param name="obj">
		///	in: 書き込む値
		/// </param>
		//-----------------------------------------------------------------------------
		public void SetValueEx(int lDelay, object obj)
		{
			// The delay is in milliseconds. The value is converted the same way as the Value
			// setter.
			_item.set_ValueEx(lDelay, CCaoSQLUtil.ConvertDecimalToCy(obj));
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	Item のアトリビュート情報を返す．
		/// </summary>
		/// <value>データタイプ : long</value>
		/// <retval>
		///	Item の累積アクセス回数（ライト／リード回数）が返る．
		/// </retval>
		//-----------------------------------------------------------------------------
		public int Attribute
		{
			get
			{
				return _item.Attribute;
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	Item の Description 文字列（記述文字列）を返す．
		/// </summary>
		/// <value>データタイプ : BSTR</value>
		//-----------------------------------------------------------------------------
		public string Description
		{
			get
			{
				return _item.Description;
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	Item 配列に格納されているの要素を取り出す．
		///	Item が１次元配列の場合，index1 のみ有効．
		///	Item が２次元配列の場合，index1，index2が有効．
		///	Item が３次元配列の場合，index1，index2，index3が有効．
		/// </summary>
		/// <param name="index1">
		///	in: １次元目のインデックス
		/// </param>
		/// <param name="index2">
		///	in: ２次元目のインデックス
		/// </param>
		/// <param name="index3">
		///	in: ３次元目のインデックス
		/// </param>
		/// <retval>
		///	Item 配列の指定したインデックスの値が返る．
		/// </retval>
		//-----------------------------------------------------------------------------
		public object GetElement(int index1, int index2, int index3)
		{
			return _item.get_Element(index1, index2, index3);
		}

		//-----------------------------------------------------------------------------
		/// <summary>
		///	Item 配列の要素を，引数 pVal で指定した値に更新する．
		///	Item が１次元配列の場合，index1 のみ有効．
		///	Item が２次元配列の場合，index1，index2が有効．
		///	Item が３次元配列の場合，index1，index2，index3が有効．
		/// </summary>
		/// <param name="index1">
		///	in: １次元目のインデックス
		/// </param>
		/// <param name="index2">
		///	in: ２次元目のインデックス
		/// </param>
		/// <param name="index3">
		///	in: ３次元目のインデックス
		/// </param>
		/// <param name="pVal">
		///	in: 設定する値
		/// </param>
		//-----------------------------------------------------------------------------

		public void SetElement(int index1, int index2, int index3, object pVal)
		{
			// The element value is converted to currency the same way as Value.
			_item.set_Element(index1, index2, index3, CCaoSQLUtil.ConvertDecimalToCy(pVal));
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	Item の ID（変数ID）を設定または取得する。
		/// </summary>
		/// <value>データタイプ : VARIANT</value>
		//-----------------------------------------------------------------------------
		public object ID
		{
			get
			{
				return _item.ID;
			}
			set
			{
				_item.ID = CCaoSQLUtil.ConvertDecimalToCy(value);
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	Item に設定されているリンク情報を返す．
		///	リンクが設定されていない場合，NULLが返る．
		/// </summary>
		/// <value>データタイプ : VARIANT</value>
		//-----------------------------------------------------------------------------
		public object LinkItemNames
		{
			get
			{
				return _item.LinkItemNames;
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	Item の名前を返す．
		/// </summary>
		/// <value>データタイプ : BSTR</value>
		//-----------------------------------------------------------------------------
		public string Name
		{
			get
			{
				return _item.Name;
			}
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	CODESYS 3 に特有な Category や Variable の設定値を取得する。
		/// </summary>
		/// <param name="vntName">
		///	in: 取得したい設定の ID．
		/// </param>
		/// <retval>
		///	設定値が返る
		/// </retval>
		//-----------------------------------------------------------------------------
		public object GetSettingData(int vntName)
		{
			// The int and string overloads both pass the key to the same COM accessor without
			// conversion.
			return _item.get_SettingData(vntName);
		}
		public object GetSettingData(string vntName)
		{
			return _item.get_SettingData(vntName);
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	CODESYS 3 に特有な Category や Variable の設定値を変更する。
		/// </summary>
		/// <param name="vntName">
		///	in: 変更したい設定の ID．
		/// </param>
		/// <param name="pvntVal">
		///	in: 設定する値
		/// </param>
		//-----------------------------------------------------------------------------
		public void SetSettingData(int vntName, object pvntVal)
		{
			// The value is passed as is, with no decimal-to-currency conversion, unlike Value, Tag
			// and ID.
			_item.set_SettingData(vntName, pvntVal);
		}
		public void SetSettingData(string vntName, object pvntVal)
		{
			_item.set_SettingData(vntName, pvntVal);
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	Item の値をリフレッシュする．
		/// </summary>
		//-----------------------------------------------------------------------------
		public void Snapshot()
		{
			_item.Snapshot();
		}

		#endregion

		#region from CCaoSQLBase
		/// <summary>
		/// The item owns no managed wrappers. The parent controller belongs to its owner and is not
		/// released here.
		/// </summary>
		protected override void DisposeManagedObjects()
		{
		}

		protected override void DisposeUnmanagedObjects()
		{
			// The null check makes repeated calls harmless. Release failures are swallowed so
			// disposal never throws, and the field is cleared either way.
			if (_item != null)
			{
				try
				{
					MarshalUtil.ReleaseComObject(_item);
				}
				catch
				{
				}
				_item = null;
			}
		}
		#endregion
	}
}
