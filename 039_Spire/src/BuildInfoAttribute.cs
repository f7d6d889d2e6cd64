/*
 * Defines an assembly-level attribute that carries a name, a version number and an enabled flag;
 * all three are set once by the constructor and exposed through read-only properties.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[ComVisible(false), AttributeUsage(AttributeTargets.Assembly)]
public sealed class BuildInfoAttribute : Attribute
{
    private string _name;
    private bool _isEnabled;
    private int _version;

    public BuildInfoAttribute(string name, int version, bool isEnabled)
    {
        _name = name;
        _version = version;
        _isEnabled = isEnabled;
    }

    public string Name
    {
        get { return _name; }
    }

    public bool IsEnabled
    {
        get { return _isEnabled; }
    }

    public int Version
    {
        get { return _version; }
    }
}
