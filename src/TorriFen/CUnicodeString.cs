using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Dynamic;

using System.Runtime.InteropServices.ComTypes;
using Microsoft.VisualC;


using DotNetScriptingSupport;
namespace TorriFen
{
    /// <summary>
    /// Fixed 4-byte sequential layout so the managed view matches the native object size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
    [MiscellaneousBits(64), DebugInfoInPDB]
    struct CUnicodeString 
    {
        /// <summary>
        /// Forwards both pointers unchanged; callers must pass valid native objects.
        /// </summary>
        [SpecialName]
        unsafe static public void xz(CUnicodeString* p1, CUnicodeString* p2)
        {
            Module1.ConstructString(p1, p2);
        }
        [SpecialName]
        unsafe static public void ya(CUnicodeString* obj)
        {
            Module1.DestroyString(obj);
        }
    
    }//struct
}
