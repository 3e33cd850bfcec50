using System;

namespace ORiN2.ManagedCaoSQL
{
	internal static class MarshalUtil
	{
		//-----------------------------------------------------------------------------
		//	COMオブジェクトを切り離す。
		/// <summary>
		///	Wrapper the static method of Marshal.ReleaseComObject().
		/// </summary>
		/// <param name="obj">
		///	in: COM object.
		/// </param>
		/// <exception cref="ArgumentException">
		/// When unsufficient argument.
		/// </exception>
		//-----------------------------------------------------------------------------
		public static Int32 ReleaseComObject(System.Object obj)
		{
			// Returns the remaining reference count of the runtime callable wrapper. Zero means
			// the wrapper has let go of the COM object; an object that is not a COM object holds
			// none.
			return System.Runtime.InteropServices.Marshal.IsComObject(obj) ? System.Runtime.InteropServices.Marshal.ReleaseComObject(obj) : 0;
		}
	}
}
