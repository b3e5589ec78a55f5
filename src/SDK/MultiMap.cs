/*
 * Maps each key to a list of values, and Add creates the list on first use. The indexer creates
 * and stores an empty list for an unknown key, so merely reading a key also adds it to Keys.
 */
using System.Collections.Generic;

namespace RalneRex.Collaborator.SDK {
	public class MultiMap<TKey, TValue> {
		public void Add(TKey key, TValue value) {
			List<TValue> list;
			if(_dictionary.TryGetValue(key, out list)) {
				list.Add(value);
			} else {
				list = new List<TValue>();
				list.Add(value);
				_dictionary[key] = list;
			}
		}

		public IEnumerable<TKey> Keys {
			get { return _dictionary.Keys; }
		}

		/// <summary>
		/// The stored list itself is returned, so adding to it changes the map.
		/// </summary>
		public List<TValue> this[TKey key] {
			get {
				List<TValue> list;
				if(!_dictionary.TryGetValue(key, out list)) {
					list = new List<TValue>();
					_dictionary[key] = list;
				}
				return list;
			}
		}

		private Dictionary<TKey, List<TValue>> _dictionary = new Dictionary<TKey, List<TValue>>();
	}
}
