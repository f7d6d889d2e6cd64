/*
 * Groups page elements into one text line and keeps two extra collections beside the main
 * sequence: leadingPieces, filled by CollectLeading and flagged by hasTrailing, and
 * trailingPieces, filled by CollectTrailing and flagged by hasLeading. Each change to the contents
 * calls UpdateBounds, which rebuilds layoutBounds over those side pieces, and resets fontStyle to
 * Undefined so that Style recomputes it on the next read. BuildSegments turns the line's images
 * into position-sorted text fragments and joins neighbouring ones into runs, with spacing between
 * them and inline elements as breaks. Location and AppendElement act on the main sequence and on
 * both side collections together.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal partial class TextLine : ElementSequence
	{
		/// <summary>
		/// Copies each item of the source into this line and updates the bounds after every item.
		/// </summary>
		internal TextLine(ElementSequence source)
		{
			for (int i = 0; i < source.Count(); i++)
			{
				AddElement(source.ItemAt(i));
				UpdateBounds();
			}
			// Undefined marks the style as not yet computed, so the Style getter runs ComputeStyle
			// on first read.
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}

		internal TextLine(ElementCollection elements)
		{
			foreach (IPageElement pageElement in elements)
			{
				// Only the element that each wrapper holds is stored, not the wrapper itself.
				AddElement(pageElement.GetElement());
				pageElement.GetBounds();
				UpdateBounds();
			}
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}

		internal TextLine(ArrayList elements)
			: base(elements)
		{
			UpdateBounds();
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}

		internal TextLine(ImageElement element)
			: base((CollectionEnumeratorBase)element)
		{
			UpdateBounds();
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}

		/// <summary>
		/// Draws the base content and a frame around the whole line, then each side collection that
		/// exists with a frame in its own pen; the flag checked before each block matches the
		/// collection drawn there.
		/// </summary>
		internal override void AppendElement(Canvas canvas)
		{
			base.AppendElement(canvas);
			ElementWriter.DrawFrame(canvas, Bounds, ElementWriter.LinePen);
			if (hasLeading)
			{
				((CollectionEnumeratorBase)trailingPieces).AppendElement(canvas);
				ElementWriter.DrawFrame(canvas, trailingPieces.Bounds, ElementWriter.TrailingPen);
			}
			if (hasTrailing)
			{
				((CollectionEnumeratorBase)leadingPieces).AppendElement(canvas);
				ElementWriter.DrawFrame(canvas, leadingPieces.Bounds, ElementWriter.LeadingPen);
			}
		}

		/// <summary>
		/// Merges the given element into this line and returns whether it was taken. Images and
		/// inline elements go to the base method, whose result is ignored, so they still return
		/// true. Another TextLine brings its main items and both side collections. Any other
		/// sequence or array adds its held elements. Anything else returns false and leaves the
		/// bounds and style as they were.
		/// </summary>
		internal override bool ShouldSplit(CollectionEnumeratorBase element)
		{
			bool result = true;
			if (element is ImageElement || element is InlineElement)
			{
				base.ShouldSplit(element);
			}
			else
			{
				TextLine line = element as TextLine;
				if (line != null)
				{
					for (int i = 0; i < line.Count(); i++)
					{
						AddElement(line.ItemAt(i));
					}
					if (line.hasLeading)
					{
						// The other line's trailing pieces pass through CollectTrailing so they
						// land in this line's trailingPieces and set hasLeading here too.
						for (int j = 0; j < line.trailingPieces.Count(); j++)
						{
							CollectTrailing(line.trailingPieces.ItemAt(j));
						}
					}
					if (line.hasTrailing)
					{
						for (int k = 0; k < line.leadingPieces.Count(); k++)
						{
							CollectLeading(line.leadingPieces.ItemAt(k));
						}
					}
				}
				else
				{
					ElementSequence sequence = element as ElementSequence;
					if (sequence != null)
					{
						foreach (IPageElement item in sequence)
						{
							AddElement(item.GetElement());
						}
					}
					else
					{
						ElementArray elementArray = element as ElementArray;
						if (elementArray != null)
						{
							foreach (IPageElement item2 in elementArray)
							{
								AddElement(item2.GetElement());
							}
						}
						else
						{
							result = false;
						}
					}
				}
			}
			if (result)
			{
				UpdateBounds();
				fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
			}
			return result;
		}

		/// <summary>
		/// Creates leadingPieces on first use and sets hasTrailing, which guards every later read
		/// of leadingPieces. A TextLine is flattened, so its main items and both of its side
		/// collections all go into this one collection. An image is added as it is. Any other type
		/// throws before the bounds are touched.
		/// </summary>
		internal void CollectLeading(CollectionEnumeratorBase element)
		{
			if (leadingPieces == null)
			{
				leadingPieces = new ElementSequence();
			}
			hasTrailing = true;
			if (element is TextLine)
			{
				TextLine line = (TextLine)element;
				for (int i = 0; i < line.Count(); i++)
				{
					leadingPieces.AddElement(line.ItemAt(i));
				}
				if (line.hasLeading)
				{
					for (int j = 0; j < line.trailingPieces.Count(); j++)
					{
						leadingPieces.AddElement(line.trailingPieces.ItemAt(j));
					}
				}
				if (line.hasTrailing)
				{
					for (int k = 0; k < line.leadingPieces.Count(); k++)
					{
						leadingPieces.AddElement(line.leadingPieces.ItemAt(k));
					}
				}
			}
			else if (element is ImageElement)
			{
				leadingPieces.AddElement(element);
			}
			else
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 14));
			}
			UpdateBounds();
		}

		/// <summary>
		/// Mirror of CollectLeading that fills trailingPieces and sets hasLeading.
		/// </summary>
		internal void CollectTrailing(CollectionEnumeratorBase element)
		{
			if (trailingPieces == null)
			{
				trailingPieces = new ElementSequence();
			}
			hasLeading = true;
			if (element is TextLine)
			{
				TextLine line = (TextLine)element;
				for (int i = 0; i < line.Count(); i++)
				{
					trailingPieces.AddElement(line.ItemAt(i));
				}
				if (line.hasLeading)
				{
					for (int j = 0; j < line.trailingPieces.Count(); j++)
					{
						trailingPieces.AddElement(line.trailingPieces.ItemAt(j));
					}
				}
				if (line.hasTrailing)
				{
					for (int k = 0; k < line.leadingPieces.Count(); k++)
					{
						trailingPieces.AddElement(line.leadingPieces.ItemAt(k));
					}
				}
			}
			else if (element is ImageElement)
			{
				trailingPieces.AddElement(element);
			}
			else
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 14));
			}
			UpdateBounds();
		}

		/// <summary>
		/// Rebuilds layoutBounds and widens it over the side pieces. Leading pieces can move the
		/// top, left and right edges, but not the bottom. Trailing pieces can push the bottom, left
		/// and right edges, but not the top.
		/// </summary>
		private void UpdateBounds()
		{
			base.Invalidate();
			layoutBounds = RectangleProvider.Create();
			if (hasTrailing)
			{
				for (int i = 0; i < leadingPieces.Count(); i++)
				{
					RectangleF pieceBounds = leadingPieces.ItemAt(i).Bounds;
					if (layoutBounds.Top > pieceBounds.Top)
					{
						// Moving the top up while growing the height keeps the bottom fixed: with
						// Top 100 and Height 20, a piece at Top 90 gives Height 30 and Y 90, so
						// the bottom stays at 120.
						layoutBounds.Height += layoutBounds.Top - pieceBounds.Top;
						layoutBounds.Y = pieceBounds.Y;
					}
					if (layoutBounds.Left > pieceBounds.Left)
					{
						layoutBounds.Width += layoutBounds.Left - pieceBounds.Left;
						layoutBounds.X = pieceBounds.X;
					}
					if (layoutBounds.Right < pieceBounds.Right)
					{
						layoutBounds.Width += pieceBounds.Right - layoutBounds.Right;
					}
				}
			}
			if (hasLeading)
			{
				for (int j = 0; j < trailingPieces.Count(); j++)
				{
					RectangleF pieceBounds = trailingPieces.ItemAt(j).Bounds;
					if (layoutBounds.Bottom < pieceBounds.Bottom)
					{
						layoutBounds.Height += pieceBounds.Bottom - layoutBounds.Bottom;
					}
					if (layoutBounds.Left > pieceBounds.Left)
					{
						layoutBounds.Width += layoutBounds.Left - pieceBounds.Left;
						layoutBounds.X = pieceBounds.X;
					}
					if (layoutBounds.Right < pieceBounds.Right)
					{
						layoutBounds.Width += pieceBounds.Right - layoutBounds.Right;
					}
				}
			}
		}

		/// <summary>
		/// Finds the style that holds most of the line's characters. It counts the characters of
		/// each item under Regular, Bold and Italic and divides each count by the total. Every
		/// style whose share is above spaceThreshold is ORed into fontStyle. Example: 8 of 10
		/// characters bold gives 0.8, so Bold is set. Bold and italic overlap, so more than one
		/// flag can be set.
		/// </summary>
		private void ComputeStyle()
		{
			float[] array = new float[3];
			int num = 0;
			for (int i = 0; i < Count(); i++)
			{
				num += ItemAt(i).Text.Length;
				if ((ItemAt(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
				{
					array[1] += ItemAt(i).Text.Length;
				}
				if ((ItemAt(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
				{
					array[2] += ItemAt(i).Text.Length;
				}
				if ((ItemAt(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
				{
					array[0] += ItemAt(i).Text.Length;
				}
			}
			for (int j = 0; j < 3; j++)
			{
				// When no item has text the total is zero and each share becomes NaN; NaN fails
				// every comparison below, so the style ends up Mixed.
				array[j] /= num;
			}
			bool flag = false;
			int num3 = 0;
			while (num3 < 3)
			{
				int num4 = num3;
				if (array[num3] > spaceThreshold)
				{
					switch (num4)
					{
					case 0:
						fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
						flag = true;
						break;
					case 1:
						fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
						flag = true;
						break;
					case 2:
						fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
						flag = true;
						break;
					}
				}
				num3++;
			}
			// No style above the threshold means the line is Mixed.
			if (!flag)
			{
				fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
			}
		}

		internal override System.Drawing.RectangleF Bounds
		{
			get { return layoutBounds; }
		}

		/// <summary>
		/// Returns an empty list when all children are empty. Otherwise it walks the sorted
		/// fragments and builds text in stringBuilder. Each fragment adds the previous fragment's
		/// text and the spacing for the gap between them. When a fragment does not continue the
		/// previous one, the collected text and the added spacing count go to the previous
		/// fragment, which is then output. An inline element closes the open run and is output
		/// itself. The last open fragment is always added at the end.
		/// </summary>
		internal ArrayList BuildSegments(bool useFontMetrics, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float left, float tolerance)
		{
			ArrayList arrayList = new ArrayList();
			if (AllChildrenEmpty())
			{
				return arrayList;
			}
			ArrayList fragments = CollectFragments(useFontMetrics);
			StringBuilder stringBuilder = new StringBuilder(Count());
			TextFragment current = null;
			TextFragment previous = null;
			int num = 0;
			float num2 = 0f;
			for (int i = 0; i < fragments.Count; i++)
			{
				TextFragment fragment = fragments[i] as TextFragment;
				if (fragment != null)
				{
					if (i == 0)
					{
						// Only the first fragment gets spacing measured from the caller's left
						// margin, so the line's indent becomes leading spaces.
						string text = fragment.GetSpacing(left, tolerance, ref num2);
						if (text.Length > 0)
						{
							fragment.SetText(text + fragment.GetText());
						}
					}
					if (current != null)
					{
						stringBuilder.Append(current.GetText());
						string text2 = fragment.GetSpacing(current.GetX() + current.GetSize().Width, tolerance, ref num2);
						// num counts the spacing characters added to the run so far; they are
						// added to the char count of the fragment that gets flushed.
						num += text2.Length;
						if (text2.Length > 0)
						{
							stringBuilder.Append(text2);
						}
						if (!fragment.IsContinuationOf(current))
						{
							current.SetText(stringBuilder.ToString());
							current.SetCharCount(current.GetCharCount() + num);
							stringBuilder.Length = 0;
							num = 0;
							if (current.GetScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
							{
								// A run that ends in a superscript or subscript fragment takes its
								// placement from the fragment that follows it.
								current.SetPlacement(fragment.GetPlacement());
							}
							arrayList.Add(current);
						}
					}
				}
				else
				{
					InlineElement element = fragments[i] as InlineElement;
					if (element != null)
					{
						if (current != null)
						{
							stringBuilder.Append(current.GetText());
							if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Contextual)
							{
								StringBuilder spaces = new StringBuilder();
								// In Contextual mode the space count comes from the gap between
								// right edges divided by the current character width. Gap 14 and
								// width 5 give 2.8: floor 2, remainder 0.8 above 0.6, so 3 spaces.
								// A gap of 11.5 gives 2.3, so 2 spaces.
								float gap = element.Bounds.Right - current.GetBounds().Right;
								double ratio = gap / current.GetCharWidth();
								if (ratio > 0.6f)
								{
									int whole = (int)Math.Floor(ratio);
									int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
									for (int j = 0; j < count; j++)
									{
										spaces.Append(' ');
									}
								}
								stringBuilder.Append(spaces.ToString());
							}
							current.SetText(stringBuilder.ToString());
							current.SetCharCount(current.GetCharCount() + num);
							if (current.GetScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
							{
								current.SetPlacement(fragment.GetPlacement());
							}
							arrayList.Add(current);
						}
						// Clearing both references starts a new run after the inline element.
						// Because fragment is null here, the assignment below leaves current null
						// as well.
						previous = null;
						current = null;
						arrayList.Add(element);
						stringBuilder.Length = 0;
						num = 0;
					}
				}
				if (current != null)
				{
					previous = current;
				}
				current = fragment;
			}
			if (current == null)
			{
				return arrayList;
			}
			// Leftover text joins the final fragment, with the spacing between the previous
			// fragment and the end of the current one placed between them. When that spacing
			// matches the PdfNamedAction.b value, one more character is counted.
			if (stringBuilder.Length != 0 && previous != null)
			{
				string text3 = previous.GetSpacing(current.GetX() + current.GetSize().Width, tolerance, ref num2);
				if (text3 == LanvoDex.Actions.PdfNamedAction.b("", 10))
				{
					num++;
				}
				current.SetCharCount(current.GetCharCount() + num);
				current.SetText(string.Concat(stringBuilder.ToString(), text3, current.GetText()));
			}
			arrayList.Add(current);
			return arrayList;
		}

		/// <summary>
		/// Wraps each image in a TextFragment marked by where it came from: leadingPieces gives
		/// Superscript, trailingPieces gives Subscript, and the main sequence gives Regular. Inline
		/// elements from the main sequence are kept as they are. Sorting with sortComparer lets
		/// BuildSegments treat the list in reading order.
		/// </summary>
		private ArrayList CollectFragments(bool useFontMetrics)
		{
			ArrayList arrayList = new ArrayList();
			if (hasTrailing)
			{
				foreach (IPageElement pageElement in leadingPieces)
				{
					ImageElement image = pageElement.GetElement() as ImageElement;
					if (image != null)
					{
						arrayList.Add(new TextFragment(image, useFontMetrics, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
					}
				}
			}
			if (hasLeading)
			{
				foreach (IPageElement pageElement2 in trailingPieces)
				{
					ImageElement image2 = pageElement2.GetElement() as ImageElement;
					if (image2 != null)
					{
						arrayList.Add(new TextFragment(image2, useFontMetrics, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
					}
				}
			}
			foreach (IPageElement pageElement3 in this)
			{
				ImageElement image3 = pageElement3.GetElement() as ImageElement;
				if (image3 != null)
				{
					arrayList.Add(new TextFragment(image3, useFontMetrics, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
				}
				else
				{
					InlineElement inlineElement = pageElement3.GetElement() as InlineElement;
					if (inlineElement != null)
					{
						arrayList.Add(inlineElement);
					}
				}
			}
			arrayList.Sort(sortComparer);
			return arrayList;
		}

		/// <summary>
		/// Returns only the side pieces, trailingPieces first and then leadingPieces; the main
		/// sequence is not included.
		/// </summary>
		internal ElementCollection AllElements
		{
			get
			{
				ElementCollection collection = new ElementCollection();
				if (hasLeading)
				{
					foreach (IPageElement pageElement in trailingPieces)
					{
						collection.Add(pageElement);
					}
				}
				if (hasTrailing)
				{
					foreach (IPageElement pageElement2 in leadingPieces)
					{
						collection.Add(pageElement2);
					}
				}
				return collection;
			}
		}

		internal override string Text
		{
			get
			{
				// With side pieces present, the main items and both side collections are put
				// together and ordered by LineAligner.Arrange before their texts are joined. A
				// constant suffix then closes the line.
				if (hasLeading || hasTrailing)
				{
					ArrayList arrayList = new ArrayList();
					for (int i = 0; i < Count(); i++)
					{
						arrayList.Add(ItemAt(i));
					}
					if (hasLeading)
					{
						for (int j = 0; j < trailingPieces.Count(); j++)
						{
							arrayList.Add(trailingPieces.ItemAt(j));
						}
					}
					if (hasTrailing)
					{
						for (int k = 0; k < leadingPieces.Count(); k++)
						{
							arrayList.Add(leadingPieces.ItemAt(k));
						}
					}
					LineAligner.Arrange(arrayList);
					StringBuilder stringBuilder = new StringBuilder();
					for (int m = 0; m < arrayList.Count; m++)
					{
						stringBuilder.Append(((CollectionEnumeratorBase)arrayList[m]).Text);
					}
					stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 12));
					return stringBuilder.ToString();
				}
				return base.Text;
			}
		}

		/// <summary>
		/// Computed lazily and cached until a change resets it to Undefined.
		/// </summary>
		internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
		{
			get
			{
				if (fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
				{
					ComputeStyle();
				}
				return fontStyle;
			}
		}

		internal override System.Drawing.PointF Location
		{
			get
			{
				// The main sequence comes first; an empty line falls back to its first trailing
				// piece, then its first leading piece, and throws when all three are empty.
				if (Count() != 0)
				{
					return base.Location;
				}
				if (hasLeading)
				{
					return trailingPieces.ItemAt(0).Location;
				}
				if (hasTrailing)
				{
					return leadingPieces.ItemAt(0).Location;
				}
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 6));
			}
			set
			{
				// The delta is measured from the main sequence's location. Every collection and
				// layoutBounds shift by that same delta, so the bounds stay right without calling
				// UpdateBounds. Example: moving from (10,20) to (15,18) shifts everything by
				// (5,-2).
				PointF pointF = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
				Offset(pointF);
				if (hasLeading)
				{
					trailingPieces.Offset(pointF);
				}
				if (hasTrailing)
				{
					leadingPieces.Offset(pointF);
				}
				layoutBounds.X += pointF.X;
				layoutBounds.Y += pointF.Y;
			}
		}

		internal bool HasLeading
		{
			get { return hasLeading; }
		}

		internal bool HasTrailing
		{
			get { return hasTrailing; }
		}

		static TextLine()
		{
			// spaceThreshold is the share of characters a style must exceed in ComputeStyle;
			// sortComparer orders the list in CollectFragments.
			spaceThreshold = 0.7f;
			sortComparer = TextFragment.CreateComparer();
		}
	}
