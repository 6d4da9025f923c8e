/*
 * Gives each registered MarshalByRefObject an integer id so callers can hold the id and later
 * fetch or release the object. One storage exists per AppDomain in a static field that GetStorage
 * creates lazily and Deinitialize clears.
 */
using System;
using System.Collections.Generic;

namespace DotNetScriptingSupport
{
    class CManagedObjectStorage: System.MarshalByRefObject
    {
        Dictionary<int, System.MarshalByRefObject> objects;
        List<System.AppDomain> registeredDomains;

        /// <summary>
        /// The first Add therefore returns 2, the next 3, and so on.
        /// </summary>
        int lastId = 1;

        public CManagedObjectStorage()
        {
            this.objects = new Dictionary<int, MarshalByRefObject>();
            this.registeredDomains = new List<AppDomain>();
        }

        public int Add(System.MarshalByRefObject newObject)
        {
            var objectId = this.newId();
            this.objects.Add(objectId, newObject);
            return objectId;
        }

        public void UnregisterDomain(AppDomain domain)
        {
            this.registeredDomains.Remove(domain);
        }

        private int newId()
        {
            int objectId;

            // Keeps advancing past any id still present in the dictionary, so an Add never
            // collides with a live entry.
            do
            {
                objectId = this.lastId + 1;
                this.lastId = objectId;
            } while (this.objects.ContainsKey(objectId));

            return this.lastId;

        }

        private void registerDomain(AppDomain domain)
        {
            this.registeredDomains.Add(domain);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Static fields are per AppDomain, so each domain has its own storage.
        /// </summary>
        static CManagedObjectStorage storage;

        /// <summary>
        /// The AppDomain's storage, created on first use.
        /// </summary>
        public static CManagedObjectStorage GetStorage()
        {
            if (storage == null)
            {
                storage = new CManagedObjectStorage();
            }
            return storage;
        }

        public static bool IsInitialized()
        {
            return storage != null;
        }

        /// <summary>
        /// Drops the storage and what it holds; GetStorage makes a new one after.
        /// </summary>
        public static void Deinitialize()
        {
            if (storage != null)
            {
                storage.objects.Clear();
                storage.registeredDomains.Clear();
                storage = null;
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an id that was never handed out or was released.
        /// </summary>
        public System.MarshalByRefObject Get(int id)
        {
            // Indexer lookup, so the missing-key case throws instead of returning null.
            return this.objects[id];
        }

        public void Release(int id)
        {
            this.objects.Remove(id);
        }
    }//class
}//namespace



namespace c
{
    /// <summary>
    /// Constructing this object hooks Module1.OnAssemblyResolve into the AppDomain it is created
    /// in.
    /// </summary>
    class CInitializeStorageOnDomain: System.MarshalByRefObject
    {

        public CInitializeStorageOnDomain()
        {
            System.AppDomain.CurrentDomain.AssemblyResolve += new System.ResolveEventHandler(Module1.OnAssemblyResolve);
            
        }
    
    }//class

}//namespace
