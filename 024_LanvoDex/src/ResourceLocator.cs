/*
 * Holds a resource's name, type and path, and builds a full resource name that joins the path, a
 * decoded separator and the name, unless the name already contains the path.
 */
using System;
using LanvoDex.Actions;

internal class ResourceLocator
{
    private string _name;

    // Fields
    internal Type ResourceType;
    internal string _path;

    // Methods
    public ResourceLocator(string name, Type resourceType, string path)
    {
        this._name = name;
        this.ResourceType = resourceType;
        this._path = path;
    }

    internal string GetResourceName()
    {
        int num1 = 15;
        // Leading slashes are trimmed from the path only for this check; the joined result keeps
        // the path unchanged.
        if (this._name.IndexOf(this._path.TrimStart(new char[] { '/' })) < 0)
        {
            return (this._path + PdfNamedAction.DecodeString("\x00e8\x0003ࢊࢉ", num1) + this._name);
        }
        return this._name;
    }
}
