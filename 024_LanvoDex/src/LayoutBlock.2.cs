/*
 * Keeps a group of layout nodes stored across one or more line collections inside hyg, and treats
 * them as one flat sequence of items. Nodes are added through AddNode, which first moves each spr᜴
 * node onto the Y of the first spr᜴ node added. The indexer and ItemCount map a flat index onto
 * those collections, and Offset, TotalWidth, AverageGap and MaxItemHeight work over that sequence.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class LayoutBlock : LayoutElement
{
	private static float UnsetBaseline;

	private float baselineY;

	internal LayoutBlock()
	{
		this.baselineY = LayoutBlock.UnsetBaseline;
	}

	internal LayoutBlock(ArrayList lines)
	{
		this.baselineY = LayoutBlock.UnsetBaseline;
		this.hyg.ᜀ(lines);
	}

	/// <summary>
	/// A LayoutBlock argument is flattened: each of its items is added on its own, so each one also
	/// gets baseline alignment.
	/// </summary>
	internal LayoutBlock(spr⃓ node)
	{
		this.baselineY = LayoutBlock.UnsetBaseline;
		LayoutBlock block = node as LayoutBlock;
		bool flag = block != null;
		if (flag)
		{
			for (int i = 0; i < block.ItemCount; i++)
			{
				this.AddNode(block[i]);
			}
		}
		else
		{
			this.AddNode(node);
		}
	}

	internal LayoutItem CreateCell(int index)
	{
		return new LayoutItem(0, index, this.hyg);
	}

	internal override bool AddNode(spr⃓ node)
	{
		spr᜴ textNode = node as spr᜴;
		if (textNode != null)
		{
			this.AlignToBaseline(textNode);
		}
		return base.AddNode(node);
	}

	/// <summary>
	/// The first spr᜴ node fixes baselineY at its own Y. Each later one keeps its X and takes that
	/// Y.
	/// </summary>
	private void AlignToBaseline(spr᜴ node)
	{
		PointF pointF;
		if (this.baselineY == LayoutBlock.UnsetBaseline)
		{
			pointF = node.Location;
			this.baselineY = pointF.Y;
			return;
		}
		PointF pointF2 = node.Location;
		if (pointF2.Y == this.baselineY)
		{
			return;
		}
		pointF = node.Location;
		node.Location = new PointF(pointF.X, this.baselineY);
	}

	internal void Offset(PointF offset)
	{
		for (int i = 0; i < this.ItemCount; i++)
		{
			PointF pointF = this[i].Location;
			this[i].Location = new PointF(pointF.X + offset.X, pointF.Y + offset.Y);
		}
	}

	/// <summary>
	/// Averages 2n-1 values: each item's own AverageGap plus the n-1 distances between neighbours.
	/// For example, gaps 2 and 4 with a distance of 3 give (4+3+2)/3 = 3. An empty block gives 0.
	/// </summary>
	internal override float AverageGap
	{
		get
		{
			bool flag = this.ItemCount > 0;
			float result;
			if (flag)
			{
				float num = this[this.ItemCount - 1].AverageGap;
				for (int i = 0; i < this.ItemCount - 1; i++)
				{
					num += (float)Geometry.tvz(this[i], this[i + 1]);
					num += this[i].AverageGap;
				}
				result = num / (float)(2 * this.ItemCount - 1);
			}
			else
			{
				result = 0f;
			}
			return result;
		}
	}

	internal new RectangleF Bounds
	{
		get
		{
			return base.Bounds;
		}
	}

	/// <summary>
	/// Finds the line by subtracting each line's Count from the index in turn. With counts 3 and 2,
	/// index 4 becomes 1 and returns item 1 of the second line. An index past the end throws.
	/// </summary>
	internal spr⃓ this[int index]
	{
		get
		{
			bool flag = this.LineCount == 1;
			if (flag)
			{
				bool flag2 = index < 0 || index >= this.hyg.ᜀ(0).Count;
				if (flag2)
				{
					throw new InvalidOperationException(PdfNamedAction.b("ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§\u17c5់\u19fe᠟់\u17df់᠟់\u17c3ិ \u19f4ᠮ᠜ᠮ᠜ᠯ᠝᠜᠝᠞᠙᠙᠜᠝᠞᠙᠙᠜᠙᠙᠞᠙᠙᠟᠚ᠯἷ᠜᠙᠟᠜᠜᠙᠚᠙ᠳἸ᠗᠖᠟᠚᠚᠙᠞᠚ḺᠰἳᠬᠩᠬᠱᠨᠩἺᠨἹᠨᠩᠱᠨᠩሀᠨᠬἺᠳἷᠡ᠘ᠠὲ᠜᠞Ḳ᠞᠙᠞ᠠᠲᠨᠩἲᠨᠬἺᠪἷᠬᠨᠰᠨᠬᠠᠯ\u17c4᠔᠜᠜᠚᠚᠜᠜᠘ᠠἲᠨᠬἺᠬἷᠪᠨᠹᠰᠨᠠʀᠨᠰᠳἺ᠙ἸἳᠳἷᠲᠨᠩἲᠪᠨᠬἺᠪἷ", 16));
				}
				return (spr⃓)this.hyg.ᜀ(0)[index];
			}
			// The case of exactly one line was handled above, so this branch throws when there are
			// no lines.
			if (this.LineCount <= 1)
			{
				throw new InvalidOperationException(PdfNamedAction.b("ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§\u17c5់\u19fe᠟់\u17df់᠟់\u17c3ិ \u19f4ᠯ᠜ᠯ᠜᠞᠞᠞᠝᠞᠟᠙᠙᠞᠟᠙᠙᠜᠚᠟᠙᠙᠜᠝᠙ᠰἶ᠘᠙᠝᠙᠙᠘᠜᠙ᠰἳ᠖᠘᠜᠙᠘᠚᠙ᠲἶᠭᠰᠱᠬἴᠨᠱἵ᠜᠙᠘᠙᠙᠞᠘ᠰἴᠨᠭᠯᠬᠱᠰἺᠳἳ᠙᠗᠘᠙᠙\u1800ᠲἷᠳ᠘᠙᠙᠘᠞\u1800᠟᠟᠞᠙᠙᠘᠜᠙ᠰἲᠭᠬἶ᠙ᠳἶᠬᠳἳᠬᠳᠯ\u17c5᠙ᠰἲᠭᠨᠬἳᠪἶᠨᠳᠫᠪἴᠨᠱ᠘᠙᠜᠜ᠳἳᠨᠬἳᠨᠳᠪἴᠨᠳ\u18c7ᠬᠨᠳᠯ", 16));
			}
			for (int i = 0; i < this.hyg.ᜋ(); i++)
			{
				if (index < 0)
				{
					throw new InvalidOperationException(PdfNamedAction.b("ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§\u17c5់\u19fe᠟់\u17df់᠟់\u17c3ិ \u19f4ᠯ᠜ᠯ᠜᠞᠞᠞᠝᠞᠟᠙᠙᠞᠟᠙᠙᠜᠚᠟᠙᠙᠜᠝᠙ᠰἶ᠘᠙᠝᠙᠙᠘᠜᠙ᠰἳ᠖᠘᠜᠙᠘᠚᠙ᠲἶᠭᠰᠱᠬἴ᠙ᠳἲᠰ", 16));
				}
				bool flag3 = index < this.hyg.ᜀ(i).Count;
				if (flag3)
				{
					return (spr⃓)this.hyg.ᜀ(i)[index];
				}
				index -= this.hyg.ᜀ(i).Count;
			}
			throw new InvalidOperationException(PdfNamedAction.b("ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§ážÄ§\u17c5់\u19fe᠟់\u17df់᠟់\u17c3ិ \u19f4ᠯ᠜ᠯ᠜᠞᠞᠞᠝᠞᠟᠙᠙᠞᠟᠙᠙᠜᠚᠟᠙᠙᠜᠝᠙ᠰἶ᠘᠙᠝᠙᠙᠘᠜᠙ᠰἳ᠖᠘᠜᠙᠘᠚᠙ᠲἶᠭᠰᠱᠬἴ᠙ᠳἲᠰ", 16));
		}
	}

	internal override float TotalWidth
	{
		get
		{
			float num = 0f;
			// Every enumerated element is cast to LayoutItem, so any other element type throws
			// InvalidCastException.
			foreach (object obj in this)
			{
				LayoutItem item = (LayoutItem)obj;
				num += item.ᜇ().TotalWidth;
			}
			return num;
		}
	}

	internal int LineCount
	{
		get
		{
			return this.hyo();
		}
	}

	internal override PointF Location
	{
		// Reads the first item, so on an empty block the indexer throws.
		get
		{
			return this[0].Location;
		}
		set
		{
			base.Location = value;
		}
	}

	internal int ItemCount
	{
		get
		{
			// With zero lines, the loop runs no times and the result is 0.
			bool flag = this.hyg.ᜋ() != 1;
			if (flag)
			{
				int result = 0;
				for (int i = 0; i < this.hyg.ᜋ(); i++)
				{
					result += this.hyg.ᜀ(i).Count;
				}
				return result;
			}
			return this.hyg.ᜀ(0).Count;
		}
	}

	internal float MaxItemHeight
	{
		get
		{
			// Only spr᜴ content is measured, either directly or among a TextLine's items and
			// AllElements. Other content does not count, and an empty block gives 0.
			float num = 0f;
			foreach (object obj in this)
			{
				LayoutItem item = (LayoutItem)obj;
				spr᜴ textNode = item.ᜇ() as spr᜴;
				if (textNode != null)
				{
					SizeF sizeF = textNode.ᜁ().ᜃ(textNode.ᜍ());
					num = Math.Max(num, sizeF.Height);
				}
				else
				{
					TextLine line = item.ᜇ() as TextLine;
					bool flag = line != null;
					if (flag)
					{
						foreach (object obj2 in line)
						{
							LayoutItem item2 = (LayoutItem)obj2;
							num = LayoutBlock.MaxHeight(num, item2);
						}
						foreach (object obj3 in line.AllElements)
						{
							LayoutItem item3 = (LayoutItem)obj3;
							num = LayoutBlock.MaxHeight(num, item3);
						}
					}
				}
			}
			return num;
		}
	}

	/// <summary>
	/// Returns current unchanged unless the item holds a spr᜴ node that is taller.
	/// </summary>
	private static float MaxHeight(float current, LayoutItem item)
	{
		spr᜴ textNode = item.ᜇ() as spr᜴;
		if (textNode != null)
		{
			SizeF sizeF = textNode.ᜁ().ᜃ(textNode.ᜍ());
			current = Math.Max(current, sizeF.Height);
		}
		return current;
	}

	static LayoutBlock()
	{
		// -1 marks that no baseline has been taken yet, and AlignToBaseline checks for it.
		LayoutBlock.UnsetBaseline = -1f;
	}
}
