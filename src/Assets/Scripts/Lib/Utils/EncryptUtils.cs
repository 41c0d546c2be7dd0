using System;
using SOLLETRO.Security;
using UnityEngine;

namespace Lib.Utils {

	public class EncryptUtils : MonoBehaviour {

		public static String Encrypt(String toEncrypt) {
			return Encrypter.Encrypt(toEncrypt);
		}

		public static String Decrypt(String toDecrypt) {
			return Encrypter.Decrypt(toDecrypt);
		}
	}
}
