/*
 * Prepares values that cross to and from COM. ToStringArray flattens a returned value into
 * strings. ConvertDecimalToCy rewrites outgoing values, wrapping each decimal in CurrencyWrapper
 * so it marshals as a currency value. It walks decimal[] and object[] element by element and first
 * turns list objects into arrays.
 */
using System;
using System.Collections.Generic;

namespace ORiN2.ManagedCaoSQL
{
	public static class CCaoSQLUtil
	{
		/// <summary>
		/// An array gives one string per element: an object[] of 1, "a" and null yields "1", "a"
		/// and an empty string. Any other value, null included, gives a one-element array.
		/// </summary>
		public static string[] ToStringArray(Object obj)
		{
			if (obj is System.Array)
			{
				System.Array array = (System.Array)obj;
				string[] ret = new string[array.Length];
				for (int i = 0; i < array.Length; ++i)
				{
					ret[i] = Convert.ToString(array.GetValue(i));
				}
				return ret;
			}
			else
			{
				return new string[] { Convert.ToString(obj) };
			}
		}

		public static Object ConvertDecimalToCy(Object obj)
		{
			// Works on a local copy of the reference, so the caller's variable is never changed.
			// The result may be a different object.
			Object ret = obj;
			ConvertDecimalToCy(ref ret);
			return ret;
		}

		private static void ConvertDecimalToCy(ref Object obj)
		{
			if (obj == null)
			{
				return;
			}

			if (obj is Array)
			{
				// Only decimal[] and object[] are rewritten. Other arrays, such as double[] or
				// int[], come back unchanged.
				if (obj.GetType() == typeof(decimal[]))
				{
					decimal[] vals = (decimal[])obj;

					System.Runtime.InteropServices.CurrencyWrapper[] retVals
						= new System.Runtime.InteropServices.CurrencyWrapper[vals.Length];
					for (int i = 0; i < vals.Length; ++i)
					{
						retVals[i] = new System.Runtime.InteropServices.CurrencyWrapper(vals[i]);
					}
					obj = retVals;
				}
				else if (obj.GetType() == typeof(object[]))
				{
					object[] vals = (Object[])obj;

					object[] retVals = new Object[vals.Length];
					for (int i = 0; i < vals.Length; ++i)
					{
						// Each element goes through the public overload, so nested arrays and
						// lists inside an object[] are converted too. The input array itself is
						// not modified.
						retVals[i] = ConvertDecimalToCy(vals[i]);
					}
					obj = retVals;
				}
			}
			else
			{
				bool isList = false;
				// 既定の設定(object[] に全置換).
				Type listItemType = typeof(object);
				int listCount = 0;
				System.Reflection.PropertyInfo itemGetter = null;
				bool isGenerics = false;
				Type[] interfaces = obj.GetType().GetInterfaces();
				// When a type implements both IList and IList<T>, the generic match wins, because
				// finding it overwrites any IList settings and ends the loop.
				foreach (System.Type interfaceType in interfaces)
				{
					// ArrayList の類は object[] に全置換する
					// (Object[] が返ることを期待されたCaoSQLユーザを救済する).
					if (interfaceType == typeof(System.Collections.IList))
					{
						isList = true;
						listCount = ((System.Collections.IList)obj).Count;
						itemGetter = interfaceType.GetProperty("Item", typeof(Object));
					}
					// ジェネリックなクラスは，要素の型に束縛された配列に置換する
					// (List<double> という指定をされた CaoSQLユーザを救済する).
					else if (interfaceType.IsGenericType
						&& interfaceType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IList<>))
					{
						isList = true;
						listItemType = interfaceType.GetGenericArguments()[0];
						itemGetter = interfaceType.GetProperty("Item", listItemType);
						isGenerics = true;
						break;
					}
				}
				// ジェネリック系だった場合，Count だけは IList<> には存在しないので，
				// 改めて ICollection<> から情報を取得しておく.
				if (isGenerics)
				{
					foreach (System.Type interfaceType in interfaces)
					{
						if (interfaceType.IsGenericType
							&& interfaceType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.ICollection<>)
							&& interfaceType.GetGenericArguments()[0] == listItemType)
						{
							System.Reflection.PropertyInfo prop = interfaceType.GetProperty("Count", typeof(int));
							listCount = (int)prop.GetValue(obj, null);
							break;
						}
					}
				}
				if (isList)
				{
					// For example, a List<decimal> of 1.5 and 2 becomes a two-element decimal[],
					// which the recursive call turns into a CurrencyWrapper[]. An ArrayList
					// becomes an object[] whose elements are then converted one by one.
					Array retVals = Array.CreateInstance(listItemType, listCount);
					for (int i = 0; i < listCount; ++i)
					{
						retVals.SetValue(itemGetter.GetValue(obj, new object[] { i }), i);
					}
					obj = ConvertDecimalToCy(retVals);
				}
				// 普通の単体な値の場合の decimal.
				else if (obj is decimal)
				{
					// Any other non-list value that is not a decimal, such as a string or an int,
					// passes through unchanged.
					obj = new System.Runtime.InteropServices.CurrencyWrapper(obj);
				}
			}
		}
	}
}
