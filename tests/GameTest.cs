using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zalriro.Tests {

	// Each test starts from an empty engine world with its own data folder, and the scenes the program registers.
	public abstract class GameTest : IDisposable {

		protected readonly string dataPath;

		protected GameTest() {
			// A fresh folder per test, so one test's saved files never reach another's.
			dataPath = Path.Combine(Path.GetTempPath(), "zalriro-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dataPath);
			Host.Reset(dataPath);
			Program.RegisterScenes();
		}

		public void Dispose() {
			Host.Reset(dataPath);
			// A folder still held open is left behind rather than failing a test that passed.
			try { Directory.Delete(dataPath, true); } catch (IOException) { }
		}

		protected static void Run(params string[] commands) {
			foreach (string command in commands) {
				Host.Execute(command);
			}
		}

		protected static bool Logged(string text) {
			return Host.Log.Any(line => line.Contains(text));
		}
	}
}
