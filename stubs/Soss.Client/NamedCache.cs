// Stand-in for the client of the distributed in-memory data grid (namespace Soss.Client), which
// can't be had here. The simulator and the desk are two processes that share the grid, so the data
// is kept where both see it: one folder for each named cache under one store folder (the
// GRID_STORE environment variable, else "grid-store" in the temp directory), one file for each
// object, named after its key and holding the object binary-serialized. Locks and create policies
// are not kept: every Insert stores the object at once, and objects never expire.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace Soss.Client
{
    public static class CacheFactory
    {
        public static NamedCache GetCache(string cacheName)
        {
            string store = Environment.GetEnvironmentVariable("GRID_STORE");
            if (string.IsNullOrEmpty(store))
                store = Path.Combine(Path.GetTempPath(), "grid-store");

            return new NamedCache(store, cacheName);
        }
    }

    public class CreatePolicy
    {
        public CreatePolicy(int timeoutMinutes)
        {
        }
    }

    public class CachedObjectId
    {
        private readonly string _key;

        public CachedObjectId(string key)
        {
            _key = key;
        }

        public string GetStringKey()
        {
            return _key;
        }
    }

    public partial class NamedCache
    {
        private readonly string _store;
        private readonly string _folder;

        internal NamedCache(string store, string cacheName)
        {
            _store = store;
            _folder = Path.Combine(store, cacheName);
            Directory.CreateDirectory(_folder);
            DefaultCreatePolicy = new CreatePolicy(0);
        }

        public CreatePolicy DefaultCreatePolicy { get; private set; }
        public int LockRetryInterval { get; set; }
        public InvocationGrid InvocationGrid { get; set; }

        public int Count
        {
            get { return Directory.GetFiles(_folder).Length; }
        }

        public ICollection<CachedObjectId> Keys
        {
            get { return Directory.GetFiles(_folder).Select(f => new CachedObjectId(Path.GetFileName(f))).ToList(); }
        }

        /// <summary>
        /// Setting null removes the object.
        /// </summary>
        public object this[string key]
        {
            set
            {
                if (value == null)
                    File.Delete(PathOf(key));
                else
                    Insert(key, value, DefaultCreatePolicy, true, false);
            }
        }

        public void Insert(string key, object obj, CreatePolicy policy, bool updateIfExists, bool lockAfterInsert)
        {
            // Written beside the cache folders and then moved into place, so that the other process
            // never reads half an object.
            string temp = Path.Combine(_store, Guid.NewGuid().ToString() + ".tmp");
            using (FileStream stream = File.Create(temp))
            {
                new BinaryFormatter().Serialize(stream, obj);
            }

            string path = PathOf(key);
            if (File.Exists(path))
                File.Replace(temp, path, null);
            else
                File.Move(temp, path);
        }

        public object Retrieve(string key, bool acquireLock)
        {
            return Get(key);
        }

        /// <summary>
        /// Returns null when the key is not there.
        /// </summary>
        public object Get(string key)
        {
            try
            {
                using (FileStream stream = File.OpenRead(PathOf(key)))
                {
                    return new BinaryFormatter().Deserialize(stream);
                }
            }
            catch (FileNotFoundException)
            {
                return null;
            }
        }

        private string PathOf(string key)
        {
            return Path.Combine(_folder, key);
        }
    }
}
