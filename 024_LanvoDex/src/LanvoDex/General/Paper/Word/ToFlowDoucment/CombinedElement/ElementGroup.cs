/*
 * Groups layout elements (text runs and embedded objects) into one unit that carries a main list
 * plus optional leading items (treated as superscript) and trailing items (treated as subscript).
 * Add, AddToLeading and AddToTrailing flatten nested groups, lists and sequences into these lists,
 * and each refreshes the cached bounds through UpdateBounds. GetLineWords turns the whole group
 * into position-sorted LineWord objects and object elements, merging runs that belong to the same
 * word and inserting spacing. Style lazily classifies the dominant font style from character
 * counts, and SetLocation shifts every list together with the cached bounds.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
namespace LanvoDex.General.Paper.Word.ToFlowDoucment.CombinedElement
{
	internal class ElementGroup : ElementList
	{
		/// <summary>
		/// Share of the group's characters, between 0 and 1, that a style must exceed before
		/// ComputeStyle reports it; set to 0.7 in the static constructor.
		/// </summary>
		private static float spaceThreshold;

		/// <summary>
		/// Orders the mixed LineWord and ObjectElement list in CollectWords; it comes from
		/// LineWord.CreateComparer.
		/// </summary>
		private static IComparer positionComparer;

		/// <summary>
		/// Set to true only by AddToLeading and never cleared here; it guards every access to
		/// leadingItems, which stays null until then.
		/// </summary>
		private bool hasLeadingPart;

		/// <summary>
		/// Set to true only by AddToTrailing and never cleared here; it guards every access to
		/// trailingItems, which stays null until then.
		/// </summary>
		private bool hasTrailingPart;

		private ElementList leadingItems;

		private ElementList trailingItems;

		/// <summary>
		/// Cached union of the main items' box with the leading and trailing items, rebuilt by
		/// UpdateBounds and shifted in place by SetLocation.
		/// </summary>
		private RectangleF bounds;

		private FontStyle fontStyle;

		internal ElementGroup(ElementList elements)
		{
			for (int i = 0; i < elements.GetCount(); i++)
			{
				this.Add(elements.GetItem(i));
				this.UpdateBounds();
			}
			this.fontStyle = (FontStyle.Undefined);
		}

		internal ElementGroup(ElementItemList items)
		{
			// Each wrapper is released once its element has been copied into this group.
			foreach (ElementWrapper current in items)
			{
				this.Add(current.GetElement());
				current.Release();
				this.UpdateBounds();
			}
			this.fontStyle = (FontStyle.Undefined);
		}

		internal ElementGroup(ArrayList elements): base(elements)
		{
			this.UpdateBounds();
			this.fontStyle = (FontStyle.Undefined);
		}

		internal ElementGroup(TextRun run): base(run)
		{
			this.UpdateBounds();
			this.fontStyle = (FontStyle.Undefined);
		}

		/// <summary>
		/// Draws the main elements and the group box first, then each part with its own box colour,
		/// so part boxes are drawn over the group box.
		/// </summary>
		internal override void Draw(RenderContext2 context)
		{
			base.DrawElements(context);
			RenderHelper.DrawBox(context, this.Bounds(), RenderHelper.GroupColor);
			if (this.hasTrailingPart)
			{
				this.trailingItems.Draw(context);
				RenderHelper.DrawBox(context, this.trailingItems.Bounds(), RenderHelper.TrailingColor);
			}
			if (this.hasLeadingPart)
			{
				this.leadingItems.Draw(context);
				RenderHelper.DrawBox(context, this.leadingItems.Bounds(), RenderHelper.LeadingColor);
			}
		}

		/// <summary>
		/// Text runs and objects are stored directly, while groups, lists and sequences are
		/// flattened element by element; any other element type returns false and leaves the group
		/// unchanged.
		/// </summary>
		internal override bool Add(LayoutElement element)
		{
			if (element is TextRun || element is ObjectElement)
			{
				base.Add(element);
			}
			else
			{
				ElementGroup group = element as ElementGroup;
				if (group != null)
				{
					for (int i = 0; i < group.GetCount(); i++)
					{
						this.Add(group.GetItem(i));
					}
					// A nested group's subscript and superscript items keep their role by going
					// into this group's trailing and leading lists.
					if (group.hasTrailingPart)
					{
						for (int j = 0; j < group.trailingItems.GetCount(); j++)
						{
							this.AddToTrailing(group.trailingItems.GetItem(j));
						}
					}
					if (group.hasLeadingPart)
					{
						for (int k = 0; k < group.leadingItems.GetCount(); k++)
						{
							this.AddToLeading(group.leadingItems.GetItem(k));
						}
					}
				}
				else
				{
					ElementList list = element as ElementList;
					if (list != null)
					{
						foreach (ElementWrapper item in list)
						{
							this.Add(item.GetElement());
						}
					}
					else
					{
						ElementSequence sequence = element as ElementSequence;
						if (sequence == null)
						{
							return false;
						}
						foreach (ElementWrapper item in sequence)
						{
							this.Add(item.GetElement());
						}
					}
				}
			}
			this.UpdateBounds();
			// Resetting the style makes Style recompute it from the new contents.
			this.fontStyle = (FontStyle.Undefined);
			return true;
		}

		/// <summary>
		/// Accepts only a TextRun or an ElementGroup and throws InvalidOperationException for
		/// anything else; a group's main, trailing and leading items all end up in leadingItems, so
		/// their distinction is lost.
		/// </summary>
		internal void AddToLeading(LayoutElement element)
		{
			this.hasLeadingPart = true;
			if (this.leadingItems == null)
			{
				this.leadingItems = new ElementList();
			}
			if (element is TextRun)
			{
				this.leadingItems.Add(element);
			}
			else
			{
				if (!(element is ElementGroup))
				{
					throw new InvalidOperationException();
				}
				ElementGroup group = (ElementGroup)element;
				for (int j = 0; j < group.GetCount(); j++)
				{
					this.leadingItems.Add(group.GetItem(j));
				}
				if (group.hasTrailingPart)
				{
					for (int i = 0; i < group.trailingItems.GetCount(); i++)
					{
						this.leadingItems.Add(group.trailingItems.GetItem(i));
					}
				}
				if (group.hasLeadingPart)
				{
					for (int k = 0; k < group.leadingItems.GetCount(); k++)
					{
						this.leadingItems.Add(group.leadingItems.GetItem(k));
					}
				}
			}
			this.UpdateBounds();
		}

		/// <summary>
		/// Mirrors AddToLeading, except that every item of a nested group lands in trailingItems.
		/// </summary>
		internal void AddToTrailing(LayoutElement element)
		{
			this.hasTrailingPart = true;
			if (this.trailingItems == null)
			{
				this.trailingItems = new ElementList();
			}
			if (element is TextRun)
			{
				this.trailingItems.Add(element);
			}
			else
			{
				if (!(element is ElementGroup))
				{
					throw new InvalidOperationException();
				}
				ElementGroup group = (ElementGroup)element;
				for (int j = 0; j < group.GetCount(); j++)
				{
					this.trailingItems.Add(group.GetItem(j));
				}
				if (group.hasTrailingPart)
				{
					for (int i = 0; i < group.trailingItems.GetCount(); i++)
					{
						this.trailingItems.Add(group.trailingItems.GetItem(i));
					}
				}
				if (group.hasLeadingPart)
				{
					for (int k = 0; k < group.leadingItems.GetCount(); k++)
					{
						this.trailingItems.Add(group.leadingItems.GetItem(k));
					}
				}
			}
			this.UpdateBounds();
		}

		/// <summary>
		/// Starts from the main items' computed bounds and grows the rectangle outward; leading
		/// items can extend it left, right and upward, and trailing items left, right and downward.
		/// For example, a main box spanning Y 10 to 20 with a leading item whose top is 6 becomes Y
		/// 6 with height 14.
		/// </summary>
		private void UpdateBounds()
		{
			base.CalculateBounds();
			this.bounds = this.baseBounds.ToRectangleF();
			if (this.hasLeadingPart)
			{
				int i = 0;
				while (i < this.leadingItems.GetCount())
				{
					if (this.bounds.Left > this.leadingItems.GetItem(i).Bounds().Left)
					{
						this.bounds.Width = this.bounds.Width + (this.bounds.X - this.leadingItems.GetItem(i).Bounds().Left);
						this.bounds.X = this.leadingItems.GetItem(i).Bounds().X;
					}
					if (this.bounds.Right < this.leadingItems.GetItem(i).Bounds().Right)
					{
						this.bounds.Width = this.bounds.Width + (this.leadingItems.GetItem(i).Bounds().Right - this.bounds.Right);
					}
					if (this.bounds.Top > this.leadingItems.GetItem(i).Bounds().Top)
					{
						this.bounds.Height = this.bounds.Height + (this.bounds.Top - this.leadingItems.GetItem(i).Bounds().Top);
						this.bounds.Y = this.leadingItems.GetItem(i).Bounds().Y;
					}
					i++;
				}
			}
			if (this.hasTrailingPart)
			{
				int j = 0;
				while (j < this.trailingItems.GetCount())
				{
					if (this.bounds.Left > this.trailingItems.GetItem(j).Bounds().Left)
					{
						this.bounds.Width = this.bounds.Width + (this.bounds.Left - this.trailingItems.GetItem(j).Bounds().Left);
						this.bounds.X = this.trailingItems.GetItem(j).Bounds().X;
					}
					if (this.bounds.Right < this.trailingItems.GetItem(j).Bounds().Right)
					{
						this.bounds.Width = this.bounds.Width + (this.trailingItems.GetItem(j).Bounds().Right - this.bounds.Right);
					}
					if (this.bounds.Bottom < this.trailingItems.GetItem(j).Bounds().Bottom)
					{
						this.bounds.Height = this.bounds.Height + (this.trailingItems.GetItem(j).Bounds().Bottom - this.bounds.Bottom);
					}
					j++;
				}
			}
		}

		/// <summary>
		/// Counts characters per style flag, so a run that is both bold and italic adds its length
		/// to both counts. For example, with 10 characters of which 8 are bold, the bold share is
		/// 0.8 &gt; 0.7 and Bold is set, while a regular share of 0.2 adds nothing; if no share
		/// exceeds the threshold, the style becomes Mixed.
		/// </summary>
		private void ComputeStyle()
		{
			float[] shares = new float[3];
			int totalLength = 0;
			for (int i = 0; i < this.GetCount(); i++)
			{
				if ((base.GetItem(i).Style() & FontStyle.Regular) == FontStyle.Regular)
				{
					shares[0] += (float)base.GetItem(i).Text().Length;
				}
				if ((base.GetItem(i).Style() & FontStyle.Bold) == FontStyle.Bold)
				{
					shares[1] += (float)base.GetItem(i).Text().Length;
				}
				if ((base.GetItem(i).Style() & FontStyle.Italic) == FontStyle.Italic)
				{
					shares[2] += (float)base.GetItem(i).Text().Length;
				}
				totalLength += base.GetItem(i).Text().Length;
			}
			for (int j = 0; j < 3; j++)
			{
				shares[j] /= (float)totalLength;
			}
			bool found = false;
			for (int k = 0; k < 3; k++)
			{
				if (shares[k] > spaceThreshold)
				{
					if (k == 0)
					{
						this.fontStyle |= FontStyle.Regular;
					}
					else if (k == 1)
					{
						this.fontStyle |= FontStyle.Bold;
					}
					else
					{
						this.fontStyle |= FontStyle.Italic;
					}
					found = true;
				}
			}
			if (!found)
			{
				this.fontStyle = FontStyle.Mixed;
			}
		}

		internal override RectangleF Bounds()
		{
			return this.bounds;
		}

		/// <summary>
		/// Walks the position-sorted words, buffering each word's text plus its computed gap in
		/// pending until the next word is no longer the same word. The buffer is then written into
		/// the last word, which is emitted. The offset value is threaded by ref through every
		/// GetSpacing call, so spacing depends on all earlier calls. An empty group returns an
		/// empty list.
		/// </summary>
		internal ArrayList GetLineWords(bool exact, RecognitionMode mode, float lineLeft, float spaceWidth)
		{
			ArrayList result = new ArrayList();
			if (this.IsEmpty())
			{
				return result;
			}
			ArrayList words = this.CollectWords(exact);
			StringBuilder pending = new StringBuilder(this.GetCount());
			LineWord current = null;
			LineWord previous = null;
			int spaceCount = 0;
			float offset = 0f;
			for (int i = 0; i < words.Count; i++)
			{
				LineWord word = words[i] as LineWord;
				if (word != null)
				{
					// Only the first word gets spacing measured from the line's left edge,
					// lineLeft.
					if (i == 0)
					{
						string leading = word.GetSpacing(lineLeft, spaceWidth, ref offset);
						if (leading.Length > 0)
						{
							word.SetText(leading + word.GetText());
						}
					}
					if (current != null)
					{
						pending.Append(current.GetText());
						string gap = word.GetSpacing(current.GetLeft() + current.GetSize().Width, spaceWidth, ref offset);
						spaceCount += gap.Length;
						if (gap.Length > 0)
						{
							pending.Append(gap);
						}
						if (!word.IsSameWord(current))
						{
							current.SetText(pending.ToString());
							current.SetSpaceCount(current.GetSpaceCount() + spaceCount);
							pending.Length = 0;
							spaceCount = 0;
							// A superscript or subscript word takes the baseline of the word that
							// follows it.
							if (current.GetScriptState() != SuperscriptStateEnum.Regular)
							{
								current.SetBaseline(word.GetBaseline());
							}
							result.Add(current);
						}
					}
				}
				else
				{
					ObjectElement element = words[i] as ObjectElement;
					if (element != null)
					{
						if (current != null)
						{
							pending.Append(current.GetText());
							// In the default recognition mode, the gap before an object is
							// converted to spaces by dividing the distance by the word's space
							// width. For example, a distance of 25 with width 10 gives ratio 2.5
							// and two spaces, while 27 gives 2.7 and, since the fraction 0.7
							// exceeds 0.6, three spaces.
							if (mode == default(RecognitionMode))
							{
								StringBuilder spaces = new StringBuilder();
								float distance = element.Bounds().Right - current.GetBounds().Right;
								float width = current.GetSpaceWidth();
								double ratio = distance / width;
								if (ratio > 0.6000000238418579)
								{
									int whole = (int)Math.Floor(ratio);
									int count = (ratio - whole > 0.6000000238418579) ? (whole + 1) : whole;
									for (int k = 0; k < count; k++)
									{
										spaces.Append(' ');
									}
								}
								pending.Append(spaces.ToString());
							}
							current.SetText(pending.ToString());
							current.SetSpaceCount(current.GetSpaceCount() + spaceCount);
							if (current.GetScriptState() != SuperscriptStateEnum.Regular)
							{
								current.SetBaseline(word.GetBaseline());
							}
							result.Add(current);
						}
						// An object ends any word in progress, so buffering restarts after it.
						previous = null;
						current = null;
						result.Add(element);
						pending.Length = 0;
						spaceCount = 0;
					}
				}
				if (current != null)
				{
					previous = current;
				}
				current = word;
			}
			// The last word is always emitted; leftover buffered text is placed in front of it,
			// together with a gap measured from the previous word.
			if (current != null)
			{
				if (pending.Length != 0 && previous != null)
				{
					string gap = previous.GetSpacing(current.GetLeft() + current.GetSize().Width, spaceWidth, ref offset);
					if (gap == PdfNamedAction.b("", 0))
					{
						spaceCount++;
					}
					current.SetSpaceCount(current.GetSpaceCount() + spaceCount);
					current.SetText(pending.ToString() + gap + current.GetText());
				}
				result.Add(current);
			}
			return result;
		}

		/// <summary>
		/// Text runs from the leading part become superscript words, runs from the trailing part
		/// become subscript words, and runs from the main list become regular words. Main-list
		/// objects are kept as they are, while non-text items in the two parts are dropped. The
		/// result is sorted by position.
		/// </summary>
		private ArrayList CollectWords(bool exact)
		{
			ArrayList words = new ArrayList();
			if (this.hasLeadingPart)
			{
				foreach (ElementWrapper item in this.leadingItems)
				{
					TextRun run = item.GetElement() as TextRun;
					if (run != null)
					{
						words.Add(new LineWord(run, exact, SuperscriptStateEnum.Superscript));
					}
				}
			}
			if (this.hasTrailingPart)
			{
				foreach (ElementWrapper item in this.trailingItems)
				{
					TextRun run = item.GetElement() as TextRun;
					if (run != null)
					{
						words.Add(new LineWord(run, exact, SuperscriptStateEnum.Subscript));
					}
				}
			}
			foreach (ElementWrapper item in this)
			{
				TextRun run = item.GetElement() as TextRun;
				if (run != null)
				{
					words.Add(new LineWord(run, exact, SuperscriptStateEnum.Regular));
				}
				else
				{
					ObjectElement element = item.GetElement() as ObjectElement;
					if (element != null)
					{
						words.Add(element);
					}
				}
			}
			words.Sort(positionComparer);
			return words;
		}

		/// <summary>
		/// Returns only the trailing and then the leading wrappers; the main list's items are not
		/// included.
		/// </summary>
		internal ElementItemList AllElements()
		{
			ElementItemList items = new ElementItemList();
			if (this.hasTrailingPart)
			{
				foreach (ElementWrapper current in this.trailingItems)
				{
					items.Add(current);
				}
			}
			if (this.hasLeadingPart)
			{
				foreach (ElementWrapper current2 in this.leadingItems)
				{
					items.Add(current2);
				}
			}
			return items;
		}

		/// <summary>
		/// When either part exists, all main, trailing and leading elements are sorted together by
		/// ElementHelper.SortElements, so that superscripts and subscripts appear in reading
		/// position, and a newline is appended.
		/// </summary>
		internal override string Text()
		{
			if (!this.hasTrailingPart && !this.hasLeadingPart)
			{
				return base.Text();
			}
			ArrayList elements = new ArrayList();
			for (int i = 0; i < base.GetCount(); i++)
			{
				elements.Add(base.GetItem(i));
			}
			if (this.hasTrailingPart)
			{
				for (int k = 0; k < this.trailingItems.GetCount(); k++)
				{
					elements.Add(this.trailingItems.GetItem(k));
				}
			}
			if (this.hasLeadingPart)
			{
				for (int j = 0; j < this.leadingItems.GetCount(); j++)
				{
					elements.Add(this.leadingItems.GetItem(j));
				}
			}
			ElementHelper.SortElements(elements);
			StringBuilder text = new StringBuilder();
			for (int l = 0; l < elements.Count; l++)
			{
				text.Append(((LayoutElement)elements[l]).Text());
			}
			text.Append('\n');
			return text.ToString();
		}

		internal RectangleF TotalBounds()
		{
			return this.CalculateTotalBounds();
		}

		/// <summary>
		/// The style is computed on first request and cached until Add resets it.
		/// </summary>
		internal override FontStyle Style()
		{
			if (this.fontStyle == default(FontStyle))
			{
				this.ComputeStyle();
			}
			return this.fontStyle;
		}

		/// <summary>
		/// Falls back to the first leading item, then the first trailing item, when the main list
		/// is empty; it throws InvalidOperationException when all three are empty.
		/// </summary>
		internal override PointF Location()
		{
			PointF result = default(PointF);
			int count = this.GetCount();
			if (count != 0)
			{
				result = base.Position();
			}
			else if (this.hasLeadingPart)
			{
				result = this.leadingItems.GetItem(0).Position();
			}
			else
			{
				if (!this.hasTrailingPart)
				{
					throw new InvalidOperationException();
				}
				result = this.trailingItems.GetItem(0).Position();
			}
			return result;
		}

		/// <summary>
		/// The offset is measured from the main list's position and applied to every list; the
		/// cached bounds are shifted by the same amount rather than recomputed.
		/// </summary>
		internal override void SetLocation(PointF location)
		{
			PointF offset = new PointF(location.X - base.Position().X, location.Y - base.Position().Y);
			base.Move(offset);
			if (this.hasLeadingPart)
			{
				this.leadingItems.Move(offset);
			}
			if (this.hasTrailingPart)
			{
				this.trailingItems.Move(offset);
			}
			this.bounds.X = this.bounds.X + offset.X;
			this.bounds.Y = this.bounds.Y + offset.Y;
		}

		internal bool HasTrailingPart()
		{
			return this.hasTrailingPart;
		}

		internal bool HasLeadingPart()
		{
			return this.hasLeadingPart;
		}

		static ElementGroup()
		{
			ElementGroup.spaceThreshold = 0.7f;
			ElementGroup.positionComparer = LineWord.CreateComparer();
		}
	}
}
