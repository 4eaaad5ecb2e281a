/*
 * Keeps one shared object per type in a static TypeDictionary; GetInstance builds and stores one
 * with the given constructor when the lookup returns null, and Clear empties it.
 */
using System;
using Game.Utils.Collections;

namespace Game.Utils {
	public class InstanceCache {

		private static TypeDictionary<object> instances = new TypeDictionary<object>();

		public static T GetInstance<T>(Func<T> constructor) {
			var instance = GetInstance<T>();
			if (instance == null) {
				instances.Add(instance = constructor());
			}
			return instance;
		}

		private static T GetInstance<T>() {
			return (T)instances.Get<T>();
		}

		public static void SetInstance(object instance) {
			instances.Add(instance);
		}

		public static void Clear() {
			instances.Clear();
		}
	}
}
