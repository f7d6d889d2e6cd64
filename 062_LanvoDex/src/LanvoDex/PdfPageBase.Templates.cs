using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;
using System;
using System.Collections;
using System.Drawing;
using System.Threading;
namespace LanvoDex
{
	public abstract partial class PdfPageBase
	{
		private PdfPageRotateAngle GetRotation()
		{
			PdfNumber val = null;
			PdfDictionary dictionary = Dictionary;
			int num = 90;
			while (dictionary != null && val == null)
			{
				PdfReferenceHolder holder = dictionary.GetValue(PdfNamedAction.DecryptString("", 14)) as PdfReferenceHolder;
				if (holder != null)
				{
					PdfNumber referenced = holder.GetObject() as PdfNumber;
					if (referenced != null)
					{
						val = referenced;
					}
				}
				PdfNumber val2 = dictionary.GetValue(PdfNamedAction.DecryptString("", 14)) as PdfNumber;
				if (val2 != null)
				{
					val = val2;
				}
				dictionary = PdfDocumentWriter2.Dereference(dictionary.GetValue(PdfNamedAction.DecryptString("", 14))) as PdfDictionary;
			}
			if (val == null)
			{
				val = new PdfNumber(0);
			}
			int num2 = val.GetStatus() / num % 4;
			num2 += 4;
			num2 %= 4;
			return (PdfPageRotateAngle)num2;
		}

		private void DrawAnnotations(PdfCanvas canvas)
		{
			PdfArray annotations = GetOrCreateArray();
			if (annotations == null)
			{
				return;
			}
			foreach (PdfObject annotation in annotations)
			{
				PdfReferenceHolder holder = annotation as PdfReferenceHolder;
				PdfDictionary dictionary = (holder != null) ? (holder.GetObject() as PdfDictionary) : (annotation as PdfDictionary);
				PdfTemplate val = LoadTemplate(dictionary);
				if (val != null)
				{
					PointF pText = GetMinimumPoint(dictionary);
					pText = GetTemplateLocation(pText, canvas, val);
					canvas.DrawTemplate(val, pText);
				}
			}
		}

		private PointF GetTemplateLocation(PointF pText, PdfCanvas canvas, PdfTemplate PageAnnot)
		{
			pText.Y = canvas.Size.Height - pText.Y - PageAnnot.Height;
			return pText;
		}

		private PointF GetMinimumPoint(PdfDictionary pageDictionary)
		{
			int num = 19;
			PdfArray val = PdfDocumentWriter2.Dereference(pageDictionary.GetValue(PdfNamedAction.DecryptString("", num))) as PdfArray;
			if (val == null)
			{
				throw new PdfDocumentException(PdfNamedAction.DecryptString("", num));
			}
			if (val.Count < 4)
			{
				throw new PdfDocumentException(PdfNamedAction.DecryptString("", num));
			}
			PdfNumber val2 = val.GetItem(0) as PdfNumber;
			PdfNumber val3 = val.GetItem(1) as PdfNumber;
			PdfNumber val4 = val.GetItem(2) as PdfNumber;
			PdfNumber val5 = val.GetItem(3) as PdfNumber;
			float num2 = Math.Min(val2.GetIndex(), val4.GetIndex());
			float num3 = Math.Min(val3.GetIndex(), val5.GetIndex());
			return new PointF(num2, num3);
		}

		private SizeF GetSize(PdfDictionary pageDictionary)
		{
			int num = 12;
			return GetBoxSize(pageDictionary, PdfNamedAction.DecryptString("", num));
		}

		private SizeF GetBoxSize(PdfDictionary pageDictionary, string key)
		{
			int num = 0;
			PdfArray val = PdfDocumentWriter2.Dereference(pageDictionary.GetValue(key)) as PdfArray;
			if (val == null)
			{
				throw new PdfDocumentException(PdfNamedAction.DecryptString("", num));
			}
			if (val.Count < 4)
			{
				throw new PdfDocumentException(PdfNamedAction.DecryptString("", num));
			}
			PdfNumber val2 = val.GetItem(0) as PdfNumber;
			PdfNumber val3 = val.GetItem(1) as PdfNumber;
			PdfNumber val4 = val.GetItem(2) as PdfNumber;
			PdfNumber val5 = val.GetItem(3) as PdfNumber;
			float num2 = Math.Abs(val2.GetIndex() - val4.GetIndex());
			float num3 = Math.Abs(val3.GetIndex() - val5.GetIndex());
			return new SizeF(num2, num3);
		}

