/*
 * Caches a GraphicsPath and its bounds for each character in a Hashtable keyed by char. GetEntry
 * returns null on a miss, ReplaceEntry stores or overwrites an entry, and Clear resets the table,
 * the count and the stack together.
 */
using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing;
internal class GlyphPathCache
{
internal Hashtable entries = new Hashtable();
/// <summary>
/// Counts distinct keys, not writes: storing 'a', then 'b', then 'a' again leaves it at 2.
/// </summary>
internal int EntryCount;
internal Stack pending = new Stack();
public GlyphPathCache()
{
this.entries = new Hashtable();
}
public GlyphPathCache(int capacity)
{
this.entries = new Hashtable(capacity);
}
public virtual int GetEntryCount()
{
return this.EntryCount;
}
public virtual GlyphPathCache.GlyphEntry GetEntry(char key)
{
if (this.entries.ContainsKey(key))
{
return (GlyphEntry)this.entries[key];
}
return null;
}
public virtual GlyphPathCache.GlyphEntry ReplaceEntry(char key, GlyphPathCache.GlyphEntry entry)
{
if (!this.entries.ContainsKey(key))
{
this.EntryCount++;
}
this.entries[key] = entry;
return null;
}
public virtual void Clear()
{
this.entries = new Hashtable();
this.EntryCount = 0;
this.pending = new Stack();
}
internal class GlyphEntry
{
internal RectangleF glyphBounds;
internal RectangleF pathBounds;
internal GraphicsPath path;
public GlyphEntry(GraphicsPath path, RectangleF bounds)
{
this.path = path;
// RectangleF is a struct, so these bounds are fixed here and later edits to the path do not change
// them.
this.pathBounds = path.GetBounds();
this.glyphBounds = bounds;
}
public virtual GraphicsPath GetPath()
{
return this.path;
}
public virtual RectangleF GetGlyphBounds()
{
return this.glyphBounds;
}
public virtual RectangleF GetPathBounds()
{
return this.pathBounds;
}
}
}
