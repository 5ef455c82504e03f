using System;

namespace TalriTia {

	/// <summary>Various helpers for arrays</summary>
	public static class ArrayHelpers {

		/// <summary>Concatenates multiple arrays into a single.</summary>
		/// <typeparam name="T">Array type</typeparam>
		/// <param name="p">Arrays to be concatenated into single.</param>
		/// <returns>Resulting array</returns>
		public static T[] Concat<T>(params T[][] p) {
			// Null or all-empty input yields null rather than an empty array, so callers must
			// check the result.
			T[] res = null;
			if (p != null) {
				int alen = 0;
				foreach (T[] tarr in p) {
					if (tarr != null)
						alen += tarr.Length;
				}
				if (alen > 0) {
					res = new T[alen];
					int j2 = 0;
					// Primitive element types use a bulk Array.Copy; all others are copied one
					// element at a time.
					bool ispr = typeof(T).IsPrimitive;
					foreach (T[] tarr in p) {
						if (tarr != null) {
							int len = tarr.Length;
							if (len > 0) {
								if (ispr) {
									Array.Copy(tarr, 0, res, j2, len);
									j2 += len;
								} else
									for (int j = 0; j < len; j++) res[j2++] = tarr[j];
							}
						}
					}
				}
			}
			return res;
		}
	}
}
