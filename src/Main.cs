using System;
using UnityEngine;

namespace Zalriro {

	public static class Program {

		public static void Main(string[] args) {
			Application.LoadLevel("Main Menu");
			Host.Run(Console.In);
		}
	}
}
