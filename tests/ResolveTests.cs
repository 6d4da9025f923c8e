/*
 * Exercises assembly resolution: a CDomainAssemblyResolveProxy stored in a domain's slot answers
 * resolve events for images registered on it. For other names it calls the host callback set on
 * that domain, which here registers the image so the load completes. Further cases check that
 * Dispose and DestroyDomain stop the answers and free storage ids, and that a new AppDomain
 * without the module on its base path still resolves it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Xunit;
using DotNetScriptingSupport;

/// <summary>
/// Assembly resolution in a script domain with the host's callback, and the module's
/// own resolution in a new AppDomain. The proxies live in the test's own AppDomain, as Mono passes
/// native pointers of a call into another AppDomain as null.
/// </summary>
public unsafe class ResolveTests
{
    /// <summary>
    /// Native signature: the callback object, the requesting domain and a CUnicodeString pointer to
    /// the requested name.
    /// </summary>
    delegate void ResolveCallback(IntPtr self, IntPtr domain, IntPtr name);

    static readonly List<string> requestedNames = new List<string>();
    static readonly List<IntPtr> requestingDomains = new List<IntPtr>();
    static CDomainAssemblyResolveProxy callbackProxy;
    static byte[] callbackImage;
    /// <summary>
    /// Kept in a static field so the delegate behind the native function pointer stays reachable;
    /// registering the image through callbackProxy inside the callback is what lets the pending
    /// load succeed.
    /// </summary>
    static readonly ResolveCallback resolve = (self, domain, name) =>
    {
        requestedNames.Add(Host.Text((TorriFen.CUnicodeString*)name));
        requestingDomains.Add(domain);
        callbackProxy.RegisterAssembly(callbackImage, null);
    };

    /// <summary>
    /// The host's IAssemblyResolveCallback: an object whose vtable's first slot is the callback.
    /// </summary>
    static IAssemblyResolveCallback* MakeCallback()
    {
        // Word 0 is the vtable pointer, aimed at word 1, which holds the callback pointer, so the
        // object and its one-slot vtable share one block.
        var memory = (IntPtr*)Marshal.AllocHGlobal(2 * IntPtr.Size);
        memory[1] = Marshal.GetFunctionPointerForDelegate(resolve);
        memory[0] = (IntPtr)(memory + 1);
        return (IAssemblyResolveCallback*)memory;
    }

    static string FullName(string name)
    {
        return name + ", Version=3.7.0.0, Culture=neutral, PublicKeyToken=null";
    }

    [Fact]
    public void AnUnknownNameGoesToTheHostsCallbackWhichRegistersTheAssembly()
    {
        string name = Host.UniqueName("Asked");
        callbackImage = File.ReadAllBytes(Host.MakeAssembly(name, false));
        byte* domain = Host.Zeroed(sizeof(CDomain));
        callbackProxy = new CDomainAssemblyResolveProxy();
        callbackProxy.Initialize((IDomain*)domain);
        // Offset 12 of the zeroed CDomain holds the proxy's storage id; the test expects this same
        // domain pointer back as the requester.
        Module1.SetResolveProxy((ResolveProxyHandle*)(domain + 12), callbackProxy);
        Module1.SetAssemblyResolveCallback((CDomain*)domain, MakeCallback());

        Assert.Equal(name, Assembly.Load(FullName(name)).GetName().Name);
        Assert.Equal(new[] { FullName(name) }, requestedNames);
        Assert.Equal(new[] { (IntPtr)domain }, requestingDomains);

        // With the callback cleared, an unknown name fails and requestedNames keeps its single
        // entry, so no call reached the host.
        Module1.SetAssemblyResolveCallback((CDomain*)domain, null);
        Assert.Throws<FileNotFoundException>(() => Assembly.Load(FullName(Host.UniqueName("Unknown"))));
        Assert.Single(requestedNames);
        callbackProxy.Dispose();
        Module1.DestroyResolveProxyHandle((ResolveProxyHandle*)(domain + 12));
    }

    [Fact]
    public void TheHandlerAnswersRegisteredNamesUntilDisposed()
    {
        var proxy = new CDomainAssemblyResolveProxy();
        proxy.Initialize(null);
        byte[] image = File.ReadAllBytes(Host.MakeAssembly(Host.UniqueName("Registered"), false));
        // The full name comes from the registered image, so the load below must match it exactly.
        string fullName = proxy.RegisterAssembly(image, null).AssemblyName().FullName;

        Assert.Equal(fullName, Assembly.Load(fullName).FullName);
        Assert.Equal(fullName, Events.RaiseAssemblyResolve(fullName).FullName);
        Assert.Null(Events.RaiseAssemblyResolve(FullName(Host.UniqueName("Unregistered"))));

        proxy.Dispose();
        Assert.Null(Events.RaiseAssemblyResolve(fullName));
        // A second Dispose must not throw.
        proxy.Dispose();
    }

    [Fact]
    public void ClearingTheCallbackAfterDeinitializeDoesNothing()
    {
        byte* domain = Host.Zeroed(sizeof(CDomain));
        Module1.SetResolveProxy((ResolveProxyHandle*)(domain + 12), new CDomainAssemblyResolveProxy());
        // Clearing the callback after Deinitialize must not create a new storage.
        CManagedObjectStorage.Deinitialize();
        Module1.SetAssemblyResolveCallback((CDomain*)domain, null);
        Assert.False(CManagedObjectStorage.IsInitialized());
    }

    [Fact]
    public void DestroyDomainDisposesTheProxyAndReleasesItsIds()
    {
        byte* domain = Host.Zeroed(sizeof(CDomain));
        var proxy = new CDomainAssemblyResolveProxy();
        proxy.Initialize((IDomain*)domain);
        string fullName = proxy.RegisterAssembly(File.ReadAllBytes(Host.MakeAssembly(Host.UniqueName("Owned"), false)), null).AssemblyName().FullName;
        // Offsets 8, 12 and 24 get the AppDomain id, the proxy id and an object; DestroyDomain
        // must zero all three, release both ids and dispose the proxy.
        Module1.SetAppDomain((AppDomainHandle*)(domain + 8), AppDomain.CurrentDomain);
        Module1.SetResolveProxy((ResolveProxyHandle*)(domain + 12), proxy);
        Module1.ConstructObject((TorriFen.IObject*)(domain + 24));
        int appDomainId = *(int*)(domain + 8), proxyId = *(int*)(domain + 12);

        Module1.DestroyDomain((CDomain*)domain);

        Assert.Equal(0, *(int*)(domain + 8));
        Assert.Equal(0, *(int*)(domain + 12));
        Assert.Equal(0, *(int*)(domain + 24));
        Assert.Throws<KeyNotFoundException>(() => CManagedObjectStorage.GetStorage().Get(appDomainId));
        Assert.Throws<KeyNotFoundException>(() => CManagedObjectStorage.GetStorage().Get(proxyId));
        Assert.Null(Events.RaiseAssemblyResolve(fullName));
    }

    [Fact]
    public void ANewAppDomainWithoutTheModuleResolvesItThroughCInitializeStorageOnDomain()
    {
        // The base folder gets the test assembly but not the module, so loading the module there
        // has to go through the resolve event.
        string folder = Directory.CreateDirectory(Path.Combine(Host.Folder, Host.UniqueName("base"))).FullName;
        string tests = typeof(ResolveTests).Assembly.Location;
        File.Copy(tests, Path.Combine(folder, Path.GetFileName(tests)));
        Assert.False(File.Exists(Path.Combine(folder, "DotNetScriptingSupport.dll")));
        var domain = Host.NewDomain(folder);
        try
        {
            domain.CreateInstanceFrom(typeof(Module1).Assembly.Location, "c.CInitializeStorageOnDomain");
            domain.SetData("module", typeof(Module1).Assembly.FullName);
            domain.DoCallBack(ResolveTheModule);
            // An unrelated name and a repeated ask for the module get no answer, the first ask
            // does, and Assembly.Load of the module succeeds.
            Assert.Equal("other: none, module: answered, again: none, load: loaded", domain.GetData("results"));
        }
        finally
        {
            AppDomain.Unload(domain);
        }
    }

    /// <summary>
    /// Runs inside the new AppDomain and reports back only through strings in domain data.
    /// </summary>
    static void ResolveTheModule()
    {
        var module = (string)AppDomain.CurrentDomain.GetData("module");
        var other = Events.RaiseAssemblyResolve("Other, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null");
        var answered = Events.RaiseAssemblyResolve(module);
        var again = Events.RaiseAssemblyResolve(module);
        AppDomain.CurrentDomain.SetData("results",
            "other: " + (other == null ? "none" : other.FullName) +
            ", module: " + (answered != null && answered.FullName == module ? "answered" : "not answered") +
            ", again: " + (again == null ? "none" : "answered") +
            ", load: " + (Assembly.Load(module).FullName == module ? "loaded" : "not loaded"));
    }
}
