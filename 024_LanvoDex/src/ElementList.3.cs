/*
 * Groups page elements and indexes them as one flat list across the groups, keeping every text
 * element it adds on a shared row Y. It also derives widths and the tallest text height from its
 * items. TableLayoutConverter maps TableLayout values to and from strings and CSS tokens.
 */
using System;
using System.Drawing;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;


internal class ElementList : ElementGroup
{
	/// <summary>
	/// Y that added text elements are moved to; unsetTop (-1) means no text has been added yet, so
	/// a real anchor Y of -1 also reads as unset.
	/// </summary>
	private float rowTop;

	private static float unsetTop;

	static ElementList()
	{
		unsetTop = -1f;
	}

	internal ElementList()
	{
		rowTop = unsetTop;
	}

	internal ElementList(ArrayList elements)
	{
		rowTop = unsetTop;
		hzk.ᜀ(elements);
	}

	/// <summary>
	/// Another ElementList is copied item by item through AddElement, so each copied text element
	/// is also aligned to this row.
	/// </summary>
	internal ElementList(spr⃖ element)
	{
		rowTop = unsetTop;
		ElementList other = element as ElementList;
		if (other != null)
		{
			for (int i = 0; i < other.ItemCount(); i++)
			{
				AddElement(other[i]);
			}
			return;
		}
		AddElement(element);
	}

	/// <summary>
	/// Maps a flat index across groups by subtracting each group's count until the index fits; with
	/// groups of 3 and 4, index 5 becomes 2 in the second group. An index past the end, or having
	/// no groups, throws.
	/// </summary>
	internal spr⃖ this[int A_0]
	{
		get
		{
			if (GroupCount() == 1)
			{
				if (A_0 < 0 || A_0 >= hzk.ᜀ(0).Count)
				{
					throw new InvalidOperationException(PdfNamedAction.b("⊘⫡৫ℭ⚯猱猳猯⇱瑹渽浻砽ㅿ爻校娸⭺㹼ㅾ游ीⵁ∃评", 17));
				}
				return (spr⃖)hzk.ᜀ(0)[A_0];
			}
			if (GroupCount() <= 1)
			{
				throw new InvalidOperationException(PdfNamedAction.b("⊘⫡৫ℭ⚯猱猳猯⇱瑹渽浻砽㍿爻校娸⭺㹼ㅾ游ा⵽⅄褶", 17));
			}
			for (int group = 0; group < hzk.ᜋ(); group++)
			{
				if (A_0 < 0)
				{
					throw new InvalidOperationException(PdfNamedAction.b("⊘⫡৫ℭ⚯猱猳猯⇱瑹渽浻砽ㅿ爻校娸⭺㹼ㅾ游ीⵁ∃评", 17));
				}
				if (A_0 < hzk.ᜀ(group).Count)
				{
					return (spr⃖)hzk.ᜀ(group)[A_0];
				}
				A_0 -= hzk.ᜀ(group).Count;
			}
			throw new InvalidOperationException(PdfNamedAction.b("⊘⫡৫ℭ⚯猱猳猯⇱瑹渽浻砽ㅿ爻校娸⭺㹼ㅾ游ीⵁ∃评", 17));
		}
	}

	internal IPageNode CreatePageNode(int index)
	{
		return new IPageNode(0, index, hzk);
	}

	/// <summary>
	/// Text is aligned before base.AddElement stores it.
	/// </summary>
	internal override bool AddElement(spr⃖ element)
	{
		spr᜴ text = element as spr᜴;
		if (text != null)
		{
			AlignToRow(text);
		}
		return base.AddElement(element);
	}

	/// <summary>
	/// The first text element sets the row Y; later ones keep their X and take that Y.
	/// </summary>
	private void AlignToRow(spr᜴ text)
	{
		if (rowTop == unsetTop)
		{
			rowTop = text.Anchor().Y;
			return;
		}
		PointF anchor = text.Anchor();
		if (anchor.Y != rowTop)
		{
			text.SetAnchor(new PointF(anchor.X, rowTop));
		}
	}

	/// <summary>
	/// Moves every item's anchor by the same delta, so items keep their spacing.
	/// </summary>
	internal void Offset(PointF delta)
	{
		for (int i = 0; i < ItemCount(); i++)
		{
			PointF anchor = this[i].Anchor();
			this[i].SetAnchor(new PointF(anchor.X + delta.X, anchor.Y + delta.Y));
		}
	}

