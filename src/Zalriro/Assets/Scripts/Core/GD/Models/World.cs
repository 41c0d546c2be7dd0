/*
 * A world's number and its levels; levels starts as an empty array in both constructors.
 */
using System;
using SOLLETRO.Utils;

namespace Zalriro.GameData.Models
{
	[Serializable]
	public class World
	{
		[JSONField("number")]
		public int number;
		[JSONField("levels")]
		public Level[] levels = new Level[0];

		public World()
		{
		}

		public World(int number)
		{
			this.number = number;
		}
	}
}
