// Stand-in for the C++ runtime part of the module (the start, unload and exit-list code that the
// compiler of a mixed-mode module links in). Written from the callers in Module1; names as they use
// them. Its statics are C# statics, so each AppDomain keeps its own copy of this state: its own
// domain count, initialization flags, exit lists and lock.
internal partial class Module1 {
    /// <summary>
    /// Count of AppDomains the module is loaded in.
    /// </summary>
    internal static int domainCount;
    /// <summary>
    /// Per-process and native initialization done; nativeInitializedHere: the native initialization
    /// was done by this start.
    /// </summary>
    internal static bool processInitialized;
    internal static bool nativeInitialized;
    internal static bool nativeInitializedHere;
    internal static uint __native_dllmain_reason = uint.MaxValue;
    internal static uint __native_vcclrit_reason = uint.MaxValue;
    /// <summary>
    /// 0 = not started, 1 = starting, 2 = done.
    /// </summary>
    internal static int __native_startup_state;
    /// <summary>
    /// The process exit list: begin and end (both encoded) and its capacity in entries.
    /// </summary>
    internal static unsafe void** __onexitbegin_m;
    internal static unsafe void** __onexitend_m;
    internal static uint __exit_list_size_m;

    /// <summary>
    /// The module has per-process initializers: RegisterExitCallback is one.
    /// </summary>
    internal static bool HasProcessInitializers() {
        return true;
    }

    /// <summary>
    /// The module has native initializers: those of the C runtime it links.
    /// </summary>
    internal static bool HasNativeInitializers() {
        return true;
    }

    /// <summary>
    /// The start's stages in order. Each names itself first, so a failure reports where it stopped.
    /// </summary>
    internal static unsafe void RunInitializationStages(b.LanguageSupport* languageSupport) {
        InitializeDefaultAppDomain(languageSupport);

        SetHandleTarget((f*)languageSupport, "The C++ module failed to load during native initialization.\n");
        if (HasNativeInitializers() && !nativeInitialized && __native_startup_state == 0) {
            nativeInitializationState = b.Progress.State.Started;
            __native_startup_state = 1;
            // The native initializers are those of the C runtime, which this stand-in keeps none of.
            __native_startup_state = 2;
            nativeInitialized = true;
            nativeInitializedHere = true;
            nativeInitializationState = b.Progress.State.Completed;
        }

        SetHandleTarget((f*)languageSupport, "The C++ module failed to load during process initialization.\n");
        if (HasProcessInitializers() && !processInitialized) {
            processInitializationState = b.Progress.State.Started;
            _initatexit_m();
            RegisterExitCallback();
            processInitialized = true;
            processInitializationState = b.Progress.State.Completed;
        }

        SetHandleTarget((f*)languageSupport, "The C++ module failed to load during appdomain initialization.\n");
        perAppDomainInitializationState = b.Progress.State.Started;
        _initatexit_app_domain();
        perAppDomainInitializationState = b.Progress.State.Completed;

        InitializeUninitializer(languageSupport);
        moduleEntered = 1;
        moduleInitialized = true;
    }

    /// <summary>
    /// The default-AppDomain step: while process initialization is pending it must be allowed to
    /// run managed code now (not under the loader lock).
    /// </summary>
    internal static void RunDefaultAppDomainStep() {
        appDomainInitializationState = b.Progress.State.Started;
        if (NeedsProcessInitialization() && !CanRunManagedInitialization()) {
            throw new System.InvalidOperationException("Managed initialization cannot run during a DllMain notification.");
        }
        appDomainInitializationState = b.Progress.State.Completed;
    }

    /// <summary>
    /// The last-domain step.
    /// </summary>
    internal static unsafe void RunLastDomainStep() {
        DomainUnloadCallback(null);
    }

    /// <summary>
    /// Appends the encoded function to the process exit list; the list doubles when full. Entries
    /// are 4 bytes (encoded values), as _initatexit_m sized them.
    /// </summary>
    internal static unsafe int _atexit_m(delegate*<void> function) {
        int* begin = (int*)_decode_pointer(__onexitbegin_m);
        int* end = (int*)_decode_pointer(__onexitend_m);
        if (begin == null) {
            return 0;
        }
        uint count = (uint)(end - begin);
        if (count == __exit_list_size_m) {
            begin = (int*)System.Runtime.InteropServices.Marshal.ReAllocHGlobal((System.IntPtr)begin, (System.IntPtr)(__exit_list_size_m * 2 * 4)).ToPointer();
            __exit_list_size_m = __exit_list_size_m * 2;
            end = begin + count;
            __onexitbegin_m = (void**)_encode_pointer(begin);
        }
        *end = (int)(nint)_encode_pointer(function);
        __onexitend_m = (void**)_encode_pointer(end + 1);
        return 1;
    }

    internal static unsafe void _exit_callback() {
        RunExitList(ref __onexitbegin_m, ref __onexitend_m);
        __exit_list_size_m = 0u;
    }

    internal static unsafe void _app_exit_callback() {
        RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain);
        __exit_list_size_app_domain = 0u;
    }

    /// <summary>
    /// Runs an exit list last-in first-out, frees it and gives back the lock reference that its
    /// creation took.
    /// </summary>
    private static unsafe void RunExitList(ref void** encodedBegin, ref void** encodedEnd) {
        int* begin = (int*)_decode_pointer(encodedBegin);
        int* end = (int*)_decode_pointer(encodedEnd);
        if (begin == null) {
            return;
        }
        encodedBegin = (void**)_encoded_null();
        encodedEnd = encodedBegin;
        while (end > begin) {
            --end;
            ((delegate*<void>)_decode_pointer((void*)(nint)(*end)))();
        }
        System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)begin);
        ReleaseLockReference();
    }

    /// <summary>
    /// The lock object, or null when there is none.
    /// </summary>
    internal static object GetLockObject() {
        System.ValueType handle = GetLockHandle();
        return handle != null ? ((System.Runtime.InteropServices.GCHandle)handle).Target : null;
    }

    internal static unsafe void SetLockObject(object lockObject) {
        lockHandle = System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(lockObject)).ToPointer();
    }

    internal static unsafe void FreeLockObject() {
        System.ValueType handle = GetLockHandle();
        if (handle != null) {
            ((System.Runtime.InteropServices.GCHandle)handle).Free();
            lockHandle = null;
        }
    }

    /// <summary>
    /// Calls the handler when this AppDomain unloads; the default AppDomain never unloads, so
    /// there it is called at process exit.
    /// </summary>
    internal static void RegisterModuleUninitializer(System.EventHandler handler) {
        System.AppDomain.CurrentDomain.DomainUnload += handler;
        if (System.AppDomain.CurrentDomain.IsDefaultAppDomain()) {
            System.AppDomain.CurrentDomain.ProcessExit += handler;
        }
    }

    internal static void ThrowModuleLoadException(string message, System.Exception innerException) {
        throw new System.Exception(message, innerException);
    }

    internal static void ThrowNestedModuleLoadException(System.Exception innerException, System.Exception nestedException) {
        var exceptions = new System.Collections.Generic.List<System.Exception>();
        if (innerException != null) {
            exceptions.Add(innerException);
        }
        if (nestedException != null) {
            exceptions.Add(nestedException);
        }
        throw new System.AggregateException("The C++ module failed to load, and undoing the load failed too.", exceptions);
    }
}
