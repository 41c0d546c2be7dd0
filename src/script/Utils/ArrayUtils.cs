/*
 * Returns true when any element of array2 occurs in array1; an empty array2 gives false.
 */
using System.Linq;

namespace SOLLETRO.Utils {

	public class ArrayUtils {

		public static bool Contains<T>(T[] array1, T[] array2) {

			for (var index = 0; index < array2.Length; index++) {
				
				if (array1.Contains(array2[index])) {
					return true;
				}
			}

			return false;
		}
	}
}
