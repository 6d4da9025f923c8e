using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using DotNetScriptingSupport;

/// <summary>
/// The native host's part in the tests: native memory, strings, assemblies on disk, AppDomains.
/// </summary>
static unsafe class Host
{
    public static readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dnss-tests-" + Guid.NewGuid().ToString("N"))).FullName;

    [DllImport("libc")]
    static extern void* mmap(void* address, nuint length, int protection, int flags, int file, nint offset);

    [DllImport("libc")]
    static extern int munmap(void* address, nuint length);

    /// <summary>
    /// Zeroed memory in the low 2 GB, where a 32-bit value can hold its address. MAP_32BIT exists on
    /// x86-64 alone, so each try gives an address hint below 2 GB; a mapping that the kernel places
    /// elsewhere is unmapped and the next hint is tried.
    /// </summary>
    public static byte* LowMemory(int size)
    {
        for (ulong hint = 0x10000000; hint + (ulong)size <= 0x80000000; hint += 0x1000000)
        {
            byte* memory = (byte*)mmap((void*)hint, (nuint)size, 3, 0x22, -1, 0);
            if (memory == (byte*)-1) continue;
            if ((ulong)memory + (ulong)size <= 0x80000000) return memory;
            munmap(memory, (nuint)size);
        }
        throw new InvalidOperationException("No memory below 2 GB for " + size + " bytes.");
    }

    public static byte* Zeroed(int size)
    {
        byte* memory = (byte*)Module1.@new((uint)size);
        for (int i = 0; i < size; i++) memory[i] = 0;
        return memory;
    }

    public static void Construct(TorriFen.CUnicodeString* target, string text)
    {
        fixed (char* chars = text) Module1.ConstructString(target, chars);
    }

    public static string Text(TorriFen.CUnicodeString* text)
    {
        return new string(Module1.GetStringPointer(text));
    }

    /// <summary>
    /// Writes a small assembly, a program when executable, version 3.7, into the test folder.
    /// </summary>
    public static string MakeAssembly(string name, bool executable)
    {
        var assemblyName = new AssemblyName(name) { Version = new Version(3, 7, 0, 0) };
        string fileName = name + (executable ? ".exe" : ".dll");
        var builder = AppDomain.CurrentDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Save, Folder);
        var module = builder.DefineDynamicModule(name, fileName);
        var type = module.DefineType(name + ".Script", TypeAttributes.Public);
        if (executable)
        {
            var main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
            main.GetILGenerator().Emit(OpCodes.Ret);
            builder.SetEntryPoint(main, PEFileKinds.ConsoleApplication);
        }
        type.CreateType();
        builder.Save(fileName);
        return Path.Combine(Folder, fileName);
    }

    public static string UniqueName(string prefix)
    {
        return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
    }

    /// <summary>
    /// Creates a new AppDomain with this one's setup, or based in the given folder.
    /// </summary>
    public static AppDomain NewDomain(string baseFolder = null)
    {
        var setup = AppDomain.CurrentDomain.SetupInformation;
        if (baseFolder != null) setup = new AppDomainSetup { ApplicationBase = baseFolder };
        return AppDomain.CreateDomain(UniqueName("domain"), null, setup);
    }
}

static class Events
{
    /// <summary>
    /// Raises AssemblyResolve of the current AppDomain as the runtime does: the first handler that
    /// answers wins. (Mono finds an assembly loaded from bytes or a path by its full name itself,
    /// without raising the event.)
    /// </summary>
    public static Assembly RaiseAssemblyResolve(string name)
    {
        var field = typeof(AppDomain).GetField("AssemblyResolve", BindingFlags.NonPublic | BindingFlags.Instance);
        var handlers = (ResolveEventHandler)field.GetValue(AppDomain.CurrentDomain);
        if (handlers == null) return null;
        foreach (ResolveEventHandler handler in handlers.GetInvocationList())
        {
            var assembly = handler(AppDomain.CurrentDomain, new ResolveEventArgs(name));
            if (assembly != null) return assembly;
        }
        return null;
    }
}
