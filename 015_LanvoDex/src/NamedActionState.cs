/*
 * Holds an action name and an enabled flag that starts as true. The name setter ignores null, and
 * also ignores any value whose ToLower() equals one of two fixed strings.
 */
using LanvoDex.Actions;
using System.Runtime.CompilerServices;

internal class NamedActionState
{
    private bool enabled = true;
    private string name;

    [SpecialName]
    public string Name()
    {
        return this.name;
    }

    [SpecialName]
    public void Name(string value)
    {
        int num = 7;
        // A value that is turned down leaves the field unchanged, so the name stays null until an
        // accepted value is set.
        if (value == null)
        {
            return;
        }
        if (value.ToLower() == PdfNamedAction.b("", num))
        {
            return;
        }
        if (value.ToLower() == PdfNamedAction.b("", num))
        {
            return;
        }
        this.name = value;
    }

    [SpecialName]
    public bool Enabled()
    {
        return this.enabled;
    }

    [SpecialName]
    public void Enabled(bool value)
    {
        this.enabled = value;
    }
}
