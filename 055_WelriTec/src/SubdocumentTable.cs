/*
 * Keeps one sorted list of entries per subdocument type, keyed by an int position. The reading
 * constructor loads seven tables from the table stream at the offsets and lengths the FileContext
 * reports; PlexReader calls ReadEntry back for each item, which stores into currentEntries, so
 * ReadEntries must set that field before each read. WriteTables writes the present lists back to
 * back in a fixed type order and records each table's offset and length in the FileContext, while
 * WriteEntries lays a table out as its keys, a shared end position, then the entry data. FindEntry
 * links an entry to a nearby entry of type 21.
 */
using System;
using System.IO;
using System.Collections.Generic;
using WelriTec.Collections;
using WelriTec.Core;

[CLSCompliant(false)]
internal class SubdocumentTable : BinaryStructure
{
  private Stream stream;
  private BinaryReader reader;
  /// <summary>
  /// Target of the ReadEntry callback; it only points at the right list during a ReadEntries call,
  /// which replaces it per type.
  /// </summary>
  private SortedItemList<int, SubdocumentEntry> currentEntries;
  /// <summary>
  /// Written after the keys of every table; WriteTables sets it from fcPlcfTxbx.
  /// </summary>
  private int endPosition;
  private Dictionary<WordSubdocument, SortedItemList<int, SubdocumentEntry>> entries = new Dictionary<WordSubdocument, SortedItemList<int, SubdocumentEntry>>();
  internal int formatVersion = 2;

