/*
 * Converts laid-out content into a binary word-processing file structure and reads parts of it
 * back. Plc keeps a sorted list of character positions paired with property lists, which is
 * written as a piece table whose records point into the temporary stream and rebuilt from one on
 * read. SectionLayoutWriter sends a section's children to a DocumentVisitor and then appends one
 * section property list to the source's section table at the text buffer's last offset, so content
 * must be visited before that append. BlipStoreWriter writes picture payloads to the temporary
 * stream and records its tables, and FormatOptions holds the name and spacing used by ReportItem
 * details.
 */
using System;
using System.IO;
using System.Windows;
using System.Collections;
using System.IO.Packaging;
using System.Windows.Media;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Security;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using System.Printing;
using System.Printing.Interop;
using System.Collections.Concurrent;
using System.Drawing;
using System.Windows.Xps.Packaging;
using System.Windows.Markup;
using System.Xml.Schema;
using System.Windows.Resources;
using System.Linq;

/// <summary>
/// Maps character positions to property lists. Positions normally holds one more entry than Items:
/// entry i is where item i starts, and the last entry is the end of the range.
/// </summary>
internal class Plc : FormatBase {
    private System.Collections.ArrayList positions;
    private System.Collections.ArrayList items;
    private bool placeholderRemoved;
    /// <summary>
    /// The new instance adds itself to the buffer's FragmentList, so building one is enough to
    /// register it with that buffer.
    /// </summary>
    public Plc(TextRunBuffer buffer) {
        Positions(new System.Collections.ArrayList());
        Items(new System.Collections.ArrayList());
        buffer.FragmentList.Add((object)this);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.ArrayList Items() {
        return items;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Items(System.Collections.ArrayList value) {
        items = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.ArrayList Positions() {
        return positions;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Positions(System.Collections.ArrayList value) {
        positions = value;
    }
    /// <summary>
    /// Compares positions as boxed longs and items with their own Equals, walking the counts of
    /// this instance. It returns false when obj is not a Plc.
    /// </summary>
    public override bool Equals8(object obj) {
        Plc other = obj as Plc; if (other != null) {
            for (int i = 0; i < Positions().Count; i++) {
                long position = (long)Positions()[i];
                if (position.Equals(other.Positions()[i]) == false) {
                    return false;
                }
            }
            for (int j = 0; j < Items().Count; j++) {
                if (Items()[j].Equals(other.Items()[j]) == false) {
                    return false;
                }
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Called at the start of Read so that entries already held are not mixed with the ones loaded.
    /// </summary>
    private void Reset() {
        Positions().Clear();
        Items().Clear();
    }
    public System.Collections.ArrayList GetPositions() {
        return Positions();
    }
    /// <summary>
    /// Finds the item whose range holds the position. With Positions [0, 100, 250] and position
    /// 150, BinarySearch returns ~2 (-3), ~(-3) - 1 gives 1, and item 1 is returned. An exact match
    /// returns its own index. Positions must stay sorted ascending for BinarySearch to be valid.
    /// </summary>
    internal ItemList3 FindItem(long position) {
        long index = Positions().BinarySearch(position); if (index < 0) {
            index = ~index - 1;
        }
        return (ItemList3)Items()[(int)index];
    }
    public void Append(ItemList3 item, long position) {
        Items().Add(item);
        // If no placeholder has been removed yet, two positions are stored and the second is 1,
        // then position 1 and the first item are dropped once. The placeholderRemoved flag stops
        // this from happening again.
        if (!placeholderRemoved && Positions().Count == 2 && (long)Positions()[1] == 1L) {
            Positions().RemoveAt(1); Items().RemoveAt(0); placeholderRemoved = true;
        }
        Positions().Add(position);
    }
    public void Write(DocumentArchive archive) {
        // For each item, the temporary stream offset is taken before the item is written, so the
        // record's Version field holds where that item starts. The offset is cast to int.
        PieceTable table = new PieceTable(0L); for (int i = 0; i < Items().Count; i++) {
            table.Positions().Add(Positions()[i]); long offset = archive.TempWriter().BaseStream.Position; ((ItemList3)Items()[i]).Write(archive.TempWriter()); MetadataRecord record = new MetadataRecord(); record.Version((int)offset); table.Records().Add((object)record);
        }
        // Adds the final end position after the per-item entries, which keeps the piece table at
        // one more position than records.
        table.Positions().Add(Positions()[Positions().Count - 1]); archive.RecordEntry((SerializableBase)table);
    }
    public void Read(DocumentArchive archive) {
        // Seeks the base stream to the section table's offset from the model before the table is
        // parsed.
        Reset(); archive.BaseReader().BaseStream.Seek(archive.Model().SectionTableOffset, System.IO.SeekOrigin.Begin);
        PieceTable table = new PieceTable(archive.Model().SectionTableLength); table.Read(archive.BaseReader()); for (int i = 0; i < table.Positions().Count - 1; i++) {
            // Each record's stored offset places the main stream before one item is read. Only the
            // first Count - 1 positions are paired with items.
            archive.MainReader().BaseStream.Position = (long)((MetadataRecord)table.Records()[i]).Version(); ItemList3 item = new ItemList3(); item.Read(archive.MainReader()); Items().Add(item); Positions().Add(table.Positions()[i]);
        }
        // Restores the trailing end position that has no item.
        Positions().Add(table.Positions()[table.Positions().Count - 1]);
    }
}

internal class SectionLayoutWriter {
    /// <summary>
    /// Visits OrderedElement children in their sorted order and then all other children in list
    /// order. Null children are skipped. ArrayList.Sort relies on the elements' IComparable
    /// implementation.
    /// </summary>
    private void WriteFlow(GeometryBounds bounds, DocumentVisitor visitor) {
        System.Collections.ArrayList ordered = new System.Collections.ArrayList(); System.Collections.ArrayList others = new System.Collections.ArrayList(); foreach (IListenerRegistry child in bounds.GetChildItems()) {
            if (child == null) {
                continue;
            }
            if (child is OrderedElement) {
                ordered.Add((object)child); continue;
            }
            others.Add((object)child);
        }
        if (ordered.Count > 0) {
            // Only the first element after sorting gets IsDirty set.
            ordered.Sort(); ((OrderedElement)ordered[0]).IsDirty = true; foreach (IListenerRegistry element in ordered) {
                element.Accept(visitor);
            }
        } foreach (IListenerRegistry other in others) {
            other.Accept(visitor);
        }
    }
    /// <summary>
    /// Adds an invisible paragraph with one red ReportItem at index 0 of the children, so it comes
    /// before every existing child when they are visited.
    /// </summary>
    private void InsertHiddenNotice(GeometryBounds bounds) {
        Paragraph2 paragraph = new Paragraph2(); paragraph.Visible = false; ReportItem item = new ReportItem(); item.set_Label(LanvoDex.Actions.PdfNamedAction.Decode("", 14)); item.get_Details().Name(LanvoDex.Actions.PdfNamedAction.Decode("", 14)); item.get_Details().LineSpacing(10f); item.set_Tint(System.Drawing.Color.Red); paragraph.GetChildren().Add((object)item); bounds.GetChildItems().Insert(0, (object)paragraph);
    }
    private void WriteFixed(GeometryBounds bounds, DocumentVisitor visitor) {
        // The notice is inserted only when the text buffer content differs from the decoded
        // string. It is inserted before the children are walked, so the new paragraph is visited
        // too.
        int key = 14; if (visitor.Source.TextBuffer().Content != LanvoDex.Actions.PdfNamedAction.Decode("", key)) {
            InsertHiddenNotice(bounds);
        } System.Collections.ArrayList ordered = new System.Collections.ArrayList(); foreach (IListenerRegistry child in bounds.GetChildItems()) {
            if (child == null) {
                continue;
            }
            if (child is OrderedElement) {
                ordered.Add((object)child); continue;
            }
            // Children that are not ordered are visited right away, in list order, before any
            // ordered element is.
            child.Accept(visitor);
        } if (ordered.Count > 0) {
            ordered.Sort(); foreach (IListenerRegistry element in ordered) {
                element.Accept(visitor);
            }
        } ReportItem item = new ReportItem(); item.set_Label(LanvoDex.Actions.PdfNamedAction.Decode("", key)); item.get_Details().Name(LanvoDex.Actions.PdfNamedAction.Decode("", key)); item.get_Details().LineSpacing(7f); item.set_Tint(System.Drawing.Color.Red); Paragraph2 paragraph = new Paragraph2(); paragraph.GetChildren().Add((object)item); visitor.VisitAnnotation(paragraph);
    }
    /// <summary>
    /// Fixed and Flow are each checked with their own if, so a mode that is neither writes no
    /// content but still appends the section properties.
    /// </summary>
    public void WriteSectionProperties(GeometryBounds bounds, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, DocumentVisitor visitor) {
        if (mode == 0) {
            WriteFixed(bounds, visitor);
        } if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Flow) {
            WriteFlow(bounds, visitor);
        }
        // Each bounds value is converted from points to rounded twips and cast to short. A value
        // outside the short range wraps when cast. The list is appended at the buffer's last
        // offset, which is why the content visit comes first.
        ItemList3 properties = new ItemList3(); properties.Items.Add((object)Sprm.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSRsid, new byte[] { 32, 75, 221, 0 })); properties.Items.Add((object)Sprm.CreateFromShort(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSDyaLinePitch, (short)31680)); properties.Items.Add((object)Sprm.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSFEndnote, new byte[1])); properties.Items.Add((object)Sprm.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSPgnStart97, new byte[] { 1, 0 })); properties.Items.Add((object)Sprm.CreateFromShort(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSXaPage, (short)UnitConverter.PointsToTwipsRounded((double)bounds.GetLeft()))); properties.Items.Add((object)Sprm.CreateFromShort(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSYaPage, (short)UnitConverter.PointsToTwipsRounded((double)bounds.GetTop()))); properties.Items.Add((object)Sprm.CreateFromShort(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSDxaLeft, (short)UnitConverter.PointsToTwipsRounded((double)bounds.GetRight()))); properties.Items.Add((object)Sprm.CreateFromShort(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSDxaRight, (short)UnitConverter.PointsToTwipsRounded((double)bounds.GetBottom()))); properties.Items.Add((object)Sprm.CreateFromShort(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSDyaTop, (short)UnitConverter.PointsToTwipsRounded((double)bounds.GetWidth()))); properties.Items.Add((object)Sprm.CreateFromShort(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSDyaBottom, (short)UnitConverter.PointsToTwipsRounded((double)bounds.GetHeight()))); properties.Items.Add((object)Sprm.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSPgnStart, new byte[] { 1, 0, 0, 0 })); properties.Items.Add((object)Sprm.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSDyaHdrTop, new byte[] { 208, 2 })); properties.Items.Add((object)Sprm.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSDyaHdrBottom, new byte[] { 208, 2 })); properties.Items.Add((object)Sprm.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmSDxaColumns, new byte[] { 208, 2 })); visitor.Source.SectionTable().Append(properties, visitor.Source.TextBuffer().GetLastOffset());
    }
}

