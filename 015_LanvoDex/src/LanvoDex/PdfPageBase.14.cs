/*
 * Part of the page class that reads annotation-like dictionaries from the page's own PDF
 * dictionary and draws their appearance streams onto a canvas, together with helpers for rectangle
 * arrays, rotation and named destinations. DrawPageTemplates drives the drawing path: LoadPageNode
 * supplies an array, each entry is resolved to a dictionary, GetPageTemplate turns its appearance
 * stream into a PdfTemplate, and GetLowerLeftCorner plus FlipPointToCanvas place it. The file also
 * draws RTF content as a metafile, paints the page background, and raises BeginSave through a
 * thread-safe event. A static constructor resets the shared ImageCache and AnnotationsInitialized
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Exceptions;

namespace LanvoDex
{
	/// <summary>
	/// Class representing a virtual Page inside a Pdf document.
	/// </summary>
	public abstract partial class PdfPageBase : IProvider2
	{
		/// <summary>
		/// Resolves the entry in the given dictionary to a destination array. A name or a string is
		/// looked up through the document's named destinations, and an array is used as it stands.
		/// Any non-null result comes back as a newly constructed PdfArray2, so callers never
		/// receive the instance the document holds. Null means the entry is missing, unresolvable
		/// or of another type.
		/// </summary>
		private PdfArray2 ResolveDestination(PdfDocumentBase doc, PdfObjectDictionary self)
		{
			IEnabledState porpObj = self.GetValue(PdfNamedAction.b("", 16));
			porpObj = PdfFileWriter.ResolveObject(porpObj);
			PdfName name = porpObj as PdfName;
			PdfString text = porpObj as PdfString;
			PdfArray2 result = porpObj as PdfArray2;
			if (PdfName.NotEqual(name, (PdfName)null))
			{
				result = doc.GetNamedDestination(name);
			}
			else if (text != null)
			{
				result = doc.GetNamedDestination(text);
			}
			if (result != null)
			{
				result = new PdfArray2(result);
			}
			return result;
		}

		internal PdfArray2 LoadPageNode()
		{
			// The value at the two-step key path may be an indirect reference or a direct array.
			// Any other type leaves the result null.
			IEnabledState node = Dictionary.ResolveObjectPath(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));
			IndirectObjectEntry entry = node as IndirectObjectEntry;
			PdfArray2 result;
			if (IndirectObjectEntry.NotEqual(entry, (IndirectObjectEntry)null))
			{
				result = entry.GetOrCreateObject() as PdfArray2;
			}
			else
			{
				result = node as PdfArray2;
			}
			return result;
		}

		/// <summary>
		/// Walks a chain of dictionaries, starting at this page's Dictionary, until an entry yields
		/// a number either directly or through an indirect reference. A missing number counts as 0.
		/// </summary>
		private PdfPageRotateAngle GetRotationAngle()
		{
			int pos = 90;
			PdfObjectDictionary current = Dictionary;
			PdfNumber rotateNumber = null;
			while (current != null && rotateNumber == null)
			{
				IEnabledState obj = current.GetValue(PdfNamedAction.b("", 19));
				if (obj is IndirectObjectEntry)
				{
					PdfNumber referenced = ((IndirectObjectEntry)obj).GetOrCreateObject() as PdfNumber;
					if (referenced != null)
					{
						rotateNumber = referenced;
					}
				}
				PdfNumber direct = obj as PdfNumber;
				if (direct != null)
				{
					rotateNumber = direct;
				}
				current = PdfFileWriter.ResolveObject(current.GetValue(PdfNamedAction.b("", 19))) as PdfObjectDictionary;
			}
			if (rotateNumber == null)
			{
				rotateNumber = new PdfNumber(0);
			}
			// Integer division by 90 truncates, so each quarter turn maps to 0–3. For example, 270
			// gives 3, 450 gives 5 % 4 = 1, and 100 gives 1.
			int index = (rotateNumber.IntValue() / pos) % 4;
			// C# % keeps the sign of the dividend, so -90 gives -1 here and becomes 3. This keeps
			// the index in 0–3 before the cast.
			if (index < 0)
			{
				index += 4;
			}
			return (PdfPageRotateAngle)index;
		}

		private void DrawPageTemplates(PdfCanvas canvas)
		{
			// Without an array there is nothing to draw. Entries with no usable appearance stream
			// are skipped one by one below.
			PdfArray2 annots = LoadPageNode();
			if (annots == null)
			{
				return;
			}
			foreach (IEnabledState item in annots)
			{
				IndirectObjectEntry reference = item as IndirectObjectEntry;
				PdfObjectDictionary dictionary;
				if (IndirectObjectEntry.NotEqual(reference, (IndirectObjectEntry)null))
				{
					dictionary = reference.GetOrCreateObject() as PdfObjectDictionary;
				}
				else
				{
					dictionary = item as PdfObjectDictionary;
				}
				PdfTemplate temp = GetPageTemplate(dictionary);
				if (temp != null)
				{
					// The corner is in the dictionary's bottom-up coordinates, and the flip
					// converts it to the canvas's top-down origin.
					PointF point = GetLowerLeftCorner(dictionary);
					point = FlipPointToCanvas(point, canvas, temp);
					canvas.DrawTemplate(temp, point);
				}
			}
		}

		/// <summary>
		/// PointF is a struct, so only the local copy changes. Y becomes the distance from the
		/// canvas top to the template's top edge. For example, canvas height 842, y 50 and template
		/// height 100 give 842 - 50 - 100 = 692.
		/// </summary>
		private PointF FlipPointToCanvas(PointF point, PdfCanvas canvas, PdfTemplate template)
		{
			point.Y = canvas.Size.Height - point.Y - template.Height;
			return point;
		}

		/// <summary>
		/// Takes the smaller coordinate on each axis, so the rectangle's corners may appear in
		/// either order. For example, [100 200 50 20] gives (50, 20). The method throws
		/// PdfDocumentException when the entry is not an array or has fewer than four items.
		/// </summary>
		private PointF GetLowerLeftCorner(PdfObjectDictionary annotation)
		{
			IEnabledState entry = annotation.GetValue(PdfNamedAction.b("", 16));
			PdfArray2 rect = PdfFileWriter.ResolveObject(entry) as PdfArray2;
			if (rect == null)
			{
				throw new PdfDocumentException(PdfNamedAction.b("{v|~y|p|d||gvqvu|kuepzv|j~uyd~y|Y~bWTHZSNH@DH^S^KS_}t`tv}k~vt~" + "~|uq`v|~y|p|d}~rrup\"ha~uzq~QqqbP{Ar~xESCa~bsCq{Eq|B?xBk`pv|r", 16));
			}
			if (rect.ItemCount() < 4)
			{
				throw new PdfDocumentException(PdfNamedAction.b("{v|~y|p|d||gvqvu|kuepzv|j~uyd~y|Y~bWTHZSNH@DH^S^KS_}t`tv}k~vt~" + "~|uq`v|~y|p|d}~rrup\"ha~uzq~QqqbP{Ar~xESCa~bsCq{Eq|B?xBk`pv|r", 16));
			}
			PdfNumber x1 = rect.GetItem(0) as PdfNumber;
			PdfNumber y1 = rect.GetItem(1) as PdfNumber;
			PdfNumber x2 = rect.GetItem(2) as PdfNumber;
			PdfNumber y2 = rect.GetItem(3) as PdfNumber;
			float x = Math.Min(x1.FloatValue(), x2.FloatValue());
			float y = Math.Min(y1.FloatValue(), y2.FloatValue());
			return new PointF(x, y);
		}

		private SizeF GetPageSize(PdfObjectDictionary annotation)
		{
			return GetContentSize(annotation, PdfNamedAction.b("", 16));
		}

		/// <summary>
		/// Size is the absolute difference of opposite corners, so corner order does not matter.
		/// For example, [100 200 50 20] gives 50 by 180. Missing or short arrays throw
		/// PdfDocumentException, as in GetLowerLeftCorner.
		/// </summary>
		private SizeF GetContentSize(PdfObjectDictionary annotation, string sizekey)
		{
			IEnabledState entry = annotation.GetValue(sizekey);
			PdfArray2 rect = PdfFileWriter.ResolveObject(entry) as PdfArray2;
			if (rect == null)
			{
				throw new PdfDocumentException(PdfNamedAction.b("}k~vt~ppsstf@YwrfkjdXfdYkuepzv_a_krp|wqkvYp{^pexpX~qts`kstdxksykqduepzv~\\aq`pz}taw|uYu~XZu}vr{u_}qekXesTabcYwyvWTHZSNH@DH^S^K" + "S_}t`tv}k~vt~~|uq`v|~y|p|d}~rrup\"ha~uzq~QqqbP{Ar~xESCa~bsCq{Eq|B?xBek~vt~\\WgcjXqp~ppsstf@H", 18));
			}
			if (rect.ItemCount() < 4)
			{
				throw new PdfDocumentException(PdfNamedAction.b("}k~vt~ppsstf@YwrfkjdXfdYkuepzv_a_krp|wqkvYp{^pexpX~qts`kstdxksykqduepzv~\\aq`pz}taw|uYu~XZu}vr{u_}qekXesTabcYwyvWTHZSNH@DH^S^K" + "S_}t`tv}k~vt~~|uq`v|~y|p|d}~rrup\"ha~uzq~QqqbP{Ar~xESCa~bsCq{Eq|B?xBek~vt~\\WgcjXqp~ppsstf@H", 18));
			}
			PdfNumber x1 = rect.GetItem(0) as PdfNumber;
			PdfNumber y1 = rect.GetItem(1) as PdfNumber;
			PdfNumber x2 = rect.GetItem(2) as PdfNumber;
			PdfNumber y2 = rect.GetItem(3) as PdfNumber;
			float x = Math.Abs(x1.FloatValue() - x2.FloatValue());
			float y = Math.Abs(y1.FloatValue() - y2.FloatValue());
			return new SizeF(x, y);
		}

		/// <summary>
		/// Descends two levels through the same key. If the second level is already a stream, it is
		/// used. Otherwise one sub-entry is picked by name: the name comes from the annotation's
		/// entry if present, or else from the first key that GetKeys enumerates. Returns null
		/// whenever a level cannot be resolved.
		/// </summary>
		private PdfTemplate GetPageTemplate(PdfObjectDictionary annotation)
		{
			PdfTemplate temp = null;
			PdfObjectDictionary apDic = PdfFileWriter.ResolveObject(annotation.GetValue(PdfNamedAction.b("", 3))) as PdfObjectDictionary;
			if (apDic == null)
			{
				return temp;
			}
			apDic = PdfFileWriter.ResolveObject(apDic.GetValue(PdfNamedAction.b("", 3))) as PdfObjectDictionary;
			if (apDic == null)
			{
				return temp;
			}
			PdfStream stream = apDic as PdfStream;
			if (stream == null)
			{
				PdfName name = null;
				if (annotation.ContainsName(PdfNamedAction.b("", 3)))
				{
					name = PdfFileWriter.ResolveObject(annotation.GetValue(PdfNamedAction.b("", 3))) as PdfName;
				}
				else
				{
					IEnumerator keys = apDic.GetKeys().GetEnumerator();
					if (keys.MoveNext())
					{
						name = keys.Current as PdfName;
					}
				}
				if (PdfName.NotEqual(name, (PdfName)null))
				{
					stream = PdfFileWriter.ResolveObject(apDic.GetValue(name)) as PdfStream;
				}
			}
			if (stream != null)
			{
				temp = new PdfTemplate(stream);
			}
			return temp;
		}

		/// <summary>
		/// load RTF.
		/// </summary>
		/// <param name="rtf">rtf</param>
		/// <param name="width">the page width of drawing file</param>
		/// <param name="IsSplitLine">whether split the text lines</param>
		public void LoadFromRTF(string rtf, float width, bool IsSplitLine)
		{
			// The RTF is rendered to a metafile of the given width and drawn at the page origin.
			// SplitTextLines controls whether text lines may be split during layout.
			PdfMetafile metafile = (PdfMetafile)PdfImage.FromRtf(rtf,width,PdfImageType.Metafile);
			PdfMetafileLayoutFormat layoutFormat = new PdfMetafileLayoutFormat();
			layoutFormat.SplitTextLines = IsSplitLine;
			metafile.Draw(this, 0f, 0f, layoutFormat);
		}
		/// <summary>
		/// load RTF.
		/// </summary>
		/// <param name="rtf">rtf</param>
		/// <param name="width">the page width of drawing file</param>
		/// <param name="IsSplitLine">whether split the text lines</param>
		/// <param name="point">point</param>
		public void LoadFromRTF(string rtf, float width, bool IsSplitLine, PointF point)
		{
			// Same as the origin overload, except that drawing starts at the given point.
			PdfMetafile metafile = (PdfMetafile)PdfImage.FromRtf(rtf,width,PdfImageType.Metafile);
			PdfMetafileLayoutFormat layoutFormat = new PdfMetafileLayoutFormat();
			layoutFormat.SplitTextLines = IsSplitLine;
			metafile.Draw(this, point.X, point.Y, layoutFormat);
		}
		/// <summary>
		/// load RTF.
		/// </summary>
		/// <param name="rtf">rtf</param>
		/// <param name="width">the page width of drawing file</param>
		/// <param name="height">the page height of drawing file</param>
		/// <param name="IsSplitLine">whether split the text lines</param>
		public void LoadFromRTF(string rtf, float width, float height, bool IsSplitLine)
		{
			// Passing a height as well bounds the rendered metafile in both directions.
			PdfMetafile metafile = (PdfMetafile)PdfImage.FromRtf(rtf,width,height,PdfImageType.Metafile);
			PdfMetafileLayoutFormat layoutFormat = new PdfMetafileLayoutFormat();
			layoutFormat.SplitTextLines = IsSplitLine;
			metafile.Draw(this, 0f, 0f, layoutFormat);
		}
		/// <summary>
		/// load RTF.
		/// </summary>
		/// <param name="rtf">rtf</param>
		/// <param name="width">the page width of drawing file</param>
		/// <param name="height">the page height of drawing file</param>
		/// <param name="IsSplitLine">whether split the text lines</param>
		/// <param name="point">point</param>
		public void LoadFromRTF(string rtf, float width, float height, bool IsSplitLine, PointF point)
		{
			PdfMetafile metafile = (PdfMetafile)PdfImage.FromRtf(rtf,width,height,PdfImageType.Metafile);
			PdfMetafileLayoutFormat layoutFormat = new PdfMetafileLayoutFormat();
			layoutFormat.SplitTextLines = IsSplitLine;
			metafile.Draw(this, point.X, point.Y, layoutFormat);
		}

		/// <summary>
		/// Raises the <see cref="PdfPageBase.BeginSave"/> event.
		/// </summary>
		/// <param name="e">Contains event data.</param>
		protected virtual void OnBeginSave(EventArgs e)
		{
			// Invokes only when at least one handler is subscribed, so raising with no subscribers
			// does nothing.
			if (beginSaveHandler != null)
			{
                this.beginSaveHandler(this, e);
			}
		}

		/// <summary>
		/// A background image takes precedence and returns early, so backgroundColor is painted
		/// only when there is no image. Empty backgroundBounds means fill the whole page. The image
		/// fills Canvas.ClientSize while the color fills Size.
		/// </summary>
		protected void DrawBackground()
		{
			PdfBitmap bitmap;
			PdfBrush brush;
			if (backgroundImage != null)
			{
				bitmap = new PdfBitmap(backgroundImage);
				// The same alpha is passed for both transparency arguments, with normal blending.
				Canvas.SetTransparency(backgroundAlpha, backgroundAlpha, PdfBlendMode.Normal);
				if (backgroundBounds == RectangleF.Empty)
				{
					Canvas.DrawImage(bitmap, new RectangleF(PointF.Empty, Canvas.ClientSize));
				}
				else
				{
					Canvas.DrawImage(bitmap, backgroundBounds);
				}
				return;
			}
			if (backgroundColor != Color.Empty)
			{
				brush = new PdfSolidBrush((PdfRGBColor)backgroundColor);
				Canvas.SetTransparency(backgroundAlpha, backgroundAlpha, PdfBlendMode.Normal);
				if (backgroundBounds == RectangleF.Empty)
				{
					Canvas.DrawRectangle(brush, new RectangleF(PointF.Empty, Size));
				}
				else
				{
					Canvas.DrawRectangle(brush, backgroundBounds);
				}
			}
		}

		#region Events

		/// <summary>
		/// Is called when the page is told to save its contents to the page stream.
		/// </summary>
		/// <remarks>
		/// Useful for drawing backgrounds and foregrounds.
		/// </remarks>
		public event EventHandler BeginSave
		{
			add
			{
				EventHandler OriginalHandler;
				EventHandler UpdatedHandler;

                // Delegates are immutable, so a new combined delegate is built and published only
                // if the field still holds the value just read. If another thread changed the
                // field in between, the loop retries with the fresh value.
                do
                {
                    OriginalHandler = this.beginSaveHandler;
                    UpdatedHandler = (EventHandler)System.Delegate.Combine(OriginalHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref this.beginSaveHandler, UpdatedHandler, OriginalHandler) != OriginalHandler);
			}
			remove
			{
				EventHandler OriginalHandler;
				EventHandler UpdatedHandler;

                // This is the same compare-and-swap retry as add, but it uses Delegate.Remove
                // instead of Combine.
                do
                {
                    OriginalHandler = this.beginSaveHandler;
                    UpdatedHandler = (EventHandler)System.Delegate.Remove(OriginalHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref this.beginSaveHandler, UpdatedHandler, OriginalHandler) != OriginalHandler);
			}
		}
		#endregion

		/// <summary>
		/// Orders strings by the integer before the first '|', so "12|a" sorts after "3|b"
		/// numerically, not lexically. Equal leading numbers give 0 whatever follows. A leading
		/// part that is not a number makes Convert.ToInt32 throw FormatException.
		/// </summary>
		private static int CompareLeadingNumbers(string first, string second)
		{
			int x = Convert.ToInt32(first.Split('|')[0]);
			int y = Convert.ToInt32(second.Split('|')[0]);
			if (x != y)
			{
				if (x < y)
				{
					return -1;
				}
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Runs once per type, before first use. It sets shared static state for every page
		/// instance rather than per page.
		/// </summary>
		static PdfPageBase()
		{
			AnnotationsInitialized = false;
			ImageCache = new Dictionary<PdfName, IEnabledState>();
		}
    }
}