		private PdfTemplate LoadTemplate(PdfDictionary pageDictionary)
		{
			PdfTemplate result = null;
			PdfDictionary appearance = PdfDocumentWriter2.Dereference(pageDictionary.GetValue(PdfNamedAction.DecryptString("", 7))) as PdfDictionary;
			if (appearance == null)
			{
				return result;
			}
			PdfDictionary normal = PdfDocumentWriter2.Dereference(appearance.GetValue(PdfNamedAction.DecryptString("", 7))) as PdfDictionary;
			if (normal == null)
			{
				return result;
			}
			ContentStream stream = normal as ContentStream;
			if (stream == null)
			{
				PdfName state = null;
				if (pageDictionary.ContainsKey(PdfNamedAction.DecryptString("", 7)))
				{
					state = PdfDocumentWriter2.Dereference(pageDictionary.GetValue(PdfNamedAction.DecryptString("", 7))) as PdfName;
				}
				else
				{
					IEnumerator keys = normal.GetKeys().GetEnumerator();
					if (keys.MoveNext())
					{
						state = keys.Current as PdfName;
					}
				}
				if (state != null)
				{
					stream = PdfDocumentWriter2.Dereference(normal.GetValue(state)) as ContentStream;
				}
			}
			if (stream != null)
			{
				result = new PdfTemplate(stream);
			}
			return result;
		}

#if LANVODEX_062_UNNAMED_DECLS // LoadFromRTF: called by no file; PdfImage.FromRtf (RTF to metafile) is held nowhere; the renderer it would stand on, 062 RtfImageRenderer.RenderToImage (height <= 0: content height) with FormattedRichTextBox, is not built (42 errors: NativeMethods2, WindowsLogFont, CharRange, NativeRegionData, GdiNative.SendMessage/GetDeviceCaps)
		public void LoadFromRTF(string rtf, float width, bool IsSplitLine)
		{
			PdfMetafile obj = (PdfMetafile)PdfImage.FromRtf(rtf, width, PdfImageType.Metafile);
			PdfMetafileLayoutFormat val = new PdfMetafileLayoutFormat();
			val.SplitTextLines = IsSplitLine;
			obj.Draw(this, 0f, 0f, val);
		}

		public void LoadFromRTF(string rtf, float width, bool IsSplitLine, PointF point)
		{
			PdfMetafile obj = (PdfMetafile)PdfImage.FromRtf(rtf, width, PdfImageType.Metafile);
			PdfMetafileLayoutFormat val = new PdfMetafileLayoutFormat();
			val.SplitTextLines = IsSplitLine;
			obj.Draw(this, point.X, point.Y, val);
		}

		public void LoadFromRTF(string rtf, float width, float height, bool IsSplitLine)
		{
			PdfMetafile obj = (PdfMetafile)PdfImage.FromRtf(rtf, width, height, PdfImageType.Metafile);
			PdfMetafileLayoutFormat val = new PdfMetafileLayoutFormat();
			val.SplitTextLines = IsSplitLine;
			obj.Draw(this, 0f, 0f, val);
		}

		public void LoadFromRTF(string rtf, float width, float height, bool IsSplitLine, PointF point)
		{
			PdfMetafile obj = (PdfMetafile)PdfImage.FromRtf(rtf, width, height, PdfImageType.Metafile);
			PdfMetafileLayoutFormat val = new PdfMetafileLayoutFormat();
			val.SplitTextLines = IsSplitLine;
			obj.Draw(this, point.X, point.Y, val);
		}
#endif

		protected virtual void OnBeginSave(EventArgs e)
		{
			DrawBackground();
			if (beginSaveHandler != null)
			{
				beginSaveHandler(this, e);
			}
		}

		protected void DrawBackground()
		{
			if (backgroundImage != null)
			{
				PdfBitmap val2 = new PdfBitmap(backgroundImage);
				Canvas.SetTransparency(backgroundOpacity, backgroundOpacity, PdfBlendMode.Normal);
				Canvas.DrawImage(val2, new RectangleF(PointF.Empty, Canvas.ClientSize));
			}
			else if (backgroundColor != Color.Empty)
			{
				PdfSolidBrush val = new PdfSolidBrush((PdfRGBColor)backgroundColor);
				Canvas.SetTransparency(backgroundOpacity, backgroundOpacity, PdfBlendMode.Normal);
				Canvas.DrawRectangle(val, new RectangleF(PointF.Empty, Size));
			}
		}

		public event EventHandler BeginSave
		{
			add
			{
				EventHandler val = beginSaveHandler;
				while (true)
				{
					EventHandler val2 = val;
					EventHandler val3 = (EventHandler)Delegate.Combine(val2, value);
					val = Interlocked.CompareExchange<EventHandler>(ref beginSaveHandler, val3, val2);
					if ((object)val == (object)val2)
					{
						break;
					}
				}
			}
			remove
			{
				EventHandler val = beginSaveHandler;
				while (true)
				{
					EventHandler val2 = val;
					EventHandler val3 = (EventHandler)Delegate.Remove(val2, value);
					val = Interlocked.CompareExchange<EventHandler>(ref beginSaveHandler, val3, val2);
					if ((object)val == (object)val2)
					{
						break;
					}
				}
			}
		}
	}
}
