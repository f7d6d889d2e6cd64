/*
 * Reads table formatting from XML for the document reader: single bit flags, padding sides and row
 * alignment. ReadPaddings and ReadObjectPaddings walk the child elements of a paddings element and
 * read each side's length through ReadLengthAttribute. The object variant first picks its target
 * Paddings through GetPaddings, which checks the reader's trackTables, isTrackingFormat and
 * inNestedCell fields to choose between the tracked and the current format. ReadBinaryFlag falls
 * back from a named attribute to one packed hex attribute.
 */
using System;
using System.Xml;

using WelriTec;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Documents;

internal partial class DocumentXmlReader : IDisposable
{
/// <summary>
/// Returns a flag as a one-character "0" or "1" string, or the raw attribute text when that
/// attribute is present.
/// </summary>
private string ReadBinaryFlag(  XmlReader  reader ,  string  name )
        {
            string value;
            string hexFlags;
            string bits;
            string flagName;

            // The packed hex attribute is read only when the direct attribute is missing.
            value = reader.GetAttribute( name, Tools.GetString( 0, 648095 ) );
            if ( value == null )
            {
                hexFlags = reader.GetAttribute( Tools.GetString( 0, 648095 ), Tools.GetString( 0, 648095 ) );
                if ( hexFlags != null )
                {
                    // Worked example: hex "2A" is 42, which is "101010" in binary and is padded to
                    // "00000101010". Convert.ToInt32 throws FormatException on text that is not
                    // hex. When the number needs more than 11 binary digits, PadLeft adds nothing,
                    // so the fixed indexes then count from the highest set bit.
                    bits =  Convert.ToString( Convert.ToInt32( hexFlags, 16 ), 2 ).PadLeft( 11, '0' );
                    // Each name maps to one index from 5 down to 0, which is bits 5 through 10 of
                    // the 11-bit value (index k is bit 10 - k). In the "2A" example, index 5 gives
                    // "1". A name that matches no branch leaves value null.
                    if ( ( flagName = name ) == Tools.GetString( 0, 648095 ) )
                        value = bits.Substring( 5, 1 );
                    else if ( flagName == Tools.GetString( 0, 648095 ) )
                        value = bits.Substring( 4, 1 );
                    else if ( flagName == Tools.GetString( 0, 648095 ) )
                        value = bits.Substring( 3, 1 );
                    else if ( flagName == Tools.GetString( 0, 648095 ) )
                        value = bits.Substring( 2, 1 );
                    else if ( flagName == Tools.GetString( 0, 648095 ) )
                        value = bits.Substring( 1, 1 );
                    else if ( flagName == Tools.GetString( 0, 648095 ) )
                        value = bits.Substring( 0, 1 );
                }
            }
            // Null when neither attribute exists or when the name matched no branch.
            return value;
        }
        
/// <summary>
/// Fills the given Paddings in place, changing only the sides that appear as children with a usable
/// length.
/// </summary>
private void ReadPaddings(  XmlReader  reader ,  Paddings  paddings )
        {
            float length;
            string elementName;
            string childName;

            length = Single.MaxValue;
            // Only two element names are accepted and anything else throws, so the caller must
            // position the reader on the start tag.
            if ( reader.LocalName != Tools.GetString( 0, 648043 ) && reader.LocalName != Tools.GetString( 0, 648043 ) )
                throw new XmlException( Tools.GetString( 0, 648043 ) );

            elementName = reader.LocalName;
            // A self-closing element has no children, and the method returns with the reader still
            // on it.
            if ( reader.IsEmptyElement )
                return;

            reader.Read();
            SkipWhitespace( reader );
            while ( reader.NodeType != XmlNodeType.EndElement && reader.LocalName != elementName )
            {
                // Text, comments and whitespace between the children are stepped over one node at
                // a time.
                if ( reader.NodeType != XmlNodeType.Element )
                {
                    reader.Read();
                    continue;
                }
                if ( ( childName = reader.LocalName ) == Tools.GetString( 0, 648027 ) )
                {
                    // ReadLengthAttribute returns Single.MaxValue when there is no usable length,
                    // and that side then keeps its earlier value.
                    length = ReadLengthAttribute( reader, Tools.GetString( 0, 648043 ), Tools.GetString( 0, 648043 ) );
                    if ( length != Single.MaxValue )
                        paddings.Top = length;
                }
                else if ( childName == Tools.GetString( 0, 648027 ) )
                {
                    length = ReadLengthAttribute( reader, Tools.GetString( 0, 648043 ), Tools.GetString( 0, 648043 ) );
                    if ( length != Single.MaxValue )
                        paddings.Left = length;
                }
                else if ( childName == Tools.GetString( 0, 648027 ) )
                {
                    length = ReadLengthAttribute( reader, Tools.GetString( 0, 648043 ), Tools.GetString( 0, 648043 ) );
                    if ( length != Single.MaxValue )
                        paddings.Bottom = length;
                }
                else if ( childName == Tools.GetString( 0, 648027 ) )
                {
                    length = ReadLengthAttribute( reader, Tools.GetString( 0, 648043 ), Tools.GetString( 0, 648043 ) );
                    if ( length != Single.MaxValue )
                        paddings.Right = length;
                }
                // Moves one node after each child, whereas ReadObjectPaddings moves on through
                // ReadElementContent.
                reader.Read();
            }
        }

/// <summary>
/// Works like ReadPaddings, but the target Paddings comes from the owner object.
/// </summary>
private void ReadObjectPaddings(  XmlReader  reader ,  IDocumentObject  owner )
        {
            float length;
            string elementName;
            string childName;
            Paddings paddings;

            length = Single.MaxValue;
            // The target is resolved before the element name is checked, so it depends on the
            // current tracking flags.
            paddings = GetPaddings( owner );
            if ( reader.LocalName != Tools.GetString( 0, 648043 ) && reader.LocalName != Tools.GetString( 0, 648043 ) )
                throw new XmlException( Tools.GetString( 0, 648043 ) );

            elementName = reader.LocalName;
            if ( reader.IsEmptyElement )
                return;

            reader.Read();
            SkipWhitespace( reader );
            while ( reader.NodeType != XmlNodeType.EndElement && reader.LocalName != elementName )
            {
                if ( reader.NodeType != XmlNodeType.Element )
                {
                    reader.Read();
                    continue;
                }
                if ( ( childName = reader.LocalName ) == Tools.GetString( 0, 648027 ) )
                {
                    length = ReadLengthAttribute( reader, Tools.GetString( 0, 648043 ), Tools.GetString( 0, 648043 ) );
                    if ( length != Single.MaxValue )
                        paddings.Top = length;
                }
                else if ( childName == Tools.GetString( 0, 648027 ) )
                {
                    length = ReadLengthAttribute( reader, Tools.GetString( 0, 648043 ), Tools.GetString( 0, 648043 ) );
                    if ( length != Single.MaxValue )
                        paddings.Left = length;
                }
                else if ( childName == Tools.GetString( 0, 648027 ) )
                {
                    length = ReadLengthAttribute( reader, Tools.GetString( 0, 648043 ), Tools.GetString( 0, 648043 ) );
                    if ( length != Single.MaxValue )
                        paddings.Bottom = length;
                }
                else if ( childName == Tools.GetString( 0, 648027 ) )
                {
                    length = ReadLengthAttribute( reader, Tools.GetString( 0, 648043 ), Tools.GetString( 0, 648043 ) );
                    if ( length != Single.MaxValue )
                        paddings.Right = length;
                }
                ReadElementContent( reader );
            }
        }


/// <summary>
/// Returns null for any owner that is not a table, row or cell.
/// </summary>
private Paddings GetPaddings(  IDocumentObject  owner )
        {
            Paddings value;

            value = null;
            if ( owner is WelriTec.Table )
            {
                // When trackTables is set, the tracked table format is edited instead of the
                // current one.
                if ( trackTables )
                    value = ( owner as WelriTec.Table ).TrackTblFormat.Format.Paddings;
                else
                    value = ( owner as WelriTec.Table ).DocxTableFormat.Format.Paddings;
            }
            else if ( owner is WelriTec.TableRow )
            {
                // When isTrackingFormat is set, rows are redirected to their tracked format.
                if ( isTrackingFormat )
                    value = ( owner as WelriTec.TableRow ).TrackRowFormat.Paddings;
                else
                    value = ( owner as WelriTec.TableRow ).RowFormat.Paddings;
            }
            else if ( owner is WelriTec.TableCell )
            {
                // When inNestedCell is set, cells use TrackCellFormat.
                if ( inNestedCell )
                    value = ( owner as WelriTec.TableCell ).TrackCellFormat.Paddings;
                else
                    value = ( owner as WelriTec.TableCell ).CellFormat.Paddings;
            }
            return value;
        }
        
/// <summary>
/// Maps the alignment attribute to a RowAlignment value and returns Left when the attribute is
/// missing or its value matches none of the three strings.
/// </summary>
private RowAlignment ReadRowAlignment(  XmlReader  reader )
        {
            RowAlignment value;
            string attribute;
            string alignment;

            value = RowAlignment.Left;
            attribute = reader.GetAttribute( Tools.GetString( 0, 648027 ), Tools.GetString( 0, 648027 ) );
            if ( ( alignment = attribute ) == null )
                value = RowAlignment.Left;
            else if ( alignment == Tools.GetString( 0, 648027 ) )
                value = RowAlignment.Left;
            else if ( alignment == Tools.GetString( 0, 648027 ) )
                value = RowAlignment.Center;
            else if ( alignment == Tools.GetString( 0, 648027 ) )
                value = RowAlignment.Right;
            return value;
        }
}
