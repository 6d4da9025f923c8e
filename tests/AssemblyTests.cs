/*
 * Registers assemblies through one resolve proxy from a file, from a raw image and from the GAC,
 * then checks what the proxies report, both directly and through CAssembly layouts built by hand
 * in zeroed native memory. The CAssembly layout used here is the cross-domain handle at 8, the
 * domain pointer at 12 and the assembly info pointer at 16. Each native test tears its pieces down
 * in reverse and frees the memory with Module1.delete last.
 */
using System;
using System.IO;
using Xunit;
using DotNetScriptingSupport;

/// <summary>
/// Registering assemblies through the resolve proxy and asking about them.
/// </summary>
public unsafe class AssemblyTests : IDisposable
{
    readonly CDomainAssemblyResolveProxy proxy = new CDomainAssemblyResolveProxy();

    public AssemblyTests()
    {
        // xUnit makes a new instance for each test, so each test registers into its own freshly
        // initialized proxy.
        this.proxy.Initialize(null);
    }

    public void Dispose()
    {
        this.proxy.Dispose();
    }

    [Fact]
    public void RegistersFromAFileFromBytesAndFromTheGac()
    {
        string name = Host.UniqueName("Library");
        string path = Host.MakeAssembly(name, false);
        var fromFile = this.proxy.RegisterAssembly(path);
        Assert.Equal(name, fromFile.AssemblyName().Name);
        Assert.Equal(path, fromFile.Location());

        string bytesName = Host.UniqueName("Bytes");
        byte[] image = File.ReadAllBytes(Host.MakeAssembly(bytesName, false));
        // The second argument may be any bytes or null; in both cases the image must still report
        // the name it was built with.
        Assert.Equal(bytesName, this.proxy.RegisterAssembly(image, new byte[] { 1, 2, 3 }).AssemblyName().Name);
        Assert.Equal(bytesName, this.proxy.RegisterAssembly(image, null).AssemblyName().Name);

        Assert.Equal("System.Xml", this.proxy.RegisterFromGAC("System.Xml").AssemblyName().Name);
        // An unknown GAC name gives null rather than throwing.
        Assert.Null(this.proxy.RegisterFromGAC("No.Such.Assembly.In.The.Gac"));
    }

    [Fact]
    public void ASecondRegistrationOfAFullNameKeepsTheFirstAssembly()
    {
        string path = Host.MakeAssembly(Host.UniqueName("Twice"), false);
        var first = this.proxy.RegisterAssembly(path);
        string copy = Path.Combine(Host.Folder, "copy-" + Path.GetFileName(path));
        File.Copy(path, copy);
        // The copy has the same full name as the first file, yet this call still returns a proxy
        // for the copy.
        var second = this.proxy.RegisterAssembly(copy);

        Assert.Equal(copy, second.Location());
        // The resolve handler answers the shared full name with the first file's path, so the
        // first registration keeps the name.
        Assert.Equal(path, Events.RaiseAssemblyResolve(first.AssemblyName().FullName).Location);
    }

    [Fact]
    public void AMissingFileThrowsFromLoadFile()
    {
        Assert.Throws<FileNotFoundException>(() => this.proxy.RegisterAssembly(Path.Combine(Host.Folder, "missing.dll")));
    }

    [Fact]
    public void TellsAProgramFromALibrary()
    {
        var program = this.proxy.RegisterAssembly(Host.MakeAssembly(Host.UniqueName("Program"), true));
        var library = this.proxy.RegisterAssembly(Host.MakeAssembly(Host.UniqueName("Library"), false));
        Assert.True(program.IsExecutable());
        Assert.False(library.IsExecutable());

        // A bare CAssembly whose only live member is the proxy handle at 8.
        byte* assembly = Host.Zeroed(sizeof(CAssembly));
        Module1.ConstructCrossDomainHandle((CCrossDomainGCHandle*)(assembly + 8), program);
        Assert.True(Module1.IsExecutable((CAssembly*)assembly));
        // Swapping the object in the same handle flips the answer, so IsExecutable reads through
        // the handle on each call.
        Module1.SetCrossDomainObject((CCrossDomainGCHandle*)(assembly + 8), library);
        Assert.False(Module1.IsExecutable((CAssembly*)assembly));
        Module1.DestroyAssemblyProxyHandle((AssemblyProxyHandle*)(assembly + 8));
        Module1.delete(assembly);
    }

    [Fact]
    public void BuildsTheAssemblyInfoOnceAndReturnsTheDomain()
    {
        var library = this.proxy.RegisterAssembly(Host.MakeAssembly(Host.UniqueName("Info"), false));
        byte* domain = Host.Zeroed(sizeof(CDomain));
        byte* assembly = Host.Zeroed(sizeof(CAssembly));
        Module1.ConstructCrossDomainHandle((CCrossDomainGCHandle*)(assembly + 8), library);
        Module1.ConstructDomainPointer((TorriFen.x*)(assembly + 12), (CDomain*)domain);
        Module1.ConstructAssemblyInfoPointer((TorriFen.y*)(assembly + 16));

        IAssemblyInfo* info = Module1.GetAssemblyInfo((CAssembly*)assembly);
        Assert.True(info != null);
        // Asking twice gives the same pointer, so the info is built on the first call and kept at
        // offset 16.
        Assert.True(info == Module1.GetAssemblyInfo((CAssembly*)assembly));
        // 3 and 7 are the major and minor of the 3.7 version that MakeAssembly writes.
        Assert.Equal(3, Module1.GetFirstInfoValue((CAssemblyInfo*)info));
        Assert.Equal(7, Module1.GetSecondInfoValue((CAssemblyInfo*)info));
        Assert.True(Module1.GetDomain((CAssembly*)assembly) == (IDomain*)domain);

        // The info's object base at 8 is set while it lives and reads zero once its interface is
        // destroyed.
        Assert.NotEqual(0, *(int*)((byte*)info + 8));
        Module1.DestroyAssemblyInfoInterface(info);
        Assert.Equal(0, *(int*)((byte*)info + 8));
        Module1.DestroyAssemblyProxyHandle((AssemblyProxyHandle*)(assembly + 8));
        Module1.DestroyAssemblyInterface((IAssembly*)assembly);
        // Destroying the assembly interface leaves the handle slot at 8 zero.
        Assert.Equal(0, *(int*)(assembly + 8));
        Module1.delete(info);
        Module1.delete(assembly);
        Module1.delete(domain);
    }
}
