/*
 * TextBlock groups page elements into one block with a main list plus optional leading and
 * trailing side lists, and keeps a cached bounding rectangle and a lazily computed font style. The
 * constructors, CanMerge, AddLeading and AddTrailing change the contents and then call
 * UpdateBounds, which widens the main list's bounds to cover the side lists. WrapLines turns the
 * block into output lines: CollectSegments wraps leading shapes as Superscript, trailing shapes as
 * Subscript and main shapes as Regular TextSegments, sorts them, and WrapLines then joins runs of
 * continuing segments into one text with inferred spacing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using RecognitionMode = LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;

internal partial class TextBlock : ElementList {
        /// <summary>
        /// Copies every item of A_0 into the main list, recomputing bounds after each one, and
        /// marks the style as not yet computed.
        /// </summary>
        internal TextBlock(ElementList A_0)
		{
            for(int i=0;i<A_0.Count();i++)
            {
                ((ElementCollection)this).Add(A_0.GetItem(i));
                this.UpdateBounds();
            }
			this.style = FontStyle.Undefined;
		}
		internal TextBlock(RunCollection A_0)
		{
			// Each node's element is copied into the main list and the node is then detached.
			foreach (ElementNode i in A_0)
			{
				((ElementCollection)this).Add(i.GetElement());
				i.Detach();
				this.UpdateBounds();
			}
			this.style = FontStyle.Undefined;
		}
		internal TextBlock(ArrayList A_0) : base(A_0)
		{
			this.UpdateBounds();
			this.style = FontStyle.Undefined;
		}
		internal TextBlock(ShapeElement A_0) : base((Element)A_0)
		{
			this.UpdateBounds();
			this.style = FontStyle.Undefined;
		}

        /// <summary>
        /// Paints the main items and outlines the block, then paints and outlines each side list in
        /// its own color.
        /// </summary>
        internal override void Paint(RenderContext A_0)
		{
			base.Paint(A_0);
            ElementPainter.DrawBounds(A_0, this.Bounds, ElementPainter.BlockColor);
			if (this.hasTrailing)
			{
				this.trailing.Paint(A_0);
				ElementPainter.DrawBounds(A_0, this.trailing.Bounds, ElementPainter.TrailingColor);
			}
			if (this.hasLeading)
			{
				this.leading.Paint(A_0);
				ElementPainter.DrawBounds(A_0, this.leading.Bounds, ElementPainter.LeadingColor);
			}
		}

		/// <summary>
		/// Absorbs A_0 into this block and returns whether it was accepted. A ShapeElement or
		/// TextElement goes to the base CanMerge and leaves the result true. TextBlock is tested
		/// before ElementList because a TextBlock is also an ElementList and would otherwise lose
		/// its side lists. Its main items join the main list, and its trailing and leading items go
		/// through AddTrailing and AddLeading. Any other ElementList or HorizontalLayout has its
		/// elements appended. Anything else returns false and changes nothing.
		/// </summary>
		internal override bool CanMerge(Element A_0)
		{
			bool flag = true;
			if (!(A_0 is ShapeElement) && !(A_0 is TextElement))
			{
				TextBlock textBlock = A_0 as TextBlock;
				if (textBlock != null)
				{
					for (int i = 0; i < textBlock.Count(); i++)
					{
						((ElementCollection)this).Add(textBlock.GetItem(i));
					}
					if (textBlock.hasTrailing)
					{
						for (int i = 0; i < textBlock.trailing.Count(); i++)
						{
							this.AddTrailing(textBlock.trailing.GetItem(i));
						}
					}
					if (textBlock.hasLeading)
					{
						for (int i = 0; i < textBlock.leading.Count(); i++)
						{
							this.AddLeading(textBlock.leading.GetItem(i));
						}
					}
				}
				else
				{
					ElementList elementList = A_0 as ElementList;
					if (elementList != null)
					{
						foreach (ElementNode i in elementList)
						{
							((ElementCollection)this).Add(i.GetElement());
						}
					}
					else
					{
						HorizontalLayout layout = A_0 as HorizontalLayout;
						if (layout != null)
						{
							foreach (ElementNode i in layout)
							{
								((ElementCollection)this).Add(i.GetElement());
							}
						}
						else
						{
							flag = false;
						}
					}
				}
			}
			else
			{
				base.CanMerge(A_0);
			}
			// Bounds are recomputed and the cached style cleared only when something was accepted.
			if (flag)
			{
				this.UpdateBounds();
				this.style = FontStyle.Undefined;
			}
			return flag;
		}

        /// <summary>
        /// The flag and list are set before the type check, so a rejected argument still leaves
        /// hasLeading true. A TextBlock argument is flattened: its main, trailing and leading items
        /// all land in this leading list.
        /// </summary>
        internal void AddLeading(Element A_0)
		{
			this.hasLeading = true;
			if (this.leading == null)
			{
				this.leading = new ElementList();
			}
			if (A_0 is ShapeElement)
			{
				((ElementCollection)this.leading).Add(A_0);
			}
			else if (A_0 is TextBlock)
			{
				TextBlock textBlock = (TextBlock)A_0;
				for (int i = 0; i < textBlock.Count(); i++)
				{
					((ElementCollection)this.leading).Add(textBlock.GetItem(i));
				}
				if (textBlock.hasTrailing)
				{
					for (int i = 0; i < textBlock.trailing.Count(); i++)
					{
						((ElementCollection)this.leading).Add(textBlock.trailing.GetItem(i));
					}
				}
				if (textBlock.hasLeading)
				{
					for (int i = 0; i < textBlock.leading.Count(); i++)
					{
						((ElementCollection)this.leading).Add(textBlock.leading.GetItem(i));
					}
				}
			}
			else
			{
				throw new InvalidOperationException("can not add this type object");
			}
			this.UpdateBounds();
		}

		/// <summary>
		/// Behaves like AddLeading but fills the trailing list; any type other than ShapeElement or
		/// TextBlock throws InvalidOperationException.
		/// </summary>
		internal void AddTrailing(Element A_0)
		{
			this.hasTrailing = true;
			if (this.trailing == null)
			{
				this.trailing = new ElementList();
			}
			if (A_0 is ShapeElement)
			{
				((ElementCollection)this.trailing).Add(A_0);
			}
			else if (A_0 is TextBlock)
			{
				TextBlock textBlock = (TextBlock)A_0;
				for (int i = 0; i < textBlock.Count(); i++)
				{
					((ElementCollection)this.trailing).Add(textBlock.GetItem(i));
				}
				if (textBlock.hasTrailing)
				{
					for (int i = 0; i < textBlock.trailing.Count(); i++)
					{
						((ElementCollection)this.trailing).Add(textBlock.trailing.GetItem(i));
					}
				}
				if (textBlock.hasLeading)
				{
					for (int i = 0; i < textBlock.leading.Count(); i++)
					{
						((ElementCollection)this.trailing).Add(textBlock.leading.GetItem(i));
					}
				}
			}
			else
			{
				throw new InvalidOperationException(PdfNamedAction.DecryptString("窵汗楳⁴灡敵 潴楴内敬换樷粳獫贬顿", 14));
			}
			this.UpdateBounds();
		}

		/// <summary>
		/// Leading items may extend the box left, upward and right, but not downward. Trailing
		/// items may extend it left, right and downward, but not upward. For example, with X=10 and
		/// Width=50 (Right 60) and a leading item spanning 5 to 70, Width grows by 5 and X becomes
		/// 5. Right stays 60, so Width then grows by 10 to 65.
		/// </summary>
		private void UpdateBounds()
		{
			base.CalculateBounds();
			this.bounds = RectangleHelper.CalculatedBounds();
			int i;
			if (this.hasLeading)
			{
				for (i = 0; i < this.leading.Count(); i++)
				{
					if (this.bounds.Left > this.leading.GetItem(i).Bounds.Left)
					{
						this.bounds.Width += this.bounds.Left - this.leading.GetItem(i).Bounds.Left;
						this.bounds.X = this.leading.GetItem(i).Bounds.X;
					}
					if (this.bounds.Top > this.leading.GetItem(i).Bounds.Top)
					{
						this.bounds.Height += this.bounds.Top - this.leading.GetItem(i).Bounds.Top;
						this.bounds.Y = this.leading.GetItem(i).Bounds.Y;
					}
					if (this.bounds.Right < this.leading.GetItem(i).Bounds.Right)
					{
						this.bounds.Width += this.leading.GetItem(i).Bounds.Right - this.bounds.Right;
					}
				}
			}
			if (!this.hasTrailing)
			{
				return;
			}
			for (i = 0; i < this.trailing.Count(); i++)
			{
				if (this.bounds.Left > this.trailing.GetItem(i).Bounds.Left)
				{
					this.bounds.Width += this.bounds.Left - this.trailing.GetItem(i).Bounds.Left;
					this.bounds.X = this.trailing.GetItem(i).Bounds.X;
				}
				if (this.bounds.Right < this.trailing.GetItem(i).Bounds.Right)
				{
					this.bounds.Width += this.trailing.GetItem(i).Bounds.Right - this.bounds.Right;
				}
				if (this.bounds.Bottom < this.trailing.GetItem(i).Bounds.Bottom)
				{
					this.bounds.Height += this.trailing.GetItem(i).Bounds.Bottom - this.bounds.Bottom;
				}
			}
		}

		/// <summary>
		/// Counts characters per style flag. An element counts toward every flag set in its Style,
		/// so one element can add to several totals. A share above DominantRatio sets that flag.
		/// For 10 characters with 8 bold, bold is 0.8 and the style becomes Bold. For 6 bold and 4
		/// italic, no share passes 0.7 and the style becomes Mixed.
		/// </summary>
		private void ComputeStyle()
		{
			float[] array = new float[3];
			int num = 0;
			int num2 = 0;
			while (num2 < this.Count())
			{
				if ((this.GetItem(num2).Style & FontStyle.Regular) == FontStyle.Regular)
				{
					array[0] += this.GetItem(num2).Text.Length;
				}
				if ((this.GetItem(num2).Style & FontStyle.Bold) == FontStyle.Bold)
				{
					array[1] += this.GetItem(num2).Text.Length;
				}
				if ((this.GetItem(num2).Style & FontStyle.Italic) == FontStyle.Italic)
				{
					array[2] += this.GetItem(num2).Text.Length;
				}
				num += this.GetItem(num2).Text.Length;
				num2++;
			}
			// Turns the three character counts into shares of the total character count.
			for (int j = 0; j < 3; j++)
			{
				array[j] /= (float)num;
			}
			bool flag = false;
			for (int i = 0; i < 3; i++)
			{
				if (array[i] > DominantRatio)
				{
					if (i == 0)
					{
						this.style |= FontStyle.Regular;
						flag = true;
					}
					else if (i == 1)
					{
						this.style |= FontStyle.Bold;
						flag = true;
					}
					else
					{
						this.style |= FontStyle.Italic;
						flag = true;
					}
				}
			}
			if (!flag)
			{
				this.style = FontStyle.Mixed;
			}
		}

		internal override RectangleF Bounds
		{
			get
			{
				return this.bounds;
			}
		}

        /// <summary>
        /// A_2 is the starting position passed to the first segment's spacing. A_3 and the running
        /// value num2 go to every GetSpacing call. The result holds merged TextSegments and
        /// TextElements in sorted order.
        /// </summary>
        internal ArrayList WrapLines(bool A_0, RecognitionMode A_1, float A_2, float A_3)
		{
			ArrayList arrayList = new ArrayList();
			if (this.IsEmpty())
			{
				return arrayList;
			}
			ArrayList segments = this.CollectSegments(A_0);
			StringBuilder stringBuilder = new StringBuilder(this.Count());
			TextSegment current = null;
			TextSegment previous = null;
			int num = 0;
			float num2 = 0f;
			for (int i = 0; i < segments.Count; i++)
			{
				TextSegment segment = segments[i] as TextSegment;
				if (segment != null)
				{
					if (i == 0)
					{
						// Only the first segment gets leading spacing, measured from A_2.
						string lead = segment.GetSpacing(A_2, A_3, ref num2);
						if (lead.Length > 0)
						{
							segment.SetText(lead + segment.GetText());
						}
					}
					if (current != null)
					{
						stringBuilder.Append(current.GetText());
						// The gap is measured from the current segment's right edge (left plus
						// width). num counts the inserted gap characters so the segment's length
						// can be extended later.
						string gap = segment.GetSpacing(current.GetLeft() + current.GetBounds().Width, A_3, ref num2);
						num += gap.Length;
						if (gap.Length > 0)
						{
							stringBuilder.Append(gap);
						}
						// When the chain breaks, the accumulated text is flushed onto the current
						// segment and the builder resets. If the segment continues, its text stays
						// in the builder, and the chain is later flushed onto its last segment.
						if (!segment.Continues(current))
						{
							current.SetText(stringBuilder.ToString());
							current.SetLength(current.GetLength() + num);
							stringBuilder.Length = 0;
							num = 0;
							if (current.GetState() != SuperscriptStateEnum.Regular)
							{
								current.ApplyShift(segment.GetShift());
							}
							arrayList.Add(current);
						}
					}
				}
				else
				{
					TextElement textElement = segments[i] as TextElement;
					if (textElement != null)
					{
						if (current != null)
						{
							stringBuilder.Append(current.GetText());
							// In ByBlock mode, spaces fill the distance from the segment's right
							// edge to the element's right edge, in units of the segment's space
							// width. The constant is float 0.6 widened to double. A ratio of 2.7
							// gives 3 spaces, 2.5 gives 2, and 0.5 gives none.
							if (A_1 == RecognitionMode.ByBlock)
							{
								StringBuilder spaces = new StringBuilder();
								float distance = textElement.Bounds.Right - current.GetBounds().Right;
								double ratio = distance / current.GetSpaceWidth();
								if (ratio > 0.6000000238418579)
								{
									int whole = (int)Math.Floor(ratio);
									int count = ratio - whole > 0.6000000238418579 ? whole + 1 : whole;
									for (int j = 0; j < count; j++)
									{
										spaces.Append(' ');
									}
								}
								stringBuilder.Append(spaces.ToString());
							}
							current.SetText(stringBuilder.ToString());
							current.SetLength(current.GetLength() + num);
							if (current.GetState() != SuperscriptStateEnum.Regular)
							{
								current.ApplyShift(segment.GetShift());
							}
							arrayList.Add(current);
						}
						// A TextElement ends any chain and is emitted as it is; the following
						// segment starts a new chain.
						previous = null;
						current = null;
						arrayList.Add(textElement);
						stringBuilder.Length = 0;
						num = 0;
					}
				}
				if (current != null)
				{
					previous = current;
				}
				// For a non-segment entry this sets current to null, because the cast above
				// returned null.
				current = segment;
			}
			if (current == null)
			{
				return arrayList;
			}
			// Text still pending from earlier segments in the chain is prepended, together with
			// tail spacing, to the final segment's text.
			if (stringBuilder.Length != 0 && previous != null)
			{
				string tail = previous.GetSpacing(current.GetLeft() + current.GetSize().Width, A_3, ref num2);
				if (tail == PdfNamedAction.DecryptString("", 3))
				{
					num++;
				}
				current.SetLength(current.GetLength() + num);
				current.SetText(stringBuilder.ToString() + tail + current.GetText());
			}
			arrayList.Add(current);
			return arrayList;
		}

		/// <summary>
		/// Other element kinds are dropped. The list is ordered by SegmentComparer, so side-list
		/// segments interleave with main segments by that order and not by the list they came from.
		/// </summary>
		private ArrayList CollectSegments(bool A_0)
		{
			ArrayList arrayList = new ArrayList();
			if (this.hasLeading)
			{
				foreach (ElementNode i in this.leading)
				{
					ShapeElement shape = i.GetElement() as ShapeElement;
					if (shape != null)
					{
						arrayList.Add(new TextSegment(shape, A_0, SuperscriptStateEnum.Superscript));
					}
				}
			}
			if (this.hasTrailing)
			{
				foreach (ElementNode i in this.trailing)
				{
					ShapeElement shape = i.GetElement() as ShapeElement;
					if (shape != null)
					{
						arrayList.Add(new TextSegment(shape, A_0, SuperscriptStateEnum.Subscript));
					}
				}
			}
			foreach (ElementNode i in this)
			{
				ShapeElement shape = i.GetElement() as ShapeElement;
				if (shape == null)
				{
					TextElement textElement = i.GetElement() as TextElement;
					if (textElement != null)
					{
						arrayList.Add(textElement);
					}
				}
				else
				{
					arrayList.Add(new TextSegment(shape, A_0, SuperscriptStateEnum.Regular));
				}
			}
			arrayList.Sort(SegmentComparer);
			return arrayList;
		}

        /// <summary>
        /// Builds a collection from the trailing nodes first and then the leading nodes; main-list
        /// nodes are not included.
        /// </summary>
        internal RunCollection Runs
		{
			get
			{
				RunCollection runCollection = new RunCollection();
				if (this.hasTrailing)
				{
					foreach (ElementNode i in this.trailing)
					{
						runCollection.Add(i);
					}
				}
				if (this.hasLeading)
				{
					foreach (ElementNode i in this.leading)
					{
						runCollection.Add(i);
					}
				}
				return runCollection;
			}
		}

		/// <summary>
		/// Without side lists this is the base text. Otherwise main, trailing and leading items are
		/// gathered, passed to RunMerger.Merge, and concatenated, followed by the string from
		/// DecryptString.
		/// </summary>
		internal override string Text
		{
			get
			{
				string result;
				if (!this.hasTrailing && !this.hasLeading)
				{
					result = base.Text;
				}
				else
				{
					ArrayList arrayList = new ArrayList();
					for (int i = 0; i < this.Count(); i++)
					{
						arrayList.Add(this.GetItem(i));
					}
					if (this.hasTrailing)
					{
						for (int i = 0; i < this.trailing.Count(); i++)
						{
							arrayList.Add(this.trailing.GetItem(i));
						}
					}
					if (this.hasLeading)
					{
						for (int i = 0; i < this.leading.Count(); i++)
						{
							arrayList.Add(this.leading.GetItem(i));
						}
					}
					RunMerger.Merge(arrayList);
					StringBuilder stringBuilder = new StringBuilder();
					for (int i = 0; i < arrayList.Count; i++)
					{
						stringBuilder.Append(((Element)arrayList[i]).Text);
					}
					stringBuilder.Append(PdfNamedAction.DecryptString("\r", 1));
					result = stringBuilder.ToString();
				}
				return result;
			}
		}

        internal new RectangleF ContentBounds
		{
			get
			{
				return base.ContentBounds;
			}
		}

		/// <summary>
		/// The style is computed once on first read and cached until a change resets it to
		/// Undefined.
		/// </summary>
		internal override FontStyle Style
		{
			get
			{
				if (this.style == FontStyle.Undefined)
				{
					this.ComputeStyle();
				}
				return this.style;
			}
		}

		/// <summary>
		/// The getter falls back from the main list to the first trailing item, then the first
		/// leading item. It throws InvalidOperationException when the main list is empty and
		/// neither side list exists.
		/// </summary>
		internal override PointF Origin
		{
			get
			{
				if (this.Count() != 0)
				{
					return base.Origin;
				}
				if (this.hasTrailing)
				{
					return this.trailing.GetItem(0).Origin;
				}
				if (this.hasLeading)
				{
					return this.leading.GetItem(0).Origin;
				}
				throw new InvalidOperationException(PdfNamedAction.DecryptString("", 18));
			}
			set
			{
				// The delta is taken from the main list's origin before any move. The same delta
				// then shifts the main list, both side lists and the cached bounds, so the bounds
				// are moved rather than recomputed.
				PointF a = new PointF(value.X - base.Origin.X, value.Y - base.Origin.Y);
				this.Offset(a);
				if (this.hasTrailing)
				{
					this.trailing.Offset(a);
				}
				if (this.hasLeading)
				{
					this.leading.Offset(a);
				}
				this.bounds.X += a.X;
				this.bounds.Y += a.Y;
			}
		}

		internal bool HasTrailing
		{
			get
			{
				return this.hasTrailing;
			}
		}

		internal bool HasLeading
		{
			get
			{
				return this.hasLeading;
			}
		}

		/// <summary>
		/// Sets the share threshold used by ComputeStyle and the ordering used by CollectSegments.
		/// </summary>
		static TextBlock()
		{
			DominantRatio = 0.7f;
			SegmentComparer = TextSegment.CreateComparer();
		}
	}
