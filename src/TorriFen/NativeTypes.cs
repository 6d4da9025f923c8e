using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace TorriFen
{
    // Native layouts of the library's classes as this module sees them. Slots are 4 bytes, as the
    // offsets used in Module1 are those of the 32-bit build.

    /// <summary>
    /// String array; the reference list of the compiler parameters (offset 72 up to the base at 100).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 28), NativeCppClass]
    struct aa
    {
        [StructLayout(LayoutKind.Sequential, Size = 12), NativeCppClass]
        internal struct CDataHolder { }
    }

    /// <summary>
    /// Script parameter array (offset 60 up to 72 of the compiler parameters).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 12), NativeCppClass]
    struct z
    {
        [StructLayout(LayoutKind.Sequential, Size = 12), NativeCppClass]
        internal struct CDataHolder { }
    }

    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
    struct ba
    {
        [StructLayout(LayoutKind.Sequential, Size = 12), NativeCppClass]
        internal struct CDataHolder { }
    }

    /// <summary>
    /// Compiler error array.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
    struct bm
    {
        [StructLayout(LayoutKind.Sequential, Size = 12), NativeCppClass]
        internal struct CDataHolder { }
    }

    /// <summary>
    /// Storage map data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
    struct cd
    {
        [StructLayout(LayoutKind.Sequential, Size = 12), NativeCppClass]
        internal struct CDataHolder { }
    }

    /// <summary>
    /// Object array: the data slot, then the element count. Each element is a 32-bit IUnknown value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    struct ObjectArray { }

    /// <summary>
    /// String map; the assembly map of the compiler parameters (offset 16 up to 60).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 44), NativeCppClass]
    struct az { }

    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct x { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct y { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct ab { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct bl { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct br { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct bs { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct bt { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct bu { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct bv { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct cb { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct cc { }
    /// <summary>
    /// Storage map node: the key, then the entry at offset 4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] struct ce { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct bg { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct bh { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct u { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct IObject { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct CArchive { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct CException { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct CSetupBase { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct CMemoryManagerSwitcher { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct IMemoryManager { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct CCriticalSection { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct CUnicodeStringBody { }

    enum TSetupType { }
    enum TSetupRegistryView { }
    enum TInternalErrorType { }
}

namespace TorriFen.FileSystem
{
    enum TPathType { }
}
