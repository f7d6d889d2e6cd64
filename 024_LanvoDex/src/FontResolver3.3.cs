/*
 * Draws System.Drawing text, ellipses and polygons onto a PDF canvas by converting GDI+ brushes,
 * fonts and string formats into their PDF counterparts. The text methods check their arguments,
 * call FlushPending before drawing and ResetState2 afterwards, resolve a PDF font for the string,
 * and ask MeasureFitScale for a horizontal scale. Any scale other than 1 is applied through the
 * format's HorizontalScalingFactor. The string is placed at a point from CalculateAlignedPoint
 * when the bounds are empty or the format leaves the rectangle no effect; otherwise it is laid out
 * in the rectangle. Fonts marked IsSimulateBold also get a pen from CreatePen.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.Graphics;

/// <summary>
/// 图形图面。
/// </summary>
internal partial class FontResolver3:IDisposable
{
	/// <summary>
	/// 在指定位置并且用指定的System.Drawing.Brush和System.Drawing.Font
	/// 对象绘製指定的文字。
	/// </summary>
	/// <param name="text">要绘製的字符串。</param>
	/// <param name="font">字符串颜色和属性的字体。</param>
	/// <param name="brush">确定字符串文本的颜色。</param>
	/// <param name="bounds">指定绘製文字的位置。</param>
	public void DrawText(string text,Font font,Brush brush,RectangleF bounds)
	{
		if(text==null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",13));
		}
		if(brush==null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",13));
		}
		if(font==null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",13));
		}
		// Pending state is flushed before anything is drawn, and ResetState2 at the end of the
		// method closes this pair.
		FlushPending();
		PdfBrush pdfBrush=ToPdfBrush(brush);
		PdfFontBase pdfFont=ResolveFont(text,font);
		SizeF textSize;
		// A result other than 1 becomes a percentage. For example, 0.8 gives
		// HorizontalScalingFactor 80.
		float scale=MeasureFitScale(text,pdfFont,bounds,out textSize,(PdfStringFormat)null);
		if(scale!=1)
		{
			PdfStringFormat pdfFormat=new PdfStringFormat();
			pdfFormat.HorizontalScalingFactor=scale*100f;
			// The layout width is divided by the scale. With width 100 and scale 0.8 the box
			// becomes 125 wide, so the scaled glyphs still span the original 100 units.
			bounds.Width=bounds.Width/scale;
			// Zero-size bounds mean the text has no box, so it is drawn at an aligned point with
			// angle 0.
			if(bounds.Width==0&&bounds.Height==0)
			{
				PointF point=CalculateAlignedPoint(bounds.Location,bounds.Size,textSize,pdfFormat,0f);
				if(pdfFont.IsSimulateBold)
				{
					Canvas().DrawString(text,pdfFont,CreatePen(pdfBrush,pdfFont.Size),pdfBrush,point,pdfFormat);
				}
				else
				{
					Canvas().DrawString(text,pdfFont,pdfBrush,point,pdfFormat);
				}
			}
			else
			{
				// A box with a width but no height takes the GDI+ font's line height, so the
				// layout rectangle is not empty.
				if(bounds.Height==0)
				{
					bounds.Height=font.Height;
				}
				if(pdfFont.IsSimulateBold)
				{
					Canvas().DrawString(text,pdfFont,CreatePen(pdfBrush,pdfFont.Size),pdfBrush,bounds,pdfFormat);
				}
				else
				{
					Canvas().DrawString(text,pdfFont,pdfBrush,bounds,pdfFormat);
				}
			}
		}
		else 
		{
			// This unscaled path mirrors the scaled one but passes no format, except a default one
			// for alignment.
			if(bounds.Width==0&&bounds.Height==0)
			{
				PointF point=CalculateAlignedPoint(bounds.Location,bounds.Size,textSize,new PdfStringFormat(),0f);
				if(pdfFont.IsSimulateBold)
				{
					Canvas().DrawString(text,pdfFont,CreatePen(pdfBrush,pdfFont.Size),pdfBrush,point);
				}
				else
				{
					Canvas().DrawString(text,pdfFont,pdfBrush,point);
				}
			}
			else
			{
				if(bounds.Height==0)
				{
					bounds.Height=font.Height;
				}
				if(pdfFont.IsSimulateBold)
				{
					Canvas().DrawString(text,pdfFont,CreatePen(pdfBrush,pdfFont.Size),pdfBrush,bounds,(PdfStringFormat)null);
				}
				else
				{
					Canvas().DrawString(text,pdfFont,pdfBrush,bounds);
				}
			}
		}
		
		ResetState2();
	}

	/// <summary>
	/// 在指定位置并且用指定的System.Drawing.Brush和System.Drawing.Font
	/// 对象绘製指定的文字。
	/// </summary>
	/// <param name="text">要绘製的字符串。</param>
	/// <param name="font">字符串颜色和属性的System.Drawing.Font对象。</param>
	/// <param name="brush">确定字符串文本的颜色。</param>
	/// <param name="bounds">指定绘製文字的位置。</param>
	/// <param name="format">System.Drawing.StringFormat，指定字符串的格式化属性，
	/// 如行距和对齐。</param>
	public void DrawTextWithFormat(string text,Font font,Brush brush,RectangleF bounds,StringFormat format)
	{
		if(text==null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",11));
		}
		if(brush==null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",11));
		}
		if(font==null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",11));
		}
		if(format==null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",11));
		}
		FlushPending();
		PdfBrush pdfBrush=ToPdfBrush(brush);
		PdfStringFormat pdfFormat=ToPdfStringFormat(format);
		PdfFontBase pdfFont=ResolveFont(text,font);
		SizeF textSize=bounds.Size;
		float scale=1;
		// The out parameter replaces the bounds size that textSize was set to.
		scale=MeasureFitScale(text,pdfFont,bounds,out textSize,pdfFormat);
		if(scale!=1)
		{
			if(pdfFormat==null)
			{
				pdfFormat=new PdfStringFormat();
			}
			pdfFormat.HorizontalScalingFactor=scale*100f;
		}
		StringFormatFlags flags=StringFormatFlags.NoWrap|StringFormatFlags.LineLimit|StringFormatFlags.NoClip;
		// The rectangle is ignored only when NoWrap, LineLimit and NoClip are all set, trimming is
		// off and both alignments are Near, because then the text is laid out as if drawn from a
		// point.
		bool drawAtPoint=(format.FormatFlags&flags)==flags
			&&format.Trimming==StringTrimming.None
			&&format.Alignment==StringAlignment.Near
			&&format.LineAlignment==StringAlignment.Near;
		// Extra width is spread evenly as character spacing. With bounds 120, measured width 100
		// and 10 characters, the spacing is 2.
		if(bounds.Width>pdfFont.MeasureString(text,pdfFormat).Width)
		{
			if(text.Length>1)
			{
				TextScanner.CountAnyOf(text,TextScanner.WhitespaceChars);
				SizeF measured=pdfFont.MeasureString(text,pdfFormat);
				float remaining=bounds.Width-measured.Width;
				pdfFormat.CharacterSpacing=remaining/text.Length;
			}
		}
		// Empty bounds force point drawing whatever the format says.
		if(bounds.Width==0&&bounds.Height==0)
		{
			drawAtPoint=true;
		}
		if(drawAtPoint)
		{
			PointF point=CalculateAlignedPoint(bounds.Location,bounds.Size,textSize,pdfFormat,0);
			if(pdfFont.IsSimulateBold)
			{
				Canvas().DrawString(text,pdfFont,CreatePen(pdfBrush,pdfFont.Size),pdfBrush,point.X,point.Y,pdfFormat);
			}
			else
			{
				Canvas().DrawString(text,pdfFont,pdfBrush,point,pdfFormat);
			}
		}
		else
		{
			// With scale 1 this leaves the width unchanged. A zero width then takes the measured
			// text width; otherwise a zero height takes the measured height.
			bounds.Width=bounds.Width/scale;
			if(bounds.Width==0)
			{
				bounds.Width=textSize.Width;
			}
			else if(bounds.Height==0)
			{
				bounds.Height=textSize.Height;
			}
			// A width that is not positive after these adjustments draws nothing.
			if(bounds.Width>0)
			{
				if(pdfFont.IsSimulateBold)
				{
					Canvas().DrawString(text,pdfFont,CreatePen(pdfBrush,pdfFont.Size),pdfBrush,bounds,pdfFormat);
				}
				else
				{
					Canvas().DrawString(text,pdfFont,pdfBrush,bounds,pdfFormat);
				}
			}
		}
		ResetState2();
	}

	/// <summary>
	/// 在指定位置并且用指定的System.Drawing.Brush和System.Drawing.Font
	/// 对象绘製指定的文字。
	/// </summary>
	/// <param name="text">要绘製的字符串。</param>
	/// <param name="font">字符串颜色和属性的System.Drawing.Font对象。</param>
	/// <param name="brush">确定字符串文本的颜色。</param>
	/// <param name="bounds">指定绘製文字的位置。</param>
	/// <param name="format">System.Drawing.StringFormat，指定字符串的格式化属性，
	/// 如行距和对齐。</param>
	/// <param name="angle">旋转的角度。</param>
	public void DrawRotatedText(string text,Font font,Brush brush,RectangleF bounds,StringFormat format,float angle)
	{
		if(text==null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",10));
		}
		if(brush==null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",10));
		}
		if(font==null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",10));
		}
		if(format==null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",10));
		}
		
		FlushPending();
		PdfBrush pdfBrush=ToPdfBrush(brush);
		PdfStringFormat pdfFormat=ToPdfStringFormat(format);
		PdfFontBase pdfFont=ResolveFont(text,font);
		SizeF textSize=bounds.Size;
		float scale=1;
		scale=MeasureFitScale(text,pdfFont,bounds,out textSize,pdfFormat);
		if(scale!=1)
		{
			if(pdfFormat==null)
			{
				pdfFormat=new PdfStringFormat();
			}
			pdfFormat.HorizontalScalingFactor=scale*100f;
		}

		StringFormatFlags flags=StringFormatFlags.NoWrap|StringFormatFlags.LineLimit|StringFormatFlags.NoClip;
		bool drawAtPoint=(format.FormatFlags&flags)==flags
			&&format.Trimming==StringTrimming.None
			&&format.Alignment==StringAlignment.Near
			&&format.LineAlignment==StringAlignment.Near;

		if(bounds.Width>pdfFont.MeasureString(text,pdfFormat).Width)
		{
			// Split with a null separator splits on whitespace. The length is above 1 only when
			// the text contains at least one whitespace character.
			if(text.Split((char[])null).Length>1)
			{
				TextScanner.CountAnyOf(text,TextScanner.WhitespaceChars);
				SizeF measured=pdfFont.MeasureString(text,pdfFormat);
				float remaining=bounds.Width-measured.Width;
				pdfFormat.CharacterSpacing=remaining/text.Length;
			}
		}
		if(bounds.Width==0&&bounds.Height==0)
		{
			drawAtPoint=true;
		}
		if(drawAtPoint)
		{
			PointF point=CalculateAlignedPoint(bounds.Location,bounds.Size,textSize,pdfFormat,0f);
			// When GetSkipCache returns true, right-to-left layout is switched off for point
			// drawing.
			if(GetSkipCache())
			{
				pdfFormat.RightToLeft=false;
			}
			// The canvas state is saved, moved to the aligned point and rotated, and the text is
			// drawn at the origin, so the rotation pivots on that point. Restore undoes the
			// transform so later drawing is unaffected.
			Canvas().Save();
			Canvas().TranslateTransform(point.X,point.Y);
			Canvas().RotateTransform(angle);
			if(pdfFont.IsSimulateBold)
			{
				Canvas().DrawString(text,pdfFont,CreatePen(pdfBrush,pdfFont.Size),pdfBrush,PointF.Empty);
			}
			else
			{
				Canvas().DrawString(text,pdfFont,pdfBrush,PointF.Empty);
			}
			Canvas().Restore();
		}
		else
		{
			bounds.Width=bounds.Width/scale;
			if(bounds.Width==0)
			{
				bounds.Width=textSize.Width;
			}
			else if(bounds.Height==0)
			{
				bounds.Height=textSize.Height;
			}
			// The point is computed with the original angle, before the folding below.
			PointF point=CalculateAlignedPoint(bounds.Location,bounds.Size,textSize,pdfFormat,angle);
			// Angles below -180 are folded by adding 180. For example, -270 becomes -90.
			if(angle<0)
			{
				if(-angle>180)
				{
					angle=180+angle;
				}
			}
			if(bounds.Width>0)
			{
				Canvas().Save();
				Canvas().TranslateTransform(point.X,point.Y);
				Canvas().RotateTransform(angle);
				if(pdfFont.IsSimulateBold)
				{
					Canvas().DrawString(text,pdfFont,CreatePen(pdfBrush,pdfFont.Size),pdfBrush,PointF.Empty);
				}
				else
				{
					Canvas().DrawString(text,pdfFont,pdfBrush,PointF.Empty);
				}
				Canvas().Restore();
			}
		}
		ResetState2();
	}
	
	#region -Implementation-
	/// <summary>
	/// 根据字符串格式安排字符串的位置。
	/// </summary>
	/// <param name="position">字符串的位置。</param>
	/// <param name="boundsSize">外层矩形的位置和尺寸。</param>
	/// <param name="textSize">字符串所占矩形的大小。</param>
	/// <param name="format">字符串格式。</param>
	/// <param name="angle">旋转的角度。</param>
	/// <returns>安排完后字符串的位置。</returns>
	private PointF CalculateAlignedPoint(PointF position,SizeF boundsSize,SizeF textSize,PdfStringFormat format
		,float angle)
	{
		// Center shifts X by half the box width. Right moves X so the text's right edge meets the
		// box's right edge, but only when the box is wider: X 10, box 100 and text 40 give 70.
		switch(format.Alignment)
		{
			case PdfTextAlignment.Center:
				position.X=position.X+boundsSize.Width/2;
				break;
			case PdfTextAlignment.Right:
				if(boundsSize.Width>textSize.Width)
				{
					position.X=position.X+boundsSize.Width-textSize.Width;
				}
				break;
		}
		switch(format.LineAlignment)
		{
			case PdfVerticalAlignment.Middle:
				// An angle of exactly -90 skips vertical centering. Only DrawRotatedText passes a
				// non-zero angle.
				if(angle!=-90f)
				{
					position.Y=position.Y+boundsSize.Height/2;
				}
				break;
			case PdfVerticalAlignment.Bottom:
				// Bottom shifts Y by the box height minus the text height, and only when the box
				// is taller than the text.
				if(boundsSize.Height>textSize.Height)
				{
					position.Y=position.Y+boundsSize.Height-textSize.Height;
				}
				break;
		}
		return position;
	}
	#endregion

	/// <summary>
	/// 将图形容器复杂机制释放。
	/// </summary>
	/// <param name="container">图形容器。</param>
	public void EndContainer2(GraphicsContainer container)
	{
		if(container==null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",4));
		}
		Canvas().awwy(PdfNamedAction.b("",4));
		// The container is looked up in containerStates. A lookup that yields no PdfGraphicsState
		// skips the canvas restore.
		PdfGraphicsState state=containerStates[container] as PdfGraphicsState;
		if(state!=null)
		{
			Canvas().Restore(state);
		}
		GetGraphics().EndContainer(container);	
		// After the container ends, the three flags are set and the current transform is applied
		// again through SetTransform.
		hasPendingState=true;		
		disposed=true;
		hasContainer=true;
		SetTransform(GetTransform());
	}

	/// <summary>
	/// 用指定的画刷填充多边形。
	/// </summary>
	public void DrawFilledPolygon(Brush brush,PointF[] points,FillMode fillMode,float tension)
	{
		if(brush==null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",8));
		}
		// The brush is converted and the points are filled as a polygon on the canvas.
		PdfBrush pdfBrush=this.ToPdfBrush(brush);
		Canvas().DrawPolygon(pdfBrush,points);
	}

	/// <summary>
	/// 用指定的画刷在该表面上填充椭圆。
	/// </summary>
	public void DrawFilledEllipse(Brush brush,RectangleF bounds)
	{
		if(brush==null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",8));
		}
		// The ellipse is bracketed by FlushPending and ResetState2, in the same way as the text
		// methods.
		FlushPending();
		PdfBrush pdfBrush=ToPdfBrush(brush);
		Canvas().DrawEllipse(pdfBrush,bounds);		
		ResetState2();
	}
}
