using UnityEngine;

namespace Zalriro.InGame.FX
{
    /// <summary>
    /// Applies sort layer values to a <github target="_blank">ParticleSystem</github> component.
    /// This allows a ParticleSystem to be applied over any layer without being ordered in blocks like 2D <github target="_blank">SpriteRenderers</github>
    /// </summary>
    public class ParticleSortingLayer : MonoBehaviour
    {

        public string sortingLayerName;    /// the sorting layer name
        public int sortingOrderNumber;    /// the sorting layer order
		
		/// <summary>
		/// Sets particle system sortingLayerName and sortingOrder 
		/// </summary> 
		public void Start ()
        {
			GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = sortingLayerName;
			GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder     = sortingOrderNumber;
        }
        
    }
}
