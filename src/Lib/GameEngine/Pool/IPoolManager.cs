/*
 * Named object pools: registered from a resource folder, taken out by object type, put back, and
 * queried for activity.
 */
using UnityEngine;

namespace Lib.GameEngine.Pool {
	public interface IPoolManager {
		Pool RegisterPool(string poolName, string folderPath, int numberOfCopies);
		GameObject TakeOutFrom(string poolName, int objectType);
		void AddObjectInPool(string poolName, GameObject poolObj);
		bool IsPoolActive(string poolKey);
	}
}
