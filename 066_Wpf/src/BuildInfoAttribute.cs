/*
 * Defines an assembly-level attribute holding a label, a priority and an enabled flag, set once in
 * the constructor and exposed read-only.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

/// <summary>
/// AllowMultiple is left at its default of false, so an assembly can carry this attribute at most
/// once.
/// </summary>
[ AttributeUsage(AttributeTargets.Assembly), ComVisible(false)]
public sealed class BuildInfoAttribute : Attribute
{
    public BuildInfoAttribute(string label, int priority, bool enabled)
    {
        this.label = label;
        this.priority = priority;
        this.enabled = enabled;
    }
    public string Label
    {
        get { return label; }
    }
    public bool Enabled
    {
        get { return enabled; }
    }
    public int Priority
    {
        get { return priority; }
    }
    private string label;
    private bool enabled;
    private int priority;
}
