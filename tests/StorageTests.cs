/*
 * Tests the managed object storage through typed handle slots: setting an object stores it and
 * writes its id into the slot, getting looks it up by that id, and destroying the slot releases
 * the id and zeroes it. Further cases cover replacing an object, slots used after Deinitialize,
 * and DeinitializeModule.
 */
using System;
using System.Collections.Generic;
using Xunit;
using DotNetScriptingSupport;

/// <summary>
/// The object storage and the handle slots that hold its ids.
/// </summary>
public unsafe class StorageTests
{
    [Fact]
    public void SlotsHoldObjectsByIdAndReplacingOneReleasesTheOldId()
    {
        var first = new CDomainAssemblyResolveProxy();
        var second = new CDomainAssemblyResolveProxy();
        ResolveProxyHandle firstSlot, secondSlot;
        *(int*)&firstSlot = 0;
        *(int*)&secondSlot = 0;
        Module1.SetResolveProxy(&firstSlot, first);
        Module1.SetResolveProxy(&secondSlot, second);
        Assert.Same(first, Module1.GetResolveProxy(&firstSlot));
        Assert.Same(second, Module1.GetResolveProxy(&secondSlot));

        int oldId = *(int*)&firstSlot;
        var third = new CDomainAssemblyResolveProxy();
        // Replacing the object releases the old id, so the storage no longer knows it.
        Module1.SetResolveProxy(&firstSlot, third);
        Assert.Throws<KeyNotFoundException>(() => CManagedObjectStorage.GetStorage().Get(oldId));
        Assert.Same(third, Module1.GetResolveProxy(&firstSlot));

        Module1.DestroyResolveProxyHandle(&firstSlot);
        Module1.DestroyResolveProxyHandle(&secondSlot);
        Assert.Equal(0, *(int*)&firstSlot);
        Assert.Null(Module1.GetResolveProxy(&firstSlot));
    }

    [Fact]
    public void EachKindOfSlotKeepsItsObject()
    {
        AppDomainHandle domainSlot;
        *(int*)&domainSlot = 0;
        Module1.SetAppDomain(&domainSlot, AppDomain.CurrentDomain);
        Assert.Same(AppDomain.CurrentDomain, Module1.GetAppDomain(&domainSlot));
        int domainId = *(int*)&domainSlot;
        Module1.DestroyAppDomainHandle(&domainSlot);
        Assert.Null(Module1.GetAppDomain(&domainSlot));
        Assert.Throws<KeyNotFoundException>(() => CManagedObjectStorage.GetStorage().Get(domainId));

        var proxy = new CAssemblyProxy(typeof(StorageTests).Assembly);
        CCrossDomainGCHandle handle;
        Module1.ConstructCrossDomainHandle(&handle, proxy);
        // The same memory is read through an AssemblyProxyHandle view; setting null clears it, and
        // constructing with null leaves its first word 0.
        Assert.Same(proxy, Module1.GetAssemblyProxy((AssemblyProxyHandle*)&handle));
        Module1.SetCrossDomainObject(&handle, null);
        Assert.Null(Module1.GetAssemblyProxy((AssemblyProxyHandle*)&handle));
        Module1.ConstructCrossDomainHandle(&handle, null);
        Assert.Equal(0, *(int*)&handle);
    }

    [Fact]
    public void ClearingASlotAfterDeinitializeCreatesNoStorage()
    {
        ResolveProxyHandle slot;
        *(int*)&slot = 0;
        Module1.SetResolveProxy(&slot, new CDomainAssemblyResolveProxy());
        CManagedObjectStorage.Deinitialize();
        Assert.False(CManagedObjectStorage.IsInitialized());

        // After Deinitialize, clearing a slot still zeroes it but must not create a new storage.
        Module1.DestroyResolveProxyHandle(&slot);
        Assert.Equal(0, *(int*)&slot);
        Assert.False(CManagedObjectStorage.IsInitialized());

        // Setting an object makes a new storage, whose first id is 2.
        Module1.SetResolveProxy(&slot, new CDomainAssemblyResolveProxy());
        Assert.True(CManagedObjectStorage.IsInitialized());
        Assert.Equal(2, *(int*)&slot);
        Module1.DestroyResolveProxyHandle(&slot);
    }

    [Fact]
    public void DeinitializeModuleShutsTheStorageDownThenUninitializesCom()
    {
        CManagedObjectStorage.GetStorage();
        Assert.Equal(0, Module1.CoInitialize(null));
        // CoInitialize returning 0 again afterwards, rather than the already-initialized result,
        // shows DeinitializeModule also uninitialized COM.
        Module1.DeinitializeModule();
        Assert.False(CManagedObjectStorage.IsInitialized());
        Assert.Equal(0, Module1.CoInitialize(null));
        Module1.CoUninitialize();
    }
}
