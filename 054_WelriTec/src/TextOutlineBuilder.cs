using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TextOutlineBuilder
{
  internal static FrameSource BuildOutline( TextShape shape )
  {
    TextPathSource textPath = shape.GetShape().TextPath;
    FrameSource frame = new FrameSource();
    // Shapes without text yield an empty frame rather than null.
    if ( !Validator.HasText( textPath.GetText() ) )
    {
      return frame;
    }

    string text = TextNormalizer.Normalize( textPath.GetText() );
    TextStyle style = shape.GetStyle();
    TextRun startRun = shape.GetRun() as TextRun;
    TextRun endRun = style == null ? null : style.GetRun() as TextRun;

    SizeF sizeInPoints = shape.GetShape().SizeInPoints;
    float width = sizeInPoints.Width;
    float height = sizeInPoints.Height;
    float rotationAngle = (float)( shape.GetShape().Rotation );

    int textStyle = TextStyle( textPath.IsBold(), textPath.IsItalic(), textPath.IsUnderline() );
    FontMetrics font = ( (FontHandle)FontFactory.GetInstance() ).GetFont( textPath.GetFontFamily(), height, (FontStyle)textStyle, textPath.GetFontFamily() );
    // Baseline sits one font height down, minus descent less line gap, so glyphs start inside the
    // top of the shape.
    PointF point = new PointF( 0f, font.GetHeight() - ( font.GetDescent() - font.GetLineGap() ) );

    // A missing run or anchor falls back to the default anchor.
    TextAnchor startAnchor = ( startRun == null || TextAnchor.AreEqual( startRun.GetAnchor(), null ) ) ? TextAnchor.Default : startRun.GetAnchor();
    TextAnchor endAnchor = ( endRun == null || TextAnchor.AreEqual( endRun.GetAnchor(), null ) ) ? TextAnchor.Default : endRun.GetAnchor();

    TextLayout layout = new TextLayout( font, startAnchor, endAnchor, point, text, SizeF.Empty, (float)textPath.GetTracking() );

    // Scale the shape
    SizeF size = font.MeasureString( text );
    // The font is built at the shape's height, so only the width needs fitting; dividing by the
    // measured width makes the text span the shape exactly, e.g. 200pt shape over 80pt text gives
    // 2.5. Empty measured width is not guarded.
    float scaleX = width / size.Width;
    layout.Transform( new AffineTransform2( scaleX, 0.0f, 0.0f, 1f, 0.0f, 0.0f ) );

    if ( rotationAngle != 0f )
    {
      float centerX = width * 0.5f;
      float centerY = height * 0.5f;
      // Append applies the rotation after the horizontal stretch, so the text turns as a whole
      // about the shape's centre instead of the stretch being skewed by the rotation.
      layout.GetTransform().RotateAt( rotationAngle, new PointF( centerX, centerY ), MatrixOrder.Append );
    }

    ( (IPathContainer)frame ).AddShape( (IPathShape)layout );
    return frame;
  }

  /// <summary>
  /// Get the integer value of the text style according to the parameters bold, italic and underline
  /// </summary>
  /// <param name="bold"> whether is bold </param>
  /// <param name="italic"> whether is italic </param>
  /// <param name="underline"> whether is underline </param> 
  /// <returns> the integer value of the text style </returns> 
  private static int TextStyle( bool bold, bool italic, bool underline )
  {
    // Flags are OR-combined, so any mix of bold, italic and underline maps to one FontStyle value;
    // none gives Regular.
    int textStyle = 0;
    if ( bold )
    {
      //Combine the Font enumeration type with the Bold style
      textStyle = textStyle | (int)FontStyle.Bold;
    }
    if ( italic )
    {
      //Combine the Font enumeration type with the Italic style
      textStyle = textStyle | (int)FontStyle.Italic;
    }
    if ( underline )
    {
      textStyle = textStyle | (int)FontStyle.Underline;
    }
    return textStyle;
  }
}
