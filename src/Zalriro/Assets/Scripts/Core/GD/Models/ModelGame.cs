using System;
using System.Collections.Generic;
using System.Linq;
using SOLLETRO.Utils;

namespace Zalriro.GameData.Models
{
	[Serializable]
	public class ModelGame
	{
		/* Saved */
		[JSONField("worlds")]
		public World[] worlds = new World[0];
		[JSONField("playedTime")]
		public float playedTime;
		[JSONField("nbSessions")]
		public int nbSessions;
		[JSONField("player")]
		public ModelPlayer player = new ModelPlayer();

		/* Set on each load */
		public List<ModelCustomItem> customItems = new List<ModelCustomItem>();
		public World currentWorldData;
		// No level played yet in this run: a level of no id (the menu reads its id and result).
		public Level currentLevelData = new Level(string.Empty);
		public Level nextLevelData;
		public Level lastLevelSucceed;

		public ModelCustomItem GetItem(string id)
		{
			return customItems.FirstOrDefault(item => item.m_id == id);
		}
	}

	[Serializable]
	public class ModelPlayer
	{
		[JSONField("localUser")]
		public string localUser;
		[JSONField("currencyBalance")]
		public int currencyBalance;
		[JSONField("itemsBought")]
		public string[] itemsBought = new string[0];
		[JSONField("language")]
		public string language;

		public List<string> ItemBoughtList
		{
			get { return itemsBought.ToList(); }
			set { itemsBought = value.ToArray(); }
		}
	}
}
