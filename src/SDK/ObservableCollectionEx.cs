using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalneRex.Collaborator.SDK
{
    /// <summary>
    /// An ObservableCollection that also reports the PropertyChanged events of its items, so a view
    /// model learns when a field inside a listed item is edited.
    /// </summary>
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Raised with the item as sender when an item of the collection changes a property.
        /// </summary>
        public event PropertyChangedEventHandler ItemPropertyChanged;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Subscribe(item);
        }

        protected override void SetItem(int index, T item)
        {
            Unsubscribe(this[index]);
            base.SetItem(index, item);
            Subscribe(item);
        }

        protected override void RemoveItem(int index)
        {
            Unsubscribe(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (T item in this)
            {
                Unsubscribe(item);
            }
            base.ClearItems();
        }

        private void Subscribe(T item)
        {
            var notifier = item as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged += OnItemPropertyChanged;
            }
        }

        private void Unsubscribe(T item)
        {
            var notifier = item as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged -= OnItemPropertyChanged;
            }
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var handler = ItemPropertyChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
