using System;
using System.Runtime.InteropServices;
using DotNetScriptingSupport;

/// <summary>
/// Plays the native host: creates an AppDomain for scripts, keeps it and its resolve proxy in a
/// CDomain's slots, registers each assembly path given on the command line and prints what it is.
/// </summary>
static unsafe class Program
{
    static void Main(string[] paths)
    {
        string module = typeof(Module1).Assembly.Location;
        AppDomain scripts = AppDomain.CreateDomain("Scripts", null, AppDomain.CurrentDomain.SetupInformation);
        scripts.CreateInstanceFrom(module, "c.CInitializeStorageOnDomain");
        var proxy = (CDomainAssemblyResolveProxy)scripts.CreateInstanceFromAndUnwrap(module, "DotNetScriptingSupport.CDomainAssemblyResolveProxy");
        // Mono passes a native pointer of a call into another AppDomain as null, so none is given.
        proxy.Initialize(null);

        var domain = (byte*)Marshal.AllocHGlobal(sizeof(CDomain));
        for (int i = 0; i < sizeof(CDomain); i++) domain[i] = 0;
        Module1.SetAppDomain((AppDomainHandle*)(domain + 8), scripts);
        Module1.SetResolveProxy((ResolveProxyHandle*)(domain + 12), proxy);
        Module1.ConstructObject((TorriFen.IObject*)(domain + 24));

        foreach (string path in paths)
        {
            try
            {
                CAssemblyProxy assembly = Module1.GetResolveProxy((ResolveProxyHandle*)(domain + 12)).RegisterAssembly(path);
                Console.WriteLine(assembly.AssemblyName().FullName);
                Console.WriteLine("  location:   " + assembly.Location());
                Console.WriteLine("  executable: " + assembly.IsExecutable());
            }
            catch (Exception exception)
            {
                Console.WriteLine(path);
                Console.WriteLine("  error: " + exception.GetType().Name + ": " + exception.Message);
            }
        }

        Module1.DestroyDomain((CDomain*)domain);
        Marshal.FreeHGlobal((IntPtr)domain);
        AppDomain.Unload(scripts);
    }
}
