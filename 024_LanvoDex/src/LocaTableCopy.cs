/// <summary>
/// Builds a glyph-location table for a subset of the original's glyphs, with the same number of
/// entries as the original. Attach subscribes it to the program's glyph events, and each event
/// marks the offsets dirty. GetOffsets then recomputes them from the original's offsets and the
/// program's glyph set. Until the first event arrives, every offset stays zero.
/// </summary>
class LocaTableCopy :
LocaTable, FieldEntry, ListElement, IWriter
{
FontProgram program;
object syncRoot = new object();
bool dirty;
int changeCount;
LocaTable.OffsetList newOffsets;
LocaTable sourceTable;
public LocaTableCopy(LocaTable original)
: base (original.GetSource(), 0u, 0u, 0u)
{
int index;

newOffsets = new LocaTable.OffsetList(original.GetOffsets().GetCount());

for (index = 0; index < original.GetOffsets().GetCount(); index++)
newOffsets.AddOffset(0);

sourceTable = original;
}
internal void Attach(FontProgram fontProgram)
{
program = fontProgram;

fontProgram.GetEvents().AddedListeners.Register(this);
fontProgram.GetEvents().ClearedListeners.AddListener(this);
fontProgram.GetEvents().ChangedListeners.Subscribe(this);
}
internal override LocaTable.OffsetList GetOffsets()
{
UpdateOffsets();

return newOffsets;
}
/// <summary>
/// The dirty flag is checked both outside and inside the lock so that only one thread recomputes. A
/// glyph in the set adds its original length, and a glyph outside it gets the next glyph's offset,
/// which gives it zero length. For example, original offsets [0,10,30,45] with glyphs {0,2} become
/// [0,10,10,25].
/// </summary>
void UpdateOffsets()
{
uint position;
int index;
uint start;
uint size;

if (!dirty)
return;

lock (syncRoot)
{
if (!dirty)
return;

int seenChanges = System.Threading.Volatile.Read(ref changeCount);
position = 0;

for (index = 0; index < newOffsets.GetCount(); index++)
{
newOffsets.SetOffset(index, position);

if (program.GetGlyphSet().Contains(index))
{
start = sourceTable.GetOffsets().GetOffset(index);
size = sourceTable.GetOffsets().GetOffset(index + 1) - start;
position += size;
}
}

// If a glyph event arrived during the recompute, the count no longer matches, so dirty stays true
// and the next call recomputes.
if (System.Threading.Volatile.Read(ref changeCount) == seenChanges)
dirty = false;
}
}
public void OnGlyphAdded(object sender, StateEventArgs args)
{
// Each handler bumps the count before setting dirty, which lets a recompute that is already
// running detect the change.
System.Threading.Interlocked.Increment(ref changeCount);
dirty = true;
}
public void OnGlyphsCleared(object sender)
{
System.Threading.Interlocked.Increment(ref changeCount);
dirty = true;
}
public void OnGlyphChanged(object sender, StateEventArgs args)
{
System.Threading.Interlocked.Increment(ref changeCount);
dirty = true;
}
}
