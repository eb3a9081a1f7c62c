// Stand-in for the outside library L2.GeneralFunctionLibrary: a work queue with one background
// thread of its own.
using System.Collections.Generic;
using System.Threading;

namespace L2.GeneralFunctionLibrary
{
    /// <summary>
    /// Hands every enqueued item, in order, to ProcessItem on the queue's own background thread.
    /// </summary>
    public abstract class WorkerQueueWrapper<T>
    {
        private readonly Queue<T> _items = new Queue<T>();
        private readonly Thread _worker;

        protected WorkerQueueWrapper()
        {
            _worker = new Thread(Work) { IsBackground = true, Name = GetType().Name };
            _worker.Start();
        }

        public void Enqueue(T item)
        {
            lock (_items)
            {
                _items.Enqueue(item);
                Monitor.Pulse(_items);
            }
        }

        /// <summary>
        /// Returns whether the item was processed.
        /// </summary>
        protected abstract bool ProcessItem(T item);

        private void Work()
        {
            while (true)
            {
                T item;
                lock (_items)
                {
                    while (_items.Count == 0)
                    {
                        Monitor.Wait(_items);
                    }
                    item = _items.Dequeue();
                }
                ProcessItem(item);
            }
        }
    }
}
