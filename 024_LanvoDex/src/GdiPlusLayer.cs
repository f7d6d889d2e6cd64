/*
 * Builds a tree of DrawingGroup objects for one page and appends each drawn path, glyph run,
 * rectangle, image and text to whichever group CurrentLayer returns. Groups opened by
 * BeginContainer or BeginMaskGroup go on containerGroups, and groups opened by FillPath go on
 * nestedGroups, which CurrentLayer prefers while it is non-empty. Each container, mask or state
 * scope first saves the current nestedGroups stack on savedNestedGroups, and its closing call
 * restores it, so Begin/End and ApplyState/RestoreState calls must pair in order. Stroke settings
 * are converted to System.Drawing values, and alpha is lowered by walking the clip chain.
 */
using System;
using System.Collections;
using System.IO;

using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal class GdiPlusLayer : LayerBase, IDisposable
{
	/// <summary>
	/// Earlier nestedGroups stacks, one per open scope; PushNestedGroups and SaveState push,
	/// PopNestedGroups pops.
	/// </summary>
	private Stack savedNestedGroups;
	/// <summary>
	/// Groups opened by BeginContainer and BeginMaskGroup; the bottom one is created by the
	/// constructor and attached to the page content.
	/// </summary>
	private Stack containerGroups;
	/// <summary>
	/// Fill groups opened by FillPath in the current scope; while this is non-empty its top wins in
	/// CurrentLayer.
	/// </summary>
	private Stack nestedGroups;
	private Canvas page;
	/// <summary>
	/// State recorded by DrawGlyphs in combined mode, then used and cleared by the next
	/// DrawDashedPath.
	/// </summary>
	private GraphicsState pendingState;
	/// <summary>
	/// When true, the stroke path is attached to the glyph state from DrawGlyphs instead of being
	/// appended as its own entry.
	/// </summary>
	private bool combineFillAndStroke;
	private bool isHidden;
	/// <summary>
	/// DrawText draws nothing while this is false, which is the default for a bool field.
	/// </summary>
	private bool isTextVisible;
	/// <summary>
	/// Only when true does AddImageWithGlyphLayout build a glyph layout for the image.
	/// </summary>
	private bool isShadowEnabled;

	internal bool GetIsHidden()
	{
		return this.isHidden;
	}

	internal void SetIsHidden(bool value)
	{
		this.isHidden = value;
	}

	public bool GetIsTextVisible()
	{
		return this.isTextVisible;
	}

	public void SetIsTextVisible(bool value)
	{
		this.isTextVisible = value;
	}

	public bool GetIsShadowEnabled()
	{
		return this.isShadowEnabled;
	}

	public void SetIsShadowEnabled(bool value)
	{
		this.isShadowEnabled = value;
	}

	/// <summary>
	/// Pushes a further root group on top of the one the chained constructor attached to the page
	/// content, so CurrentLayer returns this new group until it is popped.
	/// </summary>
	public GdiPlusLayer(sprṱ canvas)
		: this(canvas, sprῑ.ᜂ(LayerType.GDIPlus))
	{
		this.containerGroups.Push(new DrawingGroup());
	}

	/// <summary>
	/// Casting canvas to Canvas throws InvalidCastException for any other sprṱ type. The root group
	/// is pushed before CurrentLayer is read, because Peek on an empty containerGroups throws; that
	/// group becomes the child of the page content sized from ᜥ() and ᜤ().
	/// </summary>
	public GdiPlusLayer(sprṱ canvas, TransformState transform)
		: base(LayerType.PS, canvas, transform)
	{
		this.savedNestedGroups = new Stack();
		this.containerGroups = new Stack();
		this.nestedGroups = new Stack();
		this.page = (Canvas)canvas;
		this.containerGroups.Push(new DrawingGroup());
		sprỤ pageContent = new sprỤ((float)this.ᜥ(), (float)this.ᜤ());
		pageContent.ᜁ((sprᢩ)this.CurrentLayer());
		this.page.ᜀ().Add(pageContent);
		this.ᜩ().ᜀ((sprᝒ)new gu(0, 0, 0));
		this.ᜩ().ᜁ((sprᝒ)new gu(0, 0, 0));
	}

	/// <summary>
	/// Saves nestedGroups and starts an empty one, so fills opened inside the container cannot
	/// capture drawings of the outer scope.
	/// </summary>
	public override void BeginContainer(LayerInfo info)
	{
		this.containerGroups.Push(new DrawingGroup());
		this.PushNestedGroups();
	}

	/// <summary>
	/// Restores the outer nestedGroups before popping, so CurrentLayer then resolves to the
	/// enclosing scope and the closed group is appended there. An unmatched call pops an empty
	/// stack and throws InvalidOperationException.
	/// </summary>
	public override void EndContainer(LayerInfo info)
	{
		this.PopNestedGroups();
		DrawingGroup group = this.containerGroups.Pop() as DrawingGroup;
		this.CurrentLayer().ᜁ((sprᢩ)group);
	}

	public override void BeginMaskGroup(LayerInfo info)
	{
		this.containerGroups.Push(new DrawingGroup());
		this.PushNestedGroups();
	}

	/// <summary>
	/// The popped group is discarded, not appended, so drawings made inside it leave the page tree;
	/// info is passed to the state instead.
	/// </summary>
	public override void EndMaskGroup(LayerInfo info)
	{
		this.containerGroups.Pop();
		this.ᜩ().ᜀ(info);
		this.PopNestedGroups();
	}

	/// <summary>
	/// Copies the state's six matrix elements into a GDI+ Matrix, multiplies with the default
	/// Prepend order so the new matrix applies first, and writes the elements back. Example: a
	/// current translation of (10, 0) combined with a scale of 2 gives [2, 0, 0, 2, 10, 0].
	/// </summary>
	public override void MultiplyTransform(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		TransformState transform = this.ᜩ().ᜀ();
		System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(transform.ᜎ(), transform.ᜏ(), transform.ᜐ(), transform.ᜑ(), transform.__n01485efd6a05ab365aec7ee8(), transform.__ndaa8f60f065c43639695d66b());
		matrix.Multiply(new System.Drawing.Drawing2D.Matrix(m11, m12, m21, m22, dx, dy));
		float[] elements = matrix.Elements;
		this.ᜩ().ᜀ().ᜀ(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	public override sprṱ GetPage()
	{
		int messageIndex = 15;
		GdiPlusLayer.Trace(PdfNamedAction.b("", messageIndex));
		return this.page;
	}

	public override bool IsSupported()
	{
		return true;
	}

	/// <summary>
	/// Peek throws InvalidOperationException if containerGroups is empty; a non-DrawingGroup entry
	/// yields null through as.
	/// </summary>
	public DrawingGroup CurrentLayer()
	{
		if (this.nestedGroups.Count > 0)
		{
			return this.nestedGroups.Peek() as DrawingGroup;
		}
		return this.containerGroups.Peek() as DrawingGroup;
	}

	public override void WriteContent(Stream stream, sprḲ options)
	{
		int messageIndex = 3;
		GdiPlusLayer.Trace(PdfNamedAction.b("", messageIndex));
	}

	/// <summary>
	/// Values other than the three known caps fall back to Square.
	/// </summary>
	internal static System.Drawing.Drawing2D.LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
	{
		switch (lineCap)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
			return System.Drawing.Drawing2D.LineCap.Flat;
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
			return System.Drawing.Drawing2D.LineCap.Round;
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
			return System.Drawing.Drawing2D.LineCap.Square;
		}
		return System.Drawing.Drawing2D.LineCap.Square;
	}

	/// <summary>
	/// GDI+ dash caps have no square form, so SquareCap and unknown values map to Flat.
	/// </summary>
	internal static System.Drawing.Drawing2D.DashCap ToGdiDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
	{
		switch (lineCap)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
			return System.Drawing.Drawing2D.DashCap.Flat;
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
			return System.Drawing.Drawing2D.DashCap.Round;
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
			return System.Drawing.Drawing2D.DashCap.Flat;
		}
		return System.Drawing.Drawing2D.DashCap.Flat;
	}

	/// <summary>
	/// Unknown joins fall back to Miter.
	/// </summary>
	internal static System.Drawing.Drawing2D.LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin lineJoin)
	{
		switch (lineJoin)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
			return System.Drawing.Drawing2D.LineJoin.Miter;
		case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
			return System.Drawing.Drawing2D.LineJoin.Round;
		case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
			return System.Drawing.Drawing2D.LineJoin.Bevel;
		}
		return System.Drawing.Drawing2D.LineJoin.Miter;
	}

	protected override void DrawDashedPath(PathData path, sprὄ state)
	{
		// In combined mode the path joins the pending glyph state, a value computed by base.ᜀ is
		// set on that state's element, and nothing new is appended.
		if (this.combineFillAndStroke && this.pendingState != null)
		{
			this.pendingState.ᜀ(path.ᜍ() as PathElement);
			if (this.pendingState.ᜀ() != null)
			{
				this.pendingState.ᜀ().ᜂ((float)base.ᜀ((double)this.ᜩ().ᜈ()));
			}
			this.pendingState = null;
			return;
		}
		path.ᜀ((float)base.ᜀ((double)this.ᜩ().ᜈ()));
		// This value divides every dash length below, so zero is replaced by 1 to avoid dividing
		// by zero.
		if (path.ᜁ() == 0f)
		{
			path.ᜀ(1f);
		}
		PathElement element = path.ᜍ() as PathElement;
		System.Drawing.Drawing2D.LineCap lineCap = GdiPlusLayer.ToGdiLineCap(this.ᜩ().ᜄ());
		if (this.ᜩ().ᜆ() != null)
		{
			int count = this.ᜩ().ᜆ().Length;
			// A dash pattern is applied only with at least two entries and a second entry above
			// 0.01; a pattern like [3, 0] has no gap and is drawn solid.
			if (count > 1 && Math.Abs(this.ᜩ().ᜆ()[1]) > 0.01f)
			{
				element.ᜁ(1f);
				// Copying leaves the state's own dash array untouched by the scaling below.
				float[] dashPattern = new float[count];
				Array.Copy(this.ᜩ().ᜆ(), 0, dashPattern, 0, count);
				for (int i = 0; i < dashPattern.Length; i++)
				{
					// GDI+ dash entries count in pen widths: if base.ᜀ returns 6 and the divisor
					// is 2, the entry becomes 3.
					dashPattern[i] = (float)base.ᜀ((double)dashPattern[i]) / path.ᜁ();
				}
				// Round and square caps lengthen each dash, so the first dash gains 1 and the
				// first gap loses 1: [3, 3] becomes [4, 2].
				if (lineCap != System.Drawing.Drawing2D.LineCap.Flat)
				{
					dashPattern[0] = dashPattern[0] + 1f;
					if (dashPattern.Length > 1)
					{
						dashPattern[1] = dashPattern[1] - 1f;
					}
				}
				// Entries below 1 are raised to 1 so none is zero or negative; [1, 1] with round
				// caps becomes [2, 0], then [2, 1].
				for (int j = 0; j < dashPattern.Length; j++)
				{
					if (dashPattern[j] < 1f)
					{
						dashPattern[j] = 1f;
					}
				}
				element.ᜁ(dashPattern);
				element.ᜀ(GdiPlusLayer.ToGdiDashCap(this.ᜩ().ᜄ()));
			}
		}
		element.ᜁ(lineCap);
		element.ᜀ(GdiPlusLayer.ToGdiLineJoin(this.ᜩ().ᜅ()));
		element.ᜀ(this.ᜩ().ᜇ());
		element.ᜀ(lineCap);
		GraphicsState graphicsState = state.ᜍ() as GraphicsState;
		graphicsState.ᜀ(path.ᜍ() as PathElement);
		// Stroke alpha starts from the state's ᜊ value and can only go down through the mask
		// chain.
		float alpha = this.ᜩ().ᜊ();
		this.ApplyStrokeMaskAlpha(ref alpha);
		if (alpha != 1f)
		{
			// A ShapeBuilder takes the alpha directly; a ColorHolder gets its color rebuilt with
			// alpha times 255, truncated, so 0.5 gives 127.
			ShapeBuilder shapeBuilder = graphicsState.ᜀ().ᜌ() as ShapeBuilder;
			if (shapeBuilder != null)
			{
				shapeBuilder.ᜀ(alpha);
			}
			else
			{
				ColorHolder colorHolder = graphicsState.ᜀ().ᜌ() as ColorHolder;
				if (colorHolder != null)
				{
					Color color = colorHolder.ᜀ();
					colorHolder.ᜀ(Color.ᜀ((int)(alpha * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
				}
			}
		}
		this.CurrentLayer().ᜁ((sprᢩ)graphicsState);
	}

	/// <summary>
	/// Must be paired with RestoreState, which restores the nestedGroups saved here.
	/// </summary>
	public void ApplyState(sprὄ state)
	{
		this.PushNestedGroups();
		this.ᜩ().ᜀ(state);
	}

	public void RestoreState()
	{
		this.PopNestedGroups();
	}

	/// <summary>
	/// Saves nestedGroups and continues with a shallow clone, so groups pushed later leave the
	/// saved stack unchanged while the group objects stay shared.
	/// </summary>
	public override void SaveState()
	{
		base.ᜬ();
		this.savedNestedGroups.Push(this.nestedGroups);
		this.nestedGroups = (this.nestedGroups.Clone() as Stack);
	}

	private void PushNestedGroups()
	{
		this.savedNestedGroups.Push(this.nestedGroups);
		this.nestedGroups = new Stack();
	}

	/// <summary>
	/// With nothing saved this does nothing and the current nestedGroups stays in place.
	/// </summary>
	private void PopNestedGroups()
	{
		if (this.savedNestedGroups.Count > 0)
		{
			this.nestedGroups = (this.savedNestedGroups.Pop() as Stack);
		}
	}

	public override void Flush()
	{
		base.ᜭ();
		// The saved nestedGroups is restored only when ᜩ() still returns an object after base.ᜭ().
		if (this.ᜩ() != null)
		{
			this.PopNestedGroups();
		}
	}

	/// <summary>
	/// A ShapeBuilder receives the alpha even when it is 1, but a ColorHolder is changed only when
	/// it is not 1. In combined mode the state is also kept for the next DrawDashedPath.
	/// </summary>
	protected override void DrawGlyphs(TextPart textPart, sprὄ state)
	{
		float alpha = this.ᜩ().ᜋ();
		this.ApplyFillMaskAlpha(ref alpha);
		GraphicsState graphicsState = state.ᜍ() as GraphicsState;
		graphicsState.ᜀ(textPart.ᜍ() as sprᨖ);
		ShapeBuilder shapeBuilder = graphicsState.ᜈ() as ShapeBuilder;
		if (shapeBuilder != null)
		{
			shapeBuilder.ᜀ(alpha);
		}
		else
		{
			ColorHolder colorHolder = graphicsState.ᜈ() as ColorHolder;
			if (colorHolder != null && alpha != 1f)
			{
				Color color = colorHolder.ᜀ();
				colorHolder.ᜀ(Color.ᜀ((int)(alpha * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
			}
		}
		if (this.combineFillAndStroke)
		{
			this.pendingState = graphicsState;
		}
		this.CurrentLayer().ᜁ((sprᢩ)graphicsState);
	}

	/// <summary>
	/// Walks the clip chain from ikp() while the check holds, stepping with gfu() and keeping the
	/// minimum of each link's ᜋ value; 0.8 with masks of 0.5 and 0.9 gives 0.5.
	/// </summary>
	private void ApplyFillMaskAlpha(ref float alpha)
	{
		ClipInfo clip = (ClipInfo)((sprᾨ)this.ᜩ()).ikp();
		while (clip.__n6235e2d6b703075f237d6e78())
		{
			clip = (ClipInfo)clip.gfu();
			alpha = Math.Min(alpha, ((sprើ)clip).ᜋ());
		}
	}

	/// <summary>
	/// Same walk, but reads each link's ᜊ value, the getter DrawDashedPath takes its starting alpha
	/// from.
	/// </summary>
	private void ApplyStrokeMaskAlpha(ref float alpha)
	{
		ClipInfo clip = (ClipInfo)((sprᾨ)this.ᜩ()).ikp();
		while (clip.__n6235e2d6b703075f237d6e78())
		{
			clip = (ClipInfo)clip.gfu();
			alpha = Math.Min(alpha, ((sprើ)clip).ᜊ());
		}
	}

	/// <summary>
	/// If content is not a sprᷕ, imageContent is null and the next call throws
	/// NullReferenceException.
	/// </summary>
	protected override void LoadState(ContentRef content, out sprὄ state)
	{
		sprᷕ imageContent = content as sprᷕ;
		imageContent.ᜍ();
		this.AddImageWithGlyphLayout(content, out state);
	}

	public override void SetTextPosition(float x, float y)
	{
		int messageIndex = 16;
		GdiPlusLayer.Trace(string.Format(PdfNamedAction.b("", messageIndex), x, y));
	}

	/// <summary>
	/// The rectangle sits at the origin with its size from the shape; the group's transform from
	/// the state places it.
	/// </summary>
	public override void DrawRectangleShape(sprᮤ shape)
	{
		RectangleElement rectangle = new RectangleElement(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF((float)shape.ᜈ(), (float)shape.ᜇ()), ((RectangleElement)shape.ᜍ()).ᜊ());
		DrawingGroup group = new DrawingGroup();
		group.ᜀ((RotationTransform)this.ᜩ().ᜀ().ᜍ());
		group.ᜁ((sprᢩ)rectangle);
		this.CurrentLayer().ᜁ((sprᢩ)group);
	}

	public override void DrawText(TextElement text)
	{
		if (!this.isTextVisible)
		{
			return;
		}
		float alpha = this.ᜩ().ᜋ();
		this.ApplyFillMaskAlpha(ref alpha);
		text.ᜀ((dp)this.CurrentLayer(), alpha, this.ᜤ());
	}

	/// <summary>
	/// A null state draws nothing. The group is appended and pushed before the fill mode is
	/// checked, so later drawings land inside it until the scope's saved nestedGroups is restored,
	/// and an unknown mode throws with the group already in place.
	/// </summary>
	protected override void FillPath(sprὄ state, FillMode fillMode)
	{
		int messageIndex = 0;
		if (state == null)
		{
			return;
		}
		DrawingGroup group = new DrawingGroup();
		this.CurrentLayer().ᜁ((sprᢩ)group);
		this.nestedGroups.Push(group);
		state = state.__n844e20388dd97f9e974f1348();
		state.ᜂ(this.ᜩ().ᜀ());
		// The matrix (1, 0, 0, -1, 0, h), with h from ᜤ(), maps y to h - y: y = 0 goes to h and y
		// = h goes to 0.
		state.ᜂ(sprῑ.ᜀ(1f, 0f, 0f, -1f, 0f, (float)this.ᜤ(), this.ᜫ()));
		GraphicsState graphicsState = state.ᜍ() as GraphicsState;
		group.ᜀ(graphicsState.ᜅ());
		switch (fillMode)
		{
		case FillMode.Alternate:
			group.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Alternate);
			break;
		case FillMode.Winding:
			group.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Winding);
			break;
		default:
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", messageIndex));
		}
	}

	private void AddImageWithGlyphLayout(ContentRef content, out sprὄ state)
	{
		// state is always null on return; if content's ᜍ() is not an ImageResource, nothing is
		// added.
		state = null;
		sprᷕ imageContent = content as sprᷕ;
		ImageResource image = imageContent.ᜍ() as ImageResource;
		if (image == null)
		{
			return;
		}
		if (this.isShadowEnabled)
		{
			GlyphLayout.ᜂ layout = new GlyphLayout.ᜂ();
			double offset = 0.0;
			GlyphInfo previous = null;
			// A glyph's entry is written when the next glyph arrives, only if the running offset
			// is positive, adding its ᜃ plus ᜄ for a space. Example: A with ᜁ 5 and ᜃ 2, then B
			// with ᜁ 4 and ᜃ 1, gives 7 for A and 5 for B.
			foreach (GlyphInfo glyph in content.ᜐ())
			{
				if (offset > 0.0)
				{
					if (previous.ᜅ() == ' ')
					{
						offset += previous.ᜄ() + previous.ᜃ();
					}
					else
					{
						offset += previous.ᜃ();
					}
					layout.ᜀ((GlyphLayout.ᜀ)null, (float)offset, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
					offset = 0.0;
				}
				offset += glyph.ᜂ().ᜁ;
				previous = glyph;
			}
			// The last glyph is always written, and a space adds only ᜄ here; with no glyphs the
			// empty layout is still set on the image.
			if (previous != null)
			{
				if (previous.ᜅ() == ' ')
				{
					offset += previous.ᜄ();
				}
				else
				{
					offset += previous.ᜃ();
				}
				layout.ᜀ((GlyphLayout.ᜀ)null, (float)offset, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
				offset = 0.0;
			}
			image.ᜀ(layout.ᜃ());
		}
		this.CurrentLayer().ᜁ((sprᢩ)image);
	}

	internal void AddLayer(DrawingGroup group)
	{
		group.ᜀ((RotationTransform)this.ᜩ().ᜀ().ᜍ());
		this.CurrentLayer().ᜁ((sprᢩ)group);
	}

	internal void AddShape(RectangleElement shape)
	{
		DrawingGroup group = new DrawingGroup();
		group.ᜀ((RotationTransform)this.ᜩ().ᜀ().ᜍ());
		group.ᜁ((sprᢩ)shape);
		this.CurrentLayer().ᜁ((sprᢩ)group);
	}

	/// <summary>
	/// Like AddShape, but the group also carries the state's GraphicsState.
	/// </summary>
	internal void AddImage(ImageResource image)
	{
		DrawingGroup group = new DrawingGroup();
		group.ᜀ((RotationTransform)this.ᜩ().ᜀ().ᜍ());
		group.ᜀ((GraphicsState)this.ᜩ().ᜍ().ᜍ());
		group.ᜁ((sprᢩ)image);
		this.CurrentLayer().ᜁ((sprᢩ)group);
	}

	internal void AddFill(PathElement element, GraphicsState state)
	{
		state.ᜀ(element);
		this.CurrentLayer().ᜁ((sprᢩ)state);
	}

	public override void Dispose()
	{
		int messageIndex = 8;
		GdiPlusLayer.Trace(PdfNamedAction.b("", messageIndex));
	}

	private static void Trace(string message)
	{
	}

	/// <summary>
	/// Calls through LayerBase so virtual dispatch reaches the public override Dispose.
	/// </summary>
	void IDisposable.Dispose()
	{
		((LayerBase)this).Dispose();
	}
}
