/*
 * Groups text elements into one flow element that can also hold a left and a right side group,
 * keeping a bounding rectangle that covers all three. Constructors, TryAddChild, AddToLeft and
 * AddToRight add items and then call UpdateBounds, so the rectangle follows the content. A
 * dominant font style is worked out from character counts only when FontStyle() finds the field at
 * its default value. SplitIntoLines relies on CollectSpans, which tags left items as superscript,
 * right items as subscript and main items as regular, then sorts them with one shared comparer
 * before merging neighbouring spans into longer text.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment
{
	internal class CompositeElement : sprḿ
	{
		/// <summary>
		/// A style is reported only when it covers more than this share of all characters (0.7, set
		/// in the static constructor).
		/// </summary>
		private static float styleThreshold;

		/// <summary>
		/// Shared by every instance. It orders the mixed list of spans and blocks built by
		/// CollectSpans.
		/// </summary>
		private static IComparer spanComparer;

		/// <summary>
		/// Set to true by AddToLeft before any type check, so it stays true even when that call
		/// throws.
		/// </summary>
		private bool hasLeft;

		private bool hasRight;

		/// <summary>
		/// Created on first use by AddToLeft or AddToRight. It is read only when the matching flag
		/// is true.
		/// </summary>
		private sprḿ left;

		private sprḿ right;

		/// <summary>
		/// Grown by UpdateBounds from the group's extent, and shifted rather than rebuilt when
		/// Location is set.
		/// </summary>
		private RectangleF bounds;

		private PageElement.FontStyle fontStyle;

		internal CompositeElement(sprḿ group)
		{
			for (int i = 0; i < group.ᜌ(); i++)
			{
				((Container)this).ᜀ(group.ᜀ(i));
				this.UpdateBounds();
			}
			this.fontStyle = PageElement.FontStyle.Undefined;
		}

		internal CompositeElement(sprᤥ elements)
		{
			// ᜆ() is called on each source element only after its ᜇ() value has been added here.
			foreach (Element element in elements)
			{
				((Container)this).ᜀ(element.ᜇ());
				element.ᜆ();
				this.UpdateBounds();
			}
			this.fontStyle = PageElement.FontStyle.Undefined;
		}

		internal CompositeElement(ArrayList items) : base(items)
		{
			this.UpdateBounds();
			this.fontStyle = PageElement.FontStyle.Undefined;
		}

		internal CompositeElement(sprỈ word) : base((FlowElement)word)
		{
			this.UpdateBounds();
			this.fontStyle = PageElement.FontStyle.Undefined;
		}

		internal override void Render(RenderContext context)
		{
			// The right group is drawn before the left group. Each side is drawn with its own
			// marker after the whole-group marker.
			base.Render(context);
			spr᪳.ᜀ(context, this.Bounds(), spr᪳.met);
			if (this.hasRight)
			{
				((FlowElement)this.right).Render(context);
				spr᪳.ᜀ(context, this.right.Bounds(), spr᪳.ᜁ);
			}
			if (this.hasLeft)
			{
				((FlowElement)this.left).Render(context);
				spr᪳.ᜀ(context, this.left.Bounds(), spr᪳.ᜂ);
			}
		}

		internal override bool TryAddChild(FlowElement child)
		{
			bool result = true;
			// These two kinds go to the base container. Composites, groups and lines are unpacked
			// item by item instead.
			if (child is sprỈ || child is sprἘ)
			{
				base.TryAddChild(child);
			}
			else
			{
				// A merged composite keeps its structure: its right items go to this right group
				// and its left items to this left group.
				CompositeElement composite = child as CompositeElement;
				if (composite != null)
				{
					for (int i = 0; i < composite.ᜌ(); i++)
					{
						((Container)this).ᜀ(composite.ᜀ(i));
					}
					if (composite.hasRight)
					{
						for (int j = 0; j < composite.right.ᜌ(); j++)
						{
							this.AddToRight(composite.right.ᜀ(j));
						}
					}
					if (composite.hasLeft)
					{
						for (int k = 0; k < composite.left.ᜌ(); k++)
						{
							this.AddToLeft(composite.left.ᜀ(k));
						}
					}
				}
				else
				{
					sprḿ group = child as sprḿ;
					if (group != null)
					{
						foreach (Element element in group)
						{
							((Container)this).ᜀ(element.ᜇ());
						}
					}
					else
					{
						sprḇ line = child as sprḇ;
						if (line != null)
						{
							foreach (Element element in line)
							{
								((Container)this).ᜀ(element.ᜇ());
							}
						}
						else
						{
							// Any other type is refused. Bounds and font style are then left
							// untouched and false is returned.
							result = false;
						}
					}
				}
			}
			if (result)
			{
				this.UpdateBounds();
				// Resets the cached style so that it no longer reflects the old content.
				this.fontStyle = PageElement.FontStyle.Undefined;
			}
			return result;
		}

		internal void AddToLeft(FlowElement child)
		{
			this.hasLeft = true;
			if (this.left == null)
			{
				this.left = new sprḿ();
			}
			// A composite is flattened here. Its main, right and left items all end up in the left
			// group, so nested side groups are not kept.
			if (child is sprỈ)
			{
				((Container)this.left).ᜀ(child);
			}
			else
			{
				if (!(child is CompositeElement))
				{
					throw new InvalidOperationException(PdfNamedAction.b("丵䀷ೱ漳猵獷疹煻珽獿汁湃湅ⵧय०ब०अ०ढ०ऴथरदइतऩधचकखए", 6));
				}
				CompositeElement composite = (CompositeElement)child;
				for (int i = 0; i < composite.ᜌ(); i++)
				{
					((Container)this.left).ᜀ(composite.ᜀ(i));
				}
				if (composite.hasRight)
				{
					for (int j = 0; j < composite.right.ᜌ(); j++)
					{
						((Container)this.left).ᜀ(composite.right.ᜀ(j));
					}
				}
				if (composite.hasLeft)
				{
					for (int k = 0; k < composite.left.ᜌ(); k++)
					{
						((Container)this.left).ᜀ(composite.left.ᜀ(k));
					}
				}
			}
			this.UpdateBounds();
		}

		/// <summary>
		/// Mirrors AddToLeft but fills the right group. Any type other than sprỈ or
		/// CompositeElement throws.
		/// </summary>
		internal void AddToRight(FlowElement child)
		{
			this.hasRight = true;
			if (this.right == null)
			{
				this.right = new sprḿ();
			}
			if (child is sprỈ)
			{
				((Container)this.right).ᜀ(child);
			}
			else
			{
				if (!(child is CompositeElement))
				{
					throw new InvalidOperationException(PdfNamedAction.b("丵䀷ೱਲ瀴甶猸ഺऴ浾猀湂ऄऺथ०द०ब०İ०बथधमचखघ", 8));
				}
				CompositeElement composite = (CompositeElement)child;
				for (int i = 0; i < composite.ᜌ(); i++)
				{
					((Container)this.right).ᜀ(composite.ᜀ(i));
				}
				if (composite.hasRight)
				{
					for (int j = 0; j < composite.right.ᜌ(); j++)
					{
						((Container)this.right).ᜀ(composite.right.ᜀ(j));
					}
				}
				if (composite.hasLeft)
				{
					for (int k = 0; k < composite.left.ᜌ(); k++)
					{
						((Container)this.right).ᜀ(composite.left.ᜀ(k));
					}
				}
			}
			this.UpdateBounds();
		}

		private void UpdateBounds()
		{
			// The base rectangle is taken as the start. Side items can then only widen it.
			base.__n6235e2d6b703075f237d6e78();
			this.bounds = GeometryFactory.ᜌ();
			if (this.hasLeft)
			{
				// Left items may raise the top edge and widen the box, but never push the bottom
				// down. For example, Top 10 and Height 20 with an item at Top 6 give Y 6 and
				// Height 24, so the bottom stays at 30.
				for (int i = 0; i < this.left.ᜌ(); i++)
				{
					if (this.bounds.Top > this.left.ᜀ(i).Bounds().Top)
					{
						this.bounds.Height += this.bounds.Top - this.left.ᜀ(i).Bounds().Top;
						this.bounds.Y = this.left.ᜀ(i).Bounds().Y;
					}
					if (this.bounds.Left > this.left.ᜀ(i).Bounds().Left)
					{
						this.bounds.Width += this.bounds.Left - this.left.ᜀ(i).Bounds().Left;
						this.bounds.X = this.left.ᜀ(i).Bounds().X;
					}
					if (this.bounds.Right < this.left.ᜀ(i).Bounds().Right)
					{
						this.bounds.Width += this.left.ᜀ(i).Bounds().Right - this.bounds.Right;
					}
				}
			}
			if (this.hasRight)
			{
				// Right items may lower the bottom edge and widen the box, but never move the top.
				for (int j = 0; j < this.right.ᜌ(); j++)
				{
					if (this.bounds.Bottom < this.right.ᜀ(j).Bounds().Bottom)
					{
						this.bounds.Height += this.right.ᜀ(j).Bounds().Bottom - this.bounds.Bottom;
					}
					if (this.bounds.Left > this.right.ᜀ(j).Bounds().Left)
					{
						this.bounds.Width += this.bounds.Left - this.right.ᜀ(j).Bounds().Left;
						this.bounds.X = this.right.ᜀ(j).Bounds().X;
					}
					if (this.bounds.Right < this.right.ᜀ(j).Bounds().Right)
					{
						this.bounds.Width += this.right.ᜀ(j).Bounds().Right - this.bounds.Right;
					}
				}
			}
		}

		private void ComputeFontStyle()
		{
			float[] array = new float[3];
			int total = 0;
			// One element can count toward several styles. Its length is added to every flag it
			// carries.
			for (int i = 0; i < this.ᜌ(); i++)
			{
				if ((base.ᜀ(i).FontStyle() & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
				{
					array[0] += base.ᜀ(i).Text().Length;
				}
				if ((base.ᜀ(i).FontStyle() & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
				{
					array[1] += base.ᜀ(i).Text().Length;
				}
				if ((base.ᜀ(i).FontStyle() & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
				{
					array[2] += base.ᜀ(i).Text().Length;
				}
				total += base.ᜀ(i).Text().Length;
			}
			for (int k = 0; k < 3; k++)
			{
				// Turns the counts into shares. With 8 bold and 2 regular characters, bold is 0.8
				// and regular 0.2. If the total is zero, the float division gives NaN, no share
				// passes the test, and the result is Mixed.
				array[k] /= total;
			}
			bool flag = false;
			for (int n = 0; n < 3; n++)
			{
				// Only shares above 0.7 set flags. In the example above only Bold is set; a 60/40
				// split sets nothing and falls through to Mixed.
				if (array[n] > CompositeElement.styleThreshold)
				{
					switch (n)
					{
					case 0:
						// Flags are OR-ed onto the existing value, which is read here only when it
						// equals the enum default.
						this.fontStyle |= PageElement.FontStyle.Regular;
						flag = true;
						break;
					case 1:
						this.fontStyle |= PageElement.FontStyle.Bold;
						flag = true;
						break;
					case 2:
						this.fontStyle |= PageElement.FontStyle.Italic;
						flag = true;
						break;
					}
				}
			}
			if (!flag)
			{
				this.fontStyle = PageElement.FontStyle.Mixed;
			}
		}

		internal override RectangleF Bounds()
		{
			return this.bounds;
		}

		internal ArrayList SplitIntoLines(bool option, RecognitionMode mode, float start, float scale)
		{
			ArrayList arrayList = new ArrayList();
			// Returns an empty list at once when ᜠ() reports true.
			if (this.ᜠ())
			{
				return arrayList;
			}
			ArrayList items = this.CollectSpans(option);
			StringBuilder stringBuilder = new StringBuilder(this.ᜌ());
			TextSpan current = null;
			TextSpan previous = null;
			int extraLength = 0;
			float position = 0f;
			for (int index = 0; index < items.Count; index++)
			{
				TextSpan span = items[index] as TextSpan;
				if (span != null)
				{
					if (index == 0)
					{
						// Only the first item can get a leading string, built from start and
						// scale. It is placed before that span's text.
						string indent = span.ᜀ(start, scale, ref position);
						if (indent.Length > 0)
						{
							span.ᜀ(indent + span.ᜃ());
						}
					}
					if (current != null)
					{
						stringBuilder.Append(current.ᜃ());
						// The gap depends on the previous span's ᜌ() plus the width from its ᜄ().
						// Its length is added to extraLength so the flushed span's stored value
						// can be raised by that amount.
						string gap = span.ᜀ(current.ᜌ() + current.ᜄ().Width, scale, ref position);
						extraLength += gap.Length;
						if (gap.Length > 0)
						{
							stringBuilder.Append(gap);
						}
						// Spans keep joining the builder until a span reports it cannot follow the
						// current one. The built text is then written into current and that span
						// is emitted.
						if (!span.ᜀ(current))
						{
							current.ᜀ(stringBuilder.ToString());
							current.ᜀ(current.ᜈ() + extraLength);
							stringBuilder.Length = 0;
							extraLength = 0;
							if (current.ᜊ() != PageElement.SuperscriptStateEnum.Regular)
							{
								current.ᜀ(span.ᜁ());
							}
							arrayList.Add(current);
						}
					}
				}
				else
				{
					sprἘ block = items[index] as sprἘ;
					if (block != null)
					{
						if (current != null)
						{
							stringBuilder.Append(current.ᜃ());
							// Padding is added only in the default mode. Its width is the gap
							// divided by current.ᜆ(), with the fraction rounded up only above 0.6.
							// A ratio of 2.7 gives 3 spaces, 2.5 gives 2, 0.65 gives 1 and 0.5
							// gives none.
							if (mode == default(RecognitionMode))
							{
								StringBuilder spaces = new StringBuilder();
								double ratio = (block.ᜆ().Right - current.ᜉ().Right) / current.ᜆ();
								if (ratio > 0.6f)
								{
									int whole = (int)Math.Floor(ratio);
									int count;
									if (ratio - whole > 0.6f)
									{
										count = whole + 1;
									}
									else
									{
										count = whole;
									}
									for (int i = 0; i < count; i++)
									{
										spaces.Append(' ');
									}
								}
								stringBuilder.Append(spaces.ToString());
							}
							current.ᜀ(stringBuilder.ToString());
							current.ᜀ(current.ᜈ() + extraLength);
							if (current.ᜊ() != PageElement.SuperscriptStateEnum.Regular)
							{
								current.ᜀ(span.ᜁ());
							}
							arrayList.Add(current);
						}
						previous = null;
						current = null;
						// A block ends the run. The pending span is emitted first, then the block,
						// and all accumulated state is cleared.
						arrayList.Add(block);
						stringBuilder.Length = 0;
						extraLength = 0;
					}
				}
				if (current != null)
				{
					previous = current;
				}
				// Items that are not spans set current to null here, so a block never becomes the
				// current item.
				current = span;
			}
			if (current != null)
			{
				// Text gathered since the last flush is joined to the final span through a tail
				// string. When that tail equals a fixed string, extraLength grows by one.
				if (stringBuilder.Length != 0 && previous != null)
				{
					string tail = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, scale, ref position);
					if (tail == PdfNamedAction.b("әख़ब़ग़घङळ", 10))
					{
						extraLength++;
					}
					current.ᜀ(current.ᜈ() + extraLength);
					current.ᜀ(stringBuilder.ToString() + tail + current.ᜃ());
				}
				arrayList.Add(current);
			}
			return arrayList;
		}

		private ArrayList CollectSpans(bool option)
		{
			ArrayList arrayList = new ArrayList();
			// The list holds side items before main items, but the final sort makes that order
			// irrelevant to the result.
			if (this.hasLeft)
			{
				foreach (Element element in this.left)
				{
					sprỈ word = element.ᜇ() as sprỈ;
					if (word != null)
					{
						arrayList.Add(new TextSpan(word, option, PageElement.SuperscriptStateEnum.Superscript));
					}
				}
			}
			if (this.hasRight)
			{
				foreach (Element element in this.right)
				{
					sprỈ word = element.ᜇ() as sprỈ;
					if (word != null)
					{
						arrayList.Add(new TextSpan(word, option, PageElement.SuperscriptStateEnum.Subscript));
					}
				}
			}
			foreach (Element element in this)
			{
				sprỈ word = element.ᜇ() as sprỈ;
				if (word != null)
				{
					arrayList.Add(new TextSpan(word, option, PageElement.SuperscriptStateEnum.Regular));
				}
				else
				{
					sprἘ block = element.ᜇ() as sprἘ;
					if (block != null)
					{
						arrayList.Add(block);
					}
				}
			}
			arrayList.Sort(CompositeElement.spanComparer);
			return arrayList;
		}

		/// <summary>
		/// Returns only the side items, right before left. Main items are not included.
		/// </summary>
		internal sprᤥ FlatChildren()
		{
			sprᤥ sprᤥ = new sprᤥ();
			if (this.hasRight)
			{
				foreach (Element element in this.right)
				{
					sprᤥ.ᜄ(element);
				}
			}
			if (this.hasLeft)
			{
				foreach (Element element in this.left)
				{
					sprᤥ.ᜄ(element);
				}
			}
			return sprᤥ;
		}

		internal override string Text()
		{
			string result;
			// With side groups, the main, right and left items are collected, passed to sprỆ.ᜁ,
			// and their texts are joined in the resulting list order with a trailing '-'. For
			// example, texts "x" and "2" give "x2-".
			if (this.hasRight || this.hasLeft)
			{
				ArrayList arrayList = new ArrayList();
				for (int i = 0; i < this.ᜌ(); i++)
				{
					arrayList.Add(base.ᜀ(i));
				}
				if (this.hasRight)
				{
					for (int i = 0; i < this.right.ᜌ(); i++)
					{
						arrayList.Add(this.right.ᜀ(i));
					}
				}
				if (this.hasLeft)
				{
					for (int i = 0; i < this.left.ᜌ(); i++)
					{
						arrayList.Add(this.left.ᜀ(i));
					}
				}
				sprỆ.ᜁ(arrayList);
				StringBuilder stringBuilder = new StringBuilder();
				for (int j = 0; j < arrayList.Count; j++)
				{
					stringBuilder.Append(((FlowElement)arrayList[j]).Text());
				}
				stringBuilder.Append('-');
				result = stringBuilder.ToString();
			}
			else
			{
				result = base.Text();
			}
			return result;
		}

		internal override PageElement.FontStyle FontStyle()
		{
			// Computed at most once while the field stays non-default. Every content change resets
			// it to Undefined.
			if (this.fontStyle == default(PageElement.FontStyle))
			{
				this.ComputeFontStyle();
			}
			return this.fontStyle;
		}

		internal override PointF Location()
		{
			// Falls back to the first right item, then the first left item, and throws if neither
			// side group exists.
			if (this.ᜌ() != 0)
			{
				return base.Location();
			}
			if (this.hasRight)
			{
				return this.right.ᜀ(0).Location();
			}
			if (this.hasLeft)
			{
				return this.left.ᜀ(0).Location();
			}
			this.ᜌ();
			throw new InvalidOperationException(PdfNamedAction.b("丵䀷䀹猻೯䀱縳氵ୱ欷穹璻琽", 11));
		}

		internal override void Location(PointF value)
		{
			// The offset is measured from the base location. For example, base (5,5) and value
			// (8,3) give (3,-2). Every group, and the cached bounds, is moved by that same offset.
			PointF offset = new PointF(value.X - base.Location().X, value.Y - base.Location().Y);
			this.ᜁ(offset);
			if (this.hasRight)
			{
				this.right.ᜁ(offset);
			}
			if (this.hasLeft)
			{
				this.left.ᜁ(offset);
			}
			this.bounds.X += offset.X;
			this.bounds.Y += offset.Y;
		}

		internal bool HasRight()
		{
			return this.hasRight;
		}

		internal bool HasLeft()
		{
			return this.hasLeft;
		}

		static CompositeElement()
		{
			CompositeElement.styleThreshold = 0.7f;
			CompositeElement.spanComparer = TextSpan.ᜀ();
		}
	}
}
