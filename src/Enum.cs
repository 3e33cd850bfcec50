namespace ORiN2.ManagedCaoSQL 
{
	///<summary> 変数atype field</summary>
	public enum ItemType
	{
		/// <summary> 通常アイテム </summary>
		Normal		= 0,
		/// <summary> エイリアスアイテム </summary>
		Alias		= 1,
		/// <summary> 配列アイテム </summary>
		Array		= 2
	}
	
	/// <summary>  変数asubtype/vsubtype field </summary>
	public enum VariantType
	{
		/// <summary> VT_BOOL </summary>
		VT_BOOL					= 0,
		/// <summary> VT_I1 </summary>
		VT_I1					= 1,
		/// <summary> VT_UI1 </summary>
		VT_UI1					= 2,
		/// <summary> VT_I2 </summary>
		VT_I2					= 3,
		/// <summary> VT_UI2 </summary>
		VT_UI2					= 4,
		/// <summary> VT_I4 </summary>
		VT_I4					= 5,
		/// <summary> VT_UI4 </summary>
		VT_UI4					= 6,
		/// <summary> VT_R4 </summary>
		VT_R4					= 7,
		/// <summary> VT_R8 </summary>
		VT_R8					= 8,
		/// <summary> VT_BSTR </summary>
		VT_BSTR					= 9,
		/// <summary> VT_DATE </summary>
		VT_DATE					= 10,
		/// <summary> VT_CY </summary>
		VT_CY					= 11,
		/// <summary> VT_VARIANT </summary>
		VT_VARIANT				= 12,
	}
	
	/// <summary> CaoSQLベースでの変数アクセス属性field</summary>
	public enum ReadWriteAttribute
	{
		/// <summary> 読み込みと書き込みの両方が可能 </summary>
		ReadWrite		= 0,
		/// <summary> 読み込みのみが可能 </summary>
		ReadOnly		= 1,
		/// <summary> 書き込みのみが可能 </summary>
		WriteOnly		= 2
	}
	
	///<summary> CaoSQLControllerオブジェクトの状態量</summary>
	public enum CaoSQLCtrlState
	{
		/// <summary> トリガ連動更新状態 </summary>
		CtrlThreadTriggerUpdating	= -1,
		/// <summary> 未初期化 </summary>
		CtrlThreadUninit	= 0,
		/// <summary> 取得連動更新状態 </summary>
		CtrlThreadActivate	= 1,
		/// <summary> 更新停止中 </summary>
		CtrlThreadDeactivate	= 2,
		/// <summary> 更新エラー中 </summary>
		CtrlThreadError		= 3,
		/// <summary> 終了済み </summary>
		CtrlThreadTerminated= 4
	}

	///<summary> 変数状態量</summary>
	public enum CaoSQLItemState
	{
		/// <summary>正常</summary>
		ItemSucceeded		= 0,
		/// <summary>失敗</summary>
		ItemFailed			= 1,
		/// <summary>未定義</summary>
		ItemUndefined		= 2,
	}
	
	/// <summary>CaoSQLベースでの変数アクセス属性</summary>
	public enum CaoSQLItemAttribute
	{
		/// <summary>Get(読み込み)とPut(書き込み)に対応した項目</summary>
		ItemReadWrite	= 0, 
		/// <summary>Get（読み込み）のみに対応した項目</summary>
		ItemReadOnly	= 1, 
		/// <summary>Put(書き込み)のみに対応した項目</summary>
		ItemWriteOnly	= 2 
	}

	/// <summary>CaoSQLControllerのスキャンタイム種類</summary>
	public enum CaoSQLCtrlScantime
	{
		/// <summary>CaoSQLItem::lastScanTime値</summary>
		CtrlScanTimeLast	= 0,	
		/// <summary>CaoSQLItem::minScanTime値</summary>
		CtrlScanTimeMin		= 1,	
		/// <summary>CaoSQLItem::maxScanTime値</summary>
		CtrlScanTimeMax		= 2		
	}

    ///<summary> サーバ/クライアントの通信間隔要求属性用
    /// </summary>
	public	enum	LinkPropType
	{
		/// <summary>最終送信値を返す</summary>
		Value = 0,
		/// <summary>送信IDを返す</summary>
		ID = 1,
		/// <summary>Activation</summary>
		Activation = 2,
		/// <summary>LinkActivation</summary>
		LinkActivation = 3
	};

	///<summary> 変数強制更新種別</summary>
	public	enum	ForceChangeType
	{
		/// <summary>更新なし</summary>
		None	= 0,
		/// <summary>Read(or Peek)で更新</summary>
		Read	= 1,
		/// <summary>Write(or Poke)で更新</summary>
		Write	= 2
	};

	/// <summary>変数の親種類</summary>
	public enum CaoVariableParentType
	{
		/// <summary>CaoSQLController</summary>
		Controller	= 0,
		/// <summary>タスク名</summary>
		Task		= 1,
		/// <summary>ロボット名</summary>
		Robot		= 2,
		/// <summary>Extension名</summary>
		Extension	= 3,
		/// <summary>ファイル名</summary>
		File		= 4
	};
 
	/// <summary>算術演算子</summary>
	public enum Operator
	{
		/// <summary>破棄</summary>
		NOP	= 0,

		/// <summary>加算	</summary>
		Plus	= 1,
		/// <summary>減算	</summary>
		Minus	= 2,
		/// <summary>乗算	</summary>
		Multiple	= 3,
		/// <summary>除算	</summary>
		Divide	= 4,
		/// <summary>剰余　</summary>
		MOD	= 5,
		/// <summary>論理積</summary>
		AND	= 6,
		/// <summary>論理和</summary>
		OR	= 7,
		/// <summary>排他論理和</summary>
		XOR	= 8,
		/// <summary>左算術シフト</summary>
		LeftBitShift = 9,
		/// <summary>右算術シフト</summary>
		RightBitShift = 10,
		/// <summary>等号</summary>
		Equal	= 11, 
		/// <summary>不等号</summary>
		NotEqual	= 12,
		/// <summary>『≦』 左辺が右辺以下</summary>
		LessThanEqual	= 13,
		/// <summary>『＜』 左辺が右辺より小さい</summary>
		LessThan	= 14,
		/// <summary>『≧』 左辺が右辺以上</summary>
		GraterThanEqual	= 15,
		/// <summary>『＞』 左辺が右辺より大きい</summary>
		GraterThan	= 16,
		/// <summary>文字列結合   </summary>
		CAT		= 17,
		/// <summary>整数除算	</summary>
		IDIV		= 18,
		/// <summary>論理含意	</summary>
		IMP	= 19,
		/// <summary>べき乗	</summary>
		POW		= 20,
		/// <summary>絶対値	</summary>
		ABS		= 21,
		/// <summary>小数部除去	</summary>
		FIX		= 22,
		/// <summary>小数点以下切捨て	</summary>
		INT		= 23,
		/// <summary>値の反転	</summary>
		NEG		= 24,
		/// <summary>1の補数	</summary>
		NOT		= 25,
		/// <summary>角度の変換	</summary>
		RAD2DEG		= 26,
		/// <summary>角度の変換	</summary>
		DEG2RAD		= 27,
		/// <summary>文字列の長さ	</summary>
		LEN		= 28,
		/// <summary>先頭から指定文字列数	</summary>
		LEFT		= 29,
		/// <summary>末尾から指定文字列数	</summary>
		RIGHT		= 30
	};
}
