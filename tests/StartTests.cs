/*
 * Tests the module's start and shutdown state, with each body run in a fresh AppDomain that loads
 * the module and returns a summary string through domain data. A MarshalByRefObject Recorder lets
 * exit functions that run during unload log into the test's own domain. The exit lists store
 * encoded pointers, so entries are counted by decoding both ends, and AddAppDomainExit appends in
 * that encoded form. Cases cover load and last-in-first-out unload, a failed start, the lock's
 * reference count, the start conditions and calling a method by its metadata token.
 */
using System;
using System.Collections.Generic;
using Xunit;

/// <summary>
/// The module's start, unload, lock and exit lists. Each case runs in a new AppDomain, which
/// loads the module and so runs its start there; each AppDomain holds its own copy of that state.
/// </summary>
public unsafe class StartTests
{
    public class Recorder : MarshalByRefObject
    {
        public readonly List<string> Log = new List<string>();
        public void Add(string entry) { this.Log.Add(entry); }
    }

    static void Record(string entry)
    {
        ((Recorder)AppDomain.CurrentDomain.GetData("recorder")).Add(entry);
    }

    /// <summary>
    /// The result is read before Unload, because Unload runs the exit lists that write to the
    /// recorder.
    /// </summary>
    static string RunInNewDomain(CrossAppDomainDelegate body, Recorder recorder = null)
    {
        var domain = Host.NewDomain();
        domain.SetData("recorder", recorder);
        domain.DoCallBack(body);
        var result = (string)domain.GetData("result");
        AppDomain.Unload(domain);
        return result;
    }

    static void SetResult(string result)
    {
        AppDomain.CurrentDomain.SetData("result", result);
    }

    static int Entries(void** encodedBegin, void** encodedEnd)
    {
        // Distance between the decoded ends in 4-byte slots, one slot per entry.
        return (int)((int*)Module1._decode_pointer(encodedEnd) - (int*)Module1._decode_pointer(encodedBegin));
    }

    /// <summary>
    /// The host's C++ code adds to the per-AppDomain exit list as the runtime does: an encoded entry
    /// at the end.
    /// </summary>
    static void AddAppDomainExit(delegate*<void> function)
    {
        // Writes the encoded function at the decoded end and stores the next slot, re-encoded, as
        // the new end; the caller must leave room within the list's size.
        int* end = (int*)Module1._decode_pointer(Module1.__onexitend_app_domain);
        *end = (int)(nint)Module1._encode_pointer(function);
        Module1.__onexitend_app_domain = (void**)Module1._encode_pointer(end + 1);
    }

    static int counted;
    static void AppFirst() { Record("app first"); }
    static void AppSecond() { Record("app second"); }
    static void Count() { counted++; }
    static void ProcessAfterCounts() { Record("process after " + counted); }

    static void StartThenQueueExitWork()
    {
        // Read before anything is added; per the expected string, the count and entered flag are
        // 1, the app list is empty with room for 32, and the process list already holds one entry.
        string state = $"count {Module1.domainCount}, entered {Module1.moduleEntered}, " +
            $"app list {Entries(Module1.__onexitbegin_app_domain, Module1.__onexitend_app_domain)}/{Module1.__exit_list_size_app_domain}, " +
            $"process list {Entries(Module1.__onexitbegin_m, Module1.__onexitend_m)}/{Module1.__exit_list_size_m}, com {Module1.CoInitialize(null)}";
        AddAppDomainExit(&AppFirst);
        AddAppDomainExit(&AppSecond);
        Module1._atexit_m(&ProcessAfterCounts);
        // One existing entry, one for ProcessAfterCounts and 32 for Count make 34, which exceeds
        // the size of 32, so the process list grows to 64.
        for (int i = 0; i < 32; i++) Module1._atexit_m(&Count);
        SetResult(state + $", grown to {Module1.__exit_list_size_m}");
    }

    [Fact]
    public void LoadingRunsTheStartAndUnloadingRunsTheExitListsLastInFirstOut()
    {
        var recorder = new Recorder();
        int count = Module1.domainCount;
        Assert.Equal("count 1, entered 1, app list 0/32, process list 1/32, com 0, grown to 64",
            RunInNewDomain(StartThenQueueExitWork, recorder));
        // Exit lists run last in first out: app second, app first, then the process list. There
        // ProcessAfterCounts was queued before the 32 Count calls, so it runs after them and sees
        // 32.
        Assert.Equal(new[] { "app second", "app first", "process after 32" }, recorder.Log);
        Assert.Equal(count, Module1.domainCount);
        // The process exit list ended with DeinitializeModule, which closed the COM initialization.
        Assert.Equal(0, Module1.CoInitialize(null));
        Module1.CoUninitialize();
    }

    static string FailStart()
    {
        b.LanguageSupport languageSupport;
        Module1.ConstructLanguageSupport(&languageSupport);
        try
        {
            Module1.Initialize(&languageSupport);
            return "started";
        }
        catch (Exception exception)
        {
            // The expected strings compare the trimmed message and the inner exception's type
            // name.
            return exception.Message.Trim() + " (" + exception.InnerException.GetType().Name + ")";
        }
        finally
        {
            Module1.DestroyLanguageSupport(&languageSupport);
        }
    }

