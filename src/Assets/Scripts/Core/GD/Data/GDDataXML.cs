/*
 * XML shapes of game data: WorldXML maps a World element, with its number attribute and its list
 * of Level children, and UserItemsXML reads the CustomItems list from a TextAsset under Resources.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using Zalriro.GameData.Models;

namespace Zalriro.GameData
{
	// <World number="1"><Levels><Level><levelId>101</levelId><totalLarvas>3</totalLarvas><bonusTrigger>0</bonusTrigger></Level>...</Levels></World>
	public class WorldXML
	{
		[XmlAttribute("number")]
		public int number;

		[XmlArray("Levels"), XmlArrayItem("Level")]
		public List<LevelXML> levels = new List<LevelXML>();
	}

	// <CustomItems><CustomItem id="customItem.head.empty" bodyPart="0" price="0" sprite="empty"/>...</CustomItems>
	[XmlRoot("CustomItems")]
	public class UserItemsXML
	{
		[XmlElement("CustomItem")]
		public List<ModelCustomItem> listCustomItems = new List<ModelCustomItem>();

		public static UserItemsXML Load(string path)
		{
			// If nothing is found at path, asset is null, and reading asset.text then throws.
			TextAsset asset = (TextAsset)Resources.Load(path, typeof(TextAsset));
			XmlSerializer xmlSer = new XmlSerializer(typeof(UserItemsXML));
			using (XmlTextReader xTReader = new XmlTextReader(new StringReader(asset.text)))
			{
				// With no resolver, the reader does not fetch external entities or DTDs that the
				// text refers to.
				xTReader.XmlResolver = null;
				// The XmlTextReader is disposed when the using block ends, even if Deserialize
				// throws.
				return (UserItemsXML)xmlSer.Deserialize(xTReader);
			}
		}
	}
}
