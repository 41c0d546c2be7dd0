// Stand-in for UnityEngine (values): WWWForm (a real multipart form body) and UnityException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {
	public class UnityException : Exception {
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	public class WWWForm {
		readonly List<(string name, byte[] data, string fileName, string mime)> parts = new List<(string, byte[], string, string)>();
		readonly string boundary = "zalriro-" + Guid.NewGuid().ToString("N");
		public void AddField(string fieldName, string value) { parts.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) {
			parts.Add((fieldName, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
		}
		/// <summary>
		/// The body and header are always multipart here, unlike Unity, which sends a form without
		/// binary data as application/x-www-form-urlencoded.
		/// </summary>
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { ["Content-Type"] = "multipart/form-data; boundary=\"" + boundary + "\"" }; } }
		public byte[] data {
			get {
				MemoryStream s = new MemoryStream();
				void W(string t) { byte[] b = Encoding.UTF8.GetBytes(t); s.Write(b, 0, b.Length); }
				foreach (var p in parts) {
					W("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + p.name + "\"" + (p.fileName != null ? "; filename=\"" + p.fileName + "\"\r\nContent-Type: " + p.mime : "") + "\r\n\r\n");
					s.Write(p.data, 0, p.data.Length);
					W("\r\n");
				}
				W("--" + boundary + "--\r\n");
				return s.ToArray();
			}
		}
	}
}
