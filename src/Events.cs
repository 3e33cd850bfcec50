using System;

namespace ORiN2.ManagedCaoSQL
{
	/// <summary>
	/// OnChangeItem のデリゲートメソッド
	/// </summary>
	public delegate void OnChangeItemEventHandler(object sender, OnChangeItemEventArgs e);
	/// <summary>
	/// OnChangeItem のコールバック関数の引数
	/// </summary>
	public class OnChangeItemEventArgs : EventArgs
	{
		/// <summary>
		/// The item may be released as soon as the handler returns.
		/// </summary>
		CCaoSQLItem _item = null;
    	
    	/// <summary>
    	/// 生成用
    	/// </summary>
    	///	<param name="item">変更されたアイテム</param>
    	///
		internal OnChangeItemEventArgs(CCaoSQLItem item)
    	{
	    	_item = item;
	    }
    	
    	/// <summary>
    	/// 変更されたアイテム
    	/// </summary>
        public CCaoSQLItem Item
        {
        	get
        	{
                return _item;
            }
    	}
    }

	/// <summary>
	/// OnChangeState のデリゲートメソッド
	/// </summary>
	public delegate void OnChangeStateEventHandler(object sender, OnChangeStateEventArgs e);
	/// <summary>
	/// OnChangeState のコールバック関数の引数
	/// </summary>
	public class OnChangeStateEventArgs : EventArgs
	{
    	private int _newVal = 0;
		
    	/// <summary>
    	/// 生成用
    	/// </summary>
    	///	<param name="newVal">新しい値</param>
    	internal OnChangeStateEventArgs(int newVal)
    	{
	    	_newVal = newVal;
	    }

    	/// <summary>
    	/// 変更後の値
    	/// </summary>
        public CaoSQLCtrlState NewVal
        {
        	get
        	{
                // The integer is cast as is; a value that is not defined in CaoSQLCtrlState still
                // comes through as an unnamed enum value.
                return (CaoSQLCtrlState)_newVal;
            }
    	}
    }

	/// <summary>
	/// OnTrigger のデリゲートメソッド
	/// </summary>
	public delegate void OnTriggerEventHandler(object sender, OnTriggerEventArgs e);
	/// <summary>
	/// OnTrigger のコールバック関数の引数
	/// </summary>
	public class OnTriggerEventArgs : EventArgs
	{
		/// <summary>
		/// The trigger ID is kept unchanged, with no check on its range.
		/// </summary>
		int _triggerId	= 0;
    	
    	/// <summary>
    	/// 生成用
    	/// </summary>
    	///	<param name="triggerId">TriggerID</param>
    	internal OnTriggerEventArgs(int triggerId)
    	{
	    	_triggerId = triggerId;
	    }
    	
    	/// <summary>
    	/// TriggerID
    	/// </summary>
        public int TriggerId
        {
        	get
        	{
                return _triggerId;
            }
    	}
    }

	/// <summary>
	/// OnMessage のデリゲートメソッド
	/// </summary>
	public delegate void OnMessageEventHandler(object sender, OnMessageEventArgs e);
	/// <summary>
	/// OnMessage のコールバック関数の引数
	/// </summary>
	public class OnMessageEventArgs : EventArgs
	{
		/// <summary>
		/// The message wraps a COM object that is released once all handlers have returned.
		/// </summary>
		CCaoMessage _message	= null;
		
    	/// <summary>
    	/// 生成用
    	/// </summary>
    	///	<param name="message">メッセージ内容</param>
    	internal OnMessageEventArgs(CCaoMessage message)
    	{
	    	_message = message;
	    }
    	
    	/// <summary>
    	/// メッセージ
    	/// </summary>
        public CCaoMessage Message
        {
        	get
        	{
                return _message;
            }
    	}
    }
}
