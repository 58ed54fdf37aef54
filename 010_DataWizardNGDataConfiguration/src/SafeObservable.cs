/*
 * An observable collection that may be changed from any thread (the FileSystemWatcher's among
 * them): changes are made under a lock, and change notifications are raised on the
 * synchronization context the collection was created on, so bound views see them on their own
 * thread.
 */
namespace DataWizardNG.Data.Configuration
{
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Threading;

    /// <summary>
    /// A thread-safe observable collection.
    /// </summary>
    /// <typeparam name="T">The item type.</typeparam>
    public class SafeObservable<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Guards every change to the list.
        /// </summary>
        private readonly object sync = new object();

        /// <summary>
        /// The context the notifications are raised on, or null to raise them on the caller's thread.
        /// </summary>
        private readonly SynchronizationContext context = SynchronizationContext.Current;

        /// <summary>
        /// Removes every item.
        /// </summary>
        public void ClearList()
        {
            this.Clear();
        }

        /// <summary>
        /// Adds an item at the end.
        /// </summary>
        /// <param name="item">The item to add.</param>
        public void AddToList(T item)
        {
            this.Add(item);
        }

        protected override void InsertItem(int index, T item)
        {
            lock (this.sync)
            {
                base.InsertItem(index, item);
            }
        }

        protected override void RemoveItem(int index)
        {
            lock (this.sync)
            {
                base.RemoveItem(index);
            }
        }

        protected override void SetItem(int index, T item)
        {
            lock (this.sync)
            {
                base.SetItem(index, item);
            }
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            lock (this.sync)
            {
                base.MoveItem(oldIndex, newIndex);
            }
        }

        protected override void ClearItems()
        {
            lock (this.sync)
            {
                base.ClearItems();
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            this.Raise(() => base.OnCollectionChanged(e));
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            this.Raise(() => base.OnPropertyChanged(e));
        }

        /// <summary>
        /// Runs a notification on the collection's own context.
        /// </summary>
        /// <param name="notify">The notification.</param>
        private void Raise(System.Action notify)
        {
            if (this.context == null || this.context == SynchronizationContext.Current)
            {
                notify();
            }
            else
            {
                this.context.Send(state => notify(), null);
            }
        }
    }
}
