/*
 * Serializes one PivotCache2 into an XML document through an XmlTextWriter, pulling values
 * straight from the cache and its fields and writing them as elements and attributes.
 * WriteDocument is the only entry point. It opens the root element, writes the root's attributes,
 * then the source, field and calculated-item sections, and appends the cache's raw Key markup.
 * Lists are written with their count as an attribute before the child elements, and numbers go
 * through invariant-culture conversion. Writing is not side-effect free: it sets
 * cache.CurrentField and may change pinned and visibility state on fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Collections;

internal class PivotCacheWriter
{
    /// <summary>
    /// The cache being serialized. Every method reads it, and WriteCacheField also assigns its
    /// CurrentField.
    /// </summary>
    private PivotCache2 cache;

    /// <summary>
    /// Stores the cache without checking it. A null cache fails only once WriteDocument first reads
    /// a member.
    /// </summary>
    internal PivotCacheWriter(PivotCache2 cache)
    {
        this.cache = cache;
    }

    /// <summary>
    /// Writes a standalone declaration, the root element and its sections in a fixed order, then
    /// flushes. The caller's writer is flushed but not closed, so the caller still owns it.
    /// </summary>
    internal void WriteDocument(XmlTextWriter writer)
    {
        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b("", 12));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 12), EnumTextConverter2.akpl);
        // Must run while the root start tag is still open. XmlTextWriter rejects attributes once
        // child content has been written, so moving this after any section would throw
        // InvalidOperationException.
        WriteDefinitionAttributes(writer);
        // Sections are emitted as root children in this order: source, then fields, then
        // calculated items, then raw Key.
        WriteCacheSource(writer);
        WriteCacheFields(writer);
        WriteCalculatedItems(writer);
        // Key goes out through WriteRaw, so it is written unescaped and unchecked as the last
        // child of the root. It must already be well-formed markup or the document will be broken.
        if (cache.Key != null)
        {
            writer.WriteRaw(cache.Key);
        }
        writer.WriteEndElement();
        // WriteEndDocument closes any elements left open, and Flush pushes the buffered text to
        // the underlying output.
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Adds attributes to the root element only. Each optional attribute depends on one cache
    /// property, and the method writes no child content.
    /// </summary>
    private void WriteDefinitionAttributes(XmlTextWriter writer)
    {
        // Uses the prefix/local-name overload with a null namespace, so this attribute carries a
        // prefix.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), null, RecordTableEnumerator.b("", 0));
        if (cache.ItemStoreData != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        }
        // A value of -1 suppresses this attribute; any other value is written as invariant integer
        // text.
        if (cache.ajns != -1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), EnumTextConverter2.ToInvariantString(cache.ajns));
        }
        // Description is written on every call, whatever its value.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 0), cache.Description);
        if (cache.ajof())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        }
        // Skipped only when ajob(1) is true and ItemStoreData is present; any other combination
        // writes it.
        if (!cache.ajob(1) || cache.ItemStoreData == null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        }
        // ajnd is always written and is the last root attribute.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 0), EnumTextConverter2.ToInvariantString(cache.ajnd));
    }

    /// <summary>
    /// Writes nothing when Items is null or empty, so no empty container is produced. Otherwise the
    /// container's count attribute is followed by one WriteCalculatedItem call per item; with 2
    /// items, count is "2" and two calls follow.
    /// </summary>
    private void WriteCalculatedItems(XmlTextWriter writer)
    {
        if (cache.Items == null)
        {
            return;
        }
        int count = cache.Items.Count;
        if (count == 0)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 5));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), EnumTextConverter2.ToInvariantString(count));
        EntryList2 items = cache.Items;
        for (int i = 0; i < items.Count; i++)
        {
            // Each item is fetched by position through aqxr and passed on unchanged.
            FormulaCell4 item = items.aqxr(i);
            WriteCalculatedItem(writer, item);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// An item whose token area holds no references is skipped entirely. Otherwise three nested
    /// elements are opened: one with the formula, one with the deleted flag, enabled flag and aluv,
    /// and one with the reference count and a child per reference. They are closed innermost first.
    /// </summary>
    private void WriteCalculatedItem(XmlTextWriter writer, FormulaCell4 item)
    {
        RecordFlags2 area = item.Tokens;
        ArrayList references = area.aluz;
        int count = references.Count;
        if (count == 0)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 5));
        string formula = item.Formula();
        // Exactly one leading character is removed when the formula starts with the given prefix,
        // so that prefix is expected to be a single character.
        if (formula.StartsWith(RecordTableEnumerator.b("", 5)))
        {
            formula = formula.Substring(1);
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), formula);
        writer.WriteStartElement(RecordTableEnumerator.b("", 5));
        // Booleans are written as the integers 1 and 0 rather than as words.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), EnumTextConverter2.ToInvariantString(area.IsDeleted() ? 1 : 0));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), EnumTextConverter2.ToInvariantString(area.IsEnabled() ? 1 : 0));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), EnumTextConverter2.ToInvariantString(area.aluv));
        writer.WriteStartElement(RecordTableEnumerator.b("", 5));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), EnumTextConverter2.ToInvariantString(count));
        // Loops over the count captured before the element was opened, which is the same count
        // written in the attribute above.
        for (int i = 0; i < count; i++)
        {
            // Every reference entry must be a CellFormat6; any other object throws
            // InvalidCastException here.
            CellFormat6 reference = (CellFormat6)references[i];
            WriteReference(writer, reference);
        }
        writer.WriteEndElement();
        // These three closes match the three start elements opened above, in reverse order.
        // Removing one would leave later output nested inside this item.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// A reference with no items writes nothing. Otherwise one element carries the span and item
    /// count, with one child per item.
    /// </summary>
    private void WriteReference(XmlTextWriter writer, CellFormat6 reference)
    {
        ArrayList items = reference.Items;
        int count = items.Count;
        if (count == 0)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 1));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 1), EnumTextConverter2.ToInvariantString((int)reference.Span()));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 1), EnumTextConverter2.ToInvariantString(count));
        for (int i = 0; i < count; i++)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 1));
            // Items are unboxed with a direct int cast, so each entry must be a boxed Int32
            // exactly. A boxed short or long would throw InvalidCastException.
            writer.WriteAttributeString(RecordTableEnumerator.b("", 1), EnumTextConverter2.ToInvariantString((int)reference.Items[i]));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The container element is always written. When ajng is null it has no count attribute and no
    /// children, otherwise there is one WriteCacheField call per entry.
    /// </summary>
    private void WriteCacheFields(XmlTextWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        if (cache.ajng != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 2), EnumTextConverter2.ToInvariantString(cache.ajng.Count));
            ArrayList fields = cache.ajng;
            for (int i = 0; i < fields.Count; i++)
            {
                // Every entry of ajng must be a SheetRecord, or the cast throws.
                SheetRecord field = (SheetRecord)fields[i];
                WriteCacheField(writer, field);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one shared item, choosing the element by the payload's runtime type. A null item
    /// writes nothing, and a null payload writes an empty element. Payload types other than string,
    /// double, decimal, int, DateTime and bool fall through every branch and produce no output.
    /// When IsActive is set, each written element gets one extra attribute.
    /// </summary>
    private void WriteSharedItem(XmlTextWriter writer, object item)
    {
        if (item == null)
        {
            return;
        }
        // Non-null items must be SharedState instances; anything else throws InvalidCastException.
        SharedState state = (SharedState)item;
        object value = state.Payload;
        bool active = state.IsActive;
        if (value == null)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", 14), null);
            return;
        }
        if (value is string)
        {
            // String payloads go through CellTokenMapper.EncodeName first. Both the lookup and the
            // written attribute use the encoded text, not the raw payload.
            string text = CellTokenMapper.EncodeName((string)value);
            bool isError = false;
            if (text != null)
            {
                // The seven-entry table is built on the first string payload that reaches here and
                // is kept in the static LookupTables.LookupTable091 for later calls.
                // Dictionary.Add throws on a repeated key, so the seven keys must be distinct.
                if (LookupTables.LookupTable091 == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(7);
                    table.Add(RecordTableEnumerator.b("", 14), 0);
                    table.Add(RecordTableEnumerator.b("", 14), 1);
                    table.Add(RecordTableEnumerator.b("", 14), 2);
                    table.Add(RecordTableEnumerator.b("", 14), 3);
                    table.Add(RecordTableEnumerator.b("", 14), 4);
                    table.Add(RecordTableEnumerator.b("", 14), 5);
                    table.Add(RecordTableEnumerator.b("", 14), 6);
                    LookupTables.LookupTable091 = table;
                }
                int index;
                // Every stored value lies in 0..6, so membership of the encoded text alone decides
                // whether the error form is used.
                if (LookupTables.LookupTable091.TryGetValue(text, out index) && index >= 0 && index <= 6)
                {
                    isError = true;
                }
            }
            // The error branch and the plain-text branch each open their own element. Both write
            // the encoded text and the optional active attribute, and they share the single close
            // below.
            if (isError)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 14));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 14), text);
                if (active)
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
                }
            }
            else
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 14));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 14), text);
                if (active)
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
                }
            }
            writer.WriteEndElement();
        }
        else if (value is double)
        {
            // Doubles, decimals and ints are written in invariant-culture form, so the output is
            // the same whatever the thread culture.
            string text = EnumTextConverter2.ToInvariantString((double)value);
            writer.WriteStartElement(RecordTableEnumerator.b("", 14));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), text);
            if (active)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
            }
            writer.WriteEndElement();
        }
        else if (value is decimal)
        {
            string text = ((decimal)value).ToString(CultureInfo.InvariantCulture);
            writer.WriteStartElement(RecordTableEnumerator.b("", 14));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), text);
            if (active)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
            }
            writer.WriteEndElement();
        }
        else if (value is int)
        {
            string text = EnumTextConverter2.ToInvariantString((int)value);
            writer.WriteStartElement(RecordTableEnumerator.b("", 14));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), text);
            if (active)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
            }
            writer.WriteEndElement();
        }
        else if (value is DateTime)
        {
            // DateTime payloads use an explicit format string with the invariant culture.
            string text = ((DateTime)value).ToString(RecordTableEnumerator.b("", 14), CultureInfo.InvariantCulture);
            writer.WriteStartElement(RecordTableEnumerator.b("", 14));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), text);
            if (active)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
            }
            writer.WriteEndElement();
        }
        else if (value is bool)
        {
            string text;
            // A bool payload picks one of two fixed texts for the value attribute.
            if ((bool)value)
            {
                text = RecordTableEnumerator.b("", 14);
            }
            else
            {
                text = RecordTableEnumerator.b("", 14);
            }
            writer.WriteStartElement(RecordTableEnumerator.b("", 14));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), text);
            if (active)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes one group item in the same shape as WriteSharedItem, but strings are written raw
    /// without encoding or error lookup. Short is accepted here while decimal is not, so a decimal
    /// payload writes nothing. Null items write nothing, and a null payload writes an empty
    /// element.
    /// </summary>
    private void WriteGroupItem(XmlTextWriter writer, object item)
    {
        if (item == null)
        {
            return;
        }
        // A non-null item must be SharedState, or the cast throws.
        SharedState state = (SharedState)item;
        object value = state.Payload;
        bool active = state.IsActive;
        if (value == null)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", 6), null);
            return;
        }
        if (value is string)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 6));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), (string)value);
            if (active)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
            }
            writer.WriteEndElement();
        }
        else if (value is double)
        {
            string text = EnumTextConverter2.ToInvariantString((double)value);
            writer.WriteStartElement(RecordTableEnumerator.b("", 6));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), text);
            if (active)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
            }
            writer.WriteEndElement();
        }
        else if (value is int)
        {
            string text = EnumTextConverter2.ToInvariantString((int)value);
            writer.WriteStartElement(RecordTableEnumerator.b("", 6));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), text);
            if (active)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
            }
            writer.WriteEndElement();
        }
        else if (value is short)
        {
            string text = EnumTextConverter2.ToInvariantString((short)value);
            writer.WriteStartElement(RecordTableEnumerator.b("", 6));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), text);
            if (active)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
            }
            writer.WriteEndElement();
        }
        else if (value is DateTime)
        {
            string text = ((DateTime)value).ToString(RecordTableEnumerator.b("", 6), CultureInfo.InvariantCulture);
            writer.WriteStartElement(RecordTableEnumerator.b("", 6));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), text);
            if (active)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
            }
            writer.WriteEndElement();
        }
        else if (value is bool)
        {
            string text;
            if ((bool)value)
            {
                text = RecordTableEnumerator.b("", 6);
            }
            else
            {
                text = RecordTableEnumerator.b("", 6);
            }
            writer.WriteStartElement(RecordTableEnumerator.b("", 6));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), text);
            if (active)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes one field element with its name attribute from antd. A field with ReadText text is
    /// written as a formula field with two attributes and no shared-items element. Any other field
    /// gets a shared-items child whose attributes summarise its entries. In both cases a group
    /// child follows when antm is set.
    /// </summary>
    private void WriteCacheField(XmlTextWriter writer, SheetRecord field)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 5));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), field.antd);
        if (field.ReadText() != null)
        {
            // CurrentField is assigned before akrm converts the text and is never cleared, so
            // afterwards it still refers to the last formula field written.
            cache.CurrentField = field;
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), EnumTextConverter2.akrm(field.ReadText()));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        }
        else
        {
            // Optional attribute on the field element itself. It must come before the child start
            // element on the next line, or the writer would reject it.
            if (field.anto)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
            }
            writer.WriteStartElement(RecordTableEnumerator.b("", 5));
            // Single-entry fields get a fixed set of attributes: the protection pair when
            // applicable, then two unconditional ones. None of the flag checks in the else branch
            // apply to them.
            if (field.HasSingleEntry())
            {
                if (field.IsProtected())
                {
                    // Inside the protected case, an extra attribute is added only when the field
                    // cannot be edited; the protected attribute itself is always written.
                    if (!field.CanEdit())
                    {
                        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
                    }
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
                }
                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
            }
            else
            {
                if (!field.HasPendingChanges())
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
                }
                if (field.IsProtected())
                {
                    if (!field.CanEdit())
                    {
                        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
                    }
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
                }
                if (!field.IsDeleted())
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
                }
                if (field.HasEntries())
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
                }
                // Exactly one of these two attributes is always written, chosen by CanSave.
                if (field.CanSave())
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
                }
                else
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
                }
                // For highlighted fields, the numeric entries are scanned after the attribute is
                // written. The field is pinned first, then unpinned and made visible as soon as
                // any int or double entry's text contains a period. For entries 3 and 4.5
                // formatted as "3" and "4.5", the second one stops the scan with the field
                // unpinned. Serializing therefore changes the field's state.
                if (field.IsHighlighted())
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
                    if (field.antf != null)
                    {
                        field.SetPinned(true);
                        foreach (object entry in field.antf)
                        {
                            SharedState state = (SharedState)entry;
                            // Non-numeric entries are skipped, but each entry is still cast to
                            // SharedState first, so a foreign object throws.
                            if (!(state.Payload is int) && !(state.Payload is double))
                            {
                                continue;
                            }
                            string text;
                            if (state.Payload is int)
                            {
                                text = EnumTextConverter2.ToInvariantString((int)state.Payload);
                            }
                            else
                            {
                                text = EnumTextConverter2.ToInvariantString((double)state.Payload);
                            }
                            if (text.IndexOf('.') != -1)
                            {
                                field.SetPinned(false);
                                field.UpdateVisibility(true);
                                break;
                            }
                        }
                    }
                }
                // These two flags are checked after the highlight scan may have changed the field.
                if (field.IsMarked())
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
                }
                if (field.antp)
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
                }
            }
            // The count and items are written after every flag attribute, because WriteSharedItem
            // opens child elements and no attributes can follow them. Null entries count toward
            // this total but write nothing.
            if (field.antf != null)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), EnumTextConverter2.ToInvariantString(field.antf.Count));
                foreach (object entry in field.antf)
                {
                    WriteSharedItem(writer, entry);
                }
            }
            writer.WriteEndElement();
        }
        // The group is a sibling of the shared-items element inside the field element, written
        // after that element is closed.
        if (field.antm != null)
        {
            WriteFieldGroup(writer, field);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a field's grouping. The base and parent indices are omitted when -1. Then either the
    /// type-items list or the range-properties element is written, never both; groupTypeItems wins
    /// when both lists are set. The group items list follows whenever groupItems is non-null,
    /// independently of which of the two was chosen.
    /// </summary>
    private void WriteFieldGroup(XmlTextWriter writer, SheetRecord field)
    {
        PivotRange range = field.antm;
        writer.WriteStartElement(RecordTableEnumerator.b("", 3));
        if (range.baseIndex != -1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), EnumTextConverter2.ToInvariantString(range.baseIndex));
        }
        if (range.parentIndex != -1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), EnumTextConverter2.ToInvariantString(range.parentIndex));
        }
        if (range.groupTypeItems != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 3));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), EnumTextConverter2.ToInvariantString(range.groupTypeItems.Count));
            for (int i = 0; i < range.groupTypeItems.Count; i++)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 3));
                // Each type item is cast to string, so the list must hold only strings.
                writer.WriteAttributeString(RecordTableEnumerator.b("", 3), (string)range.groupTypeItems[i]);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        else if (range.groupItems != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 3));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 3), EnumTextConverter2.ToInvariantString(range.groupLevel));
            // autoEnd and autoStart each always produce one attribute, choosing between two fixed
            // texts.
            if (range.autoEnd)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
            }
            if (range.autoStart)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
            }
            // A non-zero groupLevel writes the start and end as formatted dates; zero writes
            // startNumber and endNumber instead. For level 0 with a start of 0 and an end of 100,
            // the numeric pair is written and the dates are ignored.
            if ((int)range.groupLevel != 0)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 3), range.startDate.ToString(RecordTableEnumerator.b("", 3), CultureInfo.InvariantCulture));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 3), range.endDate.ToString(RecordTableEnumerator.b("", 3), CultureInfo.InvariantCulture));
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 3), EnumTextConverter2.ToInvariantString(range.startNumber));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 3), EnumTextConverter2.ToInvariantString(range.endNumber));
            }
            // An interval of exactly 1 is omitted; any other value, including 0, is written.
            if (range.groupInterval != 1d)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 3), EnumTextConverter2.ToInvariantString(range.groupInterval));
            }
            writer.WriteEndElement();
        }
        if (range.groupItems != null)
        {
            WriteGroupItems(writer, range);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The count covers every element of groupItems, including null ones that WriteGroupItem skips,
    /// so the attribute can exceed the number of children.
    /// </summary>
    private void WriteGroupItems(XmlTextWriter writer, PivotRange range)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 10));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 10), EnumTextConverter2.ToInvariantString(range.groupItems.Count));
        foreach (object item in range.groupItems)
        {
            WriteGroupItem(writer, item);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The source element always carries the kind text. Only Worksheet and Consolidation kinds get
    /// a child element; any other kind leaves the element with just that attribute.
    /// </summary>
    private void WriteCacheSource(XmlTextWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 6));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), EnumTextConverter2.FormatArrowHeadStyle(cache.SourceKind));
        if (cache.SourceKind == SourceKind.Worksheet)
        {
            WriteWorksheetSource(writer);
        }
        else if (cache.SourceKind == SourceKind.Consolidation)
        {
            WriteConsolidation(writer);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The attribute is written only when RetainItems is false. Pages and range sets are written
    /// only when ItemNames and ItemIndexes respectively are non-null.
    /// </summary>
    private void WriteConsolidation(XmlTextWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 13));
        if (!cache.RetainItems)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
        }
        if (cache.ItemNames != null)
        {
            WritePages(writer);
        }
        if (cache.ItemIndexes != null)
        {
            WriteRangeSets(writer);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// One page element per inner array of ItemNames, each with its own count and one child per
    /// name.
    /// </summary>
    private void WritePages(XmlTextWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 12));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 12), EnumTextConverter2.ToInvariantString(cache.ItemNames.Length));
        for (int i = 0; i < cache.ItemNames.Length; i++)
        {
            string[] page = cache.ItemNames[i];
            WritePage(writer, page);
        }
        writer.WriteEndElement();
    }

    private void WritePage(XmlTextWriter writer, string[] page)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), EnumTextConverter2.ToInvariantString(page.Length));
        for (int i = 0; i < page.Length; i++)
        {
            string name = page[i];
            writer.WriteStartElement(RecordTableEnumerator.b("", 14));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), name);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// ItemIndexes and Areas are read as parallel arrays. Areas must be non-null and have at least
    /// ItemIndexes.Length entries, or this throws.
    /// </summary>
    private void WriteRangeSets(XmlTextWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 6));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), EnumTextConverter2.ToInvariantString(cache.ItemIndexes.Length));
        for (int i = 0; i < cache.ItemIndexes.Length; i++)
        {
            int[] indexes = cache.ItemIndexes[i];
            WriteRangeSet(writer, indexes, cache.Areas[i]);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Index attributes are written from the end of the array backwards, each only if the array is
    /// long enough; index 1 is also skipped when it is -1. For {0, -1, 2}, the value at index 2 and
    /// then the value at index 0 are written. The area text prefers a non-empty kci result and
    /// otherwise uses kcj.
    /// </summary>
    private void WriteRangeSet(XmlTextWriter writer, int[] indexes, ReferenceToken2 reference)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 0));
        if (indexes.Length >= 4)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), EnumTextConverter2.ToInvariantString(indexes[3]));
        }
        if (indexes.Length >= 3)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), EnumTextConverter2.ToInvariantString(indexes[2]));
        }
        if (indexes.Length >= 2 && indexes[1] != -1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), EnumTextConverter2.ToInvariantString(indexes[1]));
        }
        if (indexes.Length >= 1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), EnumTextConverter2.ToInvariantString(indexes[0]));
        }
        if (reference.Area != null)
        {
            if (reference.Area.kci() != null && reference.Area.kci().Length > 0)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 0), reference.Area.kci());
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 0), reference.Area.kcj());
            }
        }
        if (reference.Name != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), reference.Name.jvp());
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// With no Areas, an element holding only the alias is written when Alias is set; otherwise
    /// nothing is written. With Areas present, only the first area is used.
    /// </summary>
    private void WriteWorksheetSource(XmlTextWriter writer)
    {
        if (cache.Areas == null)
        {
            if (cache.Alias != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 11));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), cache.Alias);
                writer.WriteEndElement();
            }
            return;
        }
        ReferenceToken2 reference = cache.Areas[0];
        writer.WriteStartElement(RecordTableEnumerator.b("", 11));
        if (reference.Area != null)
        {
            // A non-empty kci text wins, with kcj as the fallback. SecondArea is consulted only
            // when Area is null, and only if its kci text is non-empty.
            if (reference.Area.kci() != null && reference.Area.kci().Length > 0)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), reference.Area.kci());
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), reference.Area.kcj());
            }
        }
        else if (reference.SecondArea != null && reference.SecondArea.kci() != null && reference.SecondArea.kci().Length > 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), reference.SecondArea.kci());
        }
        // The name attribute is skipped for quoted references even when a name exists.
        if (reference.Name != null && !reference.IsQuoted)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), reference.Name.jvp());
        }
        if (reference.Alias != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), reference.Alias);
        }
        writer.WriteEndElement();
    }
}
