/*
 * A tree node of styled text with parent, sibling and child links that AddChild keeps.
 * WriteContent writes the node's text, optional color and style, its link references, its child
 * count and its destination, then recurses into the children in sibling order, so the whole
 * subtree is written depth first.
 */
using System.Drawing;
using System.Windows.Forms;

using System.Globalization;

using LanvoDex.Actions;

internal class StyledTextNode : ActionBase2
{
	internal FontStyle Style;

	internal ColorValue2 Color;

	internal string Text;

	internal int Position;

	internal spr4748 Destination;

	internal StyledTextNode Parent;

	internal StyledTextNode PreviousSibling;

	internal StyledTextNode NextSibling;

	internal StyledTextNode FirstChild;

	internal StyledTextNode LastChild;

	internal bool IsExpanded;

	internal StyledTextNode(Document4 A_0, string A_1, int A_2, spr4748 A_3, bool A_4)
		: base(A_0)
	{
		Text = A_1;
		Position = A_2;
		Destination = A_3;
		IsExpanded = A_4;
	}

	public override void WriteContent(ContentWriter A_0)
	{
		int key = 15;
		A_0.akbd(this);
		A_0.acsr();
		A_0.acsl(PdfNamedAction.b("", key), Text);
		// Color is written only when both checks on it pass; a Regular style is likewise left out.
		if (ColorValue2.aaof(Color, null) && !Color.aaoe())
		{
			A_0.acsn(PdfNamedAction.b("", key), FormatColor(Color));
		}
		if (Style != FontStyle.Regular)
		{
			A_0.acsm(PdfNamedAction.b("", key), GetStyleFlags(Style));
		}
		// Parent is dereferenced without a check, so a node must have been added through AddChild
		// before it is written.
		A_0.acsn(PdfNamedAction.b("", key), Parent.ntf());
		if (PreviousSibling != null)
		{
			A_0.acsn(PdfNamedAction.b("", key), PreviousSibling.ntf());
		}
		if (NextSibling != null)
		{
			A_0.acsn(PdfNamedAction.b("", key), NextSibling.ntf());
		}
		if (FirstChild != null)
		{
			A_0.acsn(PdfNamedAction.b("", key), FirstChild.ntf());
		}
		if (LastChild != null)
		{
			A_0.acsn(PdfNamedAction.b("", key), LastChild.ntf());
		}
		if (FirstChild != null)
		{
			int num = CountChildren();
			A_0.acsm(PdfNamedAction.b("", key), num);
		}
		A_0.acsp(PdfNamedAction.b("", key));
		Destination.tvs(A_0);
		A_0.acss();
		A_0.akbe();
		for (StyledTextNode node = FirstChild; node != null; node = node.NextSibling)
		{
			node.WriteContent(A_0);
		}
	}

	/// <summary>
	/// Only exact values match: Bold gives 2, Italic gives 1, and Bold|Italic or any other
	/// combination gives 0.
	/// </summary>
	private int GetStyleFlags(FontStyle A_0)
	{
		switch (A_0)
		{
		case FontStyle.Bold:
			return 2;
		case FontStyle.Italic:
			return 1;
		}
		return 0;
	}

	private string FormatColor(ColorValue2 A_0)
	{
		// Each channel is scaled from 0–255 to 0–1, so 255 gives 1 and 51 gives 0.2, formatted
		// with the invariant culture so the output does not depend on locale.
		return string.Format(CultureInfo.InvariantCulture, PdfNamedAction.b("", 3), (float)A_0.aaob() / 255f, (float)A_0.aaoc() / 255f, (float)A_0.aaod() / 255f);
	}

	internal void AddChild(StyledTextNode A_0)
	{
		if (FirstChild == null)
		{
			FirstChild = A_0;
		}
		else
		{
			// The new child is appended after the current last child, so siblings stay in
			// insertion order.
			LastChild.NextSibling = A_0;
			A_0.PreviousSibling = LastChild;
		}
		LastChild = A_0;
		A_0.Parent = this;
	}

	private int CountChildren()
	{
		int num = 0;
		for (StyledTextNode node = FirstChild; node != null; node = node.NextSibling)
		{
			num++;
		}
		// The sign carries the expanded state: three children give 3 when expanded and -3 when
		// collapsed.
		if (IsExpanded)
		{
			return num;
		}
		return -num;
	}
}
