/*
 * Builds named Pool objects as children of this manager and fills each one with numberOfCopies
 * instances of every asset loaded from a Resources folder. Take-out and add calls are forwarded to
 * the pool with that name. The pools dictionary is created in VAwake, so the manager must be
 * registered with GameManager before RegisterPool is called. VStart deactivates this GameObject,
 * which leaves all pooled children inactive in the hierarchy until they are re-parented.
 */
using System;
using System.Collections.Generic;
using Lib.GameEngine.States;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Lib.GameEngine.Pool {
    public class PoolManager : GameBehaviour, IPoolManager {

        private Dictionary<string, Pool> pools;

        internal override void VAwake() {
            this.pools = new Dictionary<string, Pool>();
        }

        internal override void VStart() {
            base.gameObject.SetActive(false);
        }

        public Pool RegisterPool(string poolName, string folderPath, int numberOfCopies) {
            GameObject go = new GameObject();
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;

            Pool p = go.AddComponent<Pool>();
            p.Initialize(poolName);

            // If the name is already taken, the new holder object is destroyed before the throw,
            // so no orphan Pool is left under the manager.
            if (!pools.ContainsKey(poolName))
                pools.Add(poolName, p);
            else {
                Destroy(go);
                throw new ArgumentException("Pool with name {" + poolName + "} already exists !");
            }
	        
	        Object[] prefabs = Resources.LoadAll (folderPath, typeof(Object));

            if (prefabs != null) {
                foreach (Object prefab in prefabs) {
                    for (int i = 0; i < numberOfCopies; i++) {
                        GameObject copy = Instantiate(prefab) as GameObject;
                        // Names the copies per asset, for example "Bullet#0", "Bullet#1" and
                        // "Bullet#2" when numberOfCopies is 3.
                        copy.name = prefab.name + "#" + i;
						
						PoolObjectProperties poolProperties = copy.GetComponent<PoolObjectProperties>();
						if(poolProperties != null) {
							// The whole copy tree gets VAwake and VStart before it goes into the
							// pool. AddObject then throws MissingComponentException if the copy
							// has no PoolObjectProperties.
							GameManager.instance.RegisterBehaviour(poolProperties.gameObject, true, true, true);
						}

                        pools[poolName].AddObject(copy);
                    }
                    // This counts loaded assets, not distinct typeInPool values. Two assets that
                    // share a type still add 2.
                    pools[poolName].numberOfTypes++;
                }
            }

            return p;
        }
        
        /// <summary>
        /// Returns null for an unknown pool name, while an unknown type inside a known pool throws.
        /// </summary>
        public GameObject TakeOutFrom(string poolName, int objectType) {
			GameObject obj = null;
            if(pools.ContainsKey(poolName)) {
                obj = pools[poolName].TakeOutObjectOfType(objectType);
            }
			
	        return obj;
        }
		
		/// <summary>
		/// Silently ignores pool names that are not registered.
		/// </summary>
		public void AddObjectInPool(string poolName, GameObject poolObj) {
			if(pools.ContainsKey(poolName)) {
                pools[poolName].AddObject(poolObj);
            }
		}

        /// <summary>
        /// Throws KeyNotFoundException for an unknown name; check IsPoolActive first.
        /// </summary>
        public Pool GetPool(string poolName) {
            return pools[poolName];
        }

        public bool IsPoolActive(string poolKey) {
            return pools.ContainsKey(poolKey);
        }
    }
}
