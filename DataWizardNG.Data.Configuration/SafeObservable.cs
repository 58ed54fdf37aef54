/*
 * An observable collection that may be changed from any thread (the FileSystemWatcher's among
 * them): each change is made, and its notifications raised, under a lock on the
 * synchronization context the collection was created on, so bound views see them on their own
 * thread.
 */
namespace DataWizardNG.Data.Configuration
{
    using System.Collections.ObjectModel;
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
        /// The context changes are made on, or null to make them on the caller's thread.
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
            this.Change(() => base.InsertItem(index, item));
        }

        protected override void RemoveItem(int index)
        {
            this.Change(() => base.RemoveItem(index));
        }

        protected override void SetItem(int index, T item)
        {
            this.Change(() => base.SetItem(index, item));
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            this.Change(() => base.MoveItem(oldIndex, newIndex));
        }

        protected override void ClearItems()
        {
            this.Change(() => base.ClearItems());
        }

        /// <summary>
        /// Makes a change, with its notifications, under the lock on the collection's own
        /// context, so a change from another thread never holds the lock while it waits on that
        /// context.
        /// </summary>
        /// <param name="change">The change.</param>
        private void Change(System.Action change)
        {
            System.Action locked = () =>
            {
                lock (this.sync)
                {
                    change();
                }
            };

            if (this.context == null || this.context == SynchronizationContext.Current)
            {
                locked();
            }
            else
            {
                this.context.Send(state => locked(), null);
            }
        }
    }
}
