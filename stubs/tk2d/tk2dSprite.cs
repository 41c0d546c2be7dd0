// Stand-in for 2D Toolkit (tk2d): sprites, sprite collections, tk2dSystem. No art: a shared placeholder collection knows any name.
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class tk2dSpriteDefinition {
	public string name;
}

// An asset (an Object): copies of a sprite share it.
public class tk2dSpriteCollectionData : Object {
	// The blank placeholder collection: id 0 is the empty sprite "", any other name is added when first asked for and keeps its id.
	public static readonly tk2dSpriteCollectionData Default = new tk2dSpriteCollectionData();

	public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition> { new tk2dSpriteDefinition { name = "" } };

	public int GetSpriteIdByName(string name) {
		name ??= "";
		int id = spriteDefinitions.FindIndex(d => d.name == name);
		if (id >= 0) return id;
		spriteDefinitions.Add(new tk2dSpriteDefinition { name = name });
		return spriteDefinitions.Count - 1;
	}
}

public class tk2dBaseSprite : MonoBehaviour {
	tk2dSpriteCollectionData collection;
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	public tk2dSpriteCollectionData Collection {
		get { return collection ?? tk2dSpriteCollectionData.Default; }
		set { collection = value; }
	}

	public tk2dSpriteDefinition CurrentSprite {
		get {
			var defs = Collection.spriteDefinitions;
			return spriteId >= 0 && spriteId < defs.Count ? defs[spriteId] : null;
		}
	}

	public int GetSpriteIdByName(string name) { return Collection.GetSpriteIdByName(name); }

	public bool SetSprite(string spriteName) {
		if (spriteName == null) return false;
		// tk2d's SetSprite returns false for a name missing from the collection; here every
		// non-null name succeeds.
		spriteId = GetSpriteIdByName(spriteName);
		return true;
	}

	internal override string ShowInfo() { return "sprite=" + CurrentSprite?.name; }
}

public class tk2dSprite : tk2dBaseSprite {}

public class tk2dClippedSprite : tk2dBaseSprite {
	public Rect ClipRect = new Rect(0, 0, 1, 1);
}

public class tk2dTiledSprite : tk2dBaseSprite {
	public Vector2 dimensions = new Vector2(50, 50);
}

public static class tk2dSystem {
	public static string CurrentPlatform = "1x";
}
