/*
 * Serializes the custom data of the wrapped workbook into one XML document through an
 * XmlTextWriter supplied by the caller. The single method reads the store from CustomData() once
 * and walks it three times. First it walks the fpn strings, which are declared on the second
 * element and then repeated as children. Next it writes a flat list of every ExtensionItem in
 * store order, and then one block per fpn position holding the items whose adrg() equals that
 * position. A long tail of elements that do not depend on the store follows, after which the
 * document is ended and the writer is flushed but left open.
 */
using System.Xml;

internal partial class SheetXmlWriter4
{
    #region Fields
    /// <summary>
    /// Workbook taken from workbook.zik at construction; its CustomData() supplies every value in
    /// the output that does not come from the attribute variable.
    /// </summary>
    private Workbook3 innerWorkbook;
    private Workbook4 workbook;
    #endregion

    #region Constructor
    /// <summary>
    /// Both fields are set here and never reassigned, so the writer stays tied to the workbook it
    /// was built with.
    /// </summary>
    internal SheetXmlWriter4(Workbook4 workbook)
    {
        this.innerWorkbook = workbook.zik;
        this.workbook = workbook;
    }
    #endregion

    #region Methods
    /// <summary>
    /// The writer must not have written anything yet, because WriteStartDocument is only allowed at
    /// the start; passing true marks the declaration standalone. A call can also change the store,
    /// as the empty fpn case below shows.
    /// </summary>
    internal void WriteSheetXml(XmlTextWriter writer)
    {
        // Every element name, prefix, namespace and fixed value below is taken from this one
        // variable.
        string attribute = "";
        int n;
        int group;
        int index;
        int k;

        // The same store object is read by all later loops and is changed when fpn is empty.
        CustomDataStore store = this.innerWorkbook.CustomData();

        writer.WriteStartDocument(true);
        writer.WriteStartElement(attribute);
        writer.WriteAttributeString(attribute, null, attribute);
        writer.WriteAttributeString(attribute, null, attribute);
        writer.WriteAttributeString(attribute, null, attribute);
        writer.WriteAttributeString(attribute, null, attribute);
        writer.WriteAttributeString(attribute, null, attribute);
        writer.WriteAttributeString(attribute, null, attribute);
        writer.WriteAttributeString(attribute, null, attribute);
        writer.WriteAttributeString(attribute, null, attribute);
        writer.WriteAttributeString(attribute, attribute, null, attribute);
        writer.WriteAttributeString(attribute, attribute, null, attribute);

        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute, null, attribute);
        writer.WriteAttributeString(attribute, attribute, null, attribute);
        writer.WriteAttributeString(attribute, attribute, null, attribute);

        // With no fpn entries, one declaration is written and one entry is appended to the store
        // itself. The loops below then always see at least one group, and a later call on the same
        // store takes the else branch.
        if (store.fpn.Count == 0)
        {
            writer.WriteAttributeString(attribute, attribute, null, attribute);
            store.fpn.Add(attribute);
        }
        else
        {
            for (n = 0; n < store.fpn.Count; n++)
            {
                // Declarations are numbered from 1, so fpn[0] gets suffix 1 and fpn[2] gets suffix
                // 3; the item references in the flat list below use the same numbering.
                writer.WriteAttributeString(attribute, attribute + (n + 1), null, (string)store.fpn[n]);
            }
        }

        // One child per fpn entry, in list order, repeating the strings declared above.
        for (n = 0; n < store.fpn.Count; n++)
        {
            writer.WriteStartElement(attribute, null);
            writer.WriteAttributeString(attribute, (string)store.fpn[n]);
            writer.WriteEndElement();
        }

        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteStartElement(attribute, null);
        writer.WriteStartElement(attribute, null);
        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteStartElement(attribute, null);
        writer.WriteStartElement(attribute, null);

        for (n = 0; n < store.Count; n++)
        {
            writer.WriteStartElement(attribute, null);
            ExtensionItem item = store[n];
            // The reference joins adrg()+1 with adrh(). An item with adrg() of 0 therefore carries
            // 1, which points at the declaration written for fpn[0].
            writer.WriteAttributeString(attribute, attribute + (item.adrg() + 1) + attribute + item.adrh());
            writer.WriteAttributeString(attribute, attribute);
            writer.WriteEndElement();
        }

        // With the element opened before the declarations, seven elements are open here; these
        // seven calls close them all, leaving only the root open for the group blocks.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();

