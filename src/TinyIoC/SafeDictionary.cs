/*
 * Dictionary guarded by a ReaderWriterLockSlim, so many readers can run together while writers are
 * exclusive. Values that implement IDisposable are owned by this dictionary. Overwriting a key
 * disposes the old value, and Dispose disposes every value that remains. Remove and Clear drop
 * values without disposing them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;

namespace TinyIoC
{
    public class SafeDictionary<TKey, TValue> : IDisposable
    {
        private readonly ReaderWriterLockSlim _padlock = new ReaderWriterLockSlim();
        private readonly Dictionary<TKey, TValue> _Dictionary = new Dictionary<TKey, TValue>();

        public SafeDictionary()
        {
            // EMPTY
        }

        public TValue
        this[TKey key]
        {
            set
            {
                _padlock.EnterWriteLock();
                try
                {
                    TValue currentValue;
                    // The previous value is disposed inside the write lock before it is replaced,
                    // so no reader can obtain it while the replacement happens.
                    if (_Dictionary.TryGetValue(key, out currentValue))
                    {
                        var d = currentValue as IDisposable;
                        if (d != null) d.Dispose();
                    }
                    _Dictionary[key] = value;
                }
                finally
                {
                    _padlock.ExitWriteLock();
                }
            }
        }

        public bool
        TryGetValue(TKey key, out TValue value)
        {
            _padlock.EnterReadLock();
            try
            {
                // The out value is assigned under the read lock. Several threads may hold the read
                // lock at once.
                return _Dictionary.TryGetValue(key, out value);
            }
            finally
            {
                _padlock.ExitReadLock();
            }
        }

        public bool
        Remove(TKey key)
        {
            _padlock.EnterWriteLock();
            try
            {
                // The removed value is not disposed, so ownership passes back to the caller.
                return _Dictionary.Remove(key);
            }
            finally
            {
                _padlock.ExitWriteLock();
            }
        }

        public void
        Clear()
        {
            _padlock.EnterWriteLock();
            try
            {
                _Dictionary.Clear();
            }
            finally
            {
                _padlock.ExitWriteLock();
            }
        }

        public IEnumerable<TKey> Keys
        {
            get
            {
                _padlock.EnterReadLock();

                try
                {
                    // Returns a copied list, so callers can enumerate it after the lock is
                    // released, even while other threads add or remove keys.
                    return new List<TKey>(_Dictionary.Keys);
                }
                finally
                {
                    _padlock.ExitReadLock();
                }
            }
        }

        public void
        Dispose()
        {
            _padlock.EnterWriteLock();
            try
            {
                // ToList gathers the disposables before any Dispose call runs. The entries stay in
                // the dictionary afterwards.
                _Dictionary.Values
                    .Where(item => item is IDisposable)
                    .Select(item => item as IDisposable)
                    .ToList()
                    .ForEach(item => item.Dispose());
            }
            finally
            {
                _padlock.ExitWriteLock();
            }

            // This class contains only disposable items, so there is no point
            // having a destructor
            GC.SuppressFinalize(this);
        }
    }
}
