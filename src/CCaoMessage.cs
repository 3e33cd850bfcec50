/*
 * Read-only view over one message interface object. Each property forwards to that object at the
 * moment it is read, so nothing is cached or converted.
 */
using System;

namespace ORiN2.ManagedCaoSQL
{
	//-----------------------------------------------------------------------------
	/// <summary>
	///	ManagedCaoSQL Message クラス
	/// </summary>
	//-----------------------------------------------------------------------------
	public class CCaoMessage
	{
		private interop.CaoSQL.ICaoSQLMessage _rawCaoMessage;

		internal CCaoMessage(interop.CaoSQL.ICaoSQLMessage rawCaoMsg)
		{
			this._rawCaoMessage = rawCaoMsg;
		}

		#region プロパティ
		/// <summary>
		/// Returned as whatever object the interface yields, with no conversion to DateTime.
		/// </summary>
		public Object DateTime
		{
			get { return this._rawCaoMessage.DateTime; }
		}

		public String Description
		{
			get { return this._rawCaoMessage.Description; }
		}

		public String Destination
		{
			get { return this._rawCaoMessage.Destination; }
		}

		public int Number
		{
			get { return this._rawCaoMessage.Number; }
		}

		public int SerialNumber
		{
			get { return this._rawCaoMessage.SerialNumber; }
		}

		public String Source
		{
			get { return this._rawCaoMessage.Source; }
		}

		public Object Value
		{
			get { return this._rawCaoMessage.Value; }
		}
		#endregion
	}
}
