/*
 * Terrain contract: two dig events, JaugeCoeff and a write-only JaugeCoeffMult, ship digging, a
 * dig test at world coordinates, and dig switching.
 */
using UnityEngine;

namespace Zalriro.GameLogic
{
	public interface IGLTerrain
	{
		event OnFingerDigHandler OnFingerDig;
		event OnFingerDigFailedHandler OnFingerDigFailed;
		float JaugeCoeff { get; set; }
		float JaugeCoeffMult { set; }
		void ShipDig(GameObject border, Vector3 shipPosition);
		void ResetJauge();
		bool IsDiggedAt(Vector3 worldCoords);
		void ActivateDig();
		void DeactivateDig();
	}
}
