using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace DotNetScriptingSupport
{
    // Native layouts of the module's classes; offsets as Module1 uses them (32-bit slots).

    /// <summary>
    /// Assembly proxy id at 8, domain pointer at 12, assembly info pointer at 16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 20), NativeCppClass] struct CAssembly { }
    /// <summary>
    /// Object base at 8, the version's major and minor at 16 and 20.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 36), NativeCppClass] struct CAssemblyInfo { }
    /// <summary>
    /// The message string at 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 12), NativeCppClass] struct CCompilerError { }
    /// <summary>
    /// Language at 8, script text at 12, assembly map at 16, params at 60, references at 72, base at 100.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 104), NativeCppClass] struct CCompilerParams { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct CCrossDomainGCHandle { }
    /// <summary>
    /// AppDomain id at 8, resolve proxy id at 12, base at 24.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 28), NativeCppClass] struct CDomain { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct CDotNetException { }
    [StructLayout(LayoutKind.Sequential, Size = 12), NativeCppClass] struct CDotNetSupport { }
    /// <summary>
    /// Name, then value: two strings.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] struct CScriptParam { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct IAssembly { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct IAssemblyInfo { }
    /// <summary>
    /// Native interface: its first vtable slot takes the callback, the IDomain* and the requested
    /// assembly name as a CUnicodeString*.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct IAssemblyResolveCallback { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct ICompilerParams { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct IDomain { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct IDotNetSupport { }
    /// <summary>
    /// Handle slots holding a storage id: the AppDomain, the resolve proxy, the assembly proxy.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct AppDomainHandle { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct ResolveProxyHandle { }
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] struct AssemblyProxyHandle { }

    enum TDotNetLanguage { }
}
