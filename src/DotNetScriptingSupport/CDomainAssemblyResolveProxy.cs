/*
 * Loads assemblies into the current AppDomain from a file, from bytes or by partial name, and
 * records each under its full name in a dictionary. Initialize must run first: it creates that
 * dictionary and hooks the AppDomain's AssemblyResolve event. When the runtime cannot find an
 * assembly, the handler answers from the dictionary or asks a native host callback, which can
 * register the assembly before a second lookup. Uninitialize, also reached through Dispose,
 * unhooks the event once.
 */
using System;
using System.Collections.Generic;

using System.Reflection;
using System.Runtime.InteropServices;
namespace DotNetScriptingSupport
{
    partial class CDomainAssemblyResolveProxy : MarshalByRefObject, IDisposable
    {


        /// <summary>
        /// Native interface pointer whose first vtable slot is called on resolve misses; null means
        /// misses are not forwarded.
        /// </summary>
        unsafe IAssemblyResolveCallback* externalCallback;
        unsafe IDomain* domain;
        /// <summary>
        /// Set by the first Uninitialize so that later calls, including from Dispose, do nothing.
        /// </summary>
        bool isFinalized;

        /// <summary>
        /// Keyed by Assembly.FullName, which must equal the name the runtime passes in
        /// ResolveEventArgs for a lookup to hit.
        /// </summary>
        Dictionary<string, System.Reflection.Assembly> dictionary;

        public CAssemblyProxy RegisterAssembly(String filePath)
        {
            var assembly = Assembly.LoadFile(filePath);
            // If the full name is already stored, the earlier entry stays, but the returned proxy
            // wraps the assembly just loaded.
            if (this.dictionary.ContainsKey(assembly.FullName) == false)
            {
                this.dictionary.Add(assembly.FullName, assembly);
            }
            return new CAssemblyProxy(assembly);
        }

        public CAssemblyProxy RegisterAssembly(Byte[] stream, Byte[] symbolStream)
        {
            Assembly assembly;
            // Loading with the symbol bytes keeps debug information available for the in-memory
            // assembly.
            if (symbolStream != null)
            {
                assembly = System.Reflection.Assembly.Load(stream, symbolStream);
            }
            else
            {
                assembly = System.Reflection.Assembly.Load(stream);
            }


            if (this.dictionary.ContainsKey(assembly.FullName) == false)
            {
                this.dictionary.Add(assembly.FullName, assembly);
            }
            return new CAssemblyProxy(assembly);
        }

        public CAssemblyProxy RegisterFromGAC(string shortName)
        {
            var assembly = Assembly.LoadWithPartialName(shortName);
            // LoadWithPartialName returns null when nothing matches, and the caller then gets null
            // instead of a proxy.
            if (assembly != null)
            {
                if (this.dictionary.ContainsKey(assembly.FullName) == false)
                {
                    this.dictionary.Add(assembly.FullName, assembly);
                }
                return new CAssemblyProxy(assembly);
            }
            else
            {
                return null;
            }
        }

        public unsafe void ReleaseCOMObjects(TorriFen.ObjectArray* objects)
        {
            // Walks from the last index down to 0; an empty array gives -1 and the loop is
            // skipped. Each slot is read as an int-sized IUnknown pointer, turned into a
            // runtime-callable wrapper and released completely.
            var count = Module1.GetObjectArraySize(objects) - 1;
            for (; count >= 0; --count)
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(Marshal.GetObjectForIUnknown(new System.IntPtr(*(int*)Module1.GetObjectAt(objects, count))));


        }
        public unsafe void SetExternalCallback(IAssemblyResolveCallback* newValue) 
        {
            this.externalCallback = newValue;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Managed state is released only on an explicit Dispose; a false argument does nothing.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.releaseResources();
            }
        }

        public void Dispose() 
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void releaseResources()
        {
            this.Uninitialize();
        }

        /// <summary>
        /// Runs in the proxy's own AppDomain: stores the domain, creates the dictionary and hooks
        /// that AppDomain's assembly resolution.
        /// </summary>
        public unsafe void Initialize(IDomain* domain)
        {
            this.domain = domain;
            this.dictionary = new Dictionary<string, Assembly>();
            AppDomain.CurrentDomain.AssemblyResolve += this.onAssemblyResolve;
        }

        public void Uninitialize()
        {
            if (this.isFinalized)
            {
                return;
            }
            this.isFinalized = true;
            AppDomain.CurrentDomain.AssemblyResolve -= this.onAssemblyResolve;
        }

        /// <summary>
        /// Answers a registered full name; otherwise asks the host's callback, which may register
        /// the assembly, and looks again.
        /// </summary>
        private unsafe Assembly onAssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly assembly;
            // First try the assemblies already registered.
            if (this.dictionary.TryGetValue(args.Name, out assembly))
            {
                return assembly;
            }
            if (this.externalCallback != null)
            {
                TorriFen.CUnicodeString name;
                // The string is pinned only while the native copy is built, so the native callback
                // works on its own copy.
                fixed (char* text = args.Name)
                {
                    Module1.ConstructString(&name, text);
                }
                try
                {
                    // Takes slot 0 of the callback's vtable and calls it thiscall-style with the
                    // callback, the stored domain and the name.
                    var resolve = (delegate* unmanaged[Thiscall]<IAssemblyResolveCallback*, IDomain*, TorriFen.CUnicodeString*, void>)(*(void***)this.externalCallback)[0];
                    resolve(this.externalCallback, this.domain, &name);
                }
                finally
                {
                    // Frees the native copy even when the callback throws.
                    Module1.DestroyString(&name);
                }
                // A hit here means the callback registered the assembly, for example through
                // RegisterAssembly.
                if (this.dictionary.TryGetValue(args.Name, out assembly))
                {
                    return assembly;
                }
            }
            // Returning null lets the runtime report the load failure or try other handlers.
            return null;
        }

    }//class
}//namespace
