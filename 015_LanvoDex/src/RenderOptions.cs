/*
 * Groups title, author and subject text, three boolean flags and a growable list of children as
 * plain fields.
 */
using System.Collections;

internal class RenderOptions
{
    internal string Title = "";

    internal string Author = "";

    internal string Subject = "";

    internal bool enabled;

    internal bool required;

    internal bool readOnly;

    internal ArrayList Children = new ArrayList();
}
