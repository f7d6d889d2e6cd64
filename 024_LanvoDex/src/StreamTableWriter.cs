/*
 * Reads a table set from a binary reader and writes it back with recomputed offsets. The
 * constructor locates the select index and the field dictionaries, each with its private
 * dictionary and optional subroutine entries. Write then trims the dictionaries, lays out every
 * offset, and emits the tables in the order those offsets assume. The three steps must run in that
 * sequence.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper;

internal partial class StreamTableWriter : TableBase {
  public StreamTableWriter(BinaryReader2 A_0, TableHeader2 A_1, TableEntry2 A_2,
                           DictionaryTable A_3, TableEntry2 A_4, TableEntry2 A_5,
                           TableEntry2 A_6, ByteBlock A_7)
      : base(A_1, A_2, A_3, A_4, A_5, A_6, A_7) {
    // Both offsets are required, and a zero offset is treated as absent, so either one being zero
    // stops construction.
    if (A_3.SelectOffset() == 0L) {
      throw new InvalidOperationException(PdfNamedAction.b("", 11));
    }
    if (A_3.ArrayOffset() == 0L) {
      throw new InvalidOperationException(PdfNamedAction.b("", 11));
    }
    A_0.Seek(A_3.SelectOffset());
    index = TableIndex.Read(A_0, A_6.Count());
    A_0.Seek(A_3.ArrayOffset());
    TableEntry2 entries = A_0.ReadEntry();
    fieldHeaders = new DictionaryTable[entries.Count()];
    fieldValues = new DictionaryTable[entries.Count()];
    fieldData = new TableEntry2[entries.Count()];
    for (int i = 0; i < entries.Count(); ++i) {
      DictionaryTable dictionary = DictionaryCodec.ReadDictionary(entries.ItemAt(i));
      fieldHeaders[i] = dictionary;
      if (dictionary.PrivateOffset() == 0L) {
        throw new InvalidOperationException(PdfNamedAction.b("", 11));
      }
      A_0.Seek(dictionary.PrivateOffset());
      DictionaryTable values = DictionaryCodec.ReadDictionary(A_0.ReadBytes(dictionary.PrivateSize()));
      fieldValues[i] = values;
      // The subroutine offset counts from the start of the private dictionary, which is why the
      // seek below adds the two; zero means the field has no subroutines.
      if (values.SubrsOffset() == 0L) {
        fieldData[i] = null;
      } else {
        A_0.Seek(dictionary.PrivateOffset() + values.SubrsOffset());
        fieldData[i] = A_0.ReadEntry();
      }
    }
  }

  public override void Write(ByteWriter A_0) {
    PrepareDictionaries();
    ComputeOffsets();
    WriteTables(A_0);
  }

  private void PrepareDictionaries() {
    topDictionary.ResetEntries();
    topDictionary.RemoveDefaults();
    if (footer == null) {
      topDictionary.RemoveOptional();
    }
    for (int i = 0; i < fieldHeaders.Length; ++i) {
      fieldHeaders[i].RemoveOptional();
      fieldHeaders[i].ResetEntries();
      // Without subroutine data, the private dictionary drops its subroutine entry so that no
      // stale offset is written.
      if (fieldData[i] == null) {
        fieldValues[i].RemoveSubrs();
      }
    }
  }

  private void ComputeOffsets() {
    int topLength = topDictionary.EncodedLength();
    int topIndexSize = TableEntry2.ComputeSize(1, topLength);
    // Data after the top index starts once the header, names, top index, strings and global
    // subroutines are laid out; the footer goes there when present, and the select index follows
    // it.
    int offset = header.Size() + names.ByteSize() + topIndexSize +
                     strings.ByteSize() + globalSubroutines.ByteSize();
    int footerSize = 0;
    if (footer != null) {
      topDictionary.SetCharsetOffset(offset);
      footerSize = footer.GetByteLength();
    }
    topDictionary.SetSelectOffset(offset + footerSize);
    topDictionary.SetCharStringsOffset(topDictionary.SelectOffset() + index.Size());
    topDictionary.SetArrayPosition(topDictionary.ArrayPosition() + charStrings.ByteSize());
    int headersLength = 0;
    for (int i = 0; i < fieldHeaders.Length; ++i) {
      headersLength += fieldHeaders[i].EncodedLength();
    }
    // Private dictionaries follow the field-header index. For example, with ArrayOffset 1000, an
    // index size of 50, private sizes 30 and 20, and 100 bytes of subroutines on the first field,
    // they land at 1050 and 1180, and the first gets subroutine offset 30.
    int position = topDictionary.ArrayOffset() + TableEntry2.ComputeSize(fieldHeaders.Length, headersLength);
    for (int i = 0; i < fieldHeaders.Length; ++i) {
      fieldHeaders[i].SetPrivateOffset(position);
      int privateSize = fieldValues[i].EncodedLength();
      fieldHeaders[i].SetPrivateSize(privateSize);
      int subrsSize = 0;
      if (fieldData[i] != null) {
        fieldValues[i].SetSubrsOffset(privateSize);
        subrsSize = fieldData[i].ByteSize();
      }
      position += privateSize + subrsSize;
    }
  }

  private void WriteTables(ByteWriter A_0) {
    BinaryWriter2 writer = new BinaryWriter2(A_0);
    header.WriteTo(writer);
    names.WriteTo(writer);
    WriteTopDictionary(writer);
    strings.WriteTo(writer);
    globalSubroutines.WriteTo(writer);
    if (footer != null) {
      footer.WriteBlock(writer);
    }
    // This write order mirrors ComputeOffsets; moving any write shifts data away from the offsets
    // already stored in the dictionaries.
    index.WriteTo(writer);
    charStrings.WriteTo(writer);
    WriteFontDictionaries(writer);
    for (int i = 0; i < fieldValues.Length; ++i) {
      fieldValues[i].WriteTo(A_0);
      if (fieldData[i] != null) {
        fieldData[i].WriteTo(writer);
      }
    }
  }

  private void WriteFontDictionaries(BinaryWriter2 A_0) {
    ArrayList arrayList = new ArrayList();
    for (int i = 0; i < fieldHeaders.Length; ++i) {
      arrayList.Add(fieldHeaders[i].Encode());
    }
    new TableEntry2(arrayList).WriteTo(A_0);
  }
}
