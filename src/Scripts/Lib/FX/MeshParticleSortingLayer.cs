using UnityEngine;

namespace Zalriro.InGame.FX
{
	/// <summary>
	/// Applies sort layer values to a <github target="_blank">ParticleRenderer</github> component. 
	/// <para>
	/// Need a <github target="_blank">ParticleRenderer</github> otherwise nothing will happen
	/// </para>
	/// </summary>
	public class MeshParticleSortingLayer : MonoBehaviour
	{
		public string sortingLayerName;    /// the sorting layer Name
		public int sortingOrderNumber;    /// the sorting layern order
		
		/// <summary>
		/// Sets particleRenderer properties
		/// </summary> 
		public void Start ()
		{
			ParticleRenderer _particleRenderer = GetComponent<ParticleRenderer>();
			
			if (_particleRenderer != null)
			{
				_particleRenderer.sortingLayerName = sortingLayerName;
				_particleRenderer.sortingOrder = sortingOrderNumber;
			}
		}
	}
}
