/*
 * Builds a paragraph from page elements and derives vertical measures from the Y positions of its
 * items. ᜀ routes each incoming element: text pieces either join a TextBlock on the same line or
 * become items, sprố sources are wrapped in a TextBlock, and paragraphs and other sprᮁ containers
 * are flattened. ComputeGaps lists the gaps between successive item tops, which LineSpacing and
 * ContentWidth reduce to a single value.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Source;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.Line;
using LanvoDex.General.StandardVersion;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Painter;
using LanvoDex.Graphics.Painter.Tesselation;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
	internal class ParagraphElement : sprᮁ
	{
		internal override void Render(RenderContext context)
		{
			base.Render(context);
			spr᪻.ᜀ(context, this.ᜇ(), spr᪻.ᜃ);
		}

		internal override bool ᜀ(sprΏ element)
		{
			bool result = true;
			if (element is TextBlock || element is sprἤ)
			{
				// When FloatMath.ᜑ is below minimumRatio (0.75) in both directions, the element
				// becomes a separate item and no line search is made.
				if (FloatMath.ᜑ(element, this) < minimumRatio && FloatMath.ᜑ(this, element) < minimumRatio)
				{
					base.ᜀ(element);
					return result;
				}
				bool merged = false;
				foreach (ElementWrapper wrapper in this)
				{
					PointF pointF = wrapper.ᜇ().ᜂ();
					if (!FloatMath.ᜀ(pointF.Y, element.ᜂ().Y))
					{
						continue;
					}
					RectangleF rectangleF = wrapper.ᜇ().ᜇ();
					// A match needs an equal location Y and bounds tops within 1.5 of each other;
					// only the first TextBlock that matches absorbs the element.
					if (!FloatMath.ᜀ(rectangleF.Y, element.ᜇ().Y, 1.5))
					{
						continue;
					}
					if (wrapper.ᜇ() is TextBlock)
					{
						((TextBlock)wrapper.ᜇ()).ᜀ(element);
						merged = true;
						break;
					}
				}
				if (!merged)
				{
					base.ᜀ(element);
				}
				return result;
			}
			ParagraphElement paragraph;
			if ((paragraph = (element as ParagraphElement)) != null)
			{
				foreach (ElementWrapper wrapper in paragraph)
				{
					this.ᜀ(wrapper.ᜇ());
				}
				return result;
			}
			sprố source;
			if ((source = (element as sprố)) != null)
			{
				TextBlock textBlock = new TextBlock(source);
				this.ᜀ(textBlock);
				return result;
			}
			sprᮁ container;
			// This check comes after the ParagraphElement check because a paragraph is itself an
			// sprᮁ; an element of any other type is refused with false.
			if ((container = (element as sprᮁ)) == null)
			{
				return false;
			}
			foreach (ElementWrapper wrapper in container)
			{
				this.ᜀ(wrapper.ᜇ());
			}
			return result;
		}

		internal override void AddAllItems(ArrayList items)
		{
			foreach (sprΏ item in items)
			{
				this.ᜀ(item);
			}
		}

		[SpecialName]
		internal float LineSpacing()
		{
			double num = 0.0;
			// Needs at least three items, that is, two gaps; with fewer items the spacing is 0.
			if (this.dzs() > 2)
			{
				num = sprᩘ.ᜀ(this.ComputeGaps());
				num /= (double)this.ᜎ();
			}
			else
			{
				num = 0.0;
			}
			return (float)num;
		}

		internal ArrayList ComputeDifferences(int startIndex, int endIndex)
		{
			ArrayList arrayList = null;
			if (startIndex < 0 || endIndex > this.dzs())
			{
				throw new ArgumentException(PdfNamedAction.b("㧦⍩ⷬ⣯␱⣳₵⳷ㇹ₻㣽⇿㣁ㇳ⣅␇", 10) + this.ToString());
			}
			arrayList = new ArrayList();
			// endIndex is exclusive: startIndex 2 and endIndex 5 yield Y3 - Y2 and Y4 - Y3.
			int num = endIndex - startIndex - 1;
			for (int i = 0; i < num; i++)
			{
				float num2 = this.ᜀ(i + startIndex + 1).ᜂ().Y;
				double num3 = num2 - this.ᜀ(i + startIndex).ᜂ().Y;
				arrayList.Add(num3);
			}
			return arrayList;
		}

		internal ArrayList ComputeGaps()
		{
			ArrayList arrayList = new ArrayList();
			double num = 0.0;
			// n items give n - 1 gaps, so tops at 10, 22 and 34 give 12 and 12; fewer than two
			// items give an empty list.
			if (this.dzs() > 1)
			{
				num = (double)this.ᜀ(0).ᜂ().Y;
				for (int i = 1; i < this.dzs(); i++)
				{
					double num2 = (double)this.ᜀ(i).ᜂ().Y;
					double num3 = num2 - num;
					arrayList.Add(num3);
					num = num2;
				}
			}
			return arrayList;
		}

		internal int IndexOfItem(sprΏ element)
		{
			// The search starts at 1 so that num - 1 is the index of the gap ending at the
			// matching item; item 0 never matches, and no match returns -1.
			int num = 1;
			while (num < this.dzs() && (double)this.ᜀ(num).ᜂ().Y != (double)element.ᜂ().Y)
			{
				num++;
			}
			if (num >= this.dzs() || num <= 0)
			{
				return -1;
			}
			return num - 1;
		}

		[SpecialName]
		internal float ContentWidth()
		{
			double num = 0.0;
			if (this.dzs() > 1)
			{
				ArrayList gaps = this.ComputeGaps();
				num = sprᩘ.ᜀ(gaps);
				// Rounds to the nearest 0.5: 12.3 becomes 24.6, then 25, then 12.5, which the int
				// cast at the end truncates to 12.
				num *= 2.0;
				num = Math.Round(num);
				num /= 2.0;
			}
			else if (this.ᜧ() != null)
			{
				ParagraphElement parent;
				if ((parent = (this.ᜧ() as ParagraphElement)) != null)
				{
					ArrayList arrayList = parent.ComputeGaps();
					int num3 = parent.IndexOfItem(this);
					if (num3 <= -1)
					{
						num = (double)parent.ContentWidth();
					}
					else
					{
						num = (double)arrayList[num3];
					}
					// A borrowed gap below 6 is replaced by this paragraph's own height when that
					// height exceeds the gap by more than 1.
					if (num < 6.0 && this.ᜇ().Height - num > 1.0)
					{
						num = (double)this.ᜇ().Height;
					}
				}
			}
			if (num == 0.0)
			{
				if (this.dzs() == 1)
				{
					// With a single item, the value falls back to its tallest child's height plus
					// 0.5, and sprἤ children count as 1; if the value is still 0, it becomes 12.
					for (int j = 0; j < this.ᜀ(0).ᜍ(); j++)
					{
						if (this.ᜀ(0).ᜀ(j) is sprἤ)
						{
							num = Math.Max(num, 1.0);
						}
						else
						{
							num = Math.Max(num, (double)this.ᜀ(0).ᜀ(j).ᜇ().Height + 0.5);
						}
					}
				}
				if (num == 0.0)
				{
					num = 12.0;
				}
			}
			if (num < 0.0)
			{
				return 0f;
			}
			int width = (int)num;
			return width;
		}

		[SpecialName]
		internal HorizontalAlignmentEnum Alignment()
		{
			return this.GetDefaultAlignment();
		}

		private HorizontalAlignmentEnum GetDefaultAlignment()
		{
			return HorizontalAlignmentEnum.Left;
		}

		internal static float minimumRatio = 0.75f;

		internal static float defaultTolerance = 1.5f;
	}
}
