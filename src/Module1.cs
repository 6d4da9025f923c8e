internal partial class Module1 {
    /// <summary>
    /// exitCallbackInvoked is a one-shot flag. OnDomainUnload swaps in 1 with Interlocked.Exchange
    /// and runs the exit path only when the value it replaced was 0. ResetExitCallbackInvoked
    /// writes 0 to arm it again. FixedAddressValueType, as on each static marked with it here,
    /// keeps the field at one address for the life of the domain, so its address can be taken and
    /// stays valid.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int exitCallbackInvoked;
    /// <summary>
    /// Stage state for the native side. The only write to it here is ResetNativeInitializationState
    /// storing 0.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static b.Progress.State nativeInitializationState;
    /// <summary>
    /// ResetModuleInitialized sets this back to false.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool moduleInitialized;
    /// <summary>
    /// ResetProcessInitializationState stores 0 here. It is a different field from
    /// processInitialized, which DomainUnloadCallback clears.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static b.Progress.State processInitializationState;
    /// <summary>
    /// Gate for OnDomainUnload: while this is 0 the handler returns at once, without touching
    /// exitCallbackInvoked or the domain count. ResetModuleEntered writes 0 back.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int moduleEntered;
    /// <summary>
    /// ResetAppDomainInitializationState stores 0 here.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static b.Progress.State appDomainInitializationState;
    /// <summary>
    /// ResetPerAppDomainInitializationState stores 0 here.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static b.Progress.State perAppDomainInitializationState;
    /// <summary>
    /// Capacity of the per-domain exit list. _initatexit_app_domain sets it to 32, together with
    /// the two list pointers below.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;
    /// <summary>
    /// Start of the per-domain exit list. It holds the value _encode_pointer returned for the
    /// 128-byte block from Marshal.AllocHGlobal, not the raw block address.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe void** __onexitbegin_app_domain;
    /// <summary>
    /// End of the per-domain exit list. _initatexit_app_domain sets it equal to the start, so a
    /// freshly made list holds no entries.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe void** __onexitend_app_domain;
    /// <summary>
    /// Raw GCHandle value for the lock object. GetLockHandle wraps it with GCHandle.FromIntPtr when
    /// it is non-null. AddLockReference clears it to null before SetLockObject installs a new
    /// object.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe void* lockHandle;
    /// <summary>
    /// The count of lock users. When it drops to zero, FreeLockObject is called.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int lockReferenceCount;
    /// <summary>
    /// The result is the bare pointer from native code. PreserveSig keeps the signature as written,
    /// so no HRESULT is turned into an exception.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _getFiberPtrId();

    /// <summary>
    /// Bound to the _amsg_exit export of TorriFen with cdecl, where the caller clears the argument
    /// from the stack. SetLastError makes the marshaler save the native last-error value after the
    /// call, readable through Marshal.GetLastWin32Error. The same holds for every import here that
    /// sets it.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "_amsg_exit", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void _amsg_exit(int errorCode);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void __security_init_cookie();

    /// <summary>
    /// StdCall, so the callee clears the stack. The delay is a uint, so any value up to
    /// uint.MaxValue reaches the native side unchanged.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "Sleep", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void Sleep(uint milliseconds);

    /// <summary>
    /// This form takes only the message string, while Initialize calls a two-argument
    /// ThrowModuleLoadException that also carries the caught exception. With no CharSet given, the
    /// string is marshaled by the DllImport default.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "ThrowModuleLoadException", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void ThrowModuleLoadException(string message);

    /// <summary>
    /// Takes no message at all, unlike ThrowModuleLoadException.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "ThrowModuleLoadFailure", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void ThrowModuleLoadFailure();

    /// <summary>
    /// DomainUnloadCallback calls this only when nativeInitializedHere is set, and then resets
    /// __native_startup_state to 0.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "_cexit", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void _cexit();

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "terminate", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void terminate();

    /// <summary>
    /// _initatexit_m and _initatexit_app_domain pass each fresh 128-byte block through this and
    /// store only the returned value as the list start.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "_encode_pointer", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _encode_pointer(void* pointer);

    /// <summary>
    /// Takes and returns a bare void*. The exit list pointers in this class hold values that came
    /// from _encode_pointer.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "_decode_pointer", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _decode_pointer(void* pointer);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "_encoded_null", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* _encoded_null();

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "__FrameUnwindFilter", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* exceptionPointers);

    /// <summary>
    /// A DllImport without EntryPoint binds to the export named like the method, here
    /// GetDomainPointer. GetDomain passes the address at assembly + 12 and casts the CDomain* it
    /// gets back to IDomain*.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe DotNetScriptingSupport.CDomain* GetDomainPointer(TorriFen.x* self);

    /// <summary>
    /// GetAssemblyInfo reads the slot at assembly + 16 through this twice. A null first result
    /// means the info has not been built yet, and the second read returns whatever
    /// AssignAssemblyInfoPointer stored.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe DotNetScriptingSupport.IAssemblyInfo* GetAssemblyInfoPointer(TorriFen.y* self);

    /// <summary>
    /// self is both filled in and returned, the same pattern as the other Construct* imports that
    /// take self.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.x* ConstructDomainPointer(TorriFen.x* self, DotNetScriptingSupport.CDomain* domain);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyDomainPointer(TorriFen.x* self);

    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.y* ConstructAssemblyInfoPointer(TorriFen.y* self);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyAssemblyInfoPointer(TorriFen.y* self);

    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.y* AssignAssemblyInfoPointer(TorriFen.y* self, DotNetScriptingSupport.IAssemblyInfo* info);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int GetVariantArraySize(TorriFen.u* self);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe ATL.CComVariant* GetVariantAt(TorriFen.u* self, int index);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.ab* ConstructAssemblyPointer(TorriFen.ab* self, DotNetScriptingSupport.CAssembly* assembly);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyAssemblyPointer(TorriFen.ab* self);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "_purecall", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern int _purecall();

    /// <summary>
    /// ThisCall passes the first argument, self, as the this pointer, so this and the other
    /// ThisCall string imports act on the CUnicodeString at self.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "GetStringBuffer", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe char* GetStringBuffer(TorriFen.CUnicodeString* self);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "GetStringPointer", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe char* GetStringPointer(TorriFen.CUnicodeString* self);

    /// <summary>
    /// StdCall, unlike the cdecl exception helpers that follow.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "_CxxThrowException", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void _CxxThrowException(void* exceptionObject, _s__ThrowInfo* throwInfo);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "__CxxUnregisterExceptionObject", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void __CxxUnregisterExceptionObject(void* exceptionStorage, int result);

    /// <summary>
    /// Takes nothing and returns the size as an int.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "__CxxQueryExceptionSize", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern int __CxxQueryExceptionSize();

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "__CxxDetectRethrow", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __CxxDetectRethrow(void* exceptionPointers);

    /// <summary>
    /// Fills exceptionStorage and returns an int. __CxxUnregisterExceptionObject takes the same
    /// storage plus an int result.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "__CxxRegisterExceptionObject", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __CxxRegisterExceptionObject(void* exceptionPointers, void* exceptionStorage);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "__CxxExceptionFilter", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int __CxxExceptionFilter(void* exceptionPointers, void* type, int adjectives, void* buffer);

    /// <summary>
    /// Both arguments and the result are uint, so bit patterns with the top bit set pass without a
    /// change of sign.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "_controlfp", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern uint _controlfp(uint newValue, uint mask);

    /// <summary>
    /// The @ lets the C# keyword new serve as the method name, and without EntryPoint the binding
    /// uses that name. GetAssemblyInfo takes 36 bytes from it and tests the result for null before
    /// building.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* @new(uint size);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void SerializeObject(TorriFen.IObject* self, TorriFen.CArchive* archive);

    /// <summary>
    /// Teardown entry used throughout for object bases. It is called at interface + 8 for the
    /// IAssembly, IAssemblyInfo, ICompilerParams, IDomain and IDotNetSupport forms, and at
    /// CDotNetSupport + 8. It is called at + 100 for compiler params, at + 24 for domains, and at
    /// handle + 8 for storage handles.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyObject(TorriFen.IObject* self);

    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void delete(void* pointer);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* DeleteObject(TorriFen.IObject* self, uint flags);

    /// <summary>
    /// ConstructAssemblyInfo calls this on memory + 8, only when constructBase is non-zero.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.IObject* ConstructObject(TorriFen.IObject* self);

    /// <summary>
    /// U1 marshals the bool result as one byte, 0 for false and anything else for true. text, file
    /// and function are raw char pointers, so no string conversion takes place on the way in.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "ReportInternalError", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static extern unsafe bool ReportInternalError(TorriFen.TInternalErrorType errorType, char* text, char* file, char* function, int line, uint code);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DeleteArray(void* pointer);

    /// <summary>
    /// Takes the counter by address, so the int must stay at that address for the whole call, as a
    /// fixed-address static, a pinned int or a stack int does.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "InterlockedDecrement", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int InterlockedDecrement(int* addend);

    /// <summary>
    /// DestroyCompilerError, DeleteCompilerError and DestroyCompilerParamsMembers tear down
    /// embedded strings through this.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "DestroyString", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyString(TorriFen.CUnicodeString* self);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "InterlockedIncrement", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int InterlockedIncrement(int* addend);

    /// <summary>
    /// ConstructString has four overloads, each bound to its own export, and C# picks among them by
    /// argument type. This one binds ConstructStringCopy and copies other; AssignStringData uses
    /// it. The self-only one binds ConstructString, the CUnicodeStringBody one binds
    /// ConstructStringFromBody, and the char* one binds ConstructStringFromText.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "ConstructStringCopy", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* ConstructString(TorriFen.CUnicodeString* self, TorriFen.CUnicodeString* other);

    /// <summary>
    /// Two AssignString overloads bind different exports. This one assigns from another
    /// CUnicodeString and is used by SetScriptText and AssignScriptParam. The char* one binds
    /// AssignStringText.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "AssignString", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* AssignString(TorriFen.CUnicodeString* self, TorriFen.CUnicodeString* other);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "ConstructString", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* ConstructString(TorriFen.CUnicodeString* self);

    /// <summary>
    /// DestroyCompilerParamsMembers tears down the references array at base - 28 through this.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyStringArray(TorriFen.aa* self);

    /// <summary>
    /// DestroyCompilerParamsMembers tears down the params array at base - 40 through this.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyScriptParamArray(TorriFen.z* self);

    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.az* ConstructStringMap(TorriFen.az* self);

    /// <summary>
    /// DestroyCompilerParamsMembers tears down the assembly map at base - 84 through this.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyStringMap(TorriFen.az* self);

    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void SetStringMapValue(TorriFen.az* self, TorriFen.CUnicodeString* key, TorriFen.CUnicodeString* value);

    /// <summary>
    /// GetAssemblyNames starts its walk from this position and stops at the first position equal to
    /// -1.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int GetFirstStringMapPosition(TorriFen.az* self);

    /// <summary>
    /// Gives the position after the one passed in. A result of -1 ends the walk in
    /// GetAssemblyNames.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int GetNextStringMapPosition(TorriFen.az* self, int position);

    /// <summary>
    /// GetAssemblyNames passes each key pointer straight to AddString.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* GetStringMapKey(TorriFen.az* self, int position);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* GetStringMapValue(TorriFen.az* self, int position);

    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.z* ConstructScriptParamArray(TorriFen.z* self);

    /// <summary>
    /// AddParam appends through this to the array at compilerParams + 60.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void AddScriptParam(TorriFen.z* self, DotNetScriptingSupport.CScriptParam* param);

    /// <summary>
    /// The destination comes first. SetParams copies into the compiler params and GetParams copies
    /// out of them, only by swapping the two arguments.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void CopyScriptParamArray(TorriFen.z* destination, TorriFen.z* source);

    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.aa* ConstructStringArray(TorriFen.aa* self);

    /// <summary>
    /// AddReference and GetAssemblyNames append through this.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void AddString(TorriFen.aa* self, TorriFen.CUnicodeString* text);

    /// <summary>
    /// GetAssemblyNames empties its output through this before the walk, so earlier content never
    /// survives into the result.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ClearStringArray(TorriFen.aa* self);

    /// <summary>
    /// The destination comes first, as with CopyScriptParamArray. GetReferences and SetReferences
    /// differ only in argument order.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void CopyStringArray(TorriFen.aa* destination, TorriFen.aa* source);

    /// <summary>
    /// DeleteStringArrayData runs this before its optional free. DestroyScriptParamArrayData and
    /// DestroyArrayData pair the same way with DeleteScriptParamArrayData and DeleteArrayData.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyStringArrayData(TorriFen.aa.CDataHolder* self);

    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyScriptParamArrayData(TorriFen.z.CDataHolder* self);

    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyArrayData(TorriFen.ba.CDataHolder* self);

    /// <summary>
    /// count is unsigned, so a negative int cast to it becomes a value near uint.MaxValue.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "memmove", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* memmove(void* destination, void* source, uint count);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "ConvertValue", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern int ConvertValue(int value);

    /// <summary>
    /// Returns an int length. ThisCall puts the string in the this pointer.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "GetStringLength", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int GetStringLength(TorriFen.CUnicodeString* self);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "ReplaceSubstring", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ReplaceSubstring(TorriFen.CUnicodeString* self, int start, int count, TorriFen.CUnicodeString* replacement);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "FindSubstringFrom", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int FindSubstringFrom(TorriFen.CUnicodeString* self, char* text, int start);

    /// <summary>
    /// cdecl path helpers like this one take the result string first and return it, while ThisCall
    /// string methods take self first.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "GetPathPart", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* GetPathPart(TorriFen.CUnicodeString* result, TorriFen.CUnicodeString* path);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "GetPathType", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.FileSystem.TPathType GetPathType(TorriFen.CUnicodeString* path);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "TrimString", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void TrimString(TorriFen.CUnicodeString* self);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "DeleteSubstring", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DeleteSubstring(TorriFen.CUnicodeString* self, int start, int count);

    /// <summary>
    /// U2 marshals the result as a 16-bit unsigned value, the width of a C# char.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "GetLastChar", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)]
    public static extern unsafe char GetLastChar(TorriFen.CUnicodeString* self);

    /// <summary>
    /// The C# name is FindInString and the export is FindCharInString. The char goes across as U2,
    /// and start gives where the search begins. The char* overload of FindInString binds the export
    /// FindInString.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "FindCharInString", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int FindInString(TorriFen.CUnicodeString* self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char symbol, int start);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "CompareString", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int CompareString(TorriFen.CUnicodeString* self, char* text);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "ConstructStringFromBody", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* ConstructString(TorriFen.CUnicodeString* self, TorriFen.CUnicodeStringBody* body);

    /// <summary>
    /// Each text comes with its own int length.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "ConcatenateStrings", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeStringBody* ConcatenateStrings(char* first, int firstLength, char* second, int secondLength);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* ConcatenateToString(TorriFen.CUnicodeString* result, TorriFen.CUnicodeString* first, TorriFen.CUnicodeString* second);

    /// <summary>
    /// self is the source, and the output lands in result, which is also returned.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "GetLeftSubstring", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* GetLeftSubstring(TorriFen.CUnicodeString* self, TorriFen.CUnicodeString* result, int count);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "ConstructStringFromText", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* ConstructString(TorriFen.CUnicodeString* self, char* text);

    /// <summary>
    /// The overload with only start binds GetMidSubstring, and the one with start and count binds
    /// GetMidSubstringCount.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "GetMidSubstring", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* GetMidSubstring(TorriFen.CUnicodeString* self, TorriFen.CUnicodeString* result, int start);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "FindInString", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int FindInString(TorriFen.CUnicodeString* self, char* text, int start);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "CombinePaths", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* CombinePaths(TorriFen.CUnicodeString* result, TorriFen.CUnicodeString* first, TorriFen.CUnicodeString* second);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "StringToInteger", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int StringToInteger(TorriFen.CUnicodeString* self);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "GetStringHashCode", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int GetStringHashCode(TorriFen.CUnicodeString* self);

    /// <summary>
    /// One-byte bool result through U1.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "IsStringEmpty", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static extern unsafe bool IsStringEmpty(TorriFen.CUnicodeString* self);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "AssignStringText", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* AssignString(TorriFen.CUnicodeString* self, char* text);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroySetupSettings(TorriFen.bh* self);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* GetSetupSettingsValue(TorriFen.bh* self, TorriFen.CUnicodeString* result);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void SetSetupSettingsValue(TorriFen.bh* self, TorriFen.CUnicodeString* value);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* GetSetupSettingsPath(TorriFen.bh* self, TorriFen.CUnicodeString* result);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* ReadSetupSettingsValue(TorriFen.bh* self, TorriFen.CUnicodeString* result, TorriFen.CUnicodeString* name);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* ReadSetupSettingsString(TorriFen.bh* self, TorriFen.CUnicodeString* result, TorriFen.CUnicodeString* name);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.bg* ConstructSetup(TorriFen.bg* self, TorriFen.CUnicodeString* first, TorriFen.CUnicodeString* second, TorriFen.CUnicodeString* third, TorriFen.TSetupType setupType, TorriFen.TSetupRegistryView registryView);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* GetSetupFolder(TorriFen.bg* self, TorriFen.CUnicodeString* result);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void SetSetupFolder(TorriFen.bg* self, TorriFen.CUnicodeString* folder);

    /// <summary>
    /// ThisCall constructor taking two strings plus the setup type and registry view enums.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "ConstructSetupBase", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CSetupBase* ConstructSetupBase(TorriFen.CSetupBase* self, TorriFen.CUnicodeString* first, TorriFen.CUnicodeString* second, TorriFen.TSetupType setupType, TorriFen.TSetupRegistryView registryView);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "DestroyMemoryManagerSwitcher", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyMemoryManagerSwitcher(TorriFen.CMemoryManagerSwitcher* self);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "ConstructMemoryManagerSwitcher", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CMemoryManagerSwitcher* ConstructMemoryManagerSwitcher(TorriFen.CMemoryManagerSwitcher* self, TorriFen.IMemoryManager* manager);

    /// <summary>
    /// Enter and Leave take the section by address, so the _RTL_CRITICAL_SECTION must stay at one
    /// address from InitializeCriticalSection to DeleteCriticalSection.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "LeaveCriticalSection", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void LeaveCriticalSection(_RTL_CRITICAL_SECTION* criticalSection);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "EnterCriticalSection", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void EnterCriticalSection(_RTL_CRITICAL_SECTION* criticalSection);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "GetFullPath", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* GetFullPath(TorriFen.CUnicodeString* result, TorriFen.CUnicodeString* path);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "SetSetupBaseValue", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void SetSetupBaseValue(TorriFen.CSetupBase* self, TorriFen.CUnicodeString* value);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "GetSetupBaseValue", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* GetSetupBaseValue(TorriFen.CSetupBase* self, TorriFen.CUnicodeString* result);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "DestroySetupBase", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroySetupBase(TorriFen.CSetupBase* self);

    /// <summary>
    /// DeinitializeModule calls this after the managed object storage is deinitialized.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "CoUninitialize", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void CoUninitialize();

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "GetNativeErrorCode", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern int GetNativeErrorCode();

    /// <summary>
    /// reserved is a bare pointer, and the int result comes back unchanged.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "CoInitialize", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int CoInitialize(void* reserved);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe DotNetScriptingSupport.CCompilerError* ConstructCompilerError(DotNetScriptingSupport.CCompilerError* self);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe DotNetScriptingSupport.IAssembly* GetAssemblyReference(TorriFen.bl* self);

    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int GetScriptParamCount(TorriFen.z* self);

    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe DotNetScriptingSupport.CScriptParam* GetScriptParamAt(TorriFen.z* self, int index);

    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* GetStringAt(TorriFen.aa* self, int index);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* GetStringReferenceAt(TorriFen.aa* self, int index);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.bl* ConstructAssemblyReference(TorriFen.bl* self, TorriFen.bl* other);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.bl* ConstructAssemblyReference(TorriFen.bl* self, DotNetScriptingSupport.IAssembly* assembly);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyAssemblyReference(TorriFen.bl* self);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe DotNetScriptingSupport.IAssembly* DetachAssemblyReference(TorriFen.bl* self);

    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int GetObjectArraySize(TorriFen.ObjectArray* self);

    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe ATL.UnknownPointer* GetObjectAt(TorriFen.ObjectArray* self, int index);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void AddCompilerError(TorriFen.bm* self, DotNetScriptingSupport.CCompilerError* error);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyCompilerErrorArray(TorriFen.bm* self);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe DotNetScriptingSupport.CCompilerParams* ToCompilerParams(DotNetScriptingSupport.ICompilerParams* parameters);

    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyCompilerErrorArrayData(TorriFen.bm.CDataHolder* self);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "__RTDynamicCast", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* __RTDynamicCast(void* pointer, int offset, void* sourceType, void* targetType, int isReference);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "FormatString", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* FormatString(TorriFen.CUnicodeString* result, char* format);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* ConcatenateToString(TorriFen.CUnicodeString* result, TorriFen.CUnicodeString* first, char* second);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "GetMidSubstringCount", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* GetMidSubstring(TorriFen.CUnicodeString* self, TorriFen.CUnicodeString* result, int start, int count);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "GetDirectoryName", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* GetDirectoryName(TorriFen.CUnicodeString* result, TorriFen.CUnicodeString* path);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "GetCharStringLength", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int GetCharStringLength(char* text);

    /// <summary>
    /// One-byte bool result through U1; text is a bare char pointer.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "StringEquals", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static extern unsafe bool StringEquals(TorriFen.CUnicodeString* self, char* text);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "GetFileExtension", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* GetFileExtension(TorriFen.CUnicodeString* result, TorriFen.CUnicodeString* path);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "DuplicateCharString", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe char* DuplicateCharString(char* text);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "CompareStringNoCase", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int CompareStringNoCase(TorriFen.CUnicodeString* self, char* text);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static extern unsafe bool StringsEqual(TorriFen.CUnicodeString* first, TorriFen.CUnicodeString* second);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "MakeStringLower", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void MakeStringLower(TorriFen.CUnicodeString* self);

    /// <summary>
    /// One-byte bool result through U1. The resource id is a uint, and result is filled in.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "LoadResourceString", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static extern unsafe bool LoadResourceString(TorriFen.CUnicodeString* result, uint id);

    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int GetStringCount(TorriFen.aa* self);

    /// <summary>
    /// skipEmpty is marshaled as a one-byte bool through U1.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "SplitString", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void SplitString(TorriFen.aa* result, TorriFen.CUnicodeString* text, TorriFen.CUnicodeString* delimiters, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool skipEmpty);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "ApplyStringPair", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ApplyStringPair(TorriFen.CUnicodeString* first, TorriFen.CUnicodeString* second);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "ValidateString", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ValidateString(TorriFen.CUnicodeString* text);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "DestroyException", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyException(TorriFen.CException* self);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.bu* ConstructStringHolder(TorriFen.bu* self, TorriFen.CUnicodeString* text);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyStringHolder(TorriFen.bu* self);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.br* ConstructCompilerParamsReference(TorriFen.br* self, DotNetScriptingSupport.ICompilerParams* parameters);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyCompilerParamsReference(TorriFen.br* self);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.bs* ConstructDomainReference(TorriFen.bs* self, DotNetScriptingSupport.IDomain* domain);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyDomainReference(TorriFen.bs* self);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.bt* ConstructAssemblyInfoReference(TorriFen.bt* self, DotNetScriptingSupport.IAssemblyInfo* info);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyAssemblyInfoReference(TorriFen.bt* self);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyLock(TorriFen.bv* self);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.bv* ConstructLock(TorriFen.bv* self);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "DeleteCriticalSection", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DeleteCriticalSection(_RTL_CRITICAL_SECTION* criticalSection);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyCriticalSection(TorriFen.CCriticalSection* self);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "InitializeCriticalSection", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void InitializeCriticalSection(_RTL_CRITICAL_SECTION* criticalSection);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CCriticalSection* ConstructCriticalSection(TorriFen.CCriticalSection* self);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "DestroyTypeInfo", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyTypeInfo(type_info* self);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CUnicodeString* GetExceptionMessage(DotNetScriptingSupport.CDotNetException* self, TorriFen.CUnicodeString* result);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe DotNetScriptingSupport.CDotNetException* ConstructDotNetException(DotNetScriptingSupport.CDotNetException* self, TorriFen.CUnicodeString* message, TorriFen.CUnicodeString* details);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* DeleteDotNetException(DotNetScriptingSupport.CDotNetException* self, uint flags);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "AllocateMemory", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* AllocateMemory(uint size);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "FreeMemory", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void FreeMemory(void* pointer);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "DestroyBaseException", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyBaseException(TorriFen.CException* self);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "ThrowException", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ThrowException(TorriFen.CException* exception);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "EmptyString", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void EmptyString(TorriFen.CUnicodeString* self);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "GetStringBufferSetLength", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe char* GetStringBufferSetLength(TorriFen.CUnicodeString* self, int length);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "ReleaseException", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void ReleaseException(TorriFen.CException* self);

    [System.Runtime.InteropServices.DllImport("TorriFen", EntryPoint = "ConstructException", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.CException* ConstructException(TorriFen.CException* self);

    /// <summary>
    /// One-byte bool result through U1.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static extern unsafe bool IsStorageEmpty(TorriFen.cb* self);

    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.cc* ConstructStorageEntry(TorriFen.cc* self, c.CStorageHandle* handle);

    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyStorageEntry(TorriFen.cc* self);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe c.CStorageHandle* GetStorageHandle(TorriFen.cc* self);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.cb* ConstructStorageMap(TorriFen.cb* self);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyStorageMap(TorriFen.cb* self);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int GetStorageCount(TorriFen.cb* self);

    /// <summary>
    /// The key is passed by address. SetStorageEntry, HasStorageEntry, GetStorageEntry and
    /// RemoveStorageEntry all take it that way.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void SetStorageEntry(TorriFen.cb* self, int* key, TorriFen.cc* entry);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static extern unsafe bool HasStorageEntry(TorriFen.cb* self, int* key);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe TorriFen.cc* GetStorageEntry(TorriFen.cb* self, int* key);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void RemoveStorageEntry(TorriFen.cb* self, int* key);

    [System.Runtime.InteropServices.DllImport("TorriFen")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void DestroyStorageMapData(TorriFen.cd.CDataHolder* self);

    /// <summary>
    /// Decides from two recorded reasons whether managed initialization may go ahead, where
    /// uint.MaxValue in a reason means none was recorded. Traces: a dllmain reason of MaxValue
    /// gives true at once. A dllmain reason of 1 with a vcclrit reason of 5 gives true. A dllmain
    /// reason of 1 with a vcclrit reason of MaxValue gives false. A dllmain reason of 2 with a
    /// vcclrit reason of MaxValue gives true, since only 0 and 1 are refused.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool CanRunManagedInitialization() {
        bool hasDllMainReason = __native_dllmain_reason != uint.MaxValue;
        if (!hasDllMainReason) {
            return true;
        }
        bool hasVcclritReason = __native_vcclrit_reason != uint.MaxValue;
        if (hasVcclritReason) {
            return true;
        }
        return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
    }

    /// <summary>
    /// Ignores cookie and returns 0. GC.KeepAlive takes an object, so int.MaxValue is boxed for the
    /// call.
    /// </summary>
    internal static unsafe int KeepAliveCallback(void* cookie) {
        System.GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True when the process or the native initialization is pending. The second one
    /// also requires the native startup state to be 0, which means not yet started.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool NeedsProcessInitialization() {
        // Example: process initializers present and processInitialized false gives true without
        // evaluating the native side. With no process work pending, native initializers present,
        // nativeInitialized false and __native_startup_state at 1, the result is false, because
        // only state 0 counts.
        return (HasProcessInitializers() && !processInitialized) || (HasNativeInitializers() && !nativeInitialized && __native_startup_state == 0);
    }

    /// <summary>
    /// Writing 0 makes OnDomainUnload skip its exit work until moduleEntered becomes non-zero
    /// again.
    /// </summary>
    internal static void ResetModuleEntered() {
        moduleEntered = 0;
    }

    /// <summary>
    /// Re-arms the one-shot exchange in OnDomainUnload. After this, the next handler run that finds
    /// moduleEntered non-zero runs the exit path again.
    /// </summary>
    internal static void ResetExitCallbackInvoked() {
        exitCallbackInvoked = 0;
    }

    internal static void ResetModuleInitialized() {
        moduleInitialized = false;
    }

    /// <summary>
    /// Each Reset*State method stores 0 into one b.Progress.State field and does nothing else, so
    /// they can be called in any order.
    /// </summary>
    internal static void ResetAppDomainInitializationState() {
        appDomainInitializationState = 0;
    }

    internal static void ResetProcessInitializationState() {
        processInitializationState = 0;
    }

    internal static void ResetPerAppDomainInitializationState() {
        perAppDomainInitializationState = 0;
    }

    internal static void ResetNativeInitializationState() {
        nativeInitializationState = 0;
    }

    /// <summary>
    /// Names this stage before RunDefaultAppDomainStep runs, so a failure reports where loading
    /// stopped.
    /// </summary>
    internal static unsafe void InitializeDefaultAppDomain(b.LanguageSupport* languageSupport) {
        // The text stored here is what Initialize hands to ThrowModuleLoadException if a later
        // step throws, since Initialize reads the holder only after the failure.
        SetHandleTarget((f*)languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        RunDefaultAppDomainStep();
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void InitializeUninitializer(b.LanguageSupport* languageSupport) {
        // Overwrites the holder's message, so a throw from the registration below reports this
        // stage rather than an earlier one.
        SetHandleTarget((f*)languageSupport, "The C++ module failed to load during registration for the unload events.\n");
        // A new EventHandler wraps OnDomainUnload and is handed to RegisterModuleUninitializer.
        RegisterModuleUninitializer(new System.EventHandler(OnDomainUnload));
    }

    /// <summary>
    /// Runs _app_exit_callback with nothing around it. Cleanup reaches the callback through here,
    /// while OnDomainUnload calls _app_exit_callback directly.
    /// </summary>
    internal static void RunAppExitCallback() {
        _app_exit_callback();
    }

    /// <summary>
    /// Tears down in a fixed order: the exit callback first, then the process flag, then the native
    /// shutdown if this start owned it. cookie is ignored, and the result is always 0.
    /// </summary>
    internal static unsafe int DomainUnloadCallback(void* cookie) {
        _exit_callback();
        processInitialized = false;
        // Only a start that ran the C runtime shuts it down. Resetting the startup state to 0
        // afterwards lets a later initialization run the native startup again instead of treating
        // it as done.
        if (nativeInitializedHere) {
            _cexit();
            __native_startup_state = 0;
            nativeInitializedHere = false;
        }
        // Cleared whether or not this start owned the native runtime.
        nativeInitialized = false;
        return 0;
    }

    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Runtime.ConstrainedExecution.PrePrepareMethod]
    internal static void OnDomainUnload(object source, System.EventArgs arguments) {
        // Both tests must pass. With moduleEntered at 0 the && short-circuits and
        // exitCallbackInvoked keeps its value. Exchange returns the old value, so if two unload
        // events arrive, the first sees 0 and proceeds while the second sees 1 and does nothing.
        if (moduleEntered != 0 && System.Threading.Interlocked.Exchange(ref exitCallbackInvoked, 1) == 0) {
            // The decrement's result is taken before the callback runs. RunLastDomainStep then runs
            // exactly once, in the domain that brings the count to zero.
            bool isLastDomain = System.Threading.Interlocked.Decrement(ref domainCount) == 0;
            // Runs for the last domain and for any earlier one alike. Only RunLastDomainStep
            // depends on the count.
            _app_exit_callback();
            if (isLastDomain) {
                RunLastDomainStep();
            }
        }
    }

    /// <summary>
    /// Undoes a counted load after a failure. It decrements the domain counter, runs the app exit
    /// callback, and runs RunLastDomainStep only when this was the last counted domain.
    /// </summary>
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void Cleanup(b.LanguageSupport* languageSupport, System.Exception innerException) {
        // Any throw from the decrement path is wrapped by ThrowNestedModuleLoadException, which
        // gets the load failure innerException plus the cleanup failure. The bare catch covers
        // throws that are not System.Exception and passes null as the second.
        try {
            bool isLastDomain = System.Threading.Interlocked.Decrement(ref domainCount) == 0;
            RunAppExitCallback();
            if (isLastDomain) {
                RunLastDomainStep();
            }
        } catch (System.Exception exception) {
            ThrowNestedModuleLoadException(innerException, exception);
        } catch {
            ThrowNestedModuleLoadException(innerException, null);
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static unsafe void Initialize(b.LanguageSupport* languageSupport) {
        // Records whether this call added to domainCount, so the catch blocks call Cleanup, which
        // decrements, only after a matching increment.
        bool domainCounted = false;
        // PrepareConstrainedRegions marks the try that follows as a constrained execution region,
        // so the runtime prepares its catch and finally code ahead of time.
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try {
            // The general message. Any later SetHandleTarget call on the same holder replaces it.
            SetHandleTarget((f*)languageSupport, "The C++ module failed to load.\n");
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            // The empty try puts the increment and the flag inside a finally block, which a thread
            // abort does not interrupt, so domainCount and domainCounted never disagree.
            try {
            } finally {
                System.Threading.Interlocked.Increment(ref domainCount);
                domainCounted = true;
            }
            // Runs the rest of the start. A throw from it lands in the catches below with
            // domainCounted already true.
            RunInitializationStages(languageSupport);
        } catch (System.Exception exception) {
            // Example: if RunInitializationStages throws while domainCount is 1, Cleanup takes the
            // count back to 0 and runs RunLastDomainStep before the load error is raised.
            if (domainCounted) {
                Cleanup(languageSupport, exception);
            }
            // The message is the holder's current text, so it names the last stage that set one.
            ThrowModuleLoadException(GetHandleTarget((f*)languageSupport), exception);
        } catch {
            // This path handles throws of objects not derived from System.Exception, in the same
            // way but with null for the inner exception.
            if (domainCounted) {
                Cleanup(languageSupport, null);
            }
            ThrowModuleLoadException(GetHandleTarget((f*)languageSupport), null);
        }
    }

    /// <summary>
    /// Builds the GCHandle slot at the start of languageSupport and returns the same pointer.
    /// DestroyLanguageSupport frees it, and the static constructor pairs the two around Initialize.
    /// </summary>
    internal static unsafe b.LanguageSupport* ConstructLanguageSupport(b.LanguageSupport* languageSupport) {
        ConstructHandleHolder((f*)languageSupport);
        return languageSupport;
    }

    /// <summary>
    /// Frees the handle, so no GetHandleTarget may follow on this LanguageSupport.
    /// </summary>
    internal static unsafe void DestroyLanguageSupport(b.LanguageSupport* languageSupport) {
        DestroyHandleHolder((f*)languageSupport);
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe f* ConstructHandleHolder(f* holder) {
        // GCHandle.Alloc(null) creates a normal handle with no target, so GetHandleTarget returns
        // null until SetHandleTarget runs. The handle value is stored as an int in the holder's
        // first four bytes, where SetHandleTarget, GetHandleTarget and DestroyHandleHolder read it
        // back.
        System.IntPtr handle = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(int*)holder = handle.ToInt32();
        return holder;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void DestroyHandleHolder(f* holder) {
        // Rebuilds the GCHandle from the int in the holder's first four bytes.
        System.IntPtr handleValue = new System.IntPtr(*(int*)holder);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handleValue;
        // Frees the handle, and the slot is then zeroed so it no longer names a freed handle.
        // Converting that 0 back into a GCHandle is rejected by the runtime, so no Set, Get or
        // second Destroy may follow on this holder.
        handle.Free();
        *(int*)holder = 0;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe f* SetHandleTarget(f* holder, string target) {
        System.IntPtr handleValue = new System.IntPtr(*(int*)holder);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handleValue;
        // Replaces the target, so this handle no longer refers to the previous string. The holder
        // pointer is returned unchanged.
        handle.Target = target;
        return holder;
    }

    internal static unsafe string GetHandleTarget(f* holder) {
        System.IntPtr handleValue = new System.IntPtr(*(int*)holder);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handleValue;
        // Only strings are ever stored, by SetHandleTarget, so the cast yields the text, or null
        // when nothing was set since ConstructHandleHolder.
        return (string)handle.Target;
    }

    /// <summary>
    /// Returns the GCHandle boxed as ValueType, so that null can stand for no handle. Callers unbox
    /// it to GCHandle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe System.ValueType GetLockHandle() {
        if (lockHandle != null) {
            System.IntPtr handleValue = new System.IntPtr(lockHandle);
            // FromIntPtr rejects a zero value, which the null check above rules out.
            return System.Runtime.InteropServices.GCHandle.FromIntPtr(handleValue);
        }
        return null;
    }

    /// <summary>
    /// Lock presence is judged by GetLockObject alone, not by lockHandle or lockReferenceCount.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsLockInitialized() {
        return GetLockObject() != null;
    }

    /// <summary>
    /// The first call creates the lock object and starts the count at 0 before the increment, and
    /// later calls only increment. Example: from a fresh state the count becomes 1, and a second
    /// call makes it 2 with the same object kept.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void AddLockReference() {
        if (!IsLockInitialized()) {
            object lockObject = new object();
            // Clearing lockHandle first means SetLockObject starts from a null handle.
            lockHandle = null;
            SetLockObject(lockObject);
            // Resets the count so that the increment below yields 1 for a new object.
            lockReferenceCount = 0;
        }
        lockReferenceCount = lockReferenceCount + 1;
    }

    /// <summary>
    /// Enters the monitor only when a lock object exists. The result tells the caller whether it
    /// now holds the lock and so must call ExitLock.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool EnterLock() {
        bool entered = false;
        if (IsLockInitialized()) {
            System.Threading.Monitor.Enter(GetLockObject());
            entered = true;
        }
        return entered;
    }

    /// <summary>
    /// Exits only when a lock object exists. Monitor.Exit throws SynchronizationLockException if
    /// this thread does not hold the monitor, so each call must follow a successful EnterLock on
    /// the same thread.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ExitLock() {
        bool exited = false;
        if (IsLockInitialized()) {
            System.Threading.Monitor.Exit(GetLockObject());
            exited = true;
        }
        return exited;
    }

    /// <summary>
    /// Adds one reference and reports whether a lock object now exists. Each call is matched by one
    /// ReleaseLockReference to keep the count right.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool InitializeLock() {
        AddLockReference();
        return IsLockInitialized();
    }

    /// <summary>
    /// The count is not interlocked. FreeLockObject runs when it drops to exactly zero, so an extra
    /// release would take the count negative and FreeLockObject would never run again.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static void ReleaseLockReference() {
        lockReferenceCount = lockReferenceCount - 1;
        // Example: with two references, the first release takes the count from 2 to 1 and keeps
        // the object, and the second takes it from 1 to 0 and calls FreeLockObject.
        if (lockReferenceCount == 0) {
            FreeLockObject();
        }
    }

    /// <summary>
    /// Sets up the process-level exit list that _atexit_m appends to. It returns 1 after
    /// allocating, or 0 when the lock could not be set up, in which case the list fields are left
    /// as they were.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe int _initatexit_m() {
        int result = 0;
        if (InitializeLock()) {
            // AllocHGlobal throws OutOfMemoryException rather than returning zero, so the lines
            // after it only ever see a real block.
            System.IntPtr memory = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            // Only the encoded value is stored. Begin equal to end means the list is empty.
            __onexitbegin_m = (void**)_encode_pointer(memory.ToPointer());
            __onexitend_m = __onexitbegin_m;
            // 32 is the 128 bytes split into four-byte slots.
            __exit_list_size_m = 32u;
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Same setup as _initatexit_m, for the per-domain list fields declared at the top. It returns
    /// 1 whether or not the lock came up.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain() {
        if (InitializeLock()) {
            System.IntPtr memory = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (void**)_encode_pointer(memory.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    /// <summary>
    /// Handle of the module that defines b.ThisModule, the module in which ResolveMethodPointer
    /// resolves tokens.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static System.ModuleHandle GetThisModuleHandle() {
        return typeof(b.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// The argument is never called. Its bits, cast to int, are read as a method metadata token of
    /// this module, and the method handle found for that token yields a native entry point,
    /// returned as a callable pointer. A value that is not a method token of this module makes
    /// ResolveMethodHandle throw.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken) {
        System.ModuleHandle moduleHandle = GetThisModuleHandle();
        System.RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle((int)methodToken);
        System.IntPtr functionPointer = methodHandle.GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }

    /// <summary>
    /// Constructs a handle slot. The slot is zeroed first, so oldId below always reads 0 and
    /// nothing is released. The object's id from the managed storage, or 0 for null, becomes the
    /// slot value, and the setter methods further down follow the same swap order.
    /// </summary>
    internal static unsafe DotNetScriptingSupport.CCrossDomainGCHandle* ConstructCrossDomainHandle(DotNetScriptingSupport.CCrossDomainGCHandle* handle, System.MarshalByRefObject @object) {
        *(int*)handle = 0;
        int oldId, newId;
        if (@object == null) {
            newId = 0;
        } else {
            newId = DotNetScriptingSupport.CManagedObjectStorage.GetStorage().Add(@object);
        }
        oldId = *(int*)handle;
        *(int*)handle = newId;
        if (oldId != 0) {
            if (@object != null || DotNetScriptingSupport.CManagedObjectStorage.IsInitialized()) {
                DotNetScriptingSupport.CManagedObjectStorage.GetStorage().Release(oldId);
            }
        }
        return handle;
    }

    /// <summary>
    /// The proxy, app domain and resolve handles are each cast to CCrossDomainGCHandle* and torn
    /// down through DestroyCrossDomainHandle.
    /// </summary>
    internal static unsafe void DestroyAssemblyProxyHandle(DotNetScriptingSupport.AssemblyProxyHandle* handle) {
        DestroyCrossDomainHandle((DotNetScriptingSupport.CCrossDomainGCHandle*)handle);
    }

    /// <summary>
    /// The object base sits 8 bytes past the interface pointer, and the same + 8 holds for the
    /// other Destroy*Interface methods here.
    /// </summary>
    internal static unsafe void DestroyAssemblyInterface(DotNetScriptingSupport.IAssembly* assembly) {
        DestroyObject((TorriFen.IObject*)((nint)assembly + 8));
    }

    internal static unsafe DotNetScriptingSupport.IDomain* GetDomain(DotNetScriptingSupport.CAssembly* assembly) {
        // The domain holder sits at assembly + 12.
        return (DotNetScriptingSupport.IDomain*)GetDomainPointer((TorriFen.x*)((nint)assembly + 12));
    }

    /// <summary>
    /// Builds the assembly info on first use and caches it in the slot at assembly + 16. Later
    /// calls skip straight to the read at the end.
    /// </summary>
    internal static unsafe DotNetScriptingSupport.IAssemblyInfo* GetAssemblyInfo(DotNetScriptingSupport.CAssembly* assembly) {
        DotNetScriptingSupport.CAssemblyInfo* memory;
        DotNetScriptingSupport.CAssembly* infoPointer = (DotNetScriptingSupport.CAssembly*)((nint)assembly + 16);
        if (GetAssemblyInfoPointer((TorriFen.y*)infoPointer) == null) {
            // 36 bytes is the size ConstructAssemblyInfo writes into, with the base at 8 and the
            // version fields at 16 and 20.
            memory = (DotNetScriptingSupport.CAssemblyInfo*)@new(36u);
            // constructed stays false if any line below throws, and the finally then frees the
            // block, so a failed build leaves nothing allocated.
            bool constructed = false;
            DotNetScriptingSupport.CAssemblyInfo* info;
            try {
                if (memory != null) {
                    // The proxy id sits at assembly + 8. An id of 0 yields a null target, the
                    // AssemblyName call below then throws, and the finally frees the block.
                    int proxyId = *(int*)((nint)assembly + 8);
                    System.MarshalByRefObject target;
                    if (proxyId != 0) {
                        target = DotNetScriptingSupport.CManagedObjectStorage.GetStorage().Get(proxyId);
                    } else {
                        target = null;
                    }
                    // The cast throws InvalidCastException if the stored object is not a
                    // CAssemblyProxy.
                    DotNetScriptingSupport.CAssemblyProxy proxy = (DotNetScriptingSupport.CAssemblyProxy)target;
                    info = ConstructAssemblyInfo(memory, proxy.AssemblyName(), 1);
                } else {
                    // A null block from @new is recorded as a null info, so the next call finds
                    // the slot still empty and tries again.
                    info = null;
                }
                constructed = true;
            } finally {
                if (!constructed) {
                    delete((void*)memory);
                }
            }
            // Stores the new info, and the return below reads it back through the same slot.
            AssignAssemblyInfoPointer((TorriFen.y*)infoPointer, (DotNetScriptingSupport.IAssemblyInfo*)info);
        }
        return GetAssemblyInfoPointer((TorriFen.y*)infoPointer);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsExecutable(DotNetScriptingSupport.CAssembly* assembly) {
        int proxyId = *(int*)((nint)assembly + 8);
        System.MarshalByRefObject target;
        if (proxyId != 0) {
            target = DotNetScriptingSupport.CManagedObjectStorage.GetStorage().Get(proxyId);
        } else {
            target = null;
        }
        return ((DotNetScriptingSupport.CAssemblyProxy)target).IsExecutable();
    }

    /// <summary>
    /// An id of 0 stands for no object and gives null without touching the storage, and any other
    /// id is looked up. GetAppDomain and GetResolveProxy follow the same pattern with their own
    /// casts.
    /// </summary>
    internal static unsafe DotNetScriptingSupport.CAssemblyProxy GetAssemblyProxy(DotNetScriptingSupport.AssemblyProxyHandle* handle) {
        int proxyId = *(int*)handle;
        System.MarshalByRefObject target;
        if (proxyId != 0) {
            target = DotNetScriptingSupport.CManagedObjectStorage.GetStorage().Get(proxyId);
        } else {
            target = null;
        }
        return (DotNetScriptingSupport.CAssemblyProxy)target;
    }

    /// <summary>
    /// Copies a script parameter from source to destination by AssignScriptParam and returns the
    /// destination.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe TorriFen.z.CDataHolder* AssignScriptParamData(TorriFen.z.CDataHolder* destination, TorriFen.z.CDataHolder* source) {
        AssignScriptParam((DotNetScriptingSupport.CScriptParam*)destination, (DotNetScriptingSupport.CScriptParam*)source);
        return destination;
    }

    /// <summary>
    /// Copies through the ConstructString overload bound to ConstructStringCopy, not through
    /// AssignString, so the destination is built anew from the source.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe TorriFen.aa.CDataHolder* AssignStringData(TorriFen.aa.CDataHolder* destination, TorriFen.aa.CDataHolder* source) {
        ConstructString((TorriFen.CUnicodeString*)destination, (TorriFen.CUnicodeString*)source);
        return destination;
    }

    /// <summary>
    /// Reads the major version that ConstructAssemblyInfo stored at + 16.
    /// </summary>
    internal static unsafe int GetFirstInfoValue(DotNetScriptingSupport.CAssemblyInfo* info) {
        return *(int*)((nint)info + 16);
    }

    /// <summary>
    /// Reads the minor version that ConstructAssemblyInfo stored at + 20.
    /// </summary>
    internal static unsafe int GetSecondInfoValue(DotNetScriptingSupport.CAssemblyInfo* info) {
        return *(int*)((nint)info + 20);
    }

    internal static unsafe void DestroyAssemblyInfoInterface(DotNetScriptingSupport.IAssemblyInfo* info) {
        DestroyObject((TorriFen.IObject*)((nint)info + 8));
    }

    /// <summary>
    /// The language is the int at + 8, cast to the enum with no range check, so unknown values pass
    /// through as they are.
    /// </summary>
    internal static unsafe DotNetScriptingSupport.TDotNetLanguage GetLanguage(DotNetScriptingSupport.CCompilerParams* compilerParams) {
        return (DotNetScriptingSupport.TDotNetLanguage)(*(int*)((nint)compilerParams + 8));
    }

    /// <summary>
    /// The script text string sits at + 12.
    /// </summary>
    internal static unsafe void SetScriptText(DotNetScriptingSupport.CCompilerParams* compilerParams, TorriFen.CUnicodeString* newValue) {
        AssignString((TorriFen.CUnicodeString*)((nint)compilerParams + 12), newValue);
    }

    /// <summary>
    /// The params array sits at + 60. SetParams copies into it and GetParams copies out of it.
    /// </summary>
    internal static unsafe void SetParams(DotNetScriptingSupport.CCompilerParams* compilerParams, TorriFen.z* @params) {
        CopyScriptParamArray((TorriFen.z*)((nint)compilerParams + 60), @params);
    }

    internal static unsafe void GetParams(DotNetScriptingSupport.CCompilerParams* compilerParams, TorriFen.z* @params) {
        CopyScriptParamArray(@params, (TorriFen.z*)((nint)compilerParams + 60));
    }

    internal static unsafe void AddParam(DotNetScriptingSupport.CCompilerParams* compilerParams, DotNetScriptingSupport.CScriptParam* param) {
        AddScriptParam((TorriFen.z*)((nint)compilerParams + 60), param);
    }

    /// <summary>
    /// The references array sits at + 72.
    /// </summary>
    internal static unsafe void AddReference(DotNetScriptingSupport.CCompilerParams* compilerParams, TorriFen.CUnicodeString* name) {
        AddString((TorriFen.aa*)((nint)compilerParams + 72), name);
    }

    internal static unsafe void GetReferences(DotNetScriptingSupport.CCompilerParams* compilerParams, TorriFen.aa* list) {
        CopyStringArray(list, (TorriFen.aa*)((nint)compilerParams + 72));
    }

    internal static unsafe void SetReferences(DotNetScriptingSupport.CCompilerParams* compilerParams, TorriFen.aa* list) {
        CopyStringArray((TorriFen.aa*)((nint)compilerParams + 72), list);
    }

    /// <summary>
    /// The base part sits at offset 100. DestroyCompilerParamsMembers must run before the base
    /// object is destroyed, because the base destructor is the last step.
    /// </summary>
    internal static unsafe void DestroyCompilerParams(DotNetScriptingSupport.CCompilerParams* compilerParams) {
        DotNetScriptingSupport.CCompilerParams* baseObject = (DotNetScriptingSupport.CCompilerParams*)((nint)compilerParams + 100);
        DestroyCompilerParamsMembers(baseObject);
        DestroyObject((TorriFen.IObject*)baseObject);
    }

    internal static unsafe void DestroyCompilerParamsInterface(DotNetScriptingSupport.ICompilerParams* compilerParams) {
        DestroyObject((TorriFen.IObject*)((nint)compilerParams + 8));
    }

    /// <summary>
    /// Collects only the keys of the map at + 16, in the map's position order. Example: a map with
    /// keys A and B gives [A, B], and an empty map, whose first position is -1, leaves assemblies
    /// empty.
    /// </summary>
    internal static unsafe void GetAssemblyNames(DotNetScriptingSupport.CCompilerParams* compilerParams, TorriFen.aa* assemblies) {
        ClearStringArray(assemblies);
        DotNetScriptingSupport.CCompilerParams* assemblyMap = (DotNetScriptingSupport.CCompilerParams*)((nint)compilerParams + 16);
        int position = GetFirstStringMapPosition((TorriFen.az*)assemblyMap);
        while (position != -1) {
            AddString(assemblies, GetStringMapKey((TorriFen.az*)assemblyMap, position));
            position = GetNextStringMapPosition((TorriFen.az*)assemblyMap, position);
        }
    }

    /// <summary>
    /// Bit 0 of flags decides whether the block is also freed: flags 1 destroys and then deletes,
    /// and flags 0 only destroys. The same pointer is returned either way and must not be used
    /// after a delete. The other Delete* methods here follow the same flag rule.
    /// </summary>
    internal static unsafe void* DeleteStringArrayData(TorriFen.aa.CDataHolder* data, uint flags) {
        DestroyStringArrayData(data);
        if ((flags & 1u) != 0u) {
            delete((void*)data);
        }
        return (void*)data;
    }

    internal static unsafe void* DeleteScriptParamArrayData(TorriFen.z.CDataHolder* data, uint flags) {
        DestroyScriptParamArrayData(data);
        if ((flags & 1u) != 0u) {
            delete((void*)data);
        }
        return (void*)data;
    }

    internal static unsafe void* DeleteArrayData(TorriFen.ba.CDataHolder* data, uint flags) {
        DestroyArrayData(data);
        if ((flags & 1u) != 0u) {
            delete((void*)data);
        }
        return (void*)data;
    }

    /// <summary>
    /// Tears down in order: the managed object storage first, then COM through CoUninitialize.
    /// </summary>
    internal static void DeinitializeModule() {
        DotNetScriptingSupport.CManagedObjectStorage.Deinitialize();
        CoUninitialize();
    }

    internal static unsafe void DestroyAppDomainHandle(DotNetScriptingSupport.AppDomainHandle* handle) {
        DestroyCrossDomainHandle((DotNetScriptingSupport.CCrossDomainGCHandle*)handle);
    }

    internal static unsafe void DestroyResolveProxyHandle(DotNetScriptingSupport.ResolveProxyHandle* handle) {
        DestroyCrossDomainHandle((DotNetScriptingSupport.CCrossDomainGCHandle*)handle);
    }

    /// <summary>
    /// The domain's base part sits at offset 24. DestroyDomainMembers runs before the base object
    /// is destroyed.
    /// </summary>
    internal static unsafe void DestroyDomain(DotNetScriptingSupport.CDomain* domain) {
        DotNetScriptingSupport.CDomain* baseObject = (DotNetScriptingSupport.CDomain*)((nint)domain + 24);
        DestroyDomainMembers(baseObject);
        DestroyObject((TorriFen.IObject*)baseObject);
    }

    internal static unsafe void DestroyDomainInterface(DotNetScriptingSupport.IDomain* domain) {
        DestroyObject((TorriFen.IObject*)((nint)domain + 8));
    }

    /// <summary>
    /// Tears down only the string at + 8, and the error's own memory stays, unlike
    /// DeleteCompilerError with bit 0 set.
    /// </summary>
    internal static unsafe void DestroyCompilerError(DotNetScriptingSupport.CCompilerError* error) {
        DestroyString((TorriFen.CUnicodeString*)((nint)error + 8));
    }

    internal static unsafe void ReleaseComObjects(DotNetScriptingSupport.CDomain* domain, TorriFen.ObjectArray* objects) {
        // The resolve proxy id sits at domain + 12, the same slot DestroyDomainMembers reaches as
        // base - 12. An id of 0 leaves target null, and the call below then throws
        // NullReferenceException.
        int proxyId = *(int*)((nint)domain + 12);
        System.MarshalByRefObject target;
        if (proxyId != 0) {
            target = DotNetScriptingSupport.CManagedObjectStorage.GetStorage().Get(proxyId);
        } else {
            target = null;
        }
        ((DotNetScriptingSupport.CDomainAssemblyResolveProxy)target).ReleaseCOMObjects(objects);
    }

    internal static unsafe void SetAssemblyResolveCallback(DotNetScriptingSupport.CDomain* domain, DotNetScriptingSupport.IAssemblyResolveCallback* newCallback) {
        // Skips the proxy when the callback is null and the storage is not initialized, so
        // clearing the callback in that state does not touch the storage.
        if (newCallback != null || DotNetScriptingSupport.CManagedObjectStorage.IsInitialized()) {
            int proxyId = *(int*)((nint)domain + 12);
            System.MarshalByRefObject target;
            if (proxyId != 0) {
                target = DotNetScriptingSupport.CManagedObjectStorage.GetStorage().Get(proxyId);
            } else {
                target = null;
            }
            ((DotNetScriptingSupport.CDomainAssemblyResolveProxy)target).SetExternalCallback(newCallback);
        }
    }

    internal static unsafe System.AppDomain GetAppDomain(DotNetScriptingSupport.AppDomainHandle* handle) {
        // The app domain id sits in the handle's first four bytes.
        int domainId = *(int*)handle;
        System.MarshalByRefObject target;
        if (domainId != 0) {
            target = DotNetScriptingSupport.CManagedObjectStorage.GetStorage().Get(domainId);
        } else {
            target = null;
        }
        return (System.AppDomain)target;
    }

    /// <summary>
    /// Registers the new value before releasing the old id. Example: a slot holds 5 and the new
    /// domain gets id 7, so the slot becomes 7 and then 5 is released. Clearing with null writes 0
    /// and releases the old id only if the storage is initialized. SetResolveProxy and
    /// SetCrossDomainObject follow the same steps.
    /// </summary>
    internal static unsafe void SetAppDomain(DotNetScriptingSupport.AppDomainHandle* handle, System.AppDomain newValue) {
        int oldId, newId;
        if (newValue == null) {
            newId = 0;
        } else {
            newId = DotNetScriptingSupport.CManagedObjectStorage.GetStorage().Add(newValue);
        }
        oldId = *(int*)handle;
        *(int*)handle = newId;
        if (oldId != 0) {
            if (newValue != null || DotNetScriptingSupport.CManagedObjectStorage.IsInitialized()) {
                DotNetScriptingSupport.CManagedObjectStorage.GetStorage().Release(oldId);
            }
        }
    }

    internal static unsafe DotNetScriptingSupport.CDomainAssemblyResolveProxy GetResolveProxy(DotNetScriptingSupport.ResolveProxyHandle* handle) {
        int proxyId = *(int*)handle;
        System.MarshalByRefObject target;
        if (proxyId != 0) {
            target = DotNetScriptingSupport.CManagedObjectStorage.GetStorage().Get(proxyId);
        } else {
            target = null;
        }
        return (DotNetScriptingSupport.CDomainAssemblyResolveProxy)target;
    }

    internal static unsafe void SetResolveProxy(DotNetScriptingSupport.ResolveProxyHandle* handle, DotNetScriptingSupport.CDomainAssemblyResolveProxy newValue) {
        int oldId, newId;
        if (newValue == null) {
            newId = 0;
        } else {
            newId = DotNetScriptingSupport.CManagedObjectStorage.GetStorage().Add(newValue);
        }
        oldId = *(int*)handle;
        *(int*)handle = newId;
        if (oldId != 0) {
            if (newValue != null || DotNetScriptingSupport.CManagedObjectStorage.IsInitialized()) {
                DotNetScriptingSupport.CManagedObjectStorage.GetStorage().Release(oldId);
            }
        }
    }

    internal static unsafe void* DeleteCompilerErrorArrayData(TorriFen.bm.CDataHolder* data, uint flags) {
        DestroyCompilerErrorArrayData(data);
        if ((flags & 1u) != 0u) {
            delete((void*)data);
        }
        return (void*)data;
    }

    /// <summary>
    /// Destroys the string at + 8, then frees the error itself when bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* DeleteCompilerError(DotNetScriptingSupport.CCompilerError* error, uint flags) {
        DestroyString((TorriFen.CUnicodeString*)((nint)error + 8));
        if ((flags & 1u) != 0u) {
            delete((void*)error);
        }
        return (void*)error;
    }

    /// <summary>
    /// The support object and its interface both keep their object base at + 8.
    /// </summary>
    internal static unsafe void DestroyDotNetSupport(DotNetScriptingSupport.CDotNetSupport* support) {
        DestroyObject((TorriFen.IObject*)((nint)support + 8));
    }

    internal static unsafe void DestroyDotNetSupportInterface(DotNetScriptingSupport.IDotNetSupport* support) {
        DestroyObject((TorriFen.IObject*)((nint)support + 8));
    }

    /// <summary>
    /// Every handle teardown in this class ends here with null, which writes 0 to the slot.
    /// </summary>
    internal static unsafe void SetCrossDomainObject(DotNetScriptingSupport.CCrossDomainGCHandle* handle, System.MarshalByRefObject newValue) {
        int oldId, newId;
        if (newValue == null) {
            newId = 0;
        } else {
            newId = DotNetScriptingSupport.CManagedObjectStorage.GetStorage().Add(newValue);
        }
        oldId = *(int*)handle;
        *(int*)handle = newId;
        if (oldId != 0) {
            if (newValue != null || DotNetScriptingSupport.CManagedObjectStorage.IsInitialized()) {
                DotNetScriptingSupport.CManagedObjectStorage.GetStorage().Release(oldId);
            }
        }
    }

    internal static unsafe void DestroyStorageHandle(c.CStorageHandle* handle) {
        // The storage handle's base is at + 8, and the GCHandle value sits in the four bytes just
        // before it, at handle + 4. The GCHandle is freed and its slot zeroed before the base is
        // destroyed.
        c.CStorageHandle* baseObject = (c.CStorageHandle*)((nint)handle + 8);
        GCHandleSlot* handleSlot = (GCHandleSlot*)((nint)baseObject - 4);
        System.IntPtr handleValue = new System.IntPtr(*(int*)handleSlot);
        System.Runtime.InteropServices.GCHandle gcHandle = (System.Runtime.InteropServices.GCHandle)handleValue;
        gcHandle.Free();
        *(int*)handleSlot = 0;
        DestroyObject((TorriFen.IObject*)baseObject);
    }

    /// <summary>
    /// Answers resolve requests only for this very assembly, compared by full display name. On a
    /// match it unsubscribes itself and returns the assembly, so later requests reach other
    /// handlers. Any other name returns null, leaving resolution to other handlers or to failure.
    /// </summary>
    internal static System.Reflection.Assembly OnAssemblyResolve(object sender, System.ResolveEventArgs args) {
        if (args.Name == System.Reflection.Assembly.GetExecutingAssembly().FullName) {
            // Removal works with a new delegate because delegates compare equal by target and
            // method.
            System.AppDomain.CurrentDomain.AssemblyResolve -= new System.ResolveEventHandler(OnAssemblyResolve);
            return System.Reflection.Assembly.GetExecutingAssembly();
        }
        return null;
    }

    internal static unsafe void* DeleteStorageEntry(TorriFen.ce* entry, uint flags) {
        // The storage entry sits 4 bytes into the allocated block.
        DestroyStorageEntry((TorriFen.cc*)((nint)entry + 4));
        if ((flags & 1u) != 0u) {
            delete((void*)entry);
        }
        return (void*)entry;
    }

    internal static unsafe void* DeleteStorageMapData(TorriFen.cd.CDataHolder* data, uint flags) {
        DestroyStorageMapData(data);
        if ((flags & 1u) != 0u) {
            delete((void*)data);
        }
        return (void*)data;
    }

    /// <summary>
    /// Registers DeinitializeModule with the process-level exit list created by _initatexit_m.
    /// </summary>
    internal static unsafe void RegisterExitCallback() {
        // &DeinitializeModule yields a function pointer to the static method without allocating a
        // delegate.
        _atexit_m((delegate*<void>)(&DeinitializeModule));
    }

    /// <summary>
    /// Loading the module into an AppDomain runs its start there.
    /// </summary>
    static unsafe Module1() {
        // The LanguageSupport lives on the stack, and its GCHandle slot holds the stage messages
        // for Initialize.
        b.LanguageSupport languageSupport;
        ConstructLanguageSupport(&languageSupport);
        try {
            // Initialize throws through ThrowModuleLoadException when a stage fails. The finally
            // still frees the GCHandle, after the message has already been read.
            Initialize(&languageSupport);
        } finally {
            DestroyLanguageSupport(&languageSupport);
        }
    }

    /// <summary>
    /// The handle's teardown: releases the id it holds.
    /// </summary>
    internal static unsafe void DestroyCrossDomainHandle(DotNetScriptingSupport.CCrossDomainGCHandle* handle) {
        SetCrossDomainObject(handle, null);
    }

    /// <summary>
    /// Constructs the assembly info in its 36 bytes: the object base at 8 (only when constructBase
    /// is set, as for a virtual base), the version's major and minor at 16 and 20.
    /// </summary>
    internal static unsafe DotNetScriptingSupport.CAssemblyInfo* ConstructAssemblyInfo(DotNetScriptingSupport.CAssemblyInfo* memory, System.Reflection.AssemblyName assemblyName, int constructBase) {
        // GetAssemblyInfo passes 1, so the blocks it builds get the base constructed here.
        if (constructBase != 0) {
            ConstructObject((TorriFen.IObject*)((nint)memory + 8));
        }
        *(int*)((nint)memory + 16) = assemblyName.Version.Major;
        *(int*)((nint)memory + 20) = assemblyName.Version.Minor;
        return memory;
    }

    /// <summary>
    /// Script param assignment: the name, then the value.
    /// </summary>
    internal static unsafe DotNetScriptingSupport.CScriptParam* AssignScriptParam(DotNetScriptingSupport.CScriptParam* destination, DotNetScriptingSupport.CScriptParam* source) {
        // The name at offset 0 and the value at + 4 are both CUnicodeString, and each is assigned
        // with AssignString.
        AssignString((TorriFen.CUnicodeString*)destination, (TorriFen.CUnicodeString*)source);
        AssignString((TorriFen.CUnicodeString*)((nint)destination + 4), (TorriFen.CUnicodeString*)((nint)source + 4));
        return destination;
    }

    /// <summary>
    /// Member teardown of the compiler parameters, given their base part (object + 100), in the
    /// reverse order of the members: references (72), params (60), assembly map (16), script text (12).
    /// </summary>
    internal static unsafe void DestroyCompilerParamsMembers(DotNetScriptingSupport.CCompilerParams* baseObject) {
        // The offsets are taken from the base at object + 100: base - 28 is + 72, base - 40 is +
        // 60, base - 84 is + 16, and base - 88 is + 12. These are the same slots the accessors
        // above use.
        DestroyStringArray((TorriFen.aa*)((nint)baseObject - 28));
        DestroyScriptParamArray((TorriFen.z*)((nint)baseObject - 40));
        DestroyStringMap((TorriFen.az*)((nint)baseObject - 84));
        DestroyString((TorriFen.CUnicodeString*)((nint)baseObject - 88));
    }

    /// <summary>
    /// Member teardown of the domain, given its base part (object + 24): disposes the resolve proxy
    /// (id at 12), unregisters the AppDomain (id at 8) from the storage and releases both handles.
    /// </summary>
    internal static unsafe void DestroyDomainMembers(DotNetScriptingSupport.CDomain* baseObject) {
        // From the base at domain + 24, base - 16 is the AppDomain id at + 8, and base - 12 is the
        // resolve proxy id at + 12.
        DotNetScriptingSupport.AppDomainHandle* appDomainHandle = (DotNetScriptingSupport.AppDomainHandle*)((nint)baseObject - 16);
        DotNetScriptingSupport.ResolveProxyHandle* resolveProxyHandle = (DotNetScriptingSupport.ResolveProxyHandle*)((nint)baseObject - 12);
        // Both objects are read through their handles before the handles are cleared below, since
        // a cleared slot reads as 0 and yields null.
        DotNetScriptingSupport.CDomainAssemblyResolveProxy proxy = GetResolveProxy(resolveProxyHandle);
        if (proxy != null) {
            proxy.Dispose();
        }
        System.AppDomain appDomain = GetAppDomain(appDomainHandle);
        if (appDomain != null) {
            // The AppDomain is unregistered from the storage before its id is released.
            DotNetScriptingSupport.CManagedObjectStorage.GetStorage().UnregisterDomain(appDomain);
        }
        // Clearing goes through SetCrossDomainObject with null, which releases each id only if the
        // storage is initialized.
        DestroyResolveProxyHandle(resolveProxyHandle);
        DestroyAppDomainHandle(appDomainHandle);
    }
}
