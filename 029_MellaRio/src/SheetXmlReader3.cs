/*
 * Reads an XML part in one forward pass with an XmlTextReader and loads it into the
 * NamedValueCollection taken from the owner's context. TryReadStart checks the root element and
 * its namespace through MoveToRoot, then passes each matching child to ReadRoot. ReadRoot uses an
 * attribute value to choose between ReadSharedStrings, which appends plain entries to the
 * collection's item list, and ReadRecord. ReadRecord looks up an existing RecordCursor2 by a
 * reference attribute and fills it through ReadContent, ReadElement and ReadAttributeValues. Each
 * reading method expects the reader on its element's start tag and leaves it just past that
 * element.
 */
using System;
using System.Xml;
using MellaRio.Base;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Base.Serialization;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Base.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal class SheetXmlReader3
{
    #region Fields

    private RecordIndex recordIndex;
    /// <summary>
    /// MoveToRoot fills this with a string atomized in the reader's name table, so the namespace
    /// check can compare by reference instead of by content.
    /// </summary>
    private string namespaceUri;
    private string rootName;
    private NamedValueCollection sharedStrings;

    #endregion

    #region Constructors

    internal SheetXmlReader3( RecordIndex owner_workbook )
    {
        recordIndex = owner_workbook;
        // The collection is fetched once, so entries from every later read pile up in this same
        // instance.
        sharedStrings = recordIndex.Context.DocumentProperties();
    }

    #endregion

    #region Properties

    internal NamedValueCollection SharedStrings
    {
        get
        {
            return sharedStrings;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns false if the root check fails or the root element is empty; otherwise returns true
    /// after walking the root's children, leaving the root's end tag unread.
    /// </summary>
    internal bool TryReadStart( XmlTextReader reader )
    {
        bool b_ok = MoveToRoot( reader );

        if ( !b_ok )
            return false;

        if ( reader.IsEmptyElement )
            return false;

        reader.Read();

        // Each branch must move the reader past the current node; a branch that didn't would loop
        // forever. The same rule holds for every loop below.
        while ( reader.NodeType != XmlNodeType.EndElement )
        {
            reader.MoveToContent();

            if ( reader.NodeType == XmlNodeType.Element )
            {
                if ( reader.LocalName == RecordTableEnumerator.b( "", 0 ) )
                    ReadRoot( reader );
                else
                    reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }

        return true;
    }

    internal void ReadElement( XmlTextReader reader, RecordCursor2 name )
    {
        if ( reader.IsEmptyElement )
        {
            reader.Skip();
            return;
        }

        reader.Read();

        while ( reader.NodeType != XmlNodeType.EndElement )
        {
            reader.MoveToContent();

            if ( reader.NodeType == XmlNodeType.Element )
            {
                if ( reader.LocalName == afdg.ad )
                {
                    // GetAttribute gives null when the attribute is absent, so Text can become
                    // null. ReadAttributeValues then consumes the whole element.
                    name.Text = reader.GetAttribute( afdg.a );

                    ReadAttributeValues( reader, name );
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }

        // This is reached only once the loop stops on the parent's end tag, which is consumed here
        // so the caller resumes after it.
        reader.ReadEndElement();
    }

    internal void ReadAttributeValues( XmlTextReader reader, RecordCursor2 name )
    {
        if ( reader.IsEmptyElement )
        {
            reader.Skip();
            return;
        }

        reader.Read();

        string entry = null;
        while ( reader.NodeType != XmlNodeType.EndElement )
        {
            reader.MoveToContent();

            if ( reader.NodeType == XmlNodeType.Element )
            {
                if ( reader.LocalName == afdg.ax )
                {
                    entry = reader.GetAttribute( afdg.aw );
                    // Entries are appended in document order, including duplicates and null values
                    // for children that lack the attribute.
                    name.Items.Add( entry );

                    reader.Skip();
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    internal void ReadContent( XmlTextReader reader, RecordCursor2 name )
    {
        if ( reader.IsEmptyElement )
        {
            reader.Skip();
            return;
        }

        reader.Read();

        while ( reader.NodeType != XmlNodeType.EndElement )
        {
            reader.MoveToContent();

            if ( reader.NodeType == XmlNodeType.Element )
            {
                if ( reader.LocalName == RecordTableEnumerator.b( "", 6 ) )
                {
                    ReadElement( reader, name );
                }
                else if ( reader.LocalName == afdg.az )
                {
                    // ReadInnerXml returns the child markup as a string and moves past the
                    // element, so no Skip is needed. A repeated element overwrites the earlier
                    // Tag.
                    name.Tag = reader.ReadInnerXml();
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    internal void ReadRecord( XmlTextReader reader )
    {
        if ( reader.IsEmptyElement )
        {
            reader.Skip();
            return;
        }

        reader.Read();

        while ( reader.NodeType != XmlNodeType.EndElement )
        {
            reader.MoveToContent();

            if ( reader.NodeType == XmlNodeType.Element )
            {
                if ( reader.LocalName == RecordTableEnumerator.b( "", 12 ) )
                {
                    string s_ref = reader.GetAttribute( afdg.ay );
                    // A null result means no record exists for this reference. The element is then
                    // skipped, and no record is created.
                    RecordCursor2 name = sharedStrings[ s_ref ];

                    if ( name == null )
                        reader.Skip();
                    else
                        ReadContent( reader, name );
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    internal void ReadSharedStrings( XmlTextReader reader )
    {
        if ( reader.IsEmptyElement )
        {
            reader.Skip();
            return;
        }

        reader.Read();

        string entry = null;
        while ( reader.NodeType != XmlNodeType.EndElement )
        {
            reader.MoveToContent();

            if ( reader.NodeType == XmlNodeType.Element )
            {
                if ( reader.LocalName == afdg.av )
                {
                    entry = reader.GetAttribute( afdg.t );
                    // The shared entries go straight into itemList in the order they appear.
                    sharedStrings.itemList.Add( entry );

                    reader.Skip();
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    internal void ReadRoot( XmlTextReader reader )
    {
        // An attribute value equal to the constant selects the shared-entry reader; any other
        // value selects the record reader.
        string attr_val = reader.GetAttribute( afdg.r );

        if ( attr_val.Equals( afdg.r ) )
            ReadSharedStrings( reader );
        else
            ReadRecord( reader );
    }

    private bool MoveToRoot( XmlTextReader reader )
    {
        // Insignificant whitespace is then not reported as nodes, so the child loops meet fewer
        // non-element nodes.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;

        XmlNameTable name_table = reader.NameTable;
        // NameTable.Add returns the table's single stored instance of the string, so the
        // ReferenceEquals check below is valid for the reader's own atomized NamespaceURI.
        namespaceUri = name_table.Add( RecordTableEnumerator.b( "", 17 ) );
        rootName = name_table.Add( RecordTableEnumerator.b( "", 17 ) );

        // Moves past the XML declaration, comments and whitespace to the first content node, which
        // must be the root element.
        reader.MoveToContent();

        if ( reader.NodeType != XmlNodeType.Element )
            return false;

        if ( reader.LocalName != afdg.r )
            return false;

        if ( !object.ReferenceEquals( reader.NamespaceURI, namespaceUri ) )
            return false;

        return true;
    }

    #endregion
}