    static void FailWhileAnotherLoadCounts()
    {
        // A DllMain notification in progress forbids managed initialization while it is pending.
        Module1.__native_dllmain_reason = 1u;
        // With processInitialized false, the start needs process initialization, which the pending
        // DllMain reason refuses, so Initialize throws.
        Module1.processInitialized = false;
        string notLast = FailStart();
        string afterNotLast = $"count {Module1.domainCount}, app list {(Module1._decode_pointer(Module1.__onexitbegin_app_domain) == null ? "run" : "kept")}, " +
            $"process list {(Module1._decode_pointer(Module1.__onexitbegin_m) == null ? "run" : "kept")}";
        // Posing as the last domain: the count goes to zero and the app list is set up again,
        // since the first failure already ran it. The second failure then also runs the process
        // list and clears both native flags.
        Module1.domainCount = 0;
        Module1._initatexit_app_domain();
        string last = FailStart();
        string afterLast = $"count {Module1.domainCount}, app list {(Module1._decode_pointer(Module1.__onexitbegin_app_domain) == null ? "run" : "kept")}, " +
            $"process list {(Module1._decode_pointer(Module1.__onexitbegin_m) == null ? "run" : "kept")}, native {Module1.nativeInitialized}/{Module1.nativeInitializedHere}";
        SetResult(notLast + "; " + afterNotLast + " | " + last + "; " + afterLast);
    }

    [Fact]
    public void AFailedStartUndoesItsCountAndRunsTheLastDomainStepOnlyForTheLastDomain()
    {
        const string failure = "The C++ module failed to load while attempting to initialize the default appdomain. (InvalidOperationException)";
        Assert.Equal(failure + "; count 1, app list run, process list kept | " + failure + "; count 0, app list run, process list run, native False/False",
            RunInNewDomain(FailWhileAnotherLoadCounts));
    }

    static void UseTheLock()
    {
        var steps = new List<string> { $"{Module1.lockReferenceCount} {Module1.EnterLock()} {Module1.ExitLock()}" };
        // Dropping the two references the load held destroys the lock, after which its handle is
        // null and enter and exit both return false.
        Module1.ReleaseLockReference();
        Module1.ReleaseLockReference();
        steps.Add($"{Module1.IsLockInitialized()} {Module1.GetLockHandle() == null} {Module1.EnterLock()} {Module1.ExitLock()}");
        // InitializeLock recreates the lock with one reference, which the next release drops.
        steps.Add($"{Module1.InitializeLock()} {Module1.EnterLock()} {Module1.ExitLock()}");
        Module1.ReleaseLockReference();
        steps.Add($"{Module1.IsLockInitialized()}");
        int processList = Module1._initatexit_m(), appList = Module1._initatexit_app_domain();
        steps.Add($"{processList} {Entries(Module1.__onexitbegin_m, Module1.__onexitend_m)}/{Module1.__exit_list_size_m} {appList} " +
            $"{Entries(Module1.__onexitbegin_app_domain, Module1.__onexitend_app_domain)}/{Module1.__exit_list_size_app_domain}");
        SetResult(string.Join(", ", steps));
    }

    [Fact]
    public void TheLockExistsWhileReferencedAndTheExitListsStartEmpty()
    {
        Assert.Equal("2 True True, False True False False, True True True, False, 1 0/32 1 0/32", RunInNewDomain(UseTheLock));
    }

    static void AnswerStartConditions()
    {
        var answers = new List<bool>();
        // Per the expected answers, managed initialization may run for reason pairs (all-ones,
        // all-ones), (2, all-ones) and (1, 0), and not for a DllMain reason of 1 or 0 with vcclrit
        // all-ones.
        foreach (var (dllMain, vcclrit) in new[] { (uint.MaxValue, uint.MaxValue), (1u, uint.MaxValue), (0u, uint.MaxValue), (2u, uint.MaxValue), (1u, 0u) })
        {
            Module1.__native_dllmain_reason = dllMain;
            Module1.__native_vcclrit_reason = vcclrit;
            answers.Add(Module1.CanRunManagedInitialization());
        }
        // Right after the start this is False. It becomes True with processInitialized false, or
        // with native initialization false and startup state 0, and False again with state 2.
        answers.Add(Module1.NeedsProcessInitialization());
        Module1.processInitialized = false;
        answers.Add(Module1.NeedsProcessInitialization());
        Module1.processInitialized = true;
        Module1.nativeInitialized = false;
        Module1.__native_startup_state = 0;
        answers.Add(Module1.NeedsProcessInitialization());
        Module1.__native_startup_state = 2;
        answers.Add(Module1.NeedsProcessInitialization());
        SetResult(string.Join(" ", answers));
    }

    [Fact]
    public void StartConditionsAnswerAsDocumented()
    {
        Assert.Equal("True False False True True False True True False", RunInNewDomain(AnswerStartConditions));
    }

    [Fact]
    public void ResolveMethodPointerCallsTheMethodOfAToken()
    {
        int token = typeof(Module1).GetMethod("HasProcessInitializers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).MetadataToken;
        // The token is passed cast as a function pointer; calling the result and getting true
        // shows it resolved to HasProcessInitializers.
        var function = Module1.ResolveMethodPointer((delegate*<void*>)token);
        Assert.True(((delegate*<bool>)function)());
    }
}
