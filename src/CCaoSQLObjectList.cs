/*
 * Keeps a list of wrapper objects and ties their lifetime to it: Remove, Clear and disposal call
 * Release on each wrapper they drop. Clear lets the first Release failure propagate, while
 * disposal ignores failures and keeps going.
 */
using System;
using System.Collections.Generic;


namespace ORiN2.ManagedCaoSQL
{
	//-----------------------------------------------------------------------------
	///	<summary>
	///	マネージドCaoSQLのマネージドコレクションクラス．内部では，ジェネリック
	///	版 List クラスを使用している．
	///	</summary>
	//-----------------------------------------------------------------------------
	internal sealed class CCaoSQLObjectList<T> : CCaoSQLBase, ICollection<T>
		where T : CCaoSQLBase
	{
		private List<T> _innerList = new List<T>();

		internal CCaoSQLObjectList()
		{
		}

		public void Add(T item)
		{
			_innerList.Add(item);
		}

		public void Clear()
		{
			ClearImpl(false);
		}

		/// <summary>
		/// With disposing false, the first failing Release stops the loop and rethrows, so the list
		/// keeps every entry, including those already released. With disposing true, failures are
		/// skipped and the list is always emptied.
		/// </summary>
		private void ClearImpl(bool disposing)
		{
			foreach (T obj in _innerList)
			{
				try
				{
					obj.Release();
				}
				catch
				{
					if (!disposing)
					{
						throw;
					}
				}
			}
			_innerList.Clear();
		}

		public bool Contains(T item)
		{
			return _innerList.Contains(item);
		}

		void ICollection<T>.CopyTo(T[] array, int arrayIndex)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public int Count
		{
			get { return _innerList.Count; }
		}

		bool ICollection<T>.IsReadOnly
		{
			get { return false; }
		}

		public bool Remove(T item)
		{
			// Release runs before the lookup, so an item not in the list is still released and the
			// method then returns false.
			item.Release();
			return _innerList.Remove(item);
		}

		#region from IEnumerable<T> 
		public System.Collections.Generic.IEnumerator<T> GetEnumerator()
		{
			return _innerList.GetEnumerator();
		}
		#endregion

		#region from IEnumerable
		//-----------------------------------------------------------------------------
		/// <summary>
		///	列挙子を取得する．
		/// </summary>
		//-----------------------------------------------------------------------------
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _innerList.GetEnumerator();
		}
		#endregion

		/// <summary>
		/// Called only from Dispose(true). It releases every element and swallows any error.
		/// </summary>
		protected override void DisposeManagedObjects()
		{
			try
			{
				ClearImpl(true);
			}
			catch (Exception)
			{
			}
		}

		protected override void DisposeUnmanagedObjects()
		{
		}
	}
}
