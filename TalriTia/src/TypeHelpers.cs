using System;
using System.Diagnostics.CodeAnalysis;

using TalriTia.Collections;

namespace TalriTia {
	public static class TypeHelpers {
		/// <summary>
		/// Keys are CLR type names without namespace; values are C# keyword names.
		/// </summary>
		public class TypeSimpleNameMap : StringDictionary {} ;
		private static TypeSimpleNameMap _TypeSimpleNameMap;

		static TypeHelpers() {
			_TypeSimpleNameMap = new TypeSimpleNameMap();
			_TypeSimpleNameMap.Add("Boolean", "bool");
			_TypeSimpleNameMap.Add("Byte", "byte");
			_TypeSimpleNameMap.Add("Char", "char");
			_TypeSimpleNameMap.Add("Decimal", "decimal");
			_TypeSimpleNameMap.Add("Double", "double");
			_TypeSimpleNameMap.Add("Int16", "short");
			_TypeSimpleNameMap.Add("Int32", "int");
			_TypeSimpleNameMap.Add("Int64", "long");
			_TypeSimpleNameMap.Add("IntPtr", "IntPtr");
			_TypeSimpleNameMap.Add("Object", "object");
			_TypeSimpleNameMap.Add("SByte", "sbyte");
			_TypeSimpleNameMap.Add("Single", "float");
			_TypeSimpleNameMap.Add("String", "string");
			_TypeSimpleNameMap.Add("UInt16", "ushort");
			_TypeSimpleNameMap.Add("UInt32", "uint");
			_TypeSimpleNameMap.Add("UInt64", "ulong");
			_TypeSimpleNameMap.Add("UIntPtr", "UIntPtr");
		}

		/// <summary>
		/// For arrays, the brackets from the first "[" on are removed before lookup and added back
		/// after, so "Int32[]" becomes "int[]" and "Int32[,]" becomes "int[,]". Names not in the
		/// map come back as Type.Name unchanged.
		/// </summary>
		public static string TypeGetSimpleName(Type t) {
			string result = t.Name;
			int i = t.IsArray ? result.IndexOf('[') : result.Length;

			if (_TypeSimpleNameMap.TryGetValue(result.Substring(0, i), out result)) {
				result += t.Name.Substring(i);
			}
			else {
				// TryGetValue resets result on a miss, so the original name has to be read again.
				result = t.Name;
			}
			return result;
		}
	}
}
