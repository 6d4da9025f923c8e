/*
 * Wraps one loaded assembly in a MarshalByRefObject so code in another AppDomain can query its
 * location, name and entry point through a proxy.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DotNetScriptingSupport
{
    partial class CAssemblyProxy:MarshalByRefObject
    {
        private System.Reflection.Assembly assembly;
        public CAssemblyProxy(System.Reflection.Assembly _assembly)
        {
            this.assembly = _assembly;
        }

        public string Location()
        {
            return this.assembly.Location;
        }
        public System.Reflection.AssemblyName AssemblyName()
        {
            return this.assembly.GetName();
        }
        /// <summary>
        /// Marshalled as a one-byte value for native callers; true only when the assembly has an
        /// entry point.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsExecutable() 
        {
            return this.findExecuteMethod() != null;
        }
        /// <summary>
        /// Returning null gives the remoting proxy an unlimited lease, so it is not disconnected
        /// after sitting idle.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// The method that running the assembly executes: its entry point, null for a library.
        /// </summary>
        private MethodInfo findExecuteMethod()
        {
            return this.assembly.EntryPoint;
        }


    };
};
