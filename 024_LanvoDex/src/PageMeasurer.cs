/*
 * Measures text sizes in points on the graphics of a 1x1 scratch bitmap, or of a form under Unix.
 * It uses a shared typographic string format that counts trailing spaces. Callers must Dispose
 * each instance to free the bitmap and graphics.
 */
using System;

internal class PageMeasurer : IDisposable
				{
					protected System.Drawing.Graphics Canvas;
					internal ScratchBitmap Bitmap;
					protected static readonly System.Drawing.StringFormat DefaultStringFormat;
					protected static readonly System.Windows.Forms.Form HostForm;
					public PageMeasurer()
					{
						Bitmap = new ScratchBitmap(1, 1);
						// The static constructor creates HostForm only on Unix, so the form path
						// is taken only there and the bitmap path everywhere else.
						Canvas = RuntimeSettings.GetPlatform() != LanvoDex.General.Paper.Base.Platform.Unix ? BitmapFactory.CreateGraphics(Bitmap.GetImage()) : HostForm.CreateGraphics();
						Canvas.PageUnit = System.Drawing.GraphicsUnit.Point;
					}
					public void Dispose()
					{
						// Fields are nulled after disposal so a second Dispose call does nothing.
						if(Bitmap != null)
						{
							Bitmap.Dispose();
							Bitmap = null;
						}
						if(Canvas != null)
						{
							Canvas.Dispose();
							Canvas = null;
						}
					}
					public System.Drawing.SizeF MeasureText(string text, System.Drawing.Font font)
					{
						return Canvas.MeasureString(text, font, System.Drawing.PointF.Empty, DefaultStringFormat);
					}
					internal System.Drawing.SizeF MeasureText(string text, FontInfo fontInfo)
					{
						// The font is created for each call and disposed right after measuring,
						// along with its loader.
						using(FontLoader loader = new FontLoader())
						using(System.Drawing.Font font = FontResolver.ResolveFont(fontInfo, loader))
						{
							return this.MeasureText(text, font);
						}
					}
					public System.Drawing.SizeF MeasureText(string text, System.Drawing.Font font, System.Drawing.SizeF layoutArea, System.Drawing.StringFormat format, out int charactersFitted, out int linesFilled)
					{
						return Canvas.MeasureString(text, font, layoutArea, format, out charactersFitted, out linesFilled);
					}
					public float MeasureText(char character, System.Drawing.Font font)
					{
						// A single character is measured as a one-character string, and only its
						// width is returned.
						return this.MeasureText(character.ToString(), font).Width;
					}
					public static System.Drawing.StringFormat DefaultFormat
					{
						get
						{
							return DefaultStringFormat;
						}
					}
					static PageMeasurer()
					{
						var form = RuntimeSettings.GetPlatform() == LanvoDex.General.Paper.Base.Platform.Unix ? new System.Windows.Forms.Form() : null;
						HostForm = form;
						DefaultStringFormat = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
						DefaultStringFormat.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
					}
				}
