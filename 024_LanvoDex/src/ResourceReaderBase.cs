/*
 * Exposes ActionContext's stream-based and name-plus-Hashtable constructors, forwarding each
 * argument unchanged.
 */
using System.Collections;
using System.IO;

internal class ResourceReaderBase : ActionContext
{
    internal ResourceReaderBase(Stream stream)
        : base(stream)
    {
    }

    internal ResourceReaderBase(string name, Hashtable resources)
        : base(name, resources)
    {
    }
}
