/*
 * Keeps four linked tables of markup mapping data, plus a map from builder to object index, and
 * moves them between a binary stream and the FibExtension ranges. The tables are mappings, a
 * string pool, object ranges and item ranges. The reading constructor and Save handle them in the
 * same order: mappings, strings, objects, items. AddObject and AddItem grow the tables during
 * building, CopyFrom merges another store at a position offset, and GetField rebuilds one mapping
 * with its strings resolved through the pool.
 */
using System.Collections;
using System.IO;
using WelriTec.Documents.Markup;

internal class OdsoDataStore
{
  /// <summary>
  /// Static, so every instance shares it; when set, the reading constructor calls OnLoaded after
  /// the tables are read.
  /// </summary>
  internal static bool IsLoaded;
  private readonly ObjectTable objects = new ObjectTable();
  private readonly ItemTable items = new ItemTable();
  /// <summary>
  /// Maps each builder to its object table index, so AddItem can find the object that the builder
  /// created.
  /// </summary>
  private readonly Hashtable objectIndices = new Hashtable();
  private readonly MappingTable mappings = new MappingTable();
  private readonly StringPool strings = new StringPool();

  internal OdsoDataStore()
  {
  }

  internal OdsoDataStore(DocumentContext2 context, BinaryReader reader)
  {
    // A zero-length SmartTagData range means nothing is read and all tables stay empty.
    if (context.FibExtension.SmartTagData.Length == 0)
      return;
    this.mappings.Read(reader, context.FibExtension.SmartTagData);
    this.strings.Read(reader, context.FibExtension.SmartTagStrings);
    this.objects.Read(reader, context.FibExtension.ObjectRanges);
    this.items.Read(reader, context.FibExtension.ItemRanges);
    if (!IsLoaded)
      return;
    this.OnLoaded();
  }

  internal void AddObject(int position, ListLevelBuilder builder)
  {
    ObjectEntry entry = new ObjectEntry();
    int index = this.objects.Add(position, (object) entry);
    // Hashtable.Add throws if the same builder is added twice.
    this.objectIndices.Add((object) builder, (object) index);
    this.AddMapping(builder.SchemaLocation(), builder.XmlContent(), builder.MarkupLevel(), builder.NamespaceUri(), builder.CustomProperties());
  }

  internal void AddItem(int position, ListLevelBuilder builder)
  {
    // AddObject must already have run for this builder; otherwise the lookup yields null, and
    // unboxing null to int throws.
    int objectIndex = (int) this.objectIndices[(object) builder];
    ItemEntry entry = new ItemEntry();
    // The link is stored both ways: from item to object here, and from object to item below.
    entry.SetObjectIndex(objectIndex);
    int itemIndex = this.items.Add(position, (object) entry);
    ((ObjectEntry) this.objects.GetItem(objectIndex)).SetItemIndex(itemIndex);
  }

  internal void Save(DocumentContext2 context, BinaryWriter writer)
  {
    // With no mappings nothing is written, and the FibExtension ranges keep their earlier values.
    if (this.MappingCount() == 0)
      return;
    context.FibExtension.SmartTagData = this.mappings.Write(writer);
    context.FibExtension.SmartTagStrings = this.strings.Write(writer);
    // Offsets are taken before each write because Write returns only the length.
    context.FibExtension.ObjectRanges.Offset = (int) writer.BaseStream.Position;
    context.FibExtension.ObjectRanges.Length = this.objects.Write(writer);
    context.FibExtension.ItemRanges.Offset = (int) writer.BaseStream.Position;
    context.FibExtension.ItemRanges.Length = this.items.Write(writer);
  }

  internal void CopyFrom(OdsoDataStore source, int offset)
  {
    if (source.MappingCount() == 0)
      return;
    this.objects.CopySegments(source.objects, offset);
    this.items.CopySegments(source.items, offset);
    // Mappings are rebuilt through GetField and AddMapping rather than copied, so their strings
    // get indices in this store's own pool.
    for (int index = 0; index < source.MappingCount(); ++index)
    {
      FieldInfo field = source.GetField(index);
      this.AddMapping(field.Uri(), field.Name(), field.Level(), field.Text(), field.Properties());
    }
  }

  internal void RemoveObject(int index)
  {
    if (this.mappings.Count() == 0)
      return;
    this.objects.RemoveAt(index);
    this.items.RemoveAt(index);
    // Removing an entry from both tables shifts the later indices, so each table is relinked with
    // the other.
    this.objects.LinkWith(this.items);
    this.items.LinkWith(this.objects);
  }

  internal FieldInfo GetField(int index)
  {
    FieldInfo field;
    // An index at or past the mapping count returns null.
    if (index >= this.mappings.Count())
    {
      field = (FieldInfo) null;
    }
    else
    {
      MappingRecord record = this.mappings.Get(index);
      StringListPair pair = this.strings.GetPair(record.UriIndex());
      // The name comes from the uri pair's first list, while each entry's value below comes from
      // its own pair's second list.
      field = new FieldInfo(record.LevelCode(), pair.FirstList()[record.NameIndex()], record.Text(), pair.PrimaryName());
      foreach (MappingEntry entry in record.Entries())
      {
        StringListPair entryPair = this.strings.GetPair(entry.PairIndex());
        field.Properties().Add(new ResourceReference(entryPair.SecondList()[entry.ValueIndex()], entryPair.PrimaryName(), entry.Target()));
      }
    }
    return field;
  }

  private void AddMapping(string uri, string name, MarkupLevel level, string text, CustomPropertyList properties)
  {
    // The uri selects a pair in the pool, and the name goes into that pair's first list. Each
    // property's key goes into the second list of its label's pair. These stored indices are what
    // GetField uses to resolve the strings back.
    int pairIndex = this.strings.GetOrAdd(uri);
    StringListPair pair = this.strings.GetPair(pairIndex);
    int nameIndex = pair.GetOrAddFirst(name);
    MappingRecord record = new MappingRecord(FieldInfo.ToLevelCode(level), pairIndex, nameIndex, text);
    foreach (ResourceReference reference in properties)
    {
      pairIndex = this.strings.GetOrAdd(reference.Label());
      StringListPair referencePair = this.strings.GetPair(pairIndex);
      int valueIndex = referencePair.GetOrAddSecond(reference.Key());
      record.Entries().Add((object) new MappingEntry(pairIndex, valueIndex, reference.Target()));
    }
    this.mappings.Add(record);
  }

  private void OnLoaded()
  {
  }

  internal int MappingCount()
  {
    return this.mappings.Count();
  }

  internal ObjectTable Objects()
  {
    return this.objects;
  }

  internal ItemTable Items()
  {
    return this.items;
  }

  internal StringPool Strings()
  {
    return this.strings;
  }

  internal MappingTable Mappings()
  {
    return this.mappings;
  }

  static OdsoDataStore()
  {
  }
}
