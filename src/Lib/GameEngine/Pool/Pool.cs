/*
 * Keeps GameObjects grouped by the integer type found on their PoolObjectProperties component and
 * parents each stored object under this pool at local origin. Objects enter through AddObject and
 * leave through TakeOutObjectOfType, which detaches the newest stored object but keeps the last
 * one of each type as a template to clone from. Initialize must run before either call, because it
 * creates the dictionary and type list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Lib.GameEngine.Pool {
	public class Pool : States.GameBehaviour {
	
		/// <summary>
		/// Key is PoolObjectProperties.typeInPool, and the value holds that type's stored
		/// GameObjects. typesInPool records each key once, in the order it was first added.
		/// </summary>
		private Dictionary<int, ArrayList> objects;
		public int numberOfTypes;
		public List<int> typesInPool;
		
		public void Initialize(string name) {
			this.numberOfTypes = 0;
			this.gameObject.name = name;
			this.objects = new Dictionary<int, ArrayList>();
			this.typesInPool = new List<int>();
		}
	
		public void AddObject(GameObject poolObj) {
			if(poolObj != null) {
				PoolObjectProperties properties = poolObj.GetComponent<PoolObjectProperties>();
				
				if(properties != null) {
					// The first object of a type creates that type's list and records the type, so
					// typesInPool never gets duplicates.
					if(!this.objects.ContainsKey(properties.typeInPool)) {
						this.objects.Add(properties.typeInPool, new ArrayList());
						this.typesInPool.Add(properties.typeInPool);
					}
					this.objects[properties.typeInPool].Add(poolObj);
					poolObj.transform.parent = this.transform;
					poolObj.transform.localPosition = Vector3.zero;
				} else {
					throw new MissingComponentException("Pool object properties not found on " + poolObj.name);
				}
			} else {
				throw new ArgumentNullException("Pool object cannot be null.", "original");
			}
		}
		
		public GameObject TakeOutObjectOfType(int objectType) {
			if(objects.ContainsKey(objectType)) {
				ArrayList objs = objects[objectType];
				// At least one object of each type stays stored. With three stored, the first two
				// calls return the third and then the second object, and every later call clones
				// the one that remains.
				if(objs.Count > 1) {
					GameObject obj = (GameObject)objs[objs.Count - 1];
					objs.Remove(obj);
					obj.transform.parent = null;
					return obj;
				} else {
					// The clone stays in the scene root. It is registered with children, awake and
					// start, which is how pulled-out objects join the managed update loop.
					GameObject obj = GameObject.Instantiate((GameObject)objs[objs.Count - 1]);
					States.GameManager.instance.RegisterBehaviour(obj, true, true, true);
					return obj;
				}
			} else {
				throw new ArgumentOutOfRangeException("Pool " + this.name + " does not have any type :" + objectType);
			}
		}
		
		public Dictionary<int, ArrayList> GetObjects() {
			return objects;
		}
	}
}