internal partial class BlipStoreWriter {
    /// <summary>
    /// Shapes whose payloads WriteBlips writes out.
    /// </summary>
    internal System.Collections.ArrayList blipEntries = new System.Collections.ArrayList();
    /// <summary>
    /// Builds one store record for the shape's blip type, wraps it in a ValueReader2 entry inside
    /// an ItemCollection3, and writes that collection. PNG uses a CmapHeader record and JPEG an
    /// EncryptionEntry record, each with 16 zero bytes of extra data and kind 255. Any other type
    /// throws before anything is written.
    /// </summary>
    private static void WriteBlip(ShapeRecord shape, System.IO.BinaryWriter writer) {
        ItemCollection3 collection = new ItemCollection3(); ValueReader2 entry = new ValueReader2(); BinaryRecord record = null; LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype type = shape.SecondaryShapeType(); switch (type) {
            case LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype.MsoblipPng: {
                    record = new CmapHeader(); record.Data(shape.Payload()); record.Extra(new byte[16]); record.Trailer(null); record.Header().SetInstance((short)1760); ((CmapHeader)record).SetKind((short)255);
                } break;
            case LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype.MsoblipJpeg: {
                    record = new EncryptionEntry(); record.Data(shape.Payload()); record.Extra(new byte[16]); record.Trailer(null); record.Header().SetInstance((short)1130); ((EncryptionEntry)record).SetKind((short)255);
                } break;
            default: throw new System.Exception(string.Format(LanvoDex.Actions.PdfNamedAction.Decode("", 4), (object)shape.SecondaryShapeType()));
        } if (record != null) {
            entry.SetRecord((SerializableBase)record); collection.Items().Add((object)entry); collection.Write(writer); return;
        }
    }
    public void WriteBlips(DocumentArchive archive) {
        foreach (ShapeRecord shape in blipEntries) {
            if (shape.Payload() != null) {
                // The shape's Right value is set to the temporary stream position just before its
                // payload is written, so it holds where that picture starts. Shapes with a null
                // payload are skipped and keep their old value.
                shape.Right(archive.TempWriter().BaseStream.Position); WriteBlip(shape, archive.TempWriter());
            }
        }
        // The object table and pair record are recorded only when present, which is the case after
        // ReadBlips found nonzero lengths or after they were assigned elsewhere.
        if (objectTable != null) {
            archive.RecordEntry((SerializableBase)objectTable);
        } if (pairRecord != null) {
            archive.RecordEntry((SerializableBase)pairRecord);
        }
    }
    public void ReadBlips(DocumentArchive archive) {
        // Each structure is read only when the model gives it a nonzero length, and the base
        // stream is first moved to that structure's offset.
        if (archive.Model().ObjectTableLength > 0L) {
            archive.BaseReader().BaseStream.Seek(archive.Model().ObjectTableOffset, System.IO.SeekOrigin.Begin); objectTable = new ObjectTable(archive.Model().ObjectTableLength); objectTable.Read(archive.BaseReader());
        } if (archive.Model().DrawingLength > 0L) {
            archive.BaseReader().BaseStream.Seek(archive.Model().DrawingOffset, System.IO.SeekOrigin.Begin); pairRecord = new PairRecord(); pairRecord.Read(archive.BaseReader());
        }
    }
}

/// <summary>
/// Holds a name, a line spacing and two keep flags, each with a getter and a setter method pair.
/// </summary>
internal class FormatOptions {
    private string name;
    private float lineSpacing;
    private bool keepTogether;
    private bool keepWithNext;
    [System.Runtime.CompilerServices.SpecialName]
    public string Name() {
        return name;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Name(string value) {
        name = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float LineSpacing() {
        return lineSpacing;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void LineSpacing(float value) {
        lineSpacing = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool KeepTogether() {
        return keepTogether;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void KeepTogether(bool value) {
        keepTogether = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool KeepWithNext() {
        return keepWithNext;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void KeepWithNext(bool value) {
        keepWithNext = value;
    }
}