	/// <summary>
	/// Averages n item widths and the n-1 gaps between neighbours over 2n-1 values; widths 10 and
	/// 20 with gap 4 give (20+4+10)/3.
	/// </summary>
	internal override float MeanWidth()
	{
		if (ItemCount() <= 0)
		{
			return 0f;
		}
		float val = this[ItemCount() - 1].MeanWidth();
		for (int i = 0; i < ItemCount() - 1; i++)
		{
			val += (float)MeasureHelper.txj(this[i], this[i + 1]);
			val += this[i].MeanWidth();
		}
		return val / (float)(2 * ItemCount() - 1);
	}

	new internal RectangleF FirstBounds()
	{
		return base.FirstBounds();
	}

	/// <summary>
	/// Sums the MaxWidth of each enumerated node's element.
	/// </summary>
	internal override float MaxWidth()
	{
		float total = 0f;
		foreach (IPageNode node in this)
		{
			total += node.ᜇ().MaxWidth();
		}
		return total;
	}

	internal int GroupCount()
	{
		return ElementCount();
	}

	internal override PointF Anchor()
	{
		return this[0].Anchor();
	}

	internal override void SetAnchor(PointF anchor)
	{
		base.SetAnchor(anchor);
	}

	/// <summary>
	/// Total item count over all groups; the one-group case skips the loop.
	/// </summary>
	internal int ItemCount()
	{
		if (hzk.ᜋ() == 1)
		{
			return hzk.ᜀ(0).Count;
		}
		int count = 0;
		for (int group = 0; group < hzk.ᜋ(); group++)
		{
			count += hzk.ᜀ(group).Count;
		}
		return count;
	}

	/// <summary>
	/// Text elements are measured directly; for a ParagraphFlow, text in both its enumerated nodes
	/// and AllElements is measured; other elements are skipped. With no text, the result is 0.
	/// </summary>
	internal float TallestTextHeight()
	{
		float val = 0f;
		byk flow = null;
		foreach (IPageNode node in this)
		{
			spr᜴ text = node.ᜇ() as spr᜴;
			if (text != null)
			{
				val = Math.Max(val, text.ᜁ().ᜃ(text.TextContent()).Height);
				continue;
			}
			flow = node.ᜇ() as ParagraphFlow;
			if (flow == null)
			{
				continue;
			}
			foreach (IPageNode child in flow)
			{
				val = TallestTextHeight(val, child);
			}
			foreach (IPageNode child in flow.AllElements())
			{
				val = TallestTextHeight(val, child);
			}
		}
		return val;
	}

	private static float TallestTextHeight(float height, IPageNode node)
	{
		spr᜴ text = node.ᜇ() as spr᜴;
		if (text != null)
		{
			height = Math.Max(height, text.ᜁ().ᜃ(text.TextContent()).Height);
		}
		return height;
	}
}

internal class TableLayoutConverter : sprើ<TableLayout>
{
	/// <summary>
	/// Only Fixed and Auto have strings; any other value throws.
	/// </summary>
	public override string ᜀ(TableLayout A_0)
	{
		switch (A_0)
		{
		case TableLayout.Fixed:
			return PdfNamedAction.b("⊊⪥৯", 5);
		case TableLayout.Auto:
			return PdfNamedAction.b("⊄⪦", 5);
		default:
			throw new ArgumentException(PdfNamedAction.b("⊜⫳৴ℱ⚿猾猿爿", 5));
		}
	}

	/// <summary>
	/// Input is lowercased before comparing; a null input throws on ToLower, and any string that
	/// does not match throws rather than returning false.
	/// </summary>
	public override bool ᜀ(string A_0, out TableLayout A_1)
	{
		string text;
		if ((text = A_0.ToLower()) != null)
		{
			if (text == PdfNamedAction.b("⊞⪠৽⅀⚏猱", 18))
			{
				A_1 = TableLayout.Auto;
				return true;
			}
			if (text == PdfNamedAction.b("⊞⪠৽⅃⚝猱猾猿", 18))
			{
				A_1 = TableLayout.Fixed;
				return true;
			}
		}
		throw new ArgumentException(PdfNamedAction.b("⊚⪶৯⅋⚅", 18));
	}

	/// <summary>
	/// Any token other than the two keywords returns false, with Fixed as the out value.
	/// </summary>
	public override bool ᜀ(CssTokenReader A_0, out TableLayout A_1)
	{
		TokenType val = A_0.ᜅ();
		if (val == TokenType.KeywordFixed)
		{
			A_1 = TableLayout.Fixed;
			return true;
		}
		if (val == TokenType.KeywordAuto)
		{
			A_1 = TableLayout.Auto;
			return true;
		}
		A_1 = TableLayout.Fixed;
		return false;
	}
}
