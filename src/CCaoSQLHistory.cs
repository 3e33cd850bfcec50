using System;


namespace ORiN2.ManagedCaoSQL
{
	//-----------------------------------------------------------------------------
	/// <summary>
	/// CaoSQL の History オブジェクトを .NET マネージド・オブジェクトでラップしたクラス．
	/// </summary>
	//-----------------------------------------------------------------------------
	public sealed class CCaoSQLHistory : CCaoSQLBase
	{
		private ORiN2.interop.CaoSQL.CaoSQLHistory _history;

		/// <summary>
		/// Takes over the COM history reference, which is released on dispose.
		/// </summary>
		internal CCaoSQLHistory(ORiN2.interop.CaoSQL.CaoSQLHistory history)
		{
			_history = history;
		}

		#region メソッド
		//-----------------------------------------------------------------------------
		/// <summary>
		///	HistoryDatabase 文字列を返す．
		/// </summary>
		/// <param name="index">
		///	in:	インデックス値
		/// </param>
		//-----------------------------------------------------------------------------
		public string GetConnectionString(int index)
		{
			// The index is passed to COM unchecked, so range errors surface from COM.
			return _history.get_ConnectionString(index);
		}
		#endregion
		#region プロパティ
		//-----------------------------------------------------------------------------
		/// <summary>
		///	ランタイム上でヒストリー機能が動作しているかを参照する．
		/// </summary>
		/// <value>データタイプ : VARIANT_BOOL</value>
		/// <retval>
		///	VARIANT_TRUE ... 動作中
		///	VARIANT_FALSE...停止中
		///	</retval>
		//-----------------------------------------------------------------------------
		public bool Enable
		{
			get { return _history.Enable; }
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	アトリビュートのレコード数を返す．
		/// </summary>
		/// <param name="index">
		///	in:	インデックス値
		/// </param>
		/// <value>データタイプ : long</value>
		//-----------------------------------------------------------------------------
		public int GetMaxRecord(int index)
		{
			return _history.get_MaxRecord(index);
		}
		//-----------------------------------------------------------------------------
		/// <summary>
		///	テーブル名を返す．
		/// </summary>
		/// <param name="index">
		///	in:	インデックス値
		/// </param>
		//-----------------------------------------------------------------------------
		public string GetTableName(int index)
		{
			return _history.get_TableName(index);
		}
		#endregion

		#region メソッド
		//-----------------------------------------------------------------------------
		/// <summary>
		///	CaoSQLHistory オブジェクトのメソッド．
		/// </summary>
		/// <param name="bstrCmdText">
		///	in: 文字列
		/// </param>
		//-----------------------------------------------------------------------------
		public Object Execute(String bstrCmdText)
		{
			// The command result is returned as the raw COM value.
			return _history.Execute(bstrCmdText);
		}
		#endregion

		#region from CCaoSQLBase
		protected override void DisposeManagedObjects()
		{
		}

		protected override void DisposeUnmanagedObjects()
		{
			// Release failures are swallowed so disposal never throws. The field is cleared either
			// way, so repeat calls do nothing.
			if (_history != null)
			{
				try
				{
					MarshalUtil.ReleaseComObject(_history);
				}
				catch
				{
				}
				_history = null;
			}
		}
		#endregion
	}
}
