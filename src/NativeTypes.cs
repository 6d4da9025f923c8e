using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

/// <summary>
/// A handle holder: a GCHandle kept as an int.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct f { }
[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct GCHandleSlot { }
[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct _RTL_CRITICAL_SECTION { }
[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct _EXCEPTION_POINTERS { }
[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct _s__ThrowInfo { }
[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct type_info { }

namespace ATL
{
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct CComVariant { }
    /// <summary>
    /// An element of the object array: a 32-bit IUnknown value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct UnknownPointer { }
}

namespace b
{
    /// <summary>
    /// Starts with a handle holder that keeps the message of the stage being run.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct LanguageSupport { }

    class ThisModule { }

    class Progress
    {
        internal enum State { NotStarted, Started, Completed }
    }
}

namespace c
{
    /// <summary>
    /// The GCHandle at 4, the object base at 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 12), NativeCppClass] struct CStorageHandle { }
}