  /// <summary>
  /// This accessor and the six like it return the list for one type, or null when that type was
  /// never read or added; WriteTables relies on the null to skip a type.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  internal SortedItemList<int, SubdocumentEntry> MainEntries()
  {
    if (entries.ContainsKey(WordSubdocument.Main))
      return entries[WordSubdocument.Main];
    else
      return (SortedItemList<int, SubdocumentEntry>) null;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal SortedItemList<int, SubdocumentEntry> HeaderFooterEntries()
  {
    if (entries.ContainsKey(WordSubdocument.HeaderFooter))
      return entries[WordSubdocument.HeaderFooter];
    else
      return (SortedItemList<int, SubdocumentEntry>) null;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal SortedItemList<int, SubdocumentEntry> FootnoteEntries()
  {
    if (entries.ContainsKey(WordSubdocument.Footnote))
      return entries[WordSubdocument.Footnote];
    else
      return (SortedItemList<int, SubdocumentEntry>) null;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal SortedItemList<int, SubdocumentEntry> AnnotationEntries()
  {
    if (entries.ContainsKey(WordSubdocument.Annotation))
      return entries[WordSubdocument.Annotation];
    else
      return (SortedItemList<int, SubdocumentEntry>) null;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal SortedItemList<int, SubdocumentEntry> EndnoteEntries()
  {
    if (entries.ContainsKey(WordSubdocument.Endnote))
      return entries[WordSubdocument.Endnote];
    else
      return (SortedItemList<int, SubdocumentEntry>) null;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal SortedItemList<int, SubdocumentEntry> TextBoxEntries()
  {
    if (entries.ContainsKey(WordSubdocument.TextBox))
      return entries[WordSubdocument.TextBox];
    else
      return (SortedItemList<int, SubdocumentEntry>) null;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal SortedItemList<int, SubdocumentEntry> HeaderTextBoxEntries()
  {
    if (entries.ContainsKey(WordSubdocument.HeaderTextBox))
      return entries[WordSubdocument.HeaderTextBox];
    else
      return (SortedItemList<int, SubdocumentEntry>) null;
  }

  internal SubdocumentTable(FileContext fibData, BinaryReader tableStream)
  {
    entries = new Dictionary<WordSubdocument, SortedItemList<int, SubdocumentEntry>>();
    reader = tableStream;
    // Every type gets a list here even when its length is zero, so a table built this way writes
    // all seven types, an empty list coming out as just the end position. Each ReadEntries seeks
    // the reader itself, so the order of these calls does not change where data is read.
    this.ReadEntries(WordSubdocument.Main, fibData.GetMainPlcfOffset(), fibData.GetMainPlcfLength());
    this.ReadEntries(WordSubdocument.HeaderFooter, fibData.GetHeaderFooterPlcfOffset(), fibData.GetHeaderFooterPlcfLength());
    this.ReadEntries(WordSubdocument.Footnote, fibData.GetFootnotePlcfOffset(), fibData.GetFootnotePlcfLength());
    this.ReadEntries(WordSubdocument.Annotation, fibData.GetAnnotationPlcfOffset(), fibData.GetAnnotationPlcfLength());
    this.ReadEntries(WordSubdocument.Endnote, fibData.GetEndnotePlcfOffset(), fibData.GetEndnotePlcfLength());
    this.ReadEntries(WordSubdocument.TextBox, fibData.GetTextBoxPlcfOffset(), fibData.GetTextBoxPlcfLength());
    this.ReadEntries(WordSubdocument.HeaderTextBox, fibData.GetHeaderTextBoxPlcfOffset(), fibData.GetHeaderTextBoxPlcfLength());
  }

  /// <summary>
  /// Builds an empty table to be filled through AddEntry before WriteTables.
  /// </summary>
  internal SubdocumentTable()
  {
  }

  /// <summary>
  /// Adds an entry to the list of a particular sub-document type.
  /// </summary>
  /// <param name="type">WordSubdocument type.</param>
  /// <param name="plcfInfo">Entry to add.</param>
  /// <param name="size">Key of the entry.</param>
  internal void AddEntry(WordSubdocument type, SubdocumentEntry plcfInfo, int size)
  {
    // The list for a type is created on its first entry, so the accessors return null only for
    // types never added.
    if (!this.entries.ContainsKey(type))
    {
      SortedItemList<int, SubdocumentEntry> sortedItemList = new SortedItemList<int, SubdocumentEntry>();
      this.entries.Add(type, sortedItemList);
    }
    this.entries[type].Add(size, plcfInfo);
  }

  /// <summary>
  /// Gets the entries for the provided subdocument type.
  /// </summary>
  /// <param name="type">WordSubdocument type.</param>
  /// <returns>Entries of the subdocument.</returns>
  internal SortedItemList<int, SubdocumentEntry> GetEntries(WordSubdocument type)
  {
    // Unlike the accessors, the Dictionary indexer throws KeyNotFoundException when the type has
    // no list.
    return this.entries[type];
  }

  /// <summary>
  /// Writes the tables of all subdocuments.
  /// </summary>
  /// <param name="tableStream">Destination stream.</param>
  /// <param name="fibData">File information that receives offsets and lengths.</param>
  /// <param name="fcPlcfTxbx">Position written after the positions of each table.</param>
  internal void WriteTables(Stream tableStream, FileContext fibData, int fcPlcfTxbx)
  {
    stream = tableStream;
    endPosition = fcPlcfTxbx;
    // With no lists at all this returns before touching fibData, leaving its offsets and lengths
    // as they were; stream and endPosition are still stored.
    if (entries.Count <= 0)
      return;
    //Main
    if (this.MainEntries() != null)
    {
      // Each table starts where the previous one ended and its length is the Position difference
      // after writing. Example: Main at offset 100 with two entries writes three Int32 positions
      // (12 bytes) plus the entry data, and the next table starts at 100 plus that total.
      fibData.SetMainPlcfOffset((int)stream.Position);
      WriteEntries(MainEntries());
      fibData.SetMainPlcfLength((int)(stream.Position - fibData.GetMainPlcfOffset()));
    }
    //Header/Footer
    if (this.HeaderFooterEntries() != null)
    {
      fibData.SetHeaderFooterPlcfOffset((int)stream.Position);
      WriteEntries(HeaderFooterEntries());
      fibData.SetHeaderFooterPlcfLength((int)(stream.Position - fibData.GetHeaderFooterPlcfOffset()));
    }
    //Footnote
    if (this.FootnoteEntries() != null)
    {
      fibData.SetFootnotePlcfOffset((int)stream.Position);
      WriteEntries(FootnoteEntries());
      fibData.SetFootnotePlcfLength((int)(stream.Position - fibData.GetFootnotePlcfOffset()));
    }
    //Comments
    if (this.AnnotationEntries() != null)
    {
      fibData.SetAnnotationPlcfOffset((int)stream.Position);
      WriteEntries(AnnotationEntries());
      fibData.SetAnnotationPlcfLength((int)(stream.Position - fibData.GetAnnotationPlcfOffset()));
    }
    //Endnote
    if (this.EndnoteEntries() != null)
    {
      fibData.SetEndnotePlcfOffset((int)stream.Position);
      WriteEntries(EndnoteEntries());
      fibData.SetEndnotePlcfLength((int)(stream.Position - fibData.GetEndnotePlcfOffset()));
    }
    //TextBox
    if (this.TextBoxEntries() != null)
    {
      fibData.SetTextBoxPlcfOffset((int)stream.Position);
      WriteEntries(TextBoxEntries());
      fibData.SetTextBoxPlcfLength((int)(stream.Position - fibData.GetTextBoxPlcfOffset()));
    }
    //Header TextBox
    if (this.HeaderTextBoxEntries() != null)
    {
      fibData.SetHeaderTextBoxPlcfOffset((int)stream.Position);
      WriteEntries(HeaderTextBoxEntries());
      fibData.SetHeaderTextBoxPlcfLength((int)(stream.Position - fibData.GetHeaderTextBoxPlcfOffset()));
    }
  }

  internal SubdocumentEntry FindEntry(
    WordSubdocument type,
    int storyIndex)
  {
    SortedItemList<int, SubdocumentEntry> sortedItemList = this.entries[type];
    // If the lookup for storyIndex yields null, nothing is linked and null is returned.
    SubdocumentEntry objectPlcf = sortedItemList[storyIndex];
    if (objectPlcf == null)
      return (SubdocumentEntry) null;
    int index1 = sortedItemList.IndexOfValue(objectPlcf);
    SubdocumentEntry plcf = new SubdocumentEntry();
    // Only the two entries after it are scanned; for an entry at index 3 it checks 4 and 5, and
    // the first of type 21 becomes the next entry. If neither matches, a new empty
    // SubdocumentEntry is linked instead.
    for (int index2 = index1 + 1; index2 <= index1 + 2; ++index2)
    {
      SubdocumentEntry plcfNext = sortedItemList.GetByIndex(index2);
      if (plcfNext.GetEntryType() == 21)
      {
        plcf = plcfNext;
        break;
      }
    }
    objectPlcf.SetNext(plcf);
    return objectPlcf;
  }

  /// <summary>
  /// Reads an entry and stores it under the given position.
  /// </summary>
  /// <param name="tableStream">Where the entry exists.</param>
  /// <param name="position">FC value.</param>
  /// <param name="size">LCB value.</param>
  private void ReadEntry(BinaryReader tableStream, int position, int size)
  {
    // Constructs the entry from the reader at its current position and files it under the position
    // key in the list being read.
    SubdocumentEntry infoItem = new SubdocumentEntry(tableStream);
    currentEntries[position] = infoItem;
  }

  /// <summary>
  /// Reads the entries of a subdocument type into a sorted list.
  /// </summary>
  /// <param name="type">WordSubdocument type.</param>
  /// <param name="position">FC value.</param>
  /// <param name="size">LCB value.</param>
  private void ReadEntries(WordSubdocument type, int position, int size)
  {
    currentEntries = new SortedItemList<int, SubdocumentEntry>();
    // Registering the new list before reading means a type read twice keeps only the second list.
    entries[type] = currentEntries;
    reader.BaseStream.Position = (long)position;
    // ReadEntry is wrapped as the callback, and formatVersion is passed through to PlexReader.
    PlexReader.Read(reader, size, formatVersion, new ContentWriter(ReadEntry));
  }

  private void WriteEntries(SortedItemList<int, SubdocumentEntry> info)
  {
    // Layout is n keys, then endPosition, then n entries, giving n+1 positions. Example: keys 0
    // and 120 write 0, 120, endPosition, then the entry for 0 and the entry for 120.
    for (int index = 0; index < info.Count; ++index)
      BinaryStructure.WriteInt32(stream, info.GetKey(index));
    BinaryStructure.WriteInt32(stream, endPosition);
    foreach (int current in info.Keys)
      info[current].Write(stream);
  }
}
