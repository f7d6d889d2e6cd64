/*
 * Holds a name and a string value for a color element, and turns the value into an ArgbColor
 * through ColorParser.
 */
using System;
#pragma warning disable 109, 1591

internal partial class NamedStringValue : ColorElement
{
    public string GetName()
    {
        // A null name, including one passed to SetName, is replaced with an empty string and
        // stored on first read.
        if (this.name == null)
            this.name = string.Empty;
        return this.name;
    }

    public void SetName(string newName)
    {
        this.name = newName;
    }

    public string GetValue()
    {
        if (this.value == null)
            this.value = string.Empty;
        return this.value;
    }

    public void SetValue(string newValue)
    {
        this.value = newValue;
    }

    /// <inheritdoc />
    protected override ArgbColor ResolveValue(ColorContext context)
    {
        // A null or empty value returns ArgbColor.Empty without calling the parser.
        if (this.GetValue().Length == 0)
            return ArgbColor.Empty;
        return ColorParser.Parse(this.GetValue());
    }

    /// <inheritdoc />
    public override ColorNode Clone()
    {
        NamedStringValue clone = new NamedStringValue();
        clone.SetName(this.GetName());
        clone.SetValue(this.GetValue());
        // Base-class state is copied onto the clone by CopyTo.
        this.CopyTo(clone);
        return clone;
    }
}
