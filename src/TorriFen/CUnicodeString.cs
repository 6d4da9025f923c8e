/*
 * Declares a four-byte native string value type whose copy and destroy helpers forward to
 * Module1.ConstructString and Module1.DestroyString.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Dynamic;

using System.Runtime.InteropServices.ComTypes;
using Microsoft.VisualC;


using DotNetScriptingSupport;
namespace TorriFen
{
    [StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
    [MiscellaneousBits(64), DebugInfoInPDB]
    struct CUnicodeString 
    {
        /// <summary>
        /// Copy-constructs destination from source through the native routine instead of copying
        /// the four bytes.
        /// </summary>
        [SpecialName]
        unsafe static public void MarshalCopy(CUnicodeString* destination, CUnicodeString* source)
        {
            Module1.ConstructString(destination, source);
        }
        /// <summary>
        /// Destroys the native string in place.
        /// </summary>
        [SpecialName]
        unsafe static public void MarshalDestroy(CUnicodeString* obj)
        {
            Module1.DestroyString(obj);
        }
    
    }//struct
}
