using System;
using System.IO;
using SOLLETRO.Security;
using SOLLETRO.Utils;

namespace SOLLETRO.Data
{
	// Writes an object to a file as encrypted JSON, then hands the encrypted text to the callback. Runs at once, on the caller's thread.
	public class SaveJob
	{
		public object ObjectToSave { get; set; }
		public string Path { get; set; }
		public Action<string> Callback { get; set; }

		public void Start()
		{
			string encrypted = Encrypter.Encrypt(JSONCoder.Serialize(ObjectToSave));
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path)));
			File.WriteAllText(Path, encrypted);
			if (Callback != null)
			{
				Callback(encrypted);
			}
		}
	}
}
