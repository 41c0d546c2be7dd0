using System;
using System.Security.Cryptography;
using System.Text;

namespace SOLLETRO.Security
{
	// AES-256 (CBC, PKCS7) with a fresh IV written in front of the data, all in Base64.
	public class Encrypter
	{
		protected const string KEY = "REPLACE_WITH_32_BYTE_SECRET_KEY!";

		public static string Encrypt(string toEncrypt)
		{
			using (Aes algorithm = Create())
			{
				byte[] data = Encoding.UTF8.GetBytes(toEncrypt);
				byte[] encrypted = algorithm.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
				byte[] result = new byte[algorithm.IV.Length + encrypted.Length];
				Buffer.BlockCopy(algorithm.IV, 0, result, 0, algorithm.IV.Length);
				Buffer.BlockCopy(encrypted, 0, result, algorithm.IV.Length, encrypted.Length);
				return Convert.ToBase64String(result);
			}
		}

		public static string Decrypt(string toDecrypt)
		{
			using (Aes algorithm = Create())
			{
				byte[] data = Convert.FromBase64String(toDecrypt);
				int ivLength = algorithm.BlockSize / 8;
				if (data.Length < ivLength)
				{
					return string.Empty;
				}
				byte[] iv = new byte[ivLength];
				Buffer.BlockCopy(data, 0, iv, 0, ivLength);
				algorithm.IV = iv;
				byte[] decrypted = algorithm.CreateDecryptor().TransformFinalBlock(data, ivLength, data.Length - ivLength);
				return Encoding.UTF8.GetString(decrypted);
			}
		}

		static Aes Create()
		{
			Aes algorithm = Aes.Create();
			algorithm.Key = Encoding.UTF8.GetBytes(KEY);
			algorithm.Mode = CipherMode.CBC;
			algorithm.Padding = PaddingMode.PKCS7;
			return algorithm;
		}
	}
}
