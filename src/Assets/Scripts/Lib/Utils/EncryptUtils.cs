/*
 * Encrypts strings with Rijndael in CBC mode with PKCS7 padding under a fixed UTF-8 key. Encrypt
 * emits Base64 of the IV followed by the ciphertext, and Decrypt splits that same layout apart, so
 * Decrypt only accepts output shaped like Encrypt's.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Lib.Utils {

	public class EncryptUtils : MonoBehaviour {

		public static String Encrypt(String toEncrypt) {
			
			var key = Encoding.UTF8.GetBytes("REPLACE_WITH_32_BYTE_SECRET_KEY!");
			var data = Encoding.UTF8.GetBytes(toEncrypt);
			var algorithm = new RijndaelManaged();

			algorithm.Key = key;
			algorithm.Mode = CipherMode.CBC;
			algorithm.Padding = PaddingMode.PKCS7;

			var encryptor = algorithm.CreateEncryptor();
			var encrypted = encryptor.TransformFinalBlock(data, 0, data.Length);

			// Reading IV after encrypting returns the random IV the algorithm generated; it is
			// prefixed to the output because Decrypt needs it.
			var iv = algorithm.IV;
			var result = new byte[iv.Length + encrypted.Length];
			Buffer.BlockCopy(iv, 0, result, 0, iv.Length);
			Buffer.BlockCopy(encrypted, 0, result, iv.Length, encrypted.Length);

			return Convert.ToBase64String(result, 0, result.Length);
		}

		public static String Decrypt(String toDecrypt) {
		
			var key = Encoding.UTF8.GetBytes("REPLACE_WITH_32_BYTE_SECRET_KEY!");
			var data = Convert.FromBase64String(toDecrypt);
			var algorithm = new RijndaelManaged();

			algorithm.Key = key;
			algorithm.Mode = CipherMode.CBC;
			algorithm.Padding = PaddingMode.PKCS7;

			// With the default 128-bit block size this is 16 bytes, the length of the IV prefix.
			var ivLength = algorithm.BlockSize / 8;

			// Input shorter than one IV returns an empty string instead of throwing.
			if (data.Length < ivLength) {
				return String.Empty;
			}

			var iv = new byte[ivLength];
			Buffer.BlockCopy(data, 0, iv, 0, ivLength);
			algorithm.IV = iv;

			var decryptor = algorithm.CreateDecryptor();
			var decrypted = decryptor.TransformFinalBlock(data, ivLength, data.Length - ivLength);

			return Encoding.UTF8.GetString(decrypted);
		}
	}
}
