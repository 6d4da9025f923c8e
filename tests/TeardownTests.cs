/*
 * Tests native teardown helpers: deleters that take a flags argument, destructors for compiler
 * errors, storage handles and handle holders, and CUnicodeString copy and destroy. Freeing is
 * observed through the allocator, which hands a freed block back for the next request of the same
 * size. GC collections show whether handles keep or release their targets.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;
using DotNetScriptingSupport;
using TorriFen;

/// <summary>
/// Native teardown helpers and handle holders.
/// </summary>
public unsafe class TeardownTests
{
    delegate void* Delete(void* data, uint flags);
    delegate byte* Make();

    /// <summary>
    /// A block that was freed is the next one the allocator hands out for that size on this thread;
    /// one still in use is not.
    /// </summary>
    static void AssertFreesOnlyWithFlagBitOne(int size, Make make, Delete delete)
    {
        // Warm-up: one block is destroyed and then freed by hand before the checks.
        byte* warmUp = make();
        delete(warmUp, 0u);
        Module1.delete(warmUp);

        byte* kept = make();
        // Flags 0 only destroys: the block stays in use, so a new one of that size lands
        // elsewhere, and this block is freed by hand below.
        Assert.True(delete(kept, 0u) == kept);
        byte* other = (byte*)Module1.@new((uint)size);
        Assert.True(other != kept);
        Module1.delete(other);
        Module1.delete(kept);

        byte* freed = make();
        // Flag bit 1 also frees, so the next allocation of that size returns this block.
        Assert.True(delete(freed, 1u) == freed);
        byte* next = (byte*)Module1.@new((uint)size);
        Assert.True(next == freed);
        Module1.delete(next);
    }

    [Fact]
    public void DataDeletersFreeTheirMemoryOnlyWithFlagBitOne()
    {
        Make holder = () => Host.Zeroed(200);
        AssertFreesOnlyWithFlagBitOne(200, holder, (data, flags) => Module1.DeleteStringArrayData((aa.CDataHolder*)data, flags));
        AssertFreesOnlyWithFlagBitOne(200, holder, (data, flags) => Module1.DeleteScriptParamArrayData((z.CDataHolder*)data, flags));
        AssertFreesOnlyWithFlagBitOne(200, holder, (data, flags) => Module1.DeleteArrayData((ba.CDataHolder*)data, flags));
        AssertFreesOnlyWithFlagBitOne(200, holder, (data, flags) => Module1.DeleteCompilerErrorArrayData((bm.CDataHolder*)data, flags));
        AssertFreesOnlyWithFlagBitOne(200, holder, (data, flags) => Module1.DeleteStorageMapData((cd.CDataHolder*)data, flags));
        Make error = () =>
        {
            byte* memory = Host.Zeroed(200);
            // Offset 8 holds the error's string, constructed so the deleter has something to
            // destroy.
            Host.Construct((CUnicodeString*)(memory + 8), "error");
            return memory;
        };
        AssertFreesOnlyWithFlagBitOne(200, error, (data, flags) => Module1.DeleteCompilerError((CCompilerError*)data, flags));
        Make node = () =>
        {
            byte* memory = Host.Zeroed(200);
            // The entry is built at offset 4, with the block's start passed as its handle.
            Module1.ConstructStorageEntry((cc*)(memory + 4), (c.CStorageHandle*)memory);
            return memory;
        };
        AssertFreesOnlyWithFlagBitOne(200, node, (data, flags) => Module1.DeleteStorageEntry((ce*)data, flags));
    }

    [Fact]
    public void DeletingDataDestroysItsElementsInPlace()
    {
        var list = (aa*)Host.Zeroed(sizeof(aa));
        Module1.ConstructStringArray(list);
        CUnicodeString text;
        Host.Construct(&text, "one");
        Module1.AddString(list, &text);
        Module1.AddString(list, &text);
        // The array's first word is an encoded pointer to its data.
        var data = (aa.CDataHolder*)Module1._decode_pointer((void*)(nint)(*(int*)list));
        // Flags 0 destroys the elements in place, leaving the array empty.
        Module1.DeleteStringArrayData(data, 0u);
        Assert.Equal(0, Module1.GetStringCount(list));

        byte* error = Host.Zeroed(sizeof(CCompilerError));
        Host.Construct((CUnicodeString*)(error + 8), "error");
        Module1.DeleteCompilerError((CCompilerError*)error, 0u);
        // Both the deleter with flags 0 and DestroyCompilerError zero the string's first word at
        // offset 8.
        Assert.Equal(0, *(int*)(error + 8));
        Host.Construct((CUnicodeString*)(error + 8), "error");
        Module1.DestroyCompilerError((CCompilerError*)error);
        Assert.Equal(0, *(int*)(error + 8));

        byte* node = Host.Zeroed(sizeof(ce));
        Module1.ConstructStorageEntry((cc*)(node + 4), (c.CStorageHandle*)error);
        Assert.NotEqual(0, *(int*)(node + 4));
        Module1.DeleteStorageEntry((ce*)node, 0u);
        Assert.Equal(0, *(int*)(node + 4));
    }

    /// <summary>
    /// NoInlining keeps the object confined to this frame, so after return only the GCHandle
    /// written below holds it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static WeakReference HoldNewObject(byte* handle)
    {
        var target = new object();
        *(int*)(handle + 4) = GCHandle.ToIntPtr(GCHandle.Alloc(target)).ToInt32();
        return new WeakReference(target);
    }

    [Fact]
    public void DestroyStorageHandleFreesItsGCHandleAndZeroesTheSlot()
    {
        byte* handle = Host.Zeroed(sizeof(c.CStorageHandle));
        WeakReference target = HoldNewObject(handle);
        Module1.ConstructObject((IObject*)(handle + 8));
        Module1.DestroyStorageHandle((c.CStorageHandle*)handle);
        Assert.Equal(0, *(int*)(handle + 4));
        Assert.Equal(0, *(int*)(handle + 8));
        // With the GCHandle freed, nothing holds the object, so a full collection clears the weak
        // reference.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        Assert.False(target.IsAlive);
    }

    [Fact]
    public void AHandleHolderKeepsItsStringUntilDestroyed()
    {
        f holder;
        Module1.ConstructHandleHolder(&holder);
        Assert.Null(Module1.GetHandleTarget(&holder));
        // Built at run time rather than as an interned literal, so only the holder keeps the
        // string alive through the collection.
        Module1.SetHandleTarget(&holder, new string('m', 3));
        GC.Collect();
        GC.WaitForPendingFinalizers();
        Assert.Equal("mmm", Module1.GetHandleTarget(&holder));
        Module1.DestroyHandleHolder(&holder);
        Assert.Equal(0, *(int*)&holder);
    }

    [Fact]
    public void CUnicodeStringCopiesAndDestroys()
    {
        CUnicodeString original, copy;
        Host.Construct(&original, "text");
        // The copy owns its text: it still reads back after the original is destroyed.
        CUnicodeString.MarshalCopy(&copy, &original);
        Module1.DestroyString(&original);
        Assert.Equal("text", Host.Text(&copy));
        CUnicodeString.MarshalDestroy(&copy);
        Assert.Equal(0, *(int*)&copy);
    }
}
