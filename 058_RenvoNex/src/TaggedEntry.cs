/*
 * Holds an ordinal and a label, and turns a stored stream into a default-kind property that it
 * hands to an action context.
 */
using System.Runtime.CompilerServices;

internal partial class TaggedEntry : StreamBackedEntry
{
  public TaggedEntry(long ordinal, string label)
  {
    this.ordinal = ordinal;
    this.label = label;
  }

  public override IPropertyValue __n5feceb66ffc86f38d952786c()
  {
    // The copy carries only the ordinal and label.
    return new TaggedEntry(this.ordinal, this.label);
  }

  public override void __n5feceb66ffc86f38d952786c(IActionContext context, DirectoryEntry2 entry, StreamStorage storage)
  {
    // Reads entry.Size() bytes in one Read call from the stream named by the entry's id, then
    // passes them on together with this entry's size.
    byte[] buffer = new byte[entry.Size()];
    storage.GetStream(entry.__nef2d127de37b942baad06145()).Read(buffer, 0, (int) entry.Size());
    MapiProperty property = new MapiProperty(entry.__nef2d127de37b942baad06145(), this.EntrySize(), MapiProperty.DefaultKind, buffer);
    context.__n5feceb66ffc86f38d952786c(property, MapiProperty.DefaultKind, this.EntrySize());
  }

  [SpecialName]
  public override string Label()
  {
    return this.label;
  }

  [SpecialName]
  public override long Ordinal()
  {
    return this.ordinal;
  }
}
