/*
 * Carries a name's display text, scope, flag and target, and exposes the target through
 * GetRefersTo.
 */
using System.Web;

internal class NameDescriptor
{
    internal bool isFlagged = false;
    internal string displayName;
    internal string scopeName;
    internal string refersTo;

    public string GetRefersTo()
    {
        return this.refersTo;
    }

}
