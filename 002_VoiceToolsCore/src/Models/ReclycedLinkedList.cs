/*
 * A linked list that recycles removed items. Reset and Clear(condition) move items from the front
 * into a queue, and CreateNew returns a queued item before constructing a new one. Recycled
 * objects keep their previous field values. The lock covers only these members, not the inherited
 * add methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace VoiceTools.Core.Models
{
    public class ReclycedLinkedList<T> : LinkedList<T> where T : new()
    {
        Queue<T> _oldObjects = new Queue<T>();

        public T CreateNew()
        {
            lock (_oldObjects)
            {
                if (_oldObjects.Count > 0)
                    return _oldObjects.Dequeue();
            }
            return new T();
        }

        public void Reset()
        {
            lock (_oldObjects)
            {
                while (First != null)
                {
                    T item = First.Value;
                    RemoveFirst();
                    _oldObjects.Enqueue(item);
                }
            }
        }


        /// <summary>
        /// Stops at the first item that fails the condition, so only a leading run is removed, such
        /// as the oldest entries in a time-ordered list.
        /// </summary>
        public void Clear(Func<T, bool> condition)
        {
            lock (_oldObjects)
            {
                while (First != null && condition(First.Value))
                {
                    T item = First.Value;
                    RemoveFirst();
                    _oldObjects.Enqueue(item);
                }
            }

        }
    }
}
