/*
 * Builds CCompilerParams in zeroed native memory, member by member, and checks that the getters
 * and setters round-trip the language, script text, script parameters, references and the assembly
 * map's keys. Helpers turn the native string and parameter arrays into managed arrays by reading
 * the count and then each element by index. The first test ends by destroying the parameters and
 * checking that the first word of each member is zero.
 */
using System;
using System.Collections.Generic;
using Xunit;
using DotNetScriptingSupport;
using TorriFen;

/// <summary>
/// Compiler parameters in native memory, built by the host through the native library at the
/// offsets GetLanguage's comment lists.
/// </summary>
public unsafe class CompilerParamsTests
{
    static CCompilerParams* MakeParams(int language, string text)
    {
        // Language is a plain int at 8; the members constructed below sit at 12, 16, 60, 72 and
        // 100.
        byte* parameters = Host.Zeroed(sizeof(CCompilerParams));
        *(int*)(parameters + 8) = language;
        Host.Construct((CUnicodeString*)(parameters + 12), text);
        Module1.ConstructStringMap((az*)(parameters + 16));
        Module1.ConstructScriptParamArray((z*)(parameters + 60));
        Module1.ConstructStringArray((aa*)(parameters + 72));
        Module1.ConstructObject((IObject*)(parameters + 100));
        return (CCompilerParams*)parameters;
    }

    static CScriptParam* MakeParam(string name, string value)
    {
        byte* param = Host.Zeroed(sizeof(CScriptParam));
        Host.Construct((CUnicodeString*)param, name);
        Host.Construct((CUnicodeString*)(param + 4), value);
        return (CScriptParam*)param;
    }

    static string[] Strings(aa* list)
    {
        var result = new string[Module1.GetStringCount(list)];
        for (int i = 0; i < result.Length; i++) result[i] = Host.Text(Module1.GetStringAt(list, i));
        return result;
    }

    static string[] Params(z* list)
    {
        var result = new string[Module1.GetScriptParamCount(list)];
        for (int i = 0; i < result.Length; i++)
        {
            var param = (CUnicodeString*)Module1.GetScriptParamAt(list, i);
            // A CScriptParam is two CUnicodeStrings back to back, so param + 1 is the value
            // string, 4 bytes on.
            result[i] = Host.Text(param) + "=" + Host.Text(param + 1);
        }
        return result;
    }

    static aa* StringArray(params string[] texts)
    {
        var list = (aa*)Host.Zeroed(sizeof(aa));
        Module1.ConstructStringArray(list);
        foreach (var text in texts)
        {
            CUnicodeString item;
            Host.Construct(&item, text);
            Module1.AddString(list, &item);
            // The temporary is destroyed right after AddString, and the list still reads the text
            // later, so AddString keeps its own copy.
            Module1.DestroyString(&item);
        }
        return list;
    }

    [Fact]
    public void ReadsAndWritesEachMember()
    {
        var parameters = MakeParams(2, "old");
        Assert.Equal(2, (int)Module1.GetLanguage(parameters));

        CUnicodeString text;
        Host.Construct(&text, "return 1;");
        Module1.SetScriptText(parameters, &text);
        Assert.Equal("return 1;", Host.Text((CUnicodeString*)((byte*)parameters + 12)));

        var given = (z*)Host.Zeroed(sizeof(z));
        Module1.ConstructScriptParamArray(given);
        Module1.AddScriptParam(given, MakeParam("a", "1"));
        Module1.AddScriptParam(given, MakeParam("b", "2"));
        // After SetParams, adding "c" changes the parameters while "given" still reads a=1 and
        // b=2, so SetParams copies the array.
        Module1.SetParams(parameters, given);
        Module1.AddParam(parameters, MakeParam("c", "3"));
        var read = (z*)Host.Zeroed(sizeof(z));
        Module1.ConstructScriptParamArray(read);
        // GetParams fills the array that the caller supplies.
        Module1.GetParams(parameters, read);
        Assert.Equal(new[] { "a=1", "b=2", "c=3" }, Params(read));
        Assert.Equal(new[] { "a=1", "b=2" }, Params(given));

        CUnicodeString reference;
        Host.Construct(&reference, "System.dll");
        Module1.AddReference(parameters, &reference);
        Host.Construct(&reference, "System.Xml.dll");
        Module1.AddReference(parameters, &reference);
        var references = StringArray();
        Module1.GetReferences(parameters, references);
        Assert.Equal(new[] { "System.dll", "System.Xml.dll" }, Strings(references));
        Module1.SetReferences(parameters, StringArray("mscorlib.dll"));
        // Reading into the same array a second time yields only "mscorlib.dll", so GetReferences
        // replaces the array's contents, and SetReferences replaces the list rather than appending
        // to it.
        Module1.GetReferences(parameters, references);
        Assert.Equal(new[] { "mscorlib.dll" }, Strings(references));

        // Destroying the parameters zeroes the first word of every member, which the checks below
        // rely on.
        Module1.DestroyCompilerParams(parameters);
        Assert.Equal(0, *(int*)((byte*)parameters + 12));
        Assert.Equal(0, *(int*)((byte*)parameters + 16));
        Assert.Equal(0, *(int*)((byte*)parameters + 60));
        Assert.Equal(0, *(int*)((byte*)parameters + 72));
        Assert.Equal(0, *(int*)((byte*)parameters + 100));
    }

    [Fact]
    public void ListsTheAssemblyMapsKeys()
    {
        var parameters = MakeParams(1, "");
        var names = StringArray("stale");
        // The target starts with "stale" and comes back empty, so GetAssemblyNames clears it
        // first, and an empty map gives no names.
        Module1.GetAssemblyNames(parameters, names);
        Assert.Empty(Strings(names));

        foreach (var (key, value) in new[] { ("First", "a.dll"), ("Second", "b.dll"), ("First", "c.dll") })
        {
            CUnicodeString keyText, valueText;
            Host.Construct(&keyText, key);
            Host.Construct(&valueText, value);
            Module1.SetStringMapValue((az*)((byte*)parameters + 16), &keyText, &valueText);
        }
        Module1.GetAssemblyNames(parameters, names);
        // "First" was set twice but is listed once, so a second set on a key replaces its value
        // instead of adding a key.
        Assert.Equal(new[] { "First", "Second" }, Strings(names));
    }

    [Fact]
    public void AssigningAScriptParamCopiesNameAndValue()
    {
        var destination = MakeParam("old", "0");
        var source = MakeParam("name", "value");
        // A CScriptParam is passed as a data holder; destroying the source's name afterwards
        // leaves the destination readable, so the assignment copies both strings.
        Module1.AssignScriptParamData((z.CDataHolder*)destination, (z.CDataHolder*)source);
        Module1.DestroyString((CUnicodeString*)source);
        Assert.Equal("name", Host.Text((CUnicodeString*)destination));
        Assert.Equal("value", Host.Text((CUnicodeString*)destination + 1));

        CUnicodeString copy;
        // The destination's first string, read as a string holder, copies "name" into a fresh
        // CUnicodeString.
        Module1.AssignStringData((aa.CDataHolder*)&copy, (aa.CDataHolder*)destination);
        Assert.Equal("name", Host.Text(&copy));
    }
}
