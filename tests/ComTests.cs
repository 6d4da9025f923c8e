/*
 * Hands ReleaseComObjects an object array of fake native IUnknowns and counts the Release calls
 * each object receives. Every fake object's first word points at one shared three-entry vtable
 * whose entries are function pointers for the static delegates below. The array's first slot holds
 * the encoded element pointer and its second the count.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Xunit;
using DotNetScriptingSupport;

/// <summary>
/// Releasing the COM objects that the host hands in as an object array.
/// </summary>
public unsafe class ComTests
{
    delegate int QueryInterface(IntPtr self, Guid* interfaceId, IntPtr* result);
    delegate uint Counted(IntPtr self);

    /// <summary>
    /// Shared by every test and keyed by object address, so counts only grow across tests.
    /// </summary>
    static readonly Dictionary<IntPtr, int> releases = new Dictionary<IntPtr, int>();
    /// <summary>
    /// QueryInterface answers any interface with the same object and 0, the success code; AddRef
    /// just returns 1.
    /// </summary>
    static readonly QueryInterface queryInterface = (IntPtr self, Guid* interfaceId, IntPtr* result) => { *result = self; return 0; };
    static readonly Counted addRef = self => 1;
    static readonly Counted release = self =>
    {
        releases[self] = releases.TryGetValue(self, out int count) ? count + 1 : 1;
        return 0;
    };

    /// <summary>
    /// The host's native IUnknowns, in the low 2 GB since each element is read as a 32-bit value.
    /// </summary>
    static TorriFen.ObjectArray* MakeObjectArray(int count, out IntPtr[] objects)
    {
        // One 4096-byte block: header at 0, objects every 64 bytes from 64, elements at 1024,
        // vtable at 2048. Objects stay clear of the elements only while count is at most 15, since
        // 64 × 16 = 1024.
        byte* memory = Host.LowMemory(4096);
        var vtable = (IntPtr*)(memory + 2048);
        vtable[0] = Marshal.GetFunctionPointerForDelegate(queryInterface);
        vtable[1] = Marshal.GetFunctionPointerForDelegate(addRef);
        vtable[2] = Marshal.GetFunctionPointerForDelegate(release);
        int* elements = (int*)(memory + 1024);
        objects = new IntPtr[count];
        for (int i = 0; i < count; i++)
        {
            objects[i] = (IntPtr)(memory + 64 * (i + 1));
            *(IntPtr*)objects[i] = (IntPtr)vtable;
            // Each element is truncated to 32 bits, which is why the block must lie below 2 GB.
            elements[i] = (int)(long)objects[i];
        }
        var array = (int*)memory;
        // The data slot holds the element pointer encoded with _encode_pointer.
        array[0] = (int)(nint)Module1._encode_pointer(elements);
        array[1] = count;
        return (TorriFen.ObjectArray*)array;
    }

    static CDomain* DomainWithProxy()
    {
        byte* domain = Host.Zeroed(sizeof(CDomain));
        // Only the resolve proxy slot at 12 is filled; the rest of the domain stays zero.
        Module1.SetResolveProxy((ResolveProxyHandle*)(domain + 12), new CDomainAssemblyResolveProxy());
        return (CDomain*)domain;
    }

    [Fact]
    public void ReleasesEachObjectOfTheArray()
    {
        var array = MakeObjectArray(2, out IntPtr[] objects);
        Module1.ReleaseComObjects(DomainWithProxy(), array);
        Assert.True(releases[objects[0]] > 0);
        Assert.True(releases[objects[1]] > 0);
    }

    [Fact]
    public void AnEmptyArrayReleasesNothing()
    {
        // With nothing released, no new object address enters the shared dictionary, so its size
        // stays the same.
        int before = releases.Count;
        Module1.ReleaseComObjects(DomainWithProxy(), MakeObjectArray(0, out _));
        Assert.Equal(before, releases.Count);
    }
}
