/*
 * Copies a string's UTF-16 code units to bytes, two per char with no encoding step, and back
 * again; GetString needs an even byte count.
 */
using System;
using UnityEngine;

namespace Lib.Utils {

	public class StringUtils {

		public static byte[] GetBytes(String str) {
			
			byte[] bytes = new byte[str.Length * sizeof(Char)];

			Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
			
			return bytes;
		}

		public static String GetString(byte[] bytes) {
			
			var chars = new Char[bytes.Length / sizeof(Char)];
			
			Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
			
			return new String(chars);
		}
	}
}
