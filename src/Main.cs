using System;
using UnityEngine;

namespace Zalriro {

	public static class Program {

		public static void Main(string[] args) {
			RegisterScenes();
			Host.LoadScene("Main Menu");
			Host.Run(Console.In);
		}

		// The scenes Unity's build held: the start classes that create them (src/Start/).
		public static void RegisterScenes() {
			Start.MenuStart.Register();
			Start.LevelStart.Register();
		}
	}
}