        // Here group indexes fpn, and each pass rescans the whole store, so the work grows as
        // fpn.Count times store.Count. An item whose adrg() is negative or not below fpn.Count is
        // still listed above but lands in no group block.
        for (group = 0; group < store.fpn.Count; group++)
        {
            writer.WriteStartElement(attribute, null);
            writer.WriteAttributeString(attribute, (string)store.fpn[group]);
            writer.WriteAttributeString(attribute, attribute);
            writer.WriteAttributeString(attribute, attribute, null, attribute);
            writer.WriteAttributeString(attribute, attribute, null, attribute);
            writer.WriteAttributeString(attribute, attribute, null, attribute);
            writer.WriteAttributeString(attribute, attribute, null, attribute);
            writer.WriteStartElement(attribute, null);
            writer.WriteAttributeString(attribute, attribute);
            writer.WriteEndElement();
            writer.WriteStartElement(attribute, null);
            writer.WriteAttributeString(attribute, attribute);
            writer.WriteEndElement();

            for (index = 0; index < store.Count; index++)
            {
                ExtensionItem item = store[index];
                if (item.adrg() != group)
                {
                    continue;
                }

                writer.WriteStartElement(attribute, null);
                writer.WriteAttributeString(attribute, item.adrh());
                // This is the item's position in the whole store, not within its group. For items
                // at positions 0, 1 and 2 with groups 1, 0 and 1, group 0 writes "1", and group 1
                // writes "0" and then "2".
                writer.WriteAttributeString(attribute, index.ToString());
                writer.WriteAttributeString(attribute, attribute);
                writer.WriteAttributeString(attribute, item.adrh());
                writer.WriteAttributeString(attribute, item.adri());
                writer.WriteAttributeString(attribute, item.adrh());

                // WriteRaw copies adrd unescaped and unchecked, so it must already be well-formed
                // markup, or the document becomes malformed.
                if (item.adrd != null)
                {
                    writer.WriteStartElement(attribute, null);
                    writer.WriteRaw(item.adrd);
                    writer.WriteEndElement();
                }
                else
                {
                    writer.WriteStartElement(attribute, null);
                    writer.WriteStartElement(attribute, null);
                    // A null adrb is replaced by the attribute variable, so this attribute is
                    // written in both cases.
                    if (item.adrb != null)
                    {
                        writer.WriteAttributeString(attribute, item.adrb);
                    }
                    else
                    {
                        writer.WriteAttributeString(attribute, attribute);
                    }

                    // One child per adrc string, in list order; an empty adrc leaves the inner
                    // element with only its attribute.
                    for (k = 0; k < item.adrc.Count; k++)
                    {
                        writer.WriteStartElement(attribute, null);
                        writer.WriteAttributeString(attribute, (string)item.adrc[k]);
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }

                // Closes the element opened for this item, whichever body branch ran.
                writer.WriteEndElement();
            }

            // Closes the group element, so each fpn position gets exactly one block even when no
            // item matches it.
            writer.WriteEndElement();
        }

        // Start of the fixed tail, whose content depends on nothing in the store.
        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, null, attribute);
        writer.WriteAttributeString(attribute, attribute, null, attribute);
        writer.WriteAttributeString(attribute, attribute, null, attribute);
        writer.WriteAttributeString(attribute, attribute, null, attribute);
        writer.WriteAttributeString(attribute, attribute, null, attribute);
        writer.WriteAttributeString(attribute, attribute, null, attribute);

        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteEndElement();
        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteEndElement();
        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteEndElement();

        // Nested block closed by the last end calls of the method; each sibling inside it opens,
        // sets its attributes and closes at once.
        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteStartElement(attribute, null);
        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteEndElement();
        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteEndElement();
        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteEndElement();
        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteEndElement();
        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteEndElement();
        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteEndElement();
        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteEndElement();
        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteEndElement();
        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteEndElement();
        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteEndElement();
        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteStartElement(attribute, null);
        // WriteElementString writes a whole element with its text in one call, so no matching end
        // call is needed.
        writer.WriteElementString(attribute, attribute);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteEndElement();
        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteEndElement();
        writer.WriteStartElement(attribute, null);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteAttributeString(attribute, attribute);
        writer.WriteEndElement();
        // Closes, in order, the two nested blocks, the tail element and the root, so
        // WriteEndDocument finds nothing left open.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();

        writer.WriteEndDocument();
        // Pushes buffered output to the underlying stream; the writer is not closed, so the caller
        // still owns it.
        writer.Flush();
    }
    #endregion
}
