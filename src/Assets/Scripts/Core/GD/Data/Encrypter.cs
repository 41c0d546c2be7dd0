using Lib.Utils;

namespace SOLLETRO.Security
{
	// Hands on to EncryptUtils (AES-256 CBC, PKCS7, the IV in front of the data, all in Base64).
	public class Encrypter
	{
		/// <summary>
		/// Forwards to EncryptUtils unchanged.
		/// </summary>
		public static string Encrypt(string toEncrypt)
		{
			return EncryptUtils.Encrypt(toEncrypt);
		}

		/// <summary>
		/// GLAdvertisements catches any exception thrown here and falls back to a default.
		/// </summary>
		public static string Decrypt(string toDecrypt)
		{
			return EncryptUtils.Decrypt(toDecrypt);
		}
	}
}
