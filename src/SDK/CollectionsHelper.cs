/*
 * Extension methods that append items one at a time through Add, for ObservableCollection and
 * ObservableCollectionEx. With ObservableCollection, each added item raises its own change
 * notification.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator.SDK {
	public static class CollectionsHelper {
		public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> values) {
			foreach(T val in values) {
				collection.Add(val);
			}
		}

		public static void AddRange<T>(this ObservableCollectionEx<T> collection, IEnumerable<T> values) {
			foreach(T val in values) {
				collection.Add(val);
			}
		}
	}
}
