using System;

namespace ORiN2.ManagedCaoSQL
{
	/// <summary>
	/// OROS.SQLcommand Caoエンジン CaoSQLController の C#ラッパークラス (イベント)
	/// </summary>
	public sealed partial class CCaoSQLController
	{
		/// <summary>
		/// アイテムの値が変化した
		/// </summary>
		public event OnChangeItemEventHandler OnChangeItem
		{
			add { AddHandler(ref _changeItemDelg, value, () => _controller.OnChangeItem += _controller_OnChangeItem); }
			remove { RemoveHandler(ref _changeItemDelg, value, () => _controller.OnChangeItem -= _controller_OnChangeItem); }
		}

		/// <summary>
		/// CaoSQLController の状態が変化した
		/// </summary>
		public event OnChangeStateEventHandler OnChangeState
		{
			add { AddHandler(ref _stateChangeDelg, value, () => _controller.OnChangeState += _controller_OnChangeState); }
			remove { RemoveHandler(ref _stateChangeDelg, value, () => _controller.OnChangeState -= _controller_OnChangeState); }
		}

		/// <summary>
		/// トリガが発生した
		/// </summary>
		public event OnTriggerEventHandler OnTrigger
		{
			add { AddHandler(ref _triggerDelg, value, () => _controller.OnTrigger += _controller_OnTrigger); }
			remove { RemoveHandler(ref _triggerDelg, value, () => _controller.OnTrigger -= _controller_OnTrigger); }
		}

		/// <summary>
		/// メッセージを受信した
		/// </summary>
		public event OnMessageEventHandler OnMessage
		{
			add { AddHandler(ref _messageDelg, value, () => _controller.OnMessage += _controller_OnMessage); }
			remove { RemoveHandler(ref _messageDelg, value, () => _controller.OnMessage -= _controller_OnMessage); }
		}

		/// <summary>
		/// The first handler hooks the COM controller's event.
		/// </summary>
		private static void AddHandler<T>(ref T delg, T value, Action hook) where T : Delegate
		{
			if(delg == null)
			{
				hook();
			}
			delg = (T)Delegate.Combine(delg, value);
		}

		/// <summary>
		/// Removing the last handler unhooks the COM controller's event.
		/// </summary>
		private static void RemoveHandler<T>(ref T delg, T value, Action unhook) where T : Delegate
		{
			if(delg != null)
			{
				delg = (T)Delegate.Remove(delg, value);
				if(delg == null)
				{
					unhook();
				}
			}
		}
	}
}
