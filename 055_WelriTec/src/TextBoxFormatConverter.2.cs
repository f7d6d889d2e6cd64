/*
 * Converts text box layout between a float-valued TextBoxFormat and integer shape properties and
 * keyed property records. Positions and sizes travel as integers 20 times the float value, while
 * margins, line widths and wrap distances use a factor of 12700. ReadTextBoxFormat and
 * WriteTextBoxFormat move the same values in opposite directions through a PropertyReader, and
 * WriteTextBoxShape sends a subset back through IShapeProperties. ReadTextBoxShape fills the
 * format from shape properties, then overlays record entries, and finishes with ReadShapeAlignment
 * and ReadInternalMargin. Most keyed and margin reads skip a raw uint.MaxValue, leaving the field
 * as it was.
 */
using System;
using System.Drawing;
using WelriTec.Formatting;
using WelriTec.Documents;

internal class TextBoxFormatConverter
{
    /// <summary>
    /// The four margins are overwritten only when the reader returns something other than
    /// uint.MaxValue, so a format's existing margins survive absent entries.
    /// </summary>
    public static void ReadTextBoxFormat( PropertyReader reader, TextBoxFormat format )
    {
        // Integer reads divide by 20, so a raw 1440 becomes 72.0 and a raw 30 becomes 1.5.
        format.HorizontalPosition = reader.ctl() / 20F;
        format.VerticalPosition = reader.ᜤ() / 20F;
        format.Width = reader.ctt() / 20F;
        format.Height = reader.ᜣ() / 20F;
        // Each margin getter is called twice, once for the sentinel test and once for the value; a
        // raw 45720 divided by 12700 gives 3.6.
        if( reader.ᜆ() != uint.MaxValue )
            format.InternalMargin.ᜂ( ( (float)( reader.ᜆ() ) ) / 12700F );
        if( reader.ᜅ() != uint.MaxValue )
            format.InternalMargin.ᜃ( ( (float)( reader.ᜅ() ) ) / 12700F );
        if( reader.ᜉ() != uint.MaxValue )
            format.InternalMargin.ᜁ( ( (float)( reader.ᜉ() ) ) / 12700F );
        if( reader.ᜊ() != uint.MaxValue )
            format.InternalMargin.ᜀ( ( (float)( reader.ᜊ() ) ) / 12700F );
        // The cast throws InvalidCastException if the reader instance is not an
        // AlignedShapeProperties.
        format.HorizontalAlignment = ( (AlignedShapeProperties)reader ).GetHorizontalAlignment();
        format.VerticalAlignment = ( (AlignedShapeProperties)reader ).GetVerticalAlignment();
        format.HorizontalOrigin = reader.ctn();
        format.VerticalOrigin = reader.cto();
        format.FillColor = reader.ᜋ();
        format.LineColor = reader.ᜃ();
        format.LineDashing = reader.ᜄ();
        format.LineStyle = reader.ᜌ();
        format.LineWidth = reader.ᜁ();
        format.NoLine = reader.ᜈ();
        format.TextWrappingStyle = reader.ctp();
        format.TextWrappingType = reader.ᜢ();
        format.WrappingMode = reader.ᜍ();
        format.IsBelowText = reader.ctq();
        format.IsFitShapeToText = reader.ctr();
        format.TextBoxIdentificator = reader.ᜀ();
        format.IsHeaderTextBox = reader.ᜦ();
        format.TextBoxShapeID = reader.ᜥ();
    }
    /// <summary>
    /// Multiplies by 20 or 12700 and rounds with Math.Round's default midpoint-to-even rule, so a
    /// width of 72.04 becomes 1440.8 and is written as 1441; the argument's static type decides
    /// which of the same-named overloads runs.
    /// </summary>
    public static void WriteTextBoxFormat( WelriTec.Formatting.TextBoxFormat format, PropertyReader reader )
    {
        ((IShapeProperties)reader).ᜂ( (int)( Math.Round( (double)( format.HorizontalPosition * 20F ) ) ) );
        reader.ᜇ( (int)( Math.Round( (double)( format.VerticalPosition * 20F ) ) ) );
        reader.ᜆ( (int)( Math.Round( (double)( format.Width * 20F ) ) ) );
        ((IShapeProperties)reader).ᜃ( (int)( Math.Round( (double)( format.Height * 20F ) ) ) );
        ((IShapeProperties)reader).ᜀ( format.HorizontalOrigin );
        ((IShapeProperties)reader).ᜀ( format.VerticalOrigin );
        ((AlignedShapeProperties)reader).SetHorizontalAlignment( format.HorizontalAlignment );
        ((AlignedShapeProperties)reader).SetVerticalAlignment( format.VerticalAlignment );
        // A margin exactly equal to 7.087 (first two) or 3.685 (last two) is not written at all;
        // the float comparison is exact, so 7.0871 is still written, as 90006.
        if( format.InternalMargin.ᜄ() != 7.087F )
            reader.ᜀ( (uint)( Math.Round( (double)( format.InternalMargin.ᜄ() * 12700F ) ) ) );
        if( format.InternalMargin.ᜃ() != 7.087F )
            reader.ᜂ( (uint)( Math.Round( (double)( format.InternalMargin.ᜃ() * 12700F ) ) ) );
        if( format.InternalMargin.ᜂ() != 3.685F )
            reader.ᜁ( (uint)( Math.Round( (double)( format.InternalMargin.ᜂ() * 12700F ) ) ) );
        if( format.InternalMargin.ᜀ() != 3.685F )
            reader.ᜃ( (uint)( Math.Round( (double)( format.InternalMargin.ᜀ() * 12700F ) ) ) );
        reader.ᜁ( format.FillColor );
        reader.ᜀ( format.LineColor );
        reader.ᜀ( format.LineDashing );
        reader.ᜀ( format.LineStyle );
        reader.ᜀ( format.LineWidth );
        reader.ᜀ( format.NoLine );
        ((IShapeProperties)reader).ᜀ( format.TextWrappingStyle );
        ((IShapeProperties)reader).ᜀ( format.TextWrappingType );
        reader.ᜀ( format.WrappingMode );
        reader.ᜄ( format.IsBelowText );
        ((IShapeProperties)reader).ᜁ( format.IsFitShapeToText );
        reader.ᜄ( format.TextBoxShapeID );
        reader.ᜁ( format.TextBoxIdentificator );
    }
    /// <summary>
    /// Starts from the shape's integer properties, then overlays entries looked up in record by
    /// numeric key, then alignment and internal margins; later steps win where they set the same
    /// field, such as the origins.
    /// </summary>
    internal static void ReadTextBoxShape( ShapeRecord2 record, IShapeProperties shape, TextBoxFormat format, bool isTextBox )
    {
        uint value;
        bool isFilled;

        format.HorizontalPosition = shape.ctl() / 20F;
        format.VerticalPosition = shape.ᜤ() / 20F;
        // For text boxes the origins from shape are not copied, so the format keeps its own unless
        // ReadShapeAlignment sets them later.
        if( !isTextBox )
        {
            format.HorizontalOrigin = shape.ctn();
            format.VerticalOrigin = shape.cto();
        }
        format.Width = shape.ctt() / 20F;
        format.Height = shape.ᜣ() / 20F;
        format.TextWrappingStyle = shape.ctp();
        format.TextWrappingType = shape.ᜢ();
        format.IsHeaderTextBox = shape.ᜦ();
        format.TextBoxShapeID = shape.ᜥ();
        format.ᜀ( record, format.Document );
        // Line width uses the 12700 factor rather than 20: raw 12700 gives 1.0 and raw 9525 gives
        // 0.75.
        value = record.ᜁ( 459 );
        if( value != uint.MaxValue )
            format.LineWidth = (float)value / 12700F;
        value = record.ᜁ( 461 );
        if( value != uint.MaxValue )
            format.LineStyle = (WelriTec.Documents.TextBoxLineStyle)value;
        value = record.ᜁ( 462 );
        if( value != uint.MaxValue )
            format.LineDashing = (WelriTec.LineDashing)value;
        value = record.ᜁ( 133 );
        if( value != uint.MaxValue )
            format.WrappingMode = (WelriTec.WrapMode)value;
        // True only when the low five bits are 2 or 3: raw 3 gives 3 >> 1 = 1, true; raw 6 gives
        // 3, false; an absent entry forces false instead of keeping the old value.
        value = record.ᜁ( 191 );
        if( value != uint.MaxValue )
            format.IsFitShapeToText = ( value & 31 ) >> 1 == 1;
        else
            format.IsFitShapeToText = false;
        value = record.ᜁ( 136 );
        if( value != uint.MaxValue )
            format.LayoutFlowAlt = (WelriTec.Documents.TextDirection)value;
        value = record.ᜁ( 135 );
        if( value != uint.MaxValue )
            format.TextAnchor = (WelriTec.ShapeVerticalAlignment)value;
        // The color from key 385 is applied only when the fill effect type's underlying value is
        // 0; with any other type, FillColor keeps its prior value.
        value = record.ᜁ( 385 );
        if( value != uint.MaxValue && (int)format.FillEfects.Type == 0 )
            format.FillColor = ColorConverter.ᜀ( value );
        // When key 385 is absent, bit 16 of key 447 decides White; if 447 is absent too, its
        // sentinel has every bit set, so the fill becomes White.
        if( value == uint.MaxValue )
        {
            value = record.ᜁ( 447 );
            if( ( value & 16 ) == 16 )
                format.FillColor = System.Drawing.Color.White;
        }
        // Key 447 is read again because value may still hold the 385 result; bit 16 clear with bit
        // 1048576 set clears the color to Color.Empty, overriding any color chosen above, so raw
        // 1048576 clears it and raw 1048592 does not.
        value = record.ᜁ( 447 );
        isFilled = ( value & 16 ) == 16;
        if( !isFilled && ( value & 1048576 ) == 1048576 )
            format.FillColor = System.Drawing.Color.Empty;
        value = record.ᜁ( 448 );
        if( value != uint.MaxValue )
            format.LineColor = ColorConverter.ᜀ( value );
        value = record.ᜁ( 511 );
        // NoLine is true when bit 8 is clear: raw 8 gives false, raw 0 gives true.
        if( value != uint.MaxValue )
            format.NoLine = ( value & 8 ) == 0;
        format.TextBoxIdentificator = (float)( record.ᜁ( 128 ) );
        // Bit 32 sets IsBelowText; an absent entry forces false.
        value = record.ᜁ( 959 );
        if( value != uint.MaxValue )
            format.IsBelowText = ( value & 32 ) == 32;
        else
            format.IsBelowText = false;
        value = record.ᜁ( 900 );
        if( value != uint.MaxValue )
            format.WrapDistanceLeft = (float)value / 12700F;
        value = record.ᜁ( 902 );
        if( value != uint.MaxValue )
            format.WrapDistanceRight = (float)value / 12700F;
        value = record.ᜁ( 903 );
        if( value != uint.MaxValue )
            format.WrapDistanceBottom = (float)value / 12700F;
        value = record.ᜁ( 901 );
        if( value != uint.MaxValue )
            format.WrapDistanceTop = (float)value / 12700F;
        // The record's secondary entry is read only when it exists, and each of its four values is
        // skipped separately when it equals uint.MaxValue.
        if( record.gmm() != null )
            ReadShapeAlignment( record, format );
        // Margins run last, so record margin values replace any set earlier on the format.
        ReadInternalMargin( record, format );
    }
    /// <summary>
    /// Writes position, size, origins, wrapping, below-text, fit-to-text and shape ID only; colors,
    /// lines, margins and alignment are not written here.
    /// </summary>
    internal static void WriteTextBoxShape( IShapeProperties shape, TextBoxFormat format )
    {
        shape.ᜂ( (int)( Math.Round( (double)( format.HorizontalPosition * 20F ) ) ) );
        shape.ᜇ( (int)( Math.Round( (double)( format.VerticalPosition * 20F ) ) ) );
        shape.ᜆ( (int)( Math.Round( (double)( format.Width * 20F ) ) ) );
        shape.ᜃ( (int)( Math.Round( (double)( format.Height * 20F ) ) ) );
        shape.ᜀ( format.HorizontalOrigin );
        shape.ᜀ( format.VerticalOrigin );
        shape.ᜀ( format.TextWrappingStyle );
        shape.ᜀ( format.TextWrappingType );
        shape.ᜄ( format.IsBelowText );
        shape.ᜁ( format.IsFitShapeToText );
        shape.ᜄ( format.TextBoxShapeID );
    }
    /// <summary>
    /// Each getter is called twice and its result cast straight to the enum, so a number outside
    /// the enum's named members is stored as is.
    /// </summary>
    private static void ReadShapeAlignment( ShapeRecord2 record, TextBoxFormat format )
    {
        if( record.gmm().ᜊ() != uint.MaxValue )
            format.HorizontalAlignment = (WelriTec.ShapeHorizontalAlignment)record.gmm().ᜊ();
        if( record.gmm().fnq() != uint.MaxValue )
            format.VerticalAlignment = (WelriTec.ShapeVerticalAlignment)record.gmm().fnq();
        if( record.gmm().fnp() != uint.MaxValue )
            format.HorizontalOrigin = (WelriTec.Documents.HorizontalOrigin)record.gmm().fnp();
        if( record.gmm().ᜃ() != uint.MaxValue )
            format.VerticalOrigin = (WelriTec.Documents.VerticalOrigin)record.gmm().ᜃ();
    }
    /// <summary>
    /// Reads keys 129, 131, 130 and 132 into the four margin setters in that order, dividing by
    /// 12700 so raw 45720 gives 3.6.
    /// </summary>
    private static void ReadInternalMargin( ShapeRecord2 record, TextBoxFormat format )
    {
        uint value;

        value = record.ᜁ( 129 );
        if( value != uint.MaxValue )
            format.InternalMargin.ᜂ( (float)value / 12700F );
        value = record.ᜁ( 131 );
        if( value != uint.MaxValue )
            format.InternalMargin.ᜃ( (float)value / 12700F );
        value = record.ᜁ( 130 );
        if( value != uint.MaxValue )
            format.InternalMargin.ᜁ( (float)value / 12700F );
        value = record.ᜁ( 132 );
        if( value != uint.MaxValue )
            format.InternalMargin.ᜀ( (float)value / 12700F );
    }
}
