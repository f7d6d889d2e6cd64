using System;
using System.Collections.Generic;
using System.Drawing;

using LanvoDex.Actions;

namespace LanvoDex.Graphics
{
	public sealed partial class PdfCanvas 
	{
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The font to use.</param>
		/// <param name="pen">The pen.</param>
		/// <param name="brush">The brush.</param>
		/// <param name="point">The top-left point of the displayed text.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfPen pen, LanvoDex.Graphics.PdfBrush brush, PointF point)
		{
			this.DrawString(s, font, pen, brush, point, null);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The font to use.</param>
		/// <param name="pen">The pen.</param>
		/// <param name="brush">The brush.</param>
		/// <param name="point">The top-left point of the displayed text.</param>
		/// <param name="format">Any formatting that should be done on the text.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfPen pen, LanvoDex.Graphics.PdfBrush brush, PointF point, PdfStringFormat format)
		{
			this.DrawString(s, font, pen, brush, point.X, point.Y, format);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The font to use.</param>
		/// <param name="pen">The pen.</param>
		/// <param name="brush">The brush.</param>
		/// <param name="x">The x-coordinate of the left-top corner of where the text should appear.</param>
		/// <param name="y">The y-coordinate of the left-top corner of where the text should appear.</param>
		/// <param name="format">Any formatting that should be done on the text.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfPen pen, LanvoDex.Graphics.PdfBrush brush, float x, float y, PdfStringFormat format)
		{
			RectangleF layoutRectangle = new RectangleF(x, y, 0, 0);
			this.DrawString(s, font, pen, brush, layoutRectangle, format);
		}
		
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The font to use.</param>
		/// <param name="pen">The pen.</param>
		/// <param name="brush">The brush.</param>
		/// <param name="x">The x-coordinate of the left-top corner of where the text should appear.</param>
		/// <param name="y">The y-coordinate of the left-top corner of where the text should appear.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfPen pen, LanvoDex.Graphics.PdfBrush brush, float x, float y)
		{
			this.DrawString(s, font, pen, brush, x, y, null);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The <see cref="PdfFontBase"/> to use.</param>
		/// <param name="brush">The brush.</param>
		/// <param name="layoutRectangle">Which rectangle the text should fit.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfBrush brush, RectangleF layoutRectangle)
		{
			this.DrawString(s, font, brush, layoutRectangle, null);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The <see cref="PdfFontBase"/> to use.</param>
		/// <param name="brush">The brush.</param>
		/// <param name="layoutRectangle">Which rectangle the text should fit. Empty rectangles will allow unbounded expansion of the text, 
		/// rectangles with height = 0 will be bottom aligned to the drawing area</param>
		/// <param name="format">Any formatting that should be done on the text.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfBrush brush, RectangleF layoutRectangle, PdfStringFormat format)
		{
			this.DrawString(s, font, null, brush, layoutRectangle, format);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The <see cref="PdfFontBase"/> to use.</param>
		/// <param name="pen">The pen.</param>
		/// <param name="layoutRectangle">Which rectangle the text should fit with.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfPen pen, RectangleF layoutRectangle)
		{
			this.DrawString(s, font, pen, layoutRectangle, null);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The font to use.</param>
		/// <param name="pen">The pen.</param>
		/// <param name="layoutRectangle">Which rectangle the text should fit with.</param>
		/// <param name="format">Any formatting that should be done on the text.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfPen pen, RectangleF layoutRectangle, PdfStringFormat format)
		{
			this.DrawString(s, font, pen, null, layoutRectangle, format);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The font to use.</param>
		/// <param name="pen">The pen.</param>
		/// <param name="brush">The brush.</param>
		/// <param name="layoutRectangle">Which rectangle the text should fit.</param>
		/// <param name="format">Any formatting that should be done on the text.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfPen pen, LanvoDex.Graphics.PdfBrush brush, RectangleF layoutRectangle, PdfStringFormat format)
		{
			if (s == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecryptString("䘠", 19));
			}
			if (font == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecryptString("䘠", 19));
			}
			s = EncodeText(font, s);
			PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
			PdfStringLayoutResult pdfStringLayoutResult = pdfStringLayouter.Layout(s, font, format, layoutRectangle.Size);
			if (!pdfStringLayoutResult.Empty)
			{
				RectangleF rectangleF = this.GetLayoutRectangle(pdfStringLayoutResult.ActualSize, layoutRectangle.X, layoutRectangle.Y, format);
				if (layoutRectangle.Width <= 0f)
				{
					layoutRectangle.X = rectangleF.X;
					layoutRectangle.Width = rectangleF.Width;
				}
				if (layoutRectangle.Height <= 0f)
				{
					layoutRectangle.Y = rectangleF.Y;
					layoutRectangle.Height = rectangleF.Height;
				}
				this.DrawLayoutResult(pdfStringLayoutResult, font, pen, brush, layoutRectangle, format);
			}
			this.resourceProvider.Invoke().RegisterName(PdfNamedAction.DecryptString("䘠", 19));
			this.lastLayoutResult = pdfStringLayoutResult;
		}
		
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The <see cref="PdfFontBase"/> to use.</param>
		/// <param name="brush">The brush.</param>
		/// <param name="point">The top-left point of the displayed text.</param>
		/// <param name="htmlTags">Whether the text contains HTML tags.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfBrush brush, PointF point, bool htmlTags)
		{
			if (htmlTags)
			{
				this.DrawString(s, font, brush, point, null, htmlTags);
				return;
			}
			this.DrawString(s, font, brush, point, null);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The <see cref="PdfFontBase"/> to use.</param>
		/// <param name="brush">The brush.</param>
		/// <param name="point">The top-left point of the displayed text.</param>
		/// <param name="format">Any formatting that should be done on the text.</param>
		/// <param name="htmlTags">Whether the text contains HTML tags.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfBrush brush, PointF point, PdfStringFormat format, bool htmlTags)
		{
			if (htmlTags)
			{
				this.DrawString(s, font, brush, point.X, point.Y, format, htmlTags);
				return;
			}
			this.DrawString(s, font, brush, point.X, point.Y, format);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The <see cref="PdfFontBase"/> to use.</param>
		/// <param name="brush">The brush.</param>
		/// <param name="x">The x-coordinate of the left-top corner of where the text should appear.</param>
		/// <param name="y">The y-coordinate of the left-top corner of where the text should appear.</param>
		/// <param name="htmlTags">Whether the text contains HTML tags.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfBrush brush, float x, float y, bool htmlTags)
		{
			if (htmlTags)
			{
				this.DrawString(s, font, brush, x, y, null, htmlTags);
				return;
			}
			this.DrawString(s, font, brush, x, y, null);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The <see cref="PdfFontBase"/> to use.</param>
		/// <param name="brush">The brush.</param>
		/// <param name="x">The x-coordinate of the left-top corner of where the text should appear.</param>
		/// <param name="y">The y-coordinate of the left-top corner of where the text should appear.</param>
		/// <param name="format">Any formatting that should be done on the text.</param>
		/// <param name="htmlTags">Whether the text contains HTML tags.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfBrush brush, float x, float y, PdfStringFormat format, bool htmlTags)
		{
			if (htmlTags)
			{
				this.DrawString(s, font, null, brush, x, y, format, htmlTags);
				return;
			}
			this.DrawString(s, font, null, brush, x, y, format);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The <see cref="PdfFontBase"/> to use.</param>
		/// <param name="pen">The pen.</param>
		/// <param name="point">The top-left point of the displayed text.</param>
		/// <param name="htmlTags">Whether the text contains HTML tags.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfPen pen, PointF point, bool htmlTags)
		{
			if (htmlTags)
			{
				this.DrawString(s, font, pen, point, null, htmlTags);
				return;
			}
			this.DrawString(s, font, pen, point, null);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The <see cref="PdfFontBase"/> to use.</param>
		/// <param name="pen">The pen.</param>
		/// <param name="point">The top-left point of the displayed text.</param>
		/// <param name="format">Any formatting that should be done on the text.</param>
		/// <param name="htmlTags">Whether the text contains HTML tags.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfPen pen, PointF point, PdfStringFormat format, bool htmlTags)
		{
			if (htmlTags)
			{
				this.DrawString(s, font, pen, point.X, point.Y, format, htmlTags);
				return;
			}
			this.DrawString(s, font, pen, point.X, point.Y, format);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The <see cref="PdfFontBase"/> to use.</param>
		/// <param name="pen">The pen.</param>
		/// <param name="x">The x-coordinate of the left-top corner of where the text should appear.</param>
		/// <param name="y">The y-coordinate of the left-top corner of where the text should appear.</param>
		/// <param name="htmlTags">Whether the text contains HTML tags.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfPen pen, float x, float y, bool htmlTags)
		{
			if (htmlTags)
			{
				this.DrawString(s, font, pen, x, y, null, htmlTags);
				return;
			}
			this.DrawString(s, font, pen, x, y, null);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The <see cref="PdfFontBase"/> to use.</param>
		/// <param name="pen">The pen.</param>
		/// <param name="x">The x-coordinate of the left-top corner of where the text should appear.</param>
		/// <param name="y">The y-coordinate of the left-top corner of where the text should appear.</param>
		/// <param name="format">Any formatting that should be done on the text.</param>
		/// <param name="htmlTags">Whether the text contains HTML tags.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfPen pen, float x, float y, PdfStringFormat format, bool htmlTags)
		{
			if (htmlTags)
			{
				this.DrawString(s, font, pen, null, x, y, format, htmlTags);
				return;
			}
			this.DrawString(s, font, pen, null, x, y, format);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The <see cref="PdfFontBase"/> to use.</param>
		/// <param name="pen">The pen.</param>
		/// <param name="brush">The brush.</param>
		/// <param name="point">The top-left point of the displayed text.</param>
		/// <param name="htmlTags">Whether the text contains HTML tags.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfPen pen, LanvoDex.Graphics.PdfBrush brush, PointF point, bool htmlTags)
		{
			if (htmlTags)
			{
				this.DrawString(s, font, pen, brush, point, null, htmlTags);
				return;
			}
			this.DrawString(s, font, pen, brush, point, null);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The <see cref="PdfFontBase"/> to use.</param>
		/// <param name="pen">The pen.</param>
		/// <param name="brush">The brush.</param>
		/// <param name="point">The top-left point of the displayed text.</param>
		/// <param name="format">Any formatting that should be done on the text.</param>
		/// <param name="htmlTags">Whether the text contains HTML tags.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfPen pen, LanvoDex.Graphics.PdfBrush brush, PointF point, PdfStringFormat format, bool htmlTags)
		{
			if (htmlTags)
			{
				this.DrawString(s, font, pen, brush, point.X, point.Y, format, htmlTags);
				return;
			}
			this.DrawString(s, font, pen, brush, point.X, point.Y, format);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The <see cref="PdfFontBase"/> to use.</param>
		/// <param name="pen">The pen.</param>
		/// <param name="brush">The brush.</param>
		/// <param name="x">The x-coordinate of the left-top corner of where the text should appear.</param>
		/// <param name="y">The y-coordinate of the left-top corner of where the text should appear.</param>
		/// <param name="format">Any formatting that should be done on the text.</param>
		/// <param name="htmlTags">Whether the text contains HTML tags.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfPen pen, LanvoDex.Graphics.PdfBrush brush, float x, float y, PdfStringFormat format, bool htmlTags)
		{
			RectangleF layoutRectangle = new RectangleF(x, y, 0, 0);
			if (htmlTags)
			{
				this.DrawString(s, font, pen, brush, layoutRectangle, format, htmlTags);
				return;
			}
			this.DrawString(s, font, pen, brush, layoutRectangle, format);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The <see cref="PdfFontBase"/> to use.</param>
		/// <param name="pen">The pen.</param>
		/// <param name="brush">The brush.</param>
		/// <param name="x">The x-coordinate of the left-top corner of where the text should appear.</param>
		/// <param name="y">The y-coordinate of the left-top corner of where the text should appear.</param>
		/// <param name="htmlTags">Whether the text contains HTML tags.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfPen pen, LanvoDex.Graphics.PdfBrush brush, float x, float y, bool htmlTags)
		{
			if (htmlTags)
			{
				this.DrawString(s, font, pen, brush, x, y, null, htmlTags);
				return;
			}
			this.DrawString(s, font, pen, brush, x, y, null);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The <see cref="PdfFontBase"/> to use.</param>
		/// <param name="brush">The brush.</param>
		/// <param name="layoutRectangle">Which rectangle the text should fit.</param>
		/// <param name="htmlTags">Whether the text contains HTML tags.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfBrush brush, RectangleF layoutRectangle, bool htmlTags)
		{
			if (htmlTags)
			{
				this.DrawString(s, font, brush, layoutRectangle, null, htmlTags);
				return;
			}
			this.DrawString(s, font, brush, layoutRectangle, null);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The <see cref="PdfFontBase"/> to use.</param>
		/// <param name="brush">The brush.</param>
		/// <param name="layoutRectangle">Which rectangle the text should fit.</param>
		/// <param name="format">Any formatting that should be done on the text.</param>
		/// <param name="htmlTags">Whether the text contains HTML tags.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfBrush brush, RectangleF layoutRectangle, PdfStringFormat format, bool htmlTags)
		{
			if (htmlTags)
			{
				this.DrawString(s, font, null, brush, layoutRectangle, format, htmlTags);
				return;
			}
			this.DrawString(s, font, null, brush, layoutRectangle, format);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The <see cref="PdfFontBase"/> to use.</param>
		/// <param name="pen">The pen.</param>
		/// <param name="layoutRectangle">Which rectangle the text should fit.</param>
		/// <param name="htmlTags">Whether the text contains HTML tags.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfPen pen, RectangleF layoutRectangle, bool htmlTags)
		{
			if (htmlTags)
			{
				this.DrawString(s, font, pen, layoutRectangle, null, htmlTags);
				return;
			}
			this.DrawString(s, font, pen, layoutRectangle, null);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The <see cref="PdfFontBase"/> to use.</param>
		/// <param name="pen">The pen.</param>
		/// <param name="layoutRectangle">Which rectangle the text should fit.</param>
		/// <param name="format">Any formatting that should be done on the text.</param>
		/// <param name="htmlTags">Whether the text contains HTML tags.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfPen pen, RectangleF layoutRectangle, PdfStringFormat format, bool htmlTags)
		{
			if (htmlTags)
			{
				this.DrawString(s, font, pen, null, layoutRectangle, format, htmlTags);
				return;
			}
			this.DrawString(s, font, pen, null, layoutRectangle, format);
		}
		/// <summary>
		/// Draws text on this surface.
		/// </summary>
		/// <param name="s">The text to draw.</param>
		/// <param name="font">The <see cref="PdfFontBase"/> to use.</param>
		/// <param name="pen">The pen.</param>
		/// <param name="brush">The brush.</param>
		/// <param name="layoutRectangle">Which rectangle the text should fit.</param>
		/// <param name="format">Any formatting that should be done on the text.</param>
		/// <param name="htmlTags">Whether the text contains HTML tags.</param>
		public void DrawString(String s, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfPen pen, LanvoDex.Graphics.PdfBrush brush, RectangleF layoutRectangle, PdfStringFormat format, bool htmlTags)
		{
			if (htmlTags)
			{
				List<RichTextLine> list = TextLayouter.ParseHtml(s, new PointF(layoutRectangle.X, layoutRectangle.Y), font);
				using (List<RichTextLine>.Enumerator enumerator = list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						RichTextLine current = enumerator.Current;
						this.DrawString(current.Text, current.Font, pen, brush, new RectangleF(current.Position.X, current.Position.Y, 0f, 0f), format);
					}
					return;
				}
			}
			this.DrawString(s, font, pen, brush, layoutRectangle, format);
		}
		/// <summary>
		/// Adds the translation for all future operations.
		/// </summary>
		/// <param name="offsetX">Translation on X axis.</param>
		/// <param name="offsetY">Translation on Y axis.</param>
		public void TranslateTransform(float offsetX, float offsetY)
		{
			Transform2 m = new Transform2();
			this.TranslateMatrix(offsetX, offsetY, m);
			this.contentStream.WriteOperandChecked(m);
			this.Matrix.Multiply(m);
		}
		/// <summary>
		/// Adds the scale for all future operations.
		/// </summary>
		/// <param name="scaleX">Scale on X axis.</param>
		/// <param name="scaleY">Scale on Y axis.</param>
		public void ScaleTransform(float scaleX, float scaleY)
		{
			Transform2 m = new Transform2();
			this.ScaleMatrix(scaleX, scaleY, m);
			this.contentStream.WriteOperandChecked(m);
			this.Matrix.Multiply(m);
		}
		/// <summary>
		/// Adds the rotation for all future operations.
		/// </summary>
		/// <param name="angle">Angle in degrees.</param>
		public void RotateTransform(float angle)
		{
			Transform2 m = new Transform2();
			this.RotateMatrix(angle, m);
			this.contentStream.WriteOperandChecked(m);
			this.Matrix.Multiply(m);
		}
		/// <summary>
		/// Adds the skew for all future operations.
		/// </summary>
		/// <param name="angleX">Angle on X axis.</param>
		/// <param name="angleY">Angle on Y axis.</param>
		public void SkewTransform(float angleX, float angleY)
		{
			Transform2 m = new Transform2();
			this.SkewMatrix(angleX, angleY, m);
			this.contentStream.WriteOperandChecked(m);
			this.Matrix.Multiply(m);
		}
		internal void ApplyMatrix(Transform2 matrix)
		{
			this.contentStream.WriteOperandChecked(matrix);
		}
		/// <summary>
		/// Draws the specified <see cref="PdfTemplate"/> on the page at the specified 
		/// location and with the original size.
		/// </summary>
		/// <param name="template">The template to draw.</param>
		/// <param name="location">The location.</param>
		public void DrawTemplate(PdfTemplate template, PointF location)
		{
			LanvoDex.Graphics.PdfGraphicsState pdfGraphicsState = null;
			if (template == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecryptString("䜻", 16));
			}
			if (template.Rotation == PdfPageRotateAngle.RotateAngle90)
			{
				pdfGraphicsState = this.Save();
				this.TranslateTransform(template.Height, 0f);
				this.RotateTransform(90f);
			}
			else if (template.Rotation == PdfPageRotateAngle.RotateAngle180)
			{
				pdfGraphicsState = this.Save();
				this.TranslateTransform(template.Width, template.Height);
				this.RotateTransform(180f);
			}
			else if (template.Rotation == PdfPageRotateAngle.RotateAngle270)
			{
				pdfGraphicsState = this.Save();
				this.TranslateTransform(-template.marginLeft, template.Width - template.marginRight);
				this.RotateTransform(270f);
			}
			this.DrawTemplate(template, location, template.Size);
			if (pdfGraphicsState != null)
			{
				this.Restore(pdfGraphicsState);
			}
		}
		/// <summary>
		/// Draws the specified <see cref="PdfTemplate"/> on the page at the specified 
		/// location and with the specified size.
		/// </summary>
		/// <param name="template">The template to draw.</param>
		/// <param name="location">The location.</param>
		/// <param name="size">The size to apply to the template.</param>
		public void DrawTemplate(PdfTemplate template, PointF location, SizeF size)
		{
			if (template == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecryptString("䜻", 12));
			}
			float num = 0f;
			float num2 = 0f;
			if (template.Width > 0f)
			{
				num = size.Width / template.Width;
			}
			else
			{
				num = 1f;
			}
			if (template.Height > 0f)
			{
				num2 = size.Height / template.Height;
			}
			else
			{
				num2 = 1f;
			}
			bool flag = num != 1f || num2 != 1f;
			float num3 = 0f;
			float num4 = 0f;
			float num5 = 0f;
			float num6 = 0f;
			if (this.pageLayer != null && Page.Dictionary.ContainsKey(PdfNamedAction.DecryptString("䜻", 12)) && Page.Dictionary.ContainsKey(PdfNamedAction.DecryptString("䜻", 12)))
			{
				PdfArray outerBox = Page.Dictionary.GetValue(PdfNamedAction.DecryptString("䜻", 12)) as PdfArray;
				PdfArray innerBox = Page.Dictionary.GetValue(PdfNamedAction.DecryptString("䜻", 12)) as PdfArray;
				num3 = (innerBox.GetElement(0) as PdfNumber).FloatValue();
				num4 = (innerBox.GetElement(1) as PdfNumber).FloatValue();
				num5 = (outerBox.GetElement(0) as PdfNumber).FloatValue();
				num6 = (outerBox.GetElement(3) as PdfNumber).FloatValue();
				if (num5 > 0f && num6 > 0f && num3 < 0f && num4 < 0f)
				{
					this.TranslateTransform(num5, -num6);
					location.X = -num5;
					location.Y = num6;
				}
			}
			PdfGraphicsState state = this.Save();
			Transform2 matrix = new Transform2();
			if (this.pageLayer == null)
			{
				this.TranslateMatrix(location.X, location.Y + size.Height, matrix);
			}
			else
			{
				bool sameBoxes = false;
				if (Page.Dictionary.ContainsKey(PdfNamedAction.DecryptString("䜻", 12)) && Page.Dictionary.ContainsKey(PdfNamedAction.DecryptString("䜻", 12)))
				{
					PdfArray firstBox = Page.Dictionary.GetValue(PdfNamedAction.DecryptString("䜻", 12)) as PdfArray;
					PdfArray secondBox = Page.Dictionary.GetValue(PdfNamedAction.DecryptString("䜻", 12)) as PdfArray;
					if (firstBox.ToRectangleF() == secondBox.ToRectangleF())
					{
						sameBoxes = true;
					}
				}
				PointF origin = Page.Origin;
				if ((origin.X >= 0f && origin.Y >= 0f) || sameBoxes)
				{
					this.TranslateMatrix(location.X, location.Y + size.Height, matrix);
				}
				else
				{
					this.TranslateMatrix(location.X, location.Y + 0f, matrix);
				}
			}
			if (flag)
			{
				this.ScaleMatrix(num, num2, matrix);
			}
			this.contentStream.WriteOperandChecked(matrix);
			this.contentStream.WriteNameLine(this.resourceProvider.Invoke().GetResourceName(template));
			this.Restore(state);
			PdfCanvas graphics = template.Graphics;
			if (graphics != null)
			{
				foreach (AutomaticField automaticField in graphics.AutomaticFields)
				{
					PointF fieldLocation = new PointF(automaticField.Location().X + location.X, automaticField.Location().Y + location.Y);
					float scaleX = (template.Size.Width != 0f) ? (size.Width / template.Size.Width) : 0f;
					float scaleY = (template.Size.Height != 0f) ? (size.Height / template.Size.Height) : 0f;
					this.AutomaticFields.Add(new AutomaticField(automaticField.Field(), fieldLocation, scaleX, scaleY));
					Page.Dictionary.MarkDirty();
				}
			}
			this.resourceProvider.Invoke().RegisterName(PdfNamedAction.DecryptString("䜻", 12));
			this.resourceProvider.Invoke().RegisterName(PdfNamedAction.DecryptString("䜻", 12));
			this.resourceProvider.Invoke().RegisterName(PdfNamedAction.DecryptString("䜻", 12));
			this.resourceProvider.Invoke().RegisterName(PdfNamedAction.DecryptString("䜻", 12));
		}
		
		/// <summary>
		/// Flushes the PDF drawing surface.
		/// </summary>
		public void Flush()
		{
			if (this.HasPendingContent)
			{
				this.contentStream.StartLayer();
				this.HasPendingContent = false;
			}
		}
	}
}
