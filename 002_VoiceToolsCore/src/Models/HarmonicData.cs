/*
 * Keeps a time-ordered window of harmonic snapshots with a running element-wise total. Add and
 * Clear update the list, the total and the count together under one lock, so an average never
 * needs a pass over the list. Current divides the total by the count only after a change, and
 * otherwise returns the cached result.
 */
using System;
using System.Collections.Generic;
using VoiceTools.Core.Services;
using VoiceTools.Core.Services.Interfaces;

namespace VoiceTools.Core.Models
{
    public class HarmonicData
    {
        object _lockObect = new object();
        LinkedList<SnapShot_Harmonic> _values = new LinkedList<SnapShot_Harmonic>();
        SnapShot_Harmonic _total = new  SnapShot_Harmonic();
        SnapShot_Harmonic _current = new SnapShot_Harmonic();
        bool _changed = false;
        int _count = 0;

        public void Clear(DateTime olderThan)
        {
            lock (_lockObect)
            {
                // Assumes entries were added in time order. Removal stops at the first entry that
                // is not older than the cutoff.
                while (_values.First != null && _values.First.Value.TimeStamp < olderThan)
                {
                    SnapShot_Harmonic item = _values.First.Value;
                    _values.RemoveFirst();
                    _total.Subtract(ref item);
                    _count--;
                    _changed = true;
                }
            }
        }

        /// <summary>
        /// The entry is kept by reference and later subtracted as it is. Its values must not change
        /// after Add, or the total stops matching the list.
        /// </summary>
        public void Add(SnapShot_Harmonic data)
        {
            lock (_lockObect)
            {
                _values.AddLast(data);
                _total.Add(ref data);
                _count++;
                _changed = true;
            }
        }

        public bool HasData => _count > 0;

        public bool HasChanged => _changed;

        /// <summary>
        /// Returns the same shared instance every time. Its values are overwritten in place on the
        /// next read after a change.
        /// </summary>
        public SnapShot_Harmonic Current
        {
            get
            {
                if(_changed)
                {
                    lock (_lockObect)
                    {
                        _current.Average(ref _total, _count);
                        _changed = false;
                    }
                }
                return _current;
            }
        }


    }
}
