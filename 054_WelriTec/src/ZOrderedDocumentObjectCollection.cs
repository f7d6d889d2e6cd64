/*
 * Typed store of lx items: reads cast to lx, and writes accept only lx.
 */
using WelriTec;
using WelriTec.Documents;
using System.Reflection;

[DefaultMember("Item")]
internal class ZOrderedDocumentObjectCollection : ItemStore
{
    public new lx ᜀ(int index)
    {
        return (lx) base.ᜀ(index);
    }

    public new void ᜀ(int index, lx value)
    {
        base.ᜀ(index, value);
    }
}
