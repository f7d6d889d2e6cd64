/*
 * Keeps a Hashtable, supplied by the caller, that maps shapes to ShapeWrapper entries for reuse.
 * ResolveLayout returns null when the node's key has no entry, which is also the case after
 * UnregisterLayout stores null; otherwise it copies the entry's values onto the node, copying the
 * size only when the flag is true.
 */
using WelriTec.Interface;
using System.Collections;
using WelriTec.Documents;
using System.Drawing;

internal abstract partial class ShapeLayoutBase
{
internal const float ScaleUnit = 21600;
private readonly Hashtable layouts;
internal ShapeLayoutBase(__n000c00d18a7e196d90bfed07 A_0, Hashtable A_1)
{
brr = A_0;
this.layouts = A_1;
}

protected Element2 ResolveLayout(ShapeNode A_0, bool A_1)
{
Element2 a = null;
ShapeWrapper b = (ShapeWrapper)this.layouts[A_0.ᜁ()];
if (b != null)
{
A_0.ᜀ(b.ᜂ());
if (A_1)
{
SizeF c = b.ᜂ().Size;
A_0.ᜀ(c);
}
A_0.ᜀ(b.ᜁ());
a = b.ᜀ().ᜂ();
}
return a;
}

protected void RegisterLayout(ShapeCore A_0, ShapeWrapper A_1)
{
this.layouts[A_0] = A_1;
}

protected void UnregisterLayout(ShapeCore A_0)
{
this.layouts[A_0] = null;
}
}
