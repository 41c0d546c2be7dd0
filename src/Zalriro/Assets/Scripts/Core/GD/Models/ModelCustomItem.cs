using System;
using System.Xml.Serialization;

namespace Zalriro.GameData.Models
{
	// An item the ant can wear, read from config/customitems: <CustomItem id="..." bodyPart="0" price="0" sprite="..."/>.
	// Its sprites are named after the base sprite: "-m" in the menu, "-i" as an icon, "-ig" in a level.
	[Serializable]
	public class ModelCustomItem
	{
		[XmlAttribute("id")]
		public string m_id;
		[XmlAttribute("bodyPart")]
		public int m_bodyPart;
		[XmlAttribute("price")]
		public int m_price;
		[XmlAttribute("sprite")]
		public string m_sprite;

		public string SpriteMenu { get { return m_sprite + "-m"; } }
		public string SpriteIcon { get { return m_sprite + "-i"; } }
		public string SpriteIngame { get { return m_sprite + "-ig"; } }
	}
}
