namespace ORiN2.ManagedCaoSQL
{
	//-----------------------------------------------------------------------------
	/// <summary>
	///	.NET マネージドな CaoSQL オブジェクトの基底クラス．
	/// </summary>
	/// <remarks>
	///	Dispose() による廃棄をサポートしているので，適切に廃棄する．
	/// </remarks>
	//-----------------------------------------------------------------------------
	public abstract class CCaoSQLBase
	{
		/// <summary>
		/// Becomes true once cleanup has run, so a later Release() or the finalizer does nothing a
		/// second time.
		/// </summary>
		private bool _disposed = false;

		//-----------------------------------------------------------------------------
		/// <summary>
		///	Dispose() 時の派生クラス向けフック関数
		/// </summary>
		/// <remarks>
		/// Dispose(true) の時だけ呼ばれる
		/// </remarks>
		//-----------------------------------------------------------------------------
		protected abstract void DisposeManagedObjects();

		//-----------------------------------------------------------------------------
		/// <summary>
		///	Dispose() 時の派生クラス向けフック関数
		/// </summary>
		/// <remarks>
		/// Dispose(true) と Dispose(false) の両方で呼ばれる．
		/// </remarks>
		//-----------------------------------------------------------------------------
		protected abstract void DisposeUnmanagedObjects();

		public CCaoSQLBase()
		{
		}

		~CCaoSQLBase()
		{
			// Finalizer path: only the unmanaged hook runs, because other managed wrappers may
			// already have been finalized.
			Dispose(false);
		}
		internal void Release()
		{
			Dispose(true);
		}
		protected void Dispose(bool disposing)
		{
			// Managed cleanup runs only on the Release path. Unmanaged cleanup runs on both paths,
			// and always after managed cleanup.
			if (!_disposed)
			{
				if (disposing)
				{
					DisposeManagedObjects();
				}
				DisposeUnmanagedObjects();
				_disposed = true;
			}
		}
	}

}
