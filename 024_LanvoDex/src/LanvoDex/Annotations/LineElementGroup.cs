/*
 * Groups line elements into one flat, indexed sequence spread across the segments in coh, and
 * snaps each added text element to the vertical position of the first one. The indexer and
 * ElementCount walk those segments in order. The width sums each enumerated range, and ᜅ averages
 * the elements' own values together with the eym results between neighbours. Each constructor
 * resets cos to the cot sentinel before anything is added.
 */
using System;
using System.Drawing;
using System.Collections;

namespace LanvoDex.Annotations
{

	internal class LineElementGroup : sprᬽ
	{
		internal LineElementGroup()
		{
			cos = cot;
		}

		internal LineElementGroup(ArrayList elements)
		{
			cos = cot;
			coh.ᜀ(elements);
		}

		/// <summary>
		/// A group argument is flattened element by element, so each one goes through the
		/// overridden ᜀ and is aligned.
		/// </summary>
		internal LineElementGroup(sprὬ element)
		{
			cos = cot;
			LineElementGroup group = element as LineElementGroup;
			if (group != null)
			{
				for (int i = 0; i < group.ElementCount; i++)
				{
					ᜀ(group[i]);
				}
				return;
			}
			ᜀ(element);
		}

		internal sprᦙ GetRange(int count)
		{
			return new sprᦙ(0, count, coh);
		}

		internal override bool ᜀ(sprὬ element)
		{
			spr᭭ textElement = element as spr᭭;
			if (textElement != null)
			{
				AlignToBaseline(textElement);
			}
			return base.ᜀ(element);
		}

		private void AlignToBaseline(spr᭭ element)
		{
			PointF position;
			// The first text element fixes the baseline, and later ones keep their X but take that
			// Y. A real Y of -1 would be read as "unset".
			if (cos == cot)
			{
				position = element.ᜂ;
				cos = position.Y;
				return;
			}
			position = element.ᜂ;
			if (position.Y != cos)
			{
				element.ᜂ = new PointF(position.X, cos);
			}
		}

		/// <summary>
		/// Moves every element by the same offset on both axes.
		/// </summary>
		internal void Offset(PointF offset)
		{
			for (int i = 0; i < ElementCount; i++)
			{
				PointF position = this[i].ᜂ;
				this[i].ᜂ = new PointF(position.X + offset.X, position.Y + offset.Y);
			}
		}

		internal override float ᜅ
		{
			get
			{
				// With 3 elements (values a, b, c and eym gaps g1, g2), total = c + a + g1 + b +
				// g2, which is divided by 2*3-1 = 5.
				float total = (ElementCount <= 0) ? 0f : this[ElementCount - 1].ᜅ;
				for (int i = 0; i < ElementCount - 1; i++)
				{
					total += (float)sprᴱ.eym(this[i], this[i + 1]);
					total += this[i].ᜅ;
				}
				return (ElementCount <= 0) ? 0f : (total / ((float)(2 * ElementCount - 1)));
			}
		}

		internal sprὬ this[int index]
		{
			get
			{
				if (SegmentCount == 1)
				{
					if (index < 0 || index >= coh.ᜀ(0).Count)
					{
						throw new InvalidOperationException("");
					}
					return (sprὬ)coh.ᜀ(0)[index];
				}
				if (SegmentCount <= 1)
				{
					throw new InvalidOperationException("");
				}
				if (index < 0)
				{
					throw new InvalidOperationException("");
				}
				// Example: with segments of sizes 2 and 3, index 3 is not below 2, so it becomes 1
				// and is read from segment 1.
				int segment = 0;
				while (segment < coh.ᜋ())
				{
					if (index < coh.ᜀ(segment).Count)
					{
						return (sprὬ)coh.ᜀ(segment)[index];
					}
					index -= coh.ᜀ(segment).Count;
					segment++;
				}
				throw new InvalidOperationException("");
			}
		}

		internal override float ᜉ
		{
			get
			{
				float width = 0f;
				IEnumerator enumerator = GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						sprᦙ range = (sprᦙ)enumerator.Current;
						width += range.ᜇ().ᜉ;
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				return width;
			}
		}

		internal int SegmentCount
		{
			get
			{
				return (cop() > 1) ? cop() : cop();
			}
		}

		internal override PointF ᜂ
		{
			get
			{
				// Reads the first element, so an empty group throws. The setter writes only the
				// base value.
				return this[0].ᜂ;
			}
			set
			{
				base.ᜂ = value;
			}
		}

		internal int ElementCount
		{
			get
			{
				if (coh.ᜋ() == 1)
				{
					return coh.ᜀ(0).Count;
				}
				int count = 0;
				for (int i = 0; i < coh.ᜋ(); i++)
				{
					count += coh.ᜀ(i).Count;
				}
				return count;
			}
		}

		static LineElementGroup()
		{
			// -1 marks that no baseline has been captured yet.
			cot = -1f;
		}
	}
}
