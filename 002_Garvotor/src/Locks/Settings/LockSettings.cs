/*
 * A shared registry of Lock objects keyed by ID. AddLock stores them and GetLock or HasLock looks
 * them up later.
 */
using Garvotor.Locks.Definitions;
using System.Collections.Generic;

namespace Garvotor.Locks.Settings
{
    public class LockSettings
    {
        private static LockSettings instance;

        protected Dictionary<int, Lock> locks = new Dictionary<int, Lock>();

        public static LockSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LockSettings();
                }
                return instance;
            }
        }

        public Lock GetLock(int id)
        {
            // Throws KeyNotFoundException for an unknown ID, so use HasLock when an ID may be
            // absent.
            return locks[id];
        }

        public bool HasLock(int id)
        {
            return locks.ContainsKey(id);
        }

        public void AddLock(Lock lockObject)
        {
            // Locks with PublicId are skipped. Adding a second lock with an ID that is already
            // stored throws.
            if (lockObject.Id != Lock.PublicId)
            {
                locks.Add(lockObject.Id, lockObject);
            }
        }
    }
}
