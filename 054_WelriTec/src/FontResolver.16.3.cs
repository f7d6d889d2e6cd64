/*
 * Draws text runs, whole or one character at a time, and returns the width measured for each run;
 * drawing through GetRenderer happens only while UsePsCoversion returns true. LayoutRun measures
 * the string, strips separators and adjusts the width of a lone half-width character. It then
 * draws the run, and each drawn piece gets a matrix from BuildTransform based on the rotation that
 * GetTextAngles reads from the context. DrawTextLine and DrawTextWithClip fill a rectangle with
 * copies of a filler string under a clip. The subscript helpers derive a smaller, non-underlined
 * font.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using WelriTec;
using WelriTec.Documents;

internal partial class FontResolver : PageLayouter, IDisposable
{
	/// <summary>
	/// The result is strSize.Width, measured on the string before separators are stripped and
	/// halved for a lone half-width character, so CharGap advances made in the per-character path
	/// are not included.
	/// </summary>
	private float LayoutRun( string A_0, DrawContext A_1, FontHandle A_2, Color A_3, RectangleF A_4, StringFormat A_5, bool A_6 )
	{
		float textAngle = 0f;
		float rotation = 0f;
		GetTextAngles( A_1, ref textAngle, ref rotation );
		SolidBrush fGBrush = new SolidBrush( A_3 );
		float rotateWidth;
		try
		{
			SizeF strSize = MeasureText( A_0, A_2, A_5, A_1.Spacing );
			A_0 = StripSeparators( A_0 );
			// Only for a single character with A_6 set: a leading half-width character keeps half
			// its width and moves the start left by that half, e.g. width 12 becomes 6 and X moves
			// back 6; a trailing one is halved without moving.
			if( A_0.Length == 1 && A_6 )
			{
				if( CharClassifier.IsLeadingHalfWidth( A_0[ 0 ] ) )
				{
					strSize.Width = strSize.Width / 2;
					A_4.X -= strSize.Width;
				}
				else if( CharClassifier.IsTrailingHalfWidth( A_0[ 0 ] ) )
				{
					strSize.Width = strSize.Width / 2;
				}
			}

			float left = A_4.X, top = A_4.Y;

			// The per-character path runs only for a positive width with an emphasis mark, a
			// nonzero CharGap or small caps; each character is measured and drawn alone, and left
			// advances by its own width.
			if( ( strSize.Width > 0 ) &&
				( ( A_1.EmphasisMark != 0 ) ||
				( A_1.CharGap != 0f ) ||
				A_1.IsSmallCaps ) )
			{
				char[] chs = A_0.ToCharArray();
				for( int j = 0; j < chs.Length; j++ )
				{
					char c = chs[ j ];
					FontHandle currentFont = A_2;
					string currentStr = c.ToString();
					SizeF charSize = MeasureText( currentStr, currentFont, A_5, A_1.Spacing );
					PointF strPoint = RotatePointByQuarterTurn( new PointF( left, top ), 0f, 0 );

					// For small caps, lowercase letters, spaces and U+00A0 are uppercased and
					// drawn in the reduced font from CreateSubscriptInfo. They are lowered by the
					// base ascent minus the small ascent so both share a baseline, and
					// DrawTextLine first fills the character's cell with the base font.
					if( A_1.IsSmallCaps && ( char.IsLower( c ) || c == '\xA0' || c == ' ' ) )
					{
						charSize = MeasureText( currentStr, currentFont, A_5, A_1.IsSmallCaps );
						currentStr = currentStr.ToUpper();
						currentFont = CreateSubscriptInfo( A_2 );
						DrawTextLine( A_2, A_3, new RectangleF( left, top, charSize.Width, A_4.Height ), A_5 );
						FontMetrics baseMetrics = GetRunMetrics( A_2 );
						double baseAscent = baseMetrics.GetAscent();
						FontMetrics smallMetrics = GetRunMetrics( currentFont );
						strPoint = RotatePointByQuarterTurn( new PointF( left, top + ( float )( baseAscent - smallMetrics.GetAscent() ) ), 0f, 0 );
					}

					if( ContainsWideChar( currentStr ) )
					{
						if( UsePsCoversion() )
						{
							TransformMatrix matrix = BuildTransform( A_1, left, top, ref strPoint, rotation, true, charSize.Height );
							GetRenderer().DrawString( currentStr, currentFont, A_3, strPoint, charSize, matrix, A_5 );
						}
					}
					else if( UsePsCoversion() )
					{
						TransformMatrix matrix = BuildTransform( A_1, left, top, ref strPoint, rotation );
						GetRenderer().DrawString( currentStr, currentFont, A_3, strPoint, charSize, matrix, A_5 );
					}

					left += charSize.Width;

					// A nonzero CharGap fills the gap after each character with DrawTextLine and
					// moves left past it.
					if( A_1.CharGap != 0f )
					{
						float spacingScale = A_1.CharGap;
						DrawTextLine( A_2, A_3, new RectangleF( left, top, spacingScale, A_4.Height ), A_5 );
						left += spacingScale;
					}
				}
			}
			else
			{
				// When ShiftNegativeWidth allows it, a negative measured width moves the start
				// right by its magnitude.
				if( ( strSize.Width < 0 ) && ShiftNegativeWidth() )
				{
					left -= strSize.Width;
				}

				PointF strPoint = RotatePointByQuarterTurn( new PointF( left, top ), 0f, 0 );
				if( UsePsCoversion() )
				{
					TransformMatrix matrix = BuildTransform( A_1, left, top, ref strPoint, rotation );
					GetRenderer().DrawString( A_0, A_2, A_3, strPoint, strSize, matrix, A_5 );
				}
				left += strSize.Width;
			}

			rotateWidth = strSize.Width;
		}
		finally
		{
			if ( fGBrush != null )
				( ( IDisposable )fGBrush ).Dispose();
		}

		return rotateWidth;
	}

	/// <summary>
	/// Removes every U+001F character, then replaces each en space U+2002 with the string that
	/// BookmarkStart.b returns.
	/// </summary>
	private string StripSeparators( string A_0 )
	{
		char[] separators = new char[] { '\x1F' };
		foreach( char separator in separators )
		{
			while( A_0.IndexOf( separator ) >= 0 )
			{
				A_0 = A_0.Remove( A_0.IndexOf( separator ), 1 );
			}
		}
		A_0 = A_0.Replace( '\u2002'.ToString(), BookmarkStart.b( "", 17 ) );
		return A_0;
	}

	private TransformMatrix BuildTransform( DrawContext A_0, float A_1, float A_2, ref PointF A_3, float A_4 )
	{
		return BuildTransform( A_0, A_1, A_2, ref A_3, A_4, false, 0f );
	}

	private TransformMatrix BuildTransform( DrawContext A_0, float A_1, float A_2, ref PointF A_3, float A_4, bool A_5, float A_6 )
	{
		TransformMatrix matrix = null;
		// Rotation 0 gives null, so the caller draws untransformed; any angle other than 0, 90 or
		// 270 gets a new matrix with no operations.
		if( A_4 == 0f )
		{
			return matrix;
		}

		matrix = new TransformMatrix();
		if( A_4 == 90f )
		{
			// With empty Bounds the rotation is about the origin and the shift uses the boxSize
			// field. Otherwise it turns about the Bounds corner, shifts by the Bounds width, and
			// replaces the pen point with ComputeTextOrigin.
			if( A_0.Bounds.IsEmpty )
			{
				matrix.Translate( 0f, 0f );
				matrix.Rotate( A_4 );
				matrix.Translate( 0f, -boxSize.Width );
			}
			else
			{
				float x = A_0.Bounds.X;
				float y = A_0.Bounds.Y;
				matrix.Translate( x, y );
				matrix.Rotate( A_4 );
				matrix.Translate( 0f, -A_0.Bounds.Width );
				A_3 = ComputeTextOrigin( A_0, A_1, A_2 );
			}
		}
		else if( A_4 == 270f )
		{
			if( A_0.Bounds.IsEmpty )
			{
				matrix.Translate( 0f, 0f );
				matrix.Rotate( A_4 );
				matrix.Translate( 0f, boxSize.Height );
			}
			else
			{
				float x = A_0.Bounds.X;
				float y = A_0.Bounds.Y;
				matrix.Translate( x, y );
				matrix.Rotate( A_4 );
				matrix.Translate( -A_0.Bounds.Height, 0f );
				A_3 = ComputeTextOrigin( A_0, A_1, A_2 );
			}
		}

		// With A_5 at 90 degrees, a counter-rotation about (A_1, A_2) and a shift of -A_6 follow;
		// LayoutRun passes true and the character height only for wide characters.
		if( A_5 && A_4 == 90f )
		{
			matrix.Translate( A_1, A_2 );
			matrix.Rotate( -A_4 );
			matrix.Translate( -A_6, 0f );
		}
		return matrix;
	}

	private void DrawTextLine( FontHandle A_0, Color A_1, RectangleF A_2, StringFormat A_3 )
	{
		if( !UsePsCoversion() )
		{
			return;
		}

		string lineText = ( A_0.GetStyle() & FontStyle.Underline ) != 0 ? underlinedText : defaultText;
		SizeF lineSize = MeasureText( lineText, A_0, A_3 );
		float lineWidth = lineSize.Width;
		// The count is the width divided by the filler width, rounded up: width 10 with filler 3
		// gives 3, remainder 1, so 4 copies. The clip trims the last copy at the rectangle edge.
		float remainder = A_2.Width % lineWidth;
		int count = ( int )( A_2.Width / lineWidth );
		if( remainder > 0f )
		{
			count = count + 1;
		}

		// Saving before the clip and restoring after keeps the clip from reaching later drawing.
		GetRenderer().SaveState();
		GetRenderer().SetClip( A_2 );
		float x = A_2.X;
		for( int i = 0; i < count; i++ )
		{
			GetRenderer().DrawString( lineText, A_0, A_1, x, A_2.Y, A_3 );
			x += lineWidth;
		}
		GetRenderer().ResetClip();
		GetRenderer().RestoreState();
	}

	/// <summary>
	/// Does the same fill as DrawTextLine through GetGraphics with a Font and brush, without the
	/// UsePsCoversion check.
	/// </summary>
	private void DrawTextWithClip( Font A_0, Color A_1, RectangleF A_2, StringFormat A_3 )
	{
		string lineText = A_0.Underline ? underlinedText : defaultText;
		SizeF lineSize = MeasureTextWithFont( lineText, A_0, A_3 );
		float lineWidth = lineSize.Width;
		float remainder = A_2.Width % lineWidth;
		int count = ( int )( A_2.Width / lineWidth );
		if( remainder > 0f )
		{
			count = count + 1;
		}

		GraphicsState state = GetGraphics().Save();
		GetGraphics().SetClip( A_2 );
		SolidBrush brush = new SolidBrush( A_1 );
		try
		{
			float x = A_2.X;
			for( int i = 0; i < count; i++ )
			{
				GetGraphics().DrawString( lineText, A_0, brush, x, A_2.Y, A_3 );
				x += lineWidth;
			}
		}
		finally
		{
			if ( brush != null )
				( ( IDisposable )brush ).Dispose();
		}
		GetGraphics().Restore( state );
	}

	private string DecodeText( byte[] A_0 )
	{
		{
			string str = "";
			// The bytes are read as big-endian UTF-16.
			str = Encoding.BigEndianUnicode.GetString( A_0 );
			return str;
		}
	}

	private Font CreateSubscriptFont( Font A_0 )
	{
		{
			String nextFontName = A_0.Name;
			// The size becomes 80% rounded to two decimals, e.g. 11 gives 8.8; underline is
			// cleared and other styles kept.
			float nextFontSize = ( float )Math.Round( A_0.Size * 0.8f, 2 );
			FontStyle nextFontStyle = ( A_0.Style & ~FontStyle.Underline );
			return LoadFontByName( nextFontName, nextFontName, nextFontSize, nextFontStyle );
		}
	}

	private FontHandle CreateSubscriptInfo( FontHandle A_0 )
	{
		{
			String nextFontName = A_0.GetFontFamily();
			float nextFontSize = ( float )Math.Round( A_0.GetDocxSize() * 0.8f, 2 );
			FontStyle nextFontStyle = ( A_0.GetStyle() & ~FontStyle.Underline );
			return LookupFont( nextFontName, nextFontName, nextFontSize, nextFontStyle );
		}
	}

	internal void DrawParagraph( Paragraph A_0, LayoutItem A_1 )
	{
		// Borders are drawn only when both the paragraph and the layout item are given; otherwise
		// nothing happens.
		if( A_0 != null && A_1 != null )
		{
			DrawBorders( A_0, A_0.Format, A_1 );
		}
	}
}
