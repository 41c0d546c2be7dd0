/*
 * Lazily loads the list of pause-layer names from resources, falls back to a single default layer
 * when none is found, and maps layer names to indices.
 */
using System;
using UnityEngine;

namespace Lib.GameEngine.States {
public class PauseLayers : ScriptableObject {
	
	public string[] layers;
	
	public static PauseLayers Instance {
		get {
			if(instance == null) {
				instance = Resources.Load("Config/PauseLayers", typeof(PauseLayers)) as PauseLayers;
				if(instance == null) {
					instance = CreateInstance<PauseLayers>();
					instance.layers = new string[1];
					instance.layers[0] = "Default layer";
				}
			}
			return instance;
		}
	}
	
	private static PauseLayers instance;
	
	/// <summary>
	/// Gives -1 for unknown names.
	/// </summary>
	public static int GetLayerIndex(string layerName) {
		return Array.IndexOf(Instance.layers, layerName);
	}
}
}
