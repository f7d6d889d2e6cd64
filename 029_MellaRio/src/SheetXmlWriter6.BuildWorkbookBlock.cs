/*
 * These methods build fixed blocks of XML under the document element of this.xmlDocument, and then
 * inspect and prune that element's direct children. Each Build method appends one top-level
 * element, gives it plain and qualified attributes, and nests child elements below it. Every name
 * and value comes from RecordTableEnumerator.b with a single second argument per block.
 * CollectAndPruneElements runs after the blocks exist: it sets flag fields on the writer and
 * removes the children matched by WriteStyledNode, IsKnownElement or WriteChildElements.
 * IsKnownElement depends on IsSupportedName and on the workbook's picture batch reached through
 * cellWriter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter6
{
    /// <summary>
    /// Appends one element to the document element and gives it three plain attributes and one
    /// qualified with this.attributeName. It then nests zoomScaleNormal, with one attribute, and
    /// capacityIncrement, with a plain and a qualified attribute. Both children are qualified by
    /// this.apks. Siblings land in document order by call order, so moving a call reorders the
    /// output.
    /// </summary>
    private void BuildWorkbookBlock()
    {
        XmlElement channeling, zoomScaleNormal, capacityIncrement;

        // Every name and value in this block is taken from RecordTableEnumerator.b with the second
        // argument 4.
        channeling = this.AppendQualifiedElement(this.xmlDocument.DocumentElement, RecordTableEnumerator.b("constv", 4), RecordTableEnumerator.b("constv", 4), this.apks); this.AddAttribute(channeling, RecordTableEnumerator.b("constv", 4), RecordTableEnumerator.b("constv", 4));
        this.AddAttribute(channeling, RecordTableEnumerator.b("constv", 4), RecordTableEnumerator.b("constv", 4)); this.AddQualifiedAttribute(channeling, RecordTableEnumerator.b("constv", 4), RecordTableEnumerator.b("constv", 4),
                                                                                                     this.attributeName,
                                                                                                     RecordTableEnumerator.b("constv", 4)); this.AddAttribute(channeling, RecordTableEnumerator.b("constv", 4), RecordTableEnumerator.b("constv", 4)); zoomScaleNormal = this.AppendQualifiedElement(channeling, RecordTableEnumerator.b("constv", 4), RecordTableEnumerator.b("constv", 4), this.apks); this.AddAttribute(zoomScaleNormal, RecordTableEnumerator.b("constv", 4), RecordTableEnumerator.b("constv", 4));
        // Appended after zoomScaleNormal, so it becomes the following sibling of that element
        // under channeling.
        capacityIncrement                      = this.AppendQualifiedElement(channeling, RecordTableEnumerator.b("constv", 4), RecordTableEnumerator.b("constv", 4), this.apks);
        this.AddAttribute(capacityIncrement, RecordTableEnumerator.b("constv", 4), RecordTableEnumerator.b("constv", 4))               ;                                           this.AddQualifiedAttribute(capacityIncrement, RecordTableEnumerator.b("constv", 4), RecordTableEnumerator.b("constv", 4),
                                                                                                                                                                  this.attributeName,
                                                                                                                                                                  RecordTableEnumerator.b("constv", 4));
    }

    /// <summary>
    /// Builds the sheet-properties block from strings taken with argument 14. The root element gets
    /// seven attributes: five plain and two qualified with this.attributeName. Under it go
    /// zoomScaleNormal with one attribute, then capacityIncrement. capacityIncrement carries no
    /// attributes of its own and holds twelve entries appended through AppendTextElement.
    /// </summary>
    private void BuildSheetPropertiesBlock()
    {
        XmlElement channeling, zoomScaleNormal, capacityIncrement;

        channeling = this.AppendQualifiedElement(this.xmlDocument.DocumentElement, RecordTableEnumerator.b("constv", 14), RecordTableEnumerator.b("constv", 14),
                                       this.apks); this.AddAttribute(channeling, RecordTableEnumerator.b("constv", 14), RecordTableEnumerator.b("constv", 14));
        this.AddAttribute(channeling, RecordTableEnumerator.b("constv", 14), RecordTableEnumerator.b("constv", 14)); this.AddQualifiedAttribute(channeling, RecordTableEnumerator.b("constv", 14), RecordTableEnumerator.b("constv", 14),
                                                                                                     this.attributeName,
                                                                                                     RecordTableEnumerator.b("constv", 14)); this.AddQualifiedAttribute(channeling, RecordTableEnumerator.b("constv", 14),
                                                                                                                                          RecordTableEnumerator.b("constv", 14), this.attributeName,
                                                                                                                                          RecordTableEnumerator.b("constv", 14));
        this.AddAttribute(channeling, RecordTableEnumerator.b("constv", 14), RecordTableEnumerator.b("constv", 14)); this.AddAttribute(channeling, RecordTableEnumerator.b("constv", 14), RecordTableEnumerator.b("constv", 14));
        this.AddAttribute(channeling, RecordTableEnumerator.b("constv", 14), RecordTableEnumerator.b("constv", 14));

        zoomScaleNormal = this.AppendQualifiedElement(channeling, RecordTableEnumerator.b("constv", 14), RecordTableEnumerator.b("constv", 14),
                                           this.apks); this.AddAttribute(zoomScaleNormal, RecordTableEnumerator.b("constv", 14),
                                                                         RecordTableEnumerator.b("constv", 14));
        // Each AppendTextElement call below adds a separate child under capacityIncrement, in call
        // order, so the count and order of these twelve calls is the count and order of the
        // entries.
        capacityIncrement = this.AppendQualifiedElement(channeling, RecordTableEnumerator.b("constv", 14), RecordTableEnumerator.b("constv", 14), this.apks);
        this.AppendTextElement(capacityIncrement, RecordTableEnumerator.b("constv", 14));
        this.AppendTextElement(capacityIncrement, RecordTableEnumerator.b("constv", 14));
        this.AppendTextElement(capacityIncrement, RecordTableEnumerator.b("constv", 14)); this.AppendTextElement(capacityIncrement, RecordTableEnumerator.b("constv", 14));
        this.AppendTextElement(capacityIncrement, RecordTableEnumerator.b("constv", 14)); this.AppendTextElement(capacityIncrement, RecordTableEnumerator.b("constv", 14)); this.AppendTextElement(capacityIncrement, RecordTableEnumerator.b("constv", 14)); this.AppendTextElement(capacityIncrement, RecordTableEnumerator.b("constv", 14));
        this.AppendTextElement(capacityIncrement, RecordTableEnumerator.b("constv", 14)); this.AppendTextElement(capacityIncrement, RecordTableEnumerator.b("constv", 14));
        this.AppendTextElement(capacityIncrement, RecordTableEnumerator.b("constv", 14));
        this.AppendTextElement(capacityIncrement, RecordTableEnumerator.b("constv", 14));
    }

    /// <summary>
    /// Builds the formula block from strings taken with argument 18. The root gets four attributes
    /// (three plain, one qualified). zoomScaleNormal gets one attribute. capacityIncrement gets
    /// five attributes: three plain and two qualified with this.attributeName. trailingElement
    /// closes the block.
    /// </summary>
    private void BuildFormulaBlock()
    {
        XmlElement channeling, zoomScaleNormal, capacityIncrement, trailingElement;

        channeling = this.AppendQualifiedElement(this.xmlDocument.DocumentElement, RecordTableEnumerator.b("constv", 18), RecordTableEnumerator.b("constv", 18),
                                       this.apks); this.AddAttribute(channeling, RecordTableEnumerator.b("constv", 18), RecordTableEnumerator.b("constv", 18));
        this.AddAttribute(channeling, RecordTableEnumerator.b("constv", 18), RecordTableEnumerator.b("constv", 18)); this.AddQualifiedAttribute(channeling, RecordTableEnumerator.b("constv", 18), RecordTableEnumerator.b("constv", 18),
                                                                                                     this.attributeName,
                                                                                                     RecordTableEnumerator.b("constv", 18)); this.AddAttribute(channeling, RecordTableEnumerator.b("constv", 18),
                                                                                                                                          RecordTableEnumerator.b("constv", 18));

        zoomScaleNormal = this.AppendQualifiedElement(channeling, RecordTableEnumerator.b("constv", 18), RecordTableEnumerator.b("constv", 18),
                                           this.apks); this.AddAttribute(zoomScaleNormal, RecordTableEnumerator.b("constv", 18), RecordTableEnumerator.b("constv", 18));

        capacityIncrement = this.AppendQualifiedElement(channeling, RecordTableEnumerator.b("constv", 18), RecordTableEnumerator.b("constv", 18),
                                             this.apks);
        this.AddAttribute(capacityIncrement, RecordTableEnumerator.b("constv", 18), RecordTableEnumerator.b("constv", 18)); this.AddQualifiedAttribute(capacityIncrement, RecordTableEnumerator.b("constv", 18),
                                                                                                         RecordTableEnumerator.b("constv", 18), this.attributeName,
                                                                                                         RecordTableEnumerator.b("constv", 18));
        this.AddAttribute(capacityIncrement, RecordTableEnumerator.b("constv", 18), RecordTableEnumerator.b("constv", 18));
        this.AddAttribute(capacityIncrement, RecordTableEnumerator.b("constv", 18), RecordTableEnumerator.b("constv", 18));
        this.AddQualifiedAttribute(capacityIncrement, RecordTableEnumerator.b("constv", 18), RecordTableEnumerator.b("constv", 18), this.attributeName,
                            RecordTableEnumerator.b("constv", 18));

        // Unlike its siblings, this element is qualified by this.attributeName. Its qualified
        // attribute uses this.apks, so the two arguments swap roles here compared with the
        // elements above.
        trailingElement = this.AppendQualifiedElement(channeling, RecordTableEnumerator.b("constv", 18), RecordTableEnumerator.b("constv", 18),
                                             this.attributeName);
        this.AddQualifiedAttribute(trailingElement, RecordTableEnumerator.b("constv", 18), RecordTableEnumerator.b("constv", 18), this.apks,
                            RecordTableEnumerator.b("constv", 18));
        this.AddAttribute(trailingElement, RecordTableEnumerator.b("constv", 18), RecordTableEnumerator.b("constv", 18));
    }

    /// <summary>
    /// Creates a child of parent qualified by this.apks and stores text as the value of a single
    /// attribute on it, not as a text node. The child's element name always comes from argument 18,
    /// even when the caller builds the argument-14 block.
    /// </summary>
    private void AppendTextElement(System.Xml.XmlElement parent, string text)
    {
        XmlElement contentReader;

        contentReader = this.AppendQualifiedElement(parent, RecordTableEnumerator.b("constv", 18),
                                  RecordTableEnumerator.b("constv", 18), this.apks); this.AddAttribute(contentReader, RecordTableEnumerator.b("constv", 18),
                                                                                        text);
    }

    /// <summary>
    /// Builds a two-level block: channeling under the document element and zoomScaleNormal nested
    /// inside it. Both elements are qualified by this.attributeName and each carries one attribute
    /// qualified by this.apks. The inner element also gets one plain attribute.
    /// </summary>
    private void BuildPageSetupBlock()
    {
        XmlElement channeling, zoomScaleNormal;

        channeling = this.AppendQualifiedElement(this.xmlDocument.DocumentElement, RecordTableEnumerator.b("constv", 2), RecordTableEnumerator.b("constv", 2),
                                       this.attributeName); this.AddQualifiedAttribute(channeling, RecordTableEnumerator.b("constv", 2),
                                                                   RecordTableEnumerator.b("constv", 2), this.apks,
                                                                   RecordTableEnumerator.b("constv", 2));
        zoomScaleNormal = this.AppendQualifiedElement(channeling, RecordTableEnumerator.b("constv", 2), RecordTableEnumerator.b("constv", 2),
                                           this.attributeName); this.AddQualifiedAttribute(zoomScaleNormal, RecordTableEnumerator.b("constv", 2),
                                                                       RecordTableEnumerator.b("constv", 2), this.apks,
                                                                       RecordTableEnumerator.b("constv", 2)); this.AddAttribute(zoomScaleNormal,
                                                                                                            RecordTableEnumerator.b("constv", 2),
                                                                                                            RecordTableEnumerator.b("constv", 2));
    }

    /// <summary>
    /// Works in two passes. The first pass scans the direct children of the document element. It
    /// collects elements to delete in delList and may set hasFixedRows, hasFixedCells or aplb. The
    /// second pass removes the collected elements. Deleting inside the scan would shift the live
    /// ChildNodes list under the index and skip the sibling after each removed node. Flags are only
    /// ever set to true here, never cleared.
    /// </summary>
    private void CollectAndPruneElements()
    {
        XmlElement contentReader;
        string cat;
        int i;
        ArrayList delList;
        XmlNodeList childNodes;
        int index;

        delList = new ArrayList();
        childNodes = this.xmlDocument.DocumentElement.ChildNodes;
        index = 0;
        while (index < childNodes.Count)
        {
            // Text, whitespace and comment nodes are skipped; only element children are tested.
            if (childNodes[index] is XmlElement)
            {
                contentReader = (XmlElement)childNodes[index];
                if (contentReader.LocalName == RecordTableEnumerator.b("constv", 2))
                {
                    // The || chain stops at the first true result. IsKnownElement and
                    // WriteChildElements run only when every earlier check returned false, so any
                    // side effects they have depend on this order.
                    if (this.WriteStyledNode(contentReader) || this.IsKnownElement(contentReader) ||
                        this.WriteChildElements(contentReader))
                        delList.Add(contentReader);
                }
                else if (contentReader.LocalName == RecordTableEnumerator.b("constv", 2))
                {
                    // The attribute value picks which flag to set. The first matching comparison
                    // wins, and a value matching none leaves every flag unchanged.
                    cat = XmlHelper2.FindAttributeByLocalName(contentReader, RecordTableEnumerator.b("constv", 2)).Value;
                    if (cat == RecordTableEnumerator.b("constv", 2))
                    {
                        this.hasFixedRows = true;
                    }
                    else if (cat == RecordTableEnumerator.b("constv", 2))
                    {
                        this.hasFixedCells = true;
                    }
                    else if (cat == RecordTableEnumerator.b("constv", 2))
                    {
                        this.aplb = true;
                    }
                }
            }

            index++;
        }

        // Removal happens only after the scan has finished, when the child list no longer needs to
        // stay stable.
        for (i = 0; i < delList.Count; i++)
        {
            XmlNode dn = (XmlNode)delList[i];
            this.xmlDocument.DocumentElement.RemoveChild(dn);
        }
    }

    /// <summary>
    /// Returns true on either of two tests. The first looks for a child element whose attribute
    /// value IsSupportedName accepts. The second takes this node's own attribute, unescapes it, and
    /// finds it in the workbook's Pictures.Batch. It returns false when the child and the attribute
    /// are both absent or neither value matches. The cast to XmlElement means node must be an
    /// element, or the cast throws InvalidCastException.
    /// </summary>
    private bool IsKnownElement(System.Xml.XmlNode node)
    {
        XmlElement piecePacket;
        string file;
        XmlAttribute startID;
        string cat;

        piecePacket = EnumTextConverter2.FindChildElement(node, RecordTableEnumerator.b("constv", 3));
        if (piecePacket != null)
        {
            // A found child whose attribute IsSupportedName rejects does not end the method; the
            // attribute test below still runs.
            file = EnumTextConverter2.GetAttributeValue(piecePacket, RecordTableEnumerator.b("constv", 3));
            if (this.IsSupportedName(file))
                return true;
        }

        startID = XmlHelper2.FindAttributeByLocalName((XmlElement)node, RecordTableEnumerator.b("constv", 3));
        if (startID != null)
        {
            // The value goes through CellTokenMapper.UnescapeName first, so the batch lookup
            // compares against the unescaped form, not the raw attribute text.
            cat = CellTokenMapper.UnescapeName(startID.Value);
            if (this.cellWriter.Workbook.Pictures.Batch.Contains(cat))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Reports whether name is one of the nine keys in a static table. The table is built on the
    /// first call and cached in LookupTables.LookupTable194 for every later call. Each key maps to
    /// an index from 0 to 8 and the switch returns true for all of them, so the result is plain
    /// table membership.
    /// </summary>
    private bool IsSupportedName(string name)
    {
        Dictionary<string, int> table;
        int index;

        // This guard is needed because Dictionary.TryGetValue throws ArgumentNullException for a
        // null key. A null name returns false instead.
        if (name == null)
            return false;

        if (LookupTables.LookupTable194 == null)
        {
            // The nine keys must be distinct: Dictionary.Add throws ArgumentException on a
            // duplicate key, which would abort the build before the table is cached.
            table = new Dictionary<string, int>(9);
            table.Add(RecordTableEnumerator.b("constv", 1), 0);
            table.Add(RecordTableEnumerator.b("constv", 1), 1);
            table.Add(RecordTableEnumerator.b("constv", 1), 2);
            table.Add(RecordTableEnumerator.b("constv", 1), 3);
            table.Add(RecordTableEnumerator.b("constv", 1), 4);
            table.Add(RecordTableEnumerator.b("constv", 1), 5);
            table.Add(RecordTableEnumerator.b("constv", 1), 6);
            table.Add(RecordTableEnumerator.b("constv", 1), 7);
            table.Add(RecordTableEnumerator.b("constv", 1), 8);
            LookupTables.LookupTable194 = table;
        }

        if (!LookupTables.LookupTable194.TryGetValue(name, out index))
            return false;

        // Only the indices 0 to 8 stored above can come out of the table. The default branch is
        // reached only if an entry with another index is added.
        switch (index)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Scans only the direct children of node and returns true at the first element child that has
    /// the given local name and an attribute whose value matches. A node with no children, or only
    /// non-element children, returns false.
    /// </summary>
    private bool HasAttributedChild(System.Xml.XmlNode node)
    {
        XmlNodeList childNodes;
        XmlNode chl;
        XmlAttribute muri;

        childNodes = node.ChildNodes;
        for (int i = 0; i < childNodes.Count; i++)
        {
            chl = childNodes[i];
            if (chl is XmlElement)
            {
                if (chl.LocalName == RecordTableEnumerator.b("constv", 4))
                {
                    // Elements with no attributes at all are skipped before the attribute lookup,
                    // saving a search that could not succeed.
                    if (((XmlElement)chl).Attributes.Count > 0)
                    {
                        muri = XmlHelper2.FindAttributeByLocalName((XmlElement)chl, RecordTableEnumerator.b("constv", 4));
                        if (muri != null && muri.Value == RecordTableEnumerator.b("constv", 4))
                            return true;
                    }
                }
            }
        }

        return false;
    }
}
