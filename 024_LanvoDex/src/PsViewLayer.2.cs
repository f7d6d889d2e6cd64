/*
 * Records drawing as a tree of spr᪶ groups under a page that the constructor adds to the target,
 * rather than painting. Stroke, fill, text, pattern and image calls append to CurrentGroup, which
 * is the top of clip stack jxb if it holds any group and otherwise the top of group stack jww.
 * Group begin and end, and save and restore, park jxb in jwv and bring it back, so these calls
 * must nest in matched order.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

using LanvoDex.General.Render.ViewLayer;

using RectangleF=System.Drawing.RectangleF;

using IDisposable=System.IDisposable;
using LineCap=System.Drawing.Drawing2D.LineCap;
using LineJoin=System.Drawing.Drawing2D.LineJoin;
using PdfLineCap=LanvoDex.General.Render.ViewLayer.Entities.LineCap;
using PdfLineJoin=LanvoDex.General.Render.ViewLayer.Entities.LineJoin;
using PdfFillMode=LanvoDex.General.Render.ViewLayer.Entities.FillMode;

internal class PsViewLayer : nv,IDisposable
{	
	#region Properties
	public bool DrawImages
	{
		get { return jxa; }
		set { jxa=value; }
	}

	public bool ApplyTextSpacing
	{
		get { return jwz; }
		set { jwz=value; }
	}
	#endregion
	
	#region Constructors
	/// <summary>
	/// After the chained constructor attaches its group to the page, this pushes a second group,
	/// and CurrentGroup then returns that one.
	/// </summary>
	public PsViewLayer(sprᰢ target):this(target,sprᴡ.ᜂ(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
	{	
		jww.Push(new spr᪶());
	}
	
	public PsViewLayer(sprᰢ target,il matrix):base(LayerType.PS,target,matrix)
	{	
		jwv=new Stack();
		jww=new Stack();
		jxb=new Stack();
		jxc=(sprᜱ)target;
		jww.Push(new spr᪶());
		sprᱱ page = new sprᱱ((float)__n72e339a6c48df2d7f70e5ceb(),(float)__nb90eea43b1018d208bd0d121());
		page.ᜁ(CurrentGroup);
		jxc.ᜀ().Add(page);
		__n844e20388dd97f9e974f1348().ᜀ(new ct(0,0,0));
		__n844e20388dd97f9e974f1348().ᜁ(new ct(0,0,0));
	}

	#endregion

	#region Methods

	/// <summary>
	/// A fresh jxb keeps outer clip groups out of CurrentGroup until the matching close.
	/// </summary>
	public override void ᜁ(sprᶣ group)
	{
		jww.Push(new spr᪶());
		PushClipStack();
	}

	/// <summary>
	/// jxb is restored before CurrentGroup is read, so the finished group goes into the outer clip
	/// group or outer group, not into itself.
	/// </summary>
	public override void ᜀ(sprᶣ group)
	{
		PopClipStack();
		spr᪶ finished=jww.Pop() as spr᪶;
		CurrentGroup.ᜁ(finished);
	}

	public override void ᜂ(sprᶣ group)
	{
		jww.Push(new spr᪶());
		PushClipStack();
	}

	/// <summary>
	/// Unlike ᜀ(sprᶣ), this drops the popped group, and only the argument reaches the state's ᜀ.
	/// </summary>
	public override void ᜃ(sprᶣ group)
	{
		jww.Pop();
		__n844e20388dd97f9e974f1348().ᜀ(group);
		PopClipStack();
	}

	/// <summary>
	/// GDI+ Multiply prepends by default, so the new matrix applies first: a current translation
	/// (10,0) with a new scale of 2 gives 2,0,0,2,10,0.
	/// </summary>
	public override void ᜀ(
		float m11,
		float m12,
		float m21, 
		float m22,
		float dx, 
		float dy
		)
	{
		il current=__n844e20388dd97f9e974f1348().ᜀ();
		Matrix matrix=new Matrix(current.ᜌ(), current.ᜍ(), current.ᜎ(), current.ᜏ(), current.ᜐ(), current.ᜑ());
		matrix.Multiply(new Matrix(m11, m12, m21, m22, dx, dy));
		Single[] elements = matrix.Elements;
		__n844e20388dd97f9e974f1348().ᜀ().ᜀ(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	public override sprᰢ ᜈ()
	{
		int stringId = 7;
		Log(LanvoDex.Actions.PdfNamedAction.b("",stringId));
		return jxc;
	}

	public override bool ᜀ()
	{
		return true;
	}

	public spr᪶ CurrentGroup
	{
		get
		{
			if(jxb.Count>0)
				return jxb.Peek() as spr᪶;
			return jww.Peek() as spr᪶;
		}
	}

	public override void ᜀ(Stream stream, spr᯳ options)
	{
		int stringId = 3;
		Log(LanvoDex.Actions.PdfNamedAction.b("",stringId));
	}

	internal static LineCap ToGdiLineCap(PdfLineCap lineCap)
	{
		switch(lineCap)
		{
			case PdfLineCap.RoundCap:
				return LineCap.Round;
			case PdfLineCap.ButtCap:
				return LineCap.Flat;
			case PdfLineCap.SquareCap:
				return LineCap.Square;
		}
		return LineCap.Square;
	}

	/// <summary>
	/// DashCap has no square member, so SquareCap and unlisted values both map to Flat.
	/// </summary>
	internal static DashCap ToGdiDashCap(PdfLineCap lineCap)
	{			
		switch(lineCap)
		{
			case PdfLineCap.RoundCap:
				return DashCap.Round;
			case PdfLineCap.ButtCap:
				return DashCap.Flat;
			case PdfLineCap.SquareCap:
				return DashCap.Flat;
		}
		return DashCap.Flat;
	}

	internal static LineJoin ToGdiLineJoin(PdfLineJoin lineJoin)
	{
		switch(lineJoin)
		{
			case PdfLineJoin.MitterJoin:
				return LineJoin.Miter;
			case PdfLineJoin.RoundJoin:
				return LineJoin.Round;
			case PdfLineJoin.BevelJoin:
				return LineJoin.Bevel;
		}
		return LineJoin.Miter;
	}

	protected override void ᜀ(sprᜋ path,fn figure)
	{
		// With jwu set and a fill kept in jxd, the pen goes onto that fill element instead of a
		// new element, and clearing jxd pairs only one stroke with it.
		if(jwu && jxd!=null)
		{
			jxd.ᜀ(path.ᜊ() as sprᜉ);
			if(jxd.ᜀ()!=null)
				jxd.ᜀ().ᜂ((float)base.ᜀ((double)__n844e20388dd97f9e974f1348().ᜈ()));
			jxd=null;
			return;
		}

		path.ᜀ((float)base.ᜀ((double)__n844e20388dd97f9e974f1348().ᜈ()));
		// A zero width becomes 1, which also keeps the dash division below from dividing by zero.
		if(path.ᜁ()==0f)
			path.ᜀ(1f);

		sprᜉ pen = path.ᜊ() as sprᜉ;
		LineCap lineCap = ToGdiLineCap(__n844e20388dd97f9e974f1348().ᜄ());

		if(__n844e20388dd97f9e974f1348().ᜆ()!=null)
		{
			int dashCount=__n844e20388dd97f9e974f1348().ᜆ().Length;
			// Dashes need two or more entries and a second entry above 0.01 in size. Each is
			// converted by base.ᜀ and divided by the width, so width 2 with 6,4 gives 3,2, then
			// 4,1 with a non-flat cap.
			if(dashCount>1 && Math.Abs(__n844e20388dd97f9e974f1348().ᜆ()[1])>0.01f)
			{
				pen.ᜁ(1f);
				float[] dashes=new float[dashCount];
				Array.Copy(__n844e20388dd97f9e974f1348().ᜆ(),0,dashes,0,dashCount);
				for(int i=0;i<dashes.Length;i++)
				{
					dashes[i]=(float)base.ᜀ((double)dashes[i])/path.ᜁ();
				}
				if(lineCap!=LineCap.Flat)
				{
					dashes[0] = dashes[0] + 1;
					if(dashes.Length>1)
						dashes[1] = dashes[1] - 1;
				}
				for(int i=0;i<dashes.Length;i++)
				{
					if(dashes[i] < 1)
						dashes[i] = 1;
				}
				pen.ᜁ(dashes);
				pen.ᜀ(ToGdiDashCap(__n844e20388dd97f9e974f1348().ᜄ()));
			}
		}

		pen.ᜁ(lineCap);
		pen.ᜀ(ToGdiLineJoin(__n844e20388dd97f9e974f1348().ᜅ()));
		pen.ᜀ(__n844e20388dd97f9e974f1348().ᜇ());
		pen.ᜀ(lineCap);

		spr᫄ element = figure.ᜊ() as spr᫄;
		element.ᜀ(path.ᜊ() as sprᜉ);
		float alpha = __n844e20388dd97f9e974f1348().ᜊ();
		this.ApplyStrokeAlpha(ref alpha);

		// The color-brush case builds a new color whose first part is alpha times 255, truncated,
		// so 0.5 gives 127.
		if(alpha!=1f)
		{
			sprᢇ solidBrush = element.ᜀ().ᜌ() as sprᢇ;
			if(solidBrush!=null)
			{
				solidBrush.ᜀ(alpha);
			}
			else
			{
				sprᩤ colorBrush = element.ᜀ().ᜌ() as sprᩤ;
				if(colorBrush!=null)
				{
					sprṹ color = colorBrush.ᜀ();
					colorBrush.ᜀ(sprṹ.ᜀ((int)(alpha * 255),color.ᜃ(),color.ᜆ(),color.ᜄ()));
				}
			}
		}

		CurrentGroup.ᜁ(element);
	}

	public override void ᜁ()
	{
		base.ᜟ();
		jwv.Push(jxb);
		// Stack.Clone copies shallowly and keeps the order, so later pushes change only the live
		// stack while the groups stay shared.
		jxb=jxb.Clone() as Stack;
	}

	public override void ᜂ()
	{
		base.ᜠ();
		if(__n844e20388dd97f9e974f1348()!=null)
			PopClipStack();
	}

	protected override void ᜀ(spr᪁ path,fn figure)
	{
		float alpha = __n844e20388dd97f9e974f1348().ᜋ();
		this.ApplyFillAlpha(ref alpha);
		spr᫄ element = figure.ᜊ() as spr᫄;
		element.ᜀ(path.ᜊ() as sprᤔ);

		// A solid brush always takes the fill alpha, even 1, while a color brush takes it only
		// when it differs from 1.
		sprᢇ solidBrush = element.ᜈ() as sprᢇ;
		if(solidBrush!=null)
		{
			solidBrush.ᜀ(alpha);
		}
		else
		{
			sprᩤ colorBrush = element.ᜈ() as sprᩤ;
			if(colorBrush!=null && alpha!=1f)
			{
				sprṹ color = colorBrush.ᜀ();
				colorBrush.ᜀ(sprṹ.ᜀ((int)(alpha * 255),color.ᜃ(),color.ᜆ(),color.ᜄ()));
			}
		}

		// The next stroke call can attach its pen to this remembered element.
		if(jwu)
			jxd=element;

		CurrentGroup.ᜁ(element);
	}

	protected override void ᜀ(sprḧ text,out fn figure)
	{
		sprᯀ textElement = text as sprᯀ;
		textElement.ᜊ();
		this.AddText(text,out figure);
	}

	public override void ᜀ(float x, float y)
	{
		int stringId = 2;
		Log(string.Format(LanvoDex.Actions.PdfNamedAction.b("",stringId),x, y));
	}

	/// <summary>
	/// The pattern becomes an empty group bounded at the origin by pattern.ᜆ by pattern.ᜅ, and it
	/// carries the current matrix's sprῌ.
	/// </summary>
	public override void ᜀ(sprᨰ pattern)
	{
		sprឬ bounds = new sprឬ(new PointF(0,0),new SizeF((float)pattern.ᜆ(),(float)pattern.ᜅ()),((sprឬ)pattern.ᜊ()).ᜉ());
		spr᪶ group = new spr᪶();
		group.ᜀ((sprῌ)__n844e20388dd97f9e974f1348().ᜀ().ᜊ());
		group.ᜁ(bounds);
		CurrentGroup.ᜁ(group);
	}

	public override void ᜀ(sprῑ image)
	{
		if(jxa == false)
		{
			return;
		}
	
		float alpha = __n844e20388dd97f9e974f1348().ᜋ();
		this.ApplyFillAlpha(ref alpha);
		image.ᜀ(CurrentGroup,alpha,__nb90eea43b1018d208bd0d121());
	}

	protected override void ᜀ(fn clipPath, PdfFillMode fillMode)
	{
		if(clipPath==null)
			return;

		// The clip group stays on jxb, so later elements nest inside it until a group close or a
		// restore. An unknown fill mode throws after the group is already pushed.
		spr᪶ clipGroup = new spr᪶();
		CurrentGroup.ᜁ(clipGroup);
		jxb.Push(clipGroup);
		
		clipPath=clipPath.__nf49f21b85715087a7275ff65();
		// The copied path is moved by the current matrix, then flipped so y becomes h minus y,
		// where h is the page's second size; with h at 792, y 100 becomes 692.
		clipPath.ᜂ(__n844e20388dd97f9e974f1348().ᜀ());
		clipPath.ᜂ(sprᴡ.ᜀ(1,0,0,-1,0,(float)__nb90eea43b1018d208bd0d121(),__n7e6de8310002e8a3b1672ab1()));
		
		spr᫄ element = clipPath.ᜊ() as spr᫄;
		clipGroup.ᜀ(element.ᜆ());

		switch(fillMode)
		{
			case PdfFillMode.Alternate:
				clipGroup.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Alternate);
				return;
			case PdfFillMode.Winding:
				clipGroup.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Winding);
				return;
			default:
				int stringId = 6;
				throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("",stringId));
		}
	}

	private void AddText(sprḧ text,out fn figure)
	{
		figure = null;
		sprᯀ textElement = text as sprᯀ;
		sprḀ glyphRun = textElement.ᜊ() as sprḀ;
		if(glyphRun==null)
			return;

		// Each glyph's entry sums its advance ᜂ().ᜁ and its ᜃ, plus ᜄ when its ᜅ is 32, and is
		// written when the next glyph arrives. A glyph with an advance not above zero gets no
		// entry. The last glyph takes ᜄ alone when its ᜅ is 32.
		if(jwz)
		{
			sprᶉ.ᜂ offsets = new sprᶉ.ᜂ();
			double spacing = 0d;
			lc previous = null;
			foreach(lc current in text.ᜀ().ᜐ())
			{
				if(spacing>0d)
				{
					if(previous.ᜅ()!=32)
						spacing+=previous.ᜃ();
					else
						spacing+=previous.ᜄ()+previous.ᜃ();
					offsets.ᜀ((sprᶉ.ᜀ)null,(float)spacing,(float)previous.ᜂ().ᜃ,-(float)previous.ᜂ().ᜄ);
					spacing=0d;
				}
				spacing+=current.ᜂ().ᜁ;
				previous=current;
			}

			if(previous!=null)
			{
				if(previous.ᜅ()!=32)
					spacing+=previous.ᜃ();
				else
					spacing+=previous.ᜄ();
				offsets.ᜀ((sprᶉ.ᜀ)null,(float)spacing,(float)previous.ᜂ().ᜃ,-(float)previous.ᜂ().ᜄ);
				spacing=0d;
			}

			glyphRun.ᜀ(offsets.ᜃ());
		}

		CurrentGroup.ᜁ(glyphRun);
	}

	public override void Dispose()
	{
		int stringId = 8;
		Log(LanvoDex.Actions.PdfNamedAction.b("",stringId));
	}

	void IDisposable.Dispose()
	{
		Dispose();
	}
	#endregion

	#region Static & Private

	private static void Log(string message)
	{
	}

	private void PushClipStack()
	{
		jwv.Push(jxb);
		jxb=new Stack();
	}

	private void PopClipStack()
	{
		if(jwv.Count>0)
			jxb=jwv.Pop() as Stack;
	}

	private void ApplyFillAlpha(ref float alpha)
	{
		spr២ state = (spr២)((sm)__n844e20388dd97f9e974f1348()).foo();
		// Each state after foo(), reached through doz, lowers alpha to its ᜋ when that is smaller,
		// so 0.8 with a later state at 0.5 gives 0.5.
		while(state.__n9ba8e90e2376b82eff7294a5())
		{
			state = (spr២)state.doz();
			alpha = System.Math.Min(alpha,((mm)state).ᜋ());
		}
	}

	private void ApplyStrokeAlpha(ref float alpha)
	{
		spr២ state = (spr២)((sm)__n844e20388dd97f9e974f1348()).foo();
		while(state.__n9ba8e90e2376b82eff7294a5())
		{
			state = (spr២)state.doz();
			alpha = System.Math.Min(alpha,((mm)state).ᜊ());
		}
	}
	#endregion
}
