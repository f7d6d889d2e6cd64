/*
 * Element with no children that keeps its own rectangle, a Hashtable of attributes and a
 * LayoutResult. Location, SetLocation and Bounds all share that one rectangle. The other overrides
 * return fixed values: empty text, zero margin, indent and rotation, and a scale of 1.
 * GetEnumerator2 walks the attribute Hashtable, while MoveNext2, Reset and Current2 always throw
 * InvalidOperationException.
 */
using System;
using System.Collections;
using System.Drawing;

internal class LeafElement:ElementBase2,IEnumerable,IEnumerator
{
	internal LeafElement()
	{
		ht=new Hashtable();
		lht=new LayoutResult();
		// Starting from an empty rectangle, Location reads (0, 0) until SetLocation is called.
		rectangle=RectangleF.Empty;
	}

	internal override System.Drawing.PointF Location()
	{
		return this.rectangle.Location;
	}

	internal override void SetLocation(System.Drawing.PointF A_0)
	{
		this.rectangle.Location = A_0;
	}
	RectangleF rectangle;
	internal override System.Drawing.RectangleF Bounds()
	{
		return this.rectangle;
	}

	internal override string Text()
	{
		return "";
	}

	internal override RectangleF ContentBounds()
	{
		// Content bounds are always empty, and SetContentBounds discards what it is given.
		return (RectangleF)Rectangle.Empty;
	}

	internal override void SetContentBounds(System.Drawing.RectangleF A_0)
	{
		;
	}

	internal override float Indent()
	{
		return 0;
	}

	internal override System.Drawing.PointF Center()
	{
		// The center of the bounds: X 10, Y 20, width 4 and height 6 give (12, 23).
		return new PointF(Bounds().Width/2+Bounds().X,Bounds().Height/2+Bounds().Y);
	}

	internal override float Margin()
	{
		return 0;
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle TextStyle()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override string Label()
	{
		return "";
	}

	internal override float Scale()
	{
		return 1;
	}


	public override System.Collections.IEnumerator GetEnumerator2()
	{
		return ht.GetEnumerator();
	}

	public override bool MoveNext2()
	{
		int q=11;
		
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("",q));
	}

	public override void Reset()
	{
		
		int q=18;
		
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("",q));
	}

	internal override void Draw(LayoutContext2 A_0)
	{
		;
	}
	internal  void AddAttribute(BarShape A_0,int A_1)
	{
		// Hashtable.Add throws ArgumentException if the same shape is added twice. Use the
		// Attributes table directly to replace a value.
		Attributes().Add(A_0,A_1);
	}

	internal LayoutResult Styles()
	{
		return lht;
	}
	internal void SetStyles(LayoutResult A_0)
	{
		lht=A_0;
	}
	internal override bool IsFixed()
	{
		return false;
	}
	LayoutResult lht;

	#region IEnumerator 成员

	public override object Current2()
	{
		
		int l=1;
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("",l));
	}

	#endregion

	internal override float Rotation()
	{
		return 0;
	}

	internal override bool HasChildren()
	{
		return false;
	}

	Hashtable ht;
	internal Hashtable Attributes()
	{
		return ht;
	}
}
