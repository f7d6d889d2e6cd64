using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class WordXmlReader : IDisposable
{
    #region Method
    #region Paddings

    /// <summary>
    /// Converts the cell margins of a table, table row or table cell.
    /// </summary>
    /// <param name="reader">The reader is used to get data.</param>
    /// <param name="obj">The DocumentObject is the table, table row or table cell.</param>
    private void ReadPaddings( XmlReader reader, IDocumentObject obj )
    {
        float value = float.MaxValue;
        Paddings paddings = GetPaddings( obj );
        if ( reader.LocalName != BookmarkStart.b( "tblCellMar", 15 )
             && reader.LocalName != BookmarkStart.b( "", 15 ) )
            throw new XmlException( BookmarkStart.b( "tblPrEx", 15 ) );
        String elementName = reader.LocalName;
        if ( reader.IsEmptyElement )
            return;
        reader.Read();
        SkipWhitespaceNodes( reader );
        while ( reader.LocalName != elementName )
        {
            if ( reader.EOF )
                return;
            if ( reader.NodeType != XmlNodeType.Element )
            {
                reader.Read();
                continue;
            }
            String childName = reader.LocalName;
            if ( childName == BookmarkStart.b( "topMar", 15 ) )
            {
                value = ReadTwipsAttribute( reader, BookmarkStart.b( "", 15 ), attributeNames[ BookmarkStart.b( "", 15 ) ] );
                if ( value != float.MaxValue )
                    paddings.Top = value;
            }
            else if ( childName == BookmarkStart.b( "leftMar", 15 ) )
            {
                value = ReadTwipsAttribute( reader, BookmarkStart.b( "", 15 ), attributeNames[ BookmarkStart.b( "", 15 ) ] );
                if ( value != float.MaxValue )
                    paddings.Left = value;
            }
            else if ( childName == BookmarkStart.b( "bottomMar", 15 ) )
            {
                value = ReadTwipsAttribute( reader, BookmarkStart.b( "", 15 ), attributeNames[ BookmarkStart.b( "", 15 ) ] );
                if ( value != float.MaxValue )
                    paddings.Bottom = value;
            }
            else if ( childName == BookmarkStart.b( "rightMar", 15 ) )
            {
                value = ReadTwipsAttribute( reader, BookmarkStart.b( "", 15 ), attributeNames[ BookmarkStart.b( "", 15 ) ] );
                if ( value != float.MaxValue )
                    paddings.Right = value;
            }
            SkipElement2( reader );
        }
    }

    /// <summary>
    /// Gets the paddings of a table, table row or table cell.
    /// </summary>
    /// <param name="obj">The DocumentObject is the table, table row or table cell.</param>
    private Paddings GetPaddings( IDocumentObject obj )
    {
        Paddings paddings = null;
        if ( obj is Table )
        {
            if ( hasContent )
                paddings = ( ( obj as Table ).TableFormat.FormatRevision.ᜀ() as RowFormat ).Paddings;
            else
                paddings = ( obj as Table ).TableFormat.Paddings;
        }
        else if ( obj is TableRow )
        {
            if ( hasRowContext )
                paddings = ( ( obj as TableRow ).RowFormat.FormatRevision.ᜀ() as RowFormat ).Paddings;
            else
                paddings = ( obj as TableRow ).RowFormat.Paddings;
        }
        else if ( obj is TableCell )
        {
            if ( cellRevisionsEnabled )
                paddings = ( ( obj as TableCell ).CellFormat.FormatRevision.ᜀ() as CellFormat ).Paddings;
            else
                paddings = ( obj as TableCell ).CellFormat.Paddings;
        }
        return paddings;
    }

    #endregion

    #region RowFormat

    /// <summary>
    /// Converts the alignment of a row.
    /// </summary>
    /// <param name="reader">The reader is used to get data.</param>
    private RowAlignment ReadRowAlignment( XmlReader reader )
    {
        RowAlignment alignment = RowAlignment.Left;
        String value = reader.GetAttribute( BookmarkStart.b( "", 16 ), attributeNames[ BookmarkStart.b( "", 16 ) ] );
        if ( value == null )
            return alignment;
        if ( value == BookmarkStart.b( "", 16 ) )
            alignment = RowAlignment.Left;
        else if ( value == BookmarkStart.b( "", 16 ) )
            alignment = RowAlignment.Center;
        else if ( value == BookmarkStart.b( "", 16 ) )
            alignment = RowAlignment.Right;
        return alignment;
    }

    /// <summary>
    /// Converts the floating position of a table.
    /// </summary>
    /// <param name="reader">The reader is used to get data.</param>
    /// <param name="table">The table object parameter is used to add row format to the table.</param>
    private void ReadTablePositioning( XmlReader reader, Table table )
    {
        RowFormat format;
        if ( hasContent )
            format = table.TableFormat.FormatRevision.ᜀ() as RowFormat;
        else
            format = table.TableFormat;
        RowFormat.TablePositioning positioning = format.Positioning;

        String value = reader.GetAttribute( BookmarkStart.b( "tblInd", 19 ), attributeNames[ BookmarkStart.b( "tblInd", 19 ) ] );
        if ( !String.IsNullOrEmpty( value ) )
            positioning.DistanceFromLeft = float.Parse( value, NumberStyles.Float,
                                                        CultureInfo.InvariantCulture ) / 20f;

        value = reader.GetAttribute( BookmarkStart.b( "tblpRight", 19 ), attributeNames[ BookmarkStart.b( "tblpRight", 19 ) ] );
        if ( !String.IsNullOrEmpty( value ) )
            positioning.DistanceFromRight = float.Parse( value, NumberStyles.Float,
                                                         CultureInfo.InvariantCulture ) / 20f;

        value = reader.GetAttribute( BookmarkStart.b( "tblpTop", 19 ), attributeNames[ BookmarkStart.b( "tblpTop", 19 ) ] );
        if ( !String.IsNullOrEmpty( value ) )
            positioning.DistanceFromTop = float.Parse( value, NumberStyles.Float,
                                                       CultureInfo.InvariantCulture ) / 20f;

        value = reader.GetAttribute( BookmarkStart.b( "", 19 ), attributeNames[ BookmarkStart.b( "", 19 ) ] );
        if ( !String.IsNullOrEmpty( value ) )
            positioning.DistanceFromBottom = float.Parse( value, NumberStyles.Float,
                                                          CultureInfo.InvariantCulture ) / 20f;

        value = reader.GetAttribute( BookmarkStart.b( "", 19 ), attributeNames[ BookmarkStart.b( "", 19 ) ] );
        if ( !String.IsNullOrEmpty( value ) )
            SetVertRelation( positioning, value );

        value = reader.GetAttribute( BookmarkStart.b( "", 19 ), attributeNames[ BookmarkStart.b( "", 19 ) ] );
        if ( !String.IsNullOrEmpty( value ) )
            SetHorizRelation( positioning, value );

        value = reader.GetAttribute( BookmarkStart.b( "tblpXSpec", 19 ), attributeNames[ BookmarkStart.b( "tblpXSpec", 19 ) ] );
        if ( !String.IsNullOrEmpty( value ) )
            SetHorizPosition( positioning, value );

        value = reader.GetAttribute( BookmarkStart.b( "tblpYSpec", 19 ), attributeNames[ BookmarkStart.b( "tblpYSpec", 19 ) ] );
        if ( !String.IsNullOrEmpty( value ) )
            SetVertPosition( positioning, value );

        value = reader.GetAttribute( BookmarkStart.b( "tblpX", 19 ), attributeNames[ BookmarkStart.b( "tblpX", 19 ) ] );
        if ( !String.IsNullOrEmpty( value ) )
            positioning.HorizPositionEx = float.Parse( value, NumberStyles.Float,
                                                       CultureInfo.InvariantCulture ) / 20f;

        value = reader.GetAttribute( BookmarkStart.b( "tblpY", 19 ), attributeNames[ BookmarkStart.b( "tblpY", 19 ) ] );
        if ( !String.IsNullOrEmpty( value ) )
            positioning.VertPositionEx = float.Parse( value, NumberStyles.Float,
                                                      CultureInfo.InvariantCulture ) / 20f;
    }

    /// <summary>
    /// Converts the text wrapping of a floating table.
    /// </summary>
    /// <param name="reader">The reader is used to get data.</param>
    /// <param name="table">The table object parameter is used to add row format to the table.</param>
    private void ReadTableWrap( XmlReader reader, Table table )
    {
        RowFormat format;
        if ( !hasContent )
            format = table.TableFormat;
        else
            format = table.TableFormat.FormatRevision.ᜀ() as RowFormat;
        if ( !format.WrapTextAround )
            return;
        String value = reader.GetAttribute( BookmarkStart.b( "val", 16 ), attributeNames[ BookmarkStart.b( "val", 16 ) ] );
        if ( String.IsNullOrEmpty( value ) )
            return;

        if ( value == BookmarkStart.b( "around", 16 ) )
            format.Positioning.TableOverlap = false;
    }

    #endregion

    #region RowFormat.TablePositioning
    /// <summary>
    /// Converts the anchor at TablePositioning.VertRelationTo.
    /// This attribute specifies the anchor for a table from the margin,
    /// paragraph, or page for the purpose of determining the table's vertical position.
    /// </summary>
    /// <param name="positioning">The positioning of the table.</param>
    /// <param name="value">The anchor value type is string .</param>
    private void SetVertRelation( RowFormat.TablePositioning positioning, String value )
    {
        if ( value == BookmarkStart.b( "page", 16 ) )
            positioning.VertRelationTo = VerticalRelation.Page;
        else if ( value == BookmarkStart.b( "", 16 ) )
            positioning.VertRelationTo = VerticalRelation.Paragraph;
        else
            positioning.VertRelationTo = VerticalRelation.Margin;
    }

    /// <summary>
    /// Converts the anchor at TablePositioning.HorizRelationTo.
    /// This attribute specifies the anchor for a table from the margin,
    /// column, or page for the purpose of determining the table's horizontal position.
    /// </summary>
    /// <param name="positioning">The positioning of the table.</param>
    /// <param name="value">The anchor value type is string .</param>
    private void SetHorizRelation( RowFormat.TablePositioning positioning, String value )
    {
        if ( value == BookmarkStart.b( "page", 16 ) )
            positioning.HorizRelationTo = HorizontalRelation.Page;
        else if ( value == BookmarkStart.b( "margin", 16 ) )
            positioning.HorizRelationTo = HorizontalRelation.Margin;
        else
            positioning.HorizRelationTo = HorizontalRelation.Column;
    }

    /// <summary>
    /// Converts "tblpXSpec" at TablePositioning.HorizPositionAbs.
    /// This attribute specifies the horizontal bounds for the table from a predefined anchor. 
    /// </summary>
    /// <param name="positioning">The positioning of the table.</param>
    /// <param name="value">The tblpXSpec value type is string .</param>
    private void SetHorizPosition( RowFormat.TablePositioning positioning, String value )
    {
        String position = value.ToLower();
        if ( position == BookmarkStart.b( "inside", 9 ) )
            positioning.HorizPositionAbs = HorizontalPosition.Inside;
        else if ( position == BookmarkStart.b( "outside", 9 ) )
            positioning.HorizPositionAbs = HorizontalPosition.Outside;
        else if ( position == BookmarkStart.b( "center", 9 ) )
            positioning.HorizPositionAbs = HorizontalPosition.Center;
        else if ( position == BookmarkStart.b( "right", 9 ) )
            positioning.HorizPositionAbs = HorizontalPosition.Right;
        else if ( position == BookmarkStart.b( "left", 9 ) )
            positioning.HorizPositionAbs = HorizontalPosition.Left;
        else
            positioning.HorizPositionAbs = HorizontalPosition.None;
    }

    /// <summary>
    /// Converts "tblpYSpec" at TablePositioning.VertPositionAbs.
    /// This attribute specifies the vertical bounds for the table from a predefined anchor. 
    /// </summary>
    /// <param name="positioning">The positioning of the table.</param>
    /// <param name="value">The tblpYSpec value type is string .</param>
    private void SetVertPosition( RowFormat.TablePositioning positioning, String value )
    {
        if ( value == BookmarkStart.b( "inside", 12 ) )
            positioning.VertPositionAbs = VerticalPosition.Inside;
        else if ( value == BookmarkStart.b( "outside", 12 ) )
            positioning.VertPositionAbs = VerticalPosition.Outside;
        else if ( value == BookmarkStart.b( "center", 12 ) )
            positioning.VertPositionAbs = VerticalPosition.Center;
        else if ( value == BookmarkStart.b( "bottom", 12 ) )
            positioning.VertPositionAbs = VerticalPosition.Bottom;
        else if ( value == BookmarkStart.b( "top", 12 ) )
            positioning.VertPositionAbs = VerticalPosition.Top;
        else
            positioning.VertPositionAbs = VerticalPosition.None;
    }
    #endregion

    /// <summary>
    /// Converts the shd at the table.
    /// </summary>
    /// <param name="reader">The reader is used to get data.</param>
    /// <param name="format">The row format is destination document object for the table.</param>
    private void ReadCellShading( XmlReader reader, RowFormat format )
    {
        String fill = reader.GetAttribute( BookmarkStart.b( "fill", 11 ), attributeNames[ BookmarkStart.b( "fill", 11 ) ] );
        String texture = reader.GetAttribute( BookmarkStart.b( "val", 11 ), attributeNames[ BookmarkStart.b( "val", 11 ) ] );
        if ( texture != null )
            format.TextureStyle = ParseTextureStyle( texture );
        if ( fill == null )
            return;
        if ( fill == BookmarkStart.b( "auto", 11 ) )
            format.BackColor = Color.Empty;
        else
            format.BackColor = ParseColor( fill );
    }

    /// <summary>
    /// Converts the tblLayout value.  This value specifies the table layouts.
    /// </summary>
    /// <param name="reader">The reader is used to get data.</param>
    /// <param name="format">The row format is destination document object for the table.</param>
    private void ReadLayoutType( XmlReader reader, RowFormat format )
    {
        String value = reader.GetAttribute( BookmarkStart.b( "", 4 ), attributeNames[ BookmarkStart.b( "", 4 ) ] );
        if ( value == BookmarkStart.b( "", 4 ) || value == BookmarkStart.b( "", 4 ) )
            format.LayoutType = LayoutType.AutoFit;
        else if ( value == BookmarkStart.b( "", 4 ) )
            format.LayoutType = LayoutType.Fixed;
    }
    #endregion
}
