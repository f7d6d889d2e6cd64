/*
 * Records drawing calls as a tree of spr䟎 groups under a spr䟝 page, which the constructor adds to
 * nativeTarget's collection. Each fill, stroke, text or shape call wraps its item in a new group,
 * usually with the current transform and a copy of the state's clip path, and hands it to
 * GetCurrentGroup(). That method prefers the top of clipGroups, filled by SetClip, over the top of
 * groupStack, filled by the layer and group calls, so later content nests under the latest clip.
 * groupScopes saves the clipGroups stack whenever a layer, group, PushClip or SaveState opens a
 * scope, and the matching close call restores it, so open and close calls must pair up.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal partial class sprㅌ : spr䥫
{
	internal bool IsHidden;

	internal bool IsSuspended;

	private bool clipActive;

	private bool drawingEnabled;

	private RectangleF currentClip;

	/// <summary>
	/// Set from the constructor argument by a direct cast, so a native object that is not a spr䥯
	/// makes construction throw InvalidCastException.
	/// </summary>
	internal spr䥯 nativeTarget;

	/// <summary>
	/// Set by DrawText and read later by GetTextClipPath, where a nonzero value enables the two
	/// rotated clip branches.
	/// </summary>
	private sprㄷ textRotation;

	private bool pathOpen;

	/// <summary>
	/// Fill path kept by ApplyBrush while ᜆ is set, so that the next ApplyPen attaches its pen to
	/// that path instead of adding a separate stroke group; ApplyPen clears it after one use.
	/// </summary>
	private spr䟞 pendingFillPath;

	internal bool PathOpen()
	{
		return pathOpen;
	}

	internal void PathOpen(bool value)
	{
		pathOpen = value;
	}

	public bool DrawingEnabled()
	{
		return drawingEnabled;
	}

	public void DrawingEnabled(bool value)
	{
		drawingEnabled = value;
	}

	public sprㄳ FontMetrics()
	{
		return sprㄳ_0;
	}

	internal void FontMetrics(sprㄳ metrics)
	{
		sprㄳ_0 = metrics;
	}

	public bool ClipActive()
	{
		return clipActive;
	}

	public void ClipActive(bool value)
	{
		clipActive = value;
	}

	/// <summary>
	/// This constructor pushes a second empty group after the chained one, nested inside the
	/// page group, so drawing goes into a group that is linked to the page.
	/// </summary>
	public sprㅌ(spr䦀 nativeObject)
		: this(nativeObject, spr䥪.ᜂ((spr䥩)0))
	{
		spr䟎 innerGroup = new spr䟎();
		GetCurrentGroup().ᜀ(innerGroup);
		groupStack.Push(innerGroup);
	}

	public sprㅌ(spr䦀 nativeObject, spr䦧 transform)
		: base((spr䥩)1, nativeObject, transform)
	{
		groupScopes = new Stack();
		groupStack = new Stack();
		clipGroups = new Stack();
		clipRects = new Stack();
		nativeTarget = (spr䥯)nativeObject;
		// The bottom group pushed here is the one the page receives, so it must stay on groupStack
		// for the device's lifetime; an unmatched pop in EndGroup would remove it, and a further
		// pop on the empty stack throws InvalidOperationException.
		groupStack.Push(new spr䟎());
		spr䟝 page = new spr䟝((float)base.ᜐ(), (float)base.ᜏ());
		page.ᜀ(GetCurrentGroup());
		nativeTarget.ᜀ().Add(page);
		base.__n9ba8e90e2376b82eff7294a5().ᜀ(new spr䦗(0, 0, 0));
		base.__n9ba8e90e2376b82eff7294a5().ᜁ(new spr䦗(0, 0, 0));
	}

	/// <summary>
	/// Holds saved clipGroups stacks, one per open scope; PopGroupScope ignores a pop when it is
	/// empty instead of throwing.
	/// </summary>
	private readonly Stack groupScopes;

	private readonly Stack groupStack;

	/// <summary>
	/// Clip groups opened by SetClip in the current scope; while non-empty, its top takes
	/// precedence in GetCurrentGroup.
	/// </summary>
	private Stack clipGroups;

	/// <summary>
	/// Saved values of currentClip, one per PushClip; IntersectClip also peeks its top as a
	/// fallback rectangle.
	/// </summary>
	private Stack clipRects;

	public override void __n830cadaceb8f5133364997dd(spr䦥 layer)
	{
		groupStack.Push(new spr䟎());
		PushGroupScope();
	}

	public override void EndGroup(spr䦥 layer)
	{
		PopGroupScope();
		// The scope is closed before the pop, so GetCurrentGroup resolves against the enclosing
		// scope's clip groups and the finished group lands beneath them rather than inside itself.
		spr䟎 group = groupStack.Pop() as spr䟎;
		GetCurrentGroup().ᜀ(group);
	}

	public override void BeginLayer(spr䦥 layer)
	{
		groupStack.Push(new spr䟎());
		PushGroupScope();
	}

	/// <summary>
	/// The layer group is popped and added to the group that is current after its scope is
	/// popped, after the state call with the layer.
	/// </summary>
	public override void __n543915baa54dffac0441dd23(spr䦥 layer)
	{
		spr䟎 layerGroup = groupStack.Pop() as spr䟎;
		base.__n9ba8e90e2376b82eff7294a5().ᜄ(layer);
		PopGroupScope();
		GetCurrentGroup().ᜀ(layerGroup);
	}

	public override void ConcatTransform(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		spr䦧 current = base.__n9ba8e90e2376b82eff7294a5().__n956e6de7a9f35b6174829277();
		using var matrix = new Matrix(current.ᜈ(), current.ᜉ(), current.ᜊ(), current.ᜋ(), current.ᜌ(), current.ᜍ());
		using var other = new Matrix(m11, m12, m21, m22, dx, dy);
		// Matrix.Multiply defaults to MatrixOrder.Prepend, so the result is the new matrix times
		// the current one: the incoming transform acts first, then the existing state transform.
		// The six elements are written back in the same m11, m12, m21, m22, dx, dy order.
		matrix.Multiply(other);
		var elements = matrix.Elements;
		base.__n9ba8e90e2376b82eff7294a5().__n956e6de7a9f35b6174829277().ᜀ(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	public override spr䦀 NativeObject2()
	{
		LogCall("[get NativeObject(...)]");
		return nativeTarget;
	}

	public override bool SupportsClipping()
	{
		return true;
	}

	public spr䟎 GetCurrentGroup()
	{
		// A clip group, when present, wins over the layer or group stack, so anything drawn after
		// SetClip lands inside that clip until its scope is popped.
		if (clipGroups.Count > 0)
		{
			return clipGroups.Peek() as spr䟎;
		}
		return groupStack.Peek() as spr䟎;
	}

	public override void SaveTo(Stream stream, spr䥨 format)
	{
		LogCall("[Save(...)]");
	}

	internal static LineCap ToLineCap(spr䦰 cap)
	{
		return cap switch
		{
			spr䦰.spr䧷 => LineCap.Flat, 
			spr䦰.spr䧸 => LineCap.Round, 
			spr䦰.spr䧹 => LineCap.Square, 
			_ => LineCap.Square, 
		};
	}

	internal static DashCap ToDashCap(spr䦰 cap)
	{
		return cap switch
		{
			spr䦰.spr䧷 => DashCap.Flat, 
			spr䦰.spr䧸 => DashCap.Round, 
			spr䦰.spr䧹 => DashCap.Flat, 
			_ => DashCap.Flat, 
		};
	}

	internal static LineJoin ToLineJoin(spr䦱 join)
	{
		return join switch
		{
			spr䦱.spr䧽 => LineJoin.Miter, 
			spr䦱.spr䧾 => LineJoin.Round, 
			spr䦱.spr䧿 => LineJoin.Bevel, 
			_ => LineJoin.Miter, 
		};
	}

	protected override void ApplyPen(spr䦩 pen, spr䦨 path)
	{
		// With ᜆ set and a fill pending from ApplyBrush, the pen is merged into that fill path and
		// no new group is created; the pending path is then cleared so only one stroke attaches to
		// it.
		if (ᜆ && pendingFillPath != null)
		{
			pendingFillPath.ᜀ(pen.ᝯ() as spr䎰);
			if (pendingFillPath.ᜀ() != null)
			{
				pendingFillPath.ᜀ().ᜀ((float)base.ᜀ(base.__n9ba8e90e2376b82eff7294a5().ᜥ()));
			}
			pendingFillPath = null;
		}
		else
		{
			pen.ᜀ((float)base.ᜀ(base.__n9ba8e90e2376b82eff7294a5().ᜥ()));
			// A zero width is forced to 1, which also keeps the division of dash entries by the
			// width below from dividing by zero.
			if (pen.__nf49f21b85715087a7275ff65() == 0f)
			{
				pen.ᜀ(1f);
			}
			spr䎰 nativePen = pen.ᝯ() as spr䎰;
			LineCap lineCap = ToLineCap(base.__n9ba8e90e2376b82eff7294a5().ᜡ());
			if (base.__n9ba8e90e2376b82eff7294a5().ᜣ() != null)
			{
				var dashCount = base.__n9ba8e90e2376b82eff7294a5().ᜣ().Length;
				// A dash pattern is applied only when it has at least two entries and the second
				// one is not near zero; otherwise the pen keeps a solid line.
				if (dashCount > 1 && Math.Abs(base.__n9ba8e90e2376b82eff7294a5().ᜣ()[1]) > 0.01f)
				{
					nativePen.ᜂ(1f);
					float[] dashPattern = new float[dashCount];
					Array.Copy(base.__n9ba8e90e2376b82eff7294a5().ᜣ(), 0, dashPattern, 0, dashCount);
					for (var i = 0; i < dashPattern.Length; i++)
					{
						// Each entry is converted by base.ᜀ and then divided by the pen width, so
						// with a width of 2 and entries 3 and 2 that base.ᜀ leaves unchanged the
						// pattern becomes 1.5 and 1.
						dashPattern[i] = (float)base.ᜀ(dashPattern[i]) / pen.__nf49f21b85715087a7275ff65();
					}
					// With a round or square cap one unit moves from the gap to the dash; the 1.5,
					// 1 example becomes 2.5, 0, and the clamp below raises the 0 back to 1.
					if (lineCap != LineCap.Flat)
					{
						dashPattern[0] += 1f;
						if (dashPattern.Length > 1)
						{
							dashPattern[1] -= 1f;
						}
					}
					for (var j = 0; j < dashPattern.Length; j++)
					{
						if (dashPattern[j] < 1f)
						{
							dashPattern[j] = 1f;
						}
					}
					nativePen.ᜀ(dashPattern);
					nativePen.ᜀ(ToDashCap(base.__n9ba8e90e2376b82eff7294a5().ᜡ()));
				}
			}
			nativePen.ᜁ(lineCap);
			nativePen.ᜀ(ToLineJoin(base.__n9ba8e90e2376b82eff7294a5().ᜢ()));
			nativePen.ᜁ(base.__n9ba8e90e2376b82eff7294a5().ᜤ());
			nativePen.ᜀ(lineCap);
			var strokePath = path.ᝯ() as spr䟞;
			strokePath.ᜀ(pen.ᝯ() as spr䎰);
			var opacity = base.__n9ba8e90e2376b82eff7294a5().ᜧ();
			method_15(ref opacity);
			// Stroke opacity from method_15 goes to an spr䎻 brush directly, or else into the alpha
			// of an spr䎲 colour as opacity times 255 truncated, so 0.5 gives alpha 127.
			if (opacity != 1f)
			{
				var opacityBrush = strokePath.ᜀ().ᜆ() as spr䎻;
				if (opacityBrush != null)
				{
					opacityBrush.ᜀ(opacity);
				}
				else
				{
					var colorBrush = strokePath.ᜀ().ᜆ() as spr䎲;
					if (colorBrush != null && opacity != 1f)
					{
						var color = colorBrush.ᜀ();
						colorBrush.ᜀ(spr䎛.ᜀ((int)(opacity * 255f), color.ᜁ(), color.ᜂ(), color.ᜃ()));
					}
				}
			}
			var group = new spr䟎();
			group.ᜀ(strokePath);
			// With a null transform, GetTextClipPath returns the state's clip path copied unmoved,
			// with only the first figure's start point reset, or null when there is no clip.
			group.ᜀ(GetTextClipPath(base.__n9ba8e90e2376b82eff7294a5().ᜪ(), null, PointF.Empty));
			GetCurrentGroup().ᜀ(group);
		}
	}

	public void PushClip(RectangleF rectangle)
	{
		clipRects.Push(currentClip);
		// Opening a scope gives the clip its own empty clipGroups stack, and PopClip must follow
		// to restore both the rectangle and the outer scope.
		PushGroupScope();
		IntersectClip(rectangle);
	}

	public void PopClip()
	{
		currentClip = (RectangleF)clipRects.Pop();
		PopGroupScope();
	}

	private void IntersectClip(RectangleF rectangle)
	{
		// RectangleF.IsEmpty is true for zero or negative width or height, so the first clip, or
		// any clip after an empty intersection, takes the new rectangle whole.
		if (currentClip.IsEmpty)
		{
			currentClip = rectangle;
		}
		else
		{
			currentClip = RectangleF.Intersect(currentClip, rectangle);
		}
		if (!currentClip.IsEmpty)
		{
			spr䦨 clipPath = spr䥪.ᜁ((spr䥩)1, currentClip.X, currentClip.Y);
			clipPath.ᜂ(currentClip.X, currentClip.Y, currentClip.Width, currentClip.Height);
			base.__n9ba8e90e2376b82eff7294a5().ᜀ(clipPath);
		}
		else if (clipRects.Count > 0)
		{
			var previousClip = (RectangleF)clipRects.Peek();
			if (!previousClip.IsEmpty && previousClip.Width - 0.05 > 0.0 && previousClip.Height - 0.05f > 0f)
			{
				var previousPath = spr䥪.ᜁ((spr䥩)1, previousClip.X, previousClip.Y);
				previousPath.ᜂ(previousClip.X, previousClip.Y, previousClip.Width, previousClip.Height);
				base.__n9ba8e90e2376b82eff7294a5().ᜀ(previousPath);
			}
			else
			{
				base.__n9ba8e90e2376b82eff7294a5().ᜀ((spr䦨)null);
			}
		}
		else
		{
			base.__n9ba8e90e2376b82eff7294a5().ᜀ((spr䦨)null);
		}
	}

	public override void SaveState()
	{
		base.__ne22aa5195d3e052c35b9387e();
		groupScopes.Push(clipGroups);
		// The current clipGroups stack is saved and replaced by a shallow copy, so clip groups
		// opened before the save stay current, while those pushed after it are dropped when
		// RestoreState pops the scope.
		clipGroups = clipGroups.Clone() as Stack;
	}

	private void PushGroupScope()
	{
		groupScopes.Push(clipGroups);
		clipGroups = new Stack();
	}

	private void PopGroupScope()
	{
		if (groupScopes.Count > 0)
		{
			clipGroups = groupScopes.Pop() as Stack;
		}
	}

	public override void RestoreState()
	{
		base.__nb90eea43b1018d208bd0d121();
		// The scope is popped only while the base state accessor is non-null after the base
		// restore, so a restore that leaves no state also leaves clipGroups in place.
		if (base.__n9ba8e90e2376b82eff7294a5() != null)
		{
			PopGroupScope();
		}
	}

	protected override void ApplyBrush(spr䦡 brush, spr䦨 path)
	{
		var opacity = base.__n9ba8e90e2376b82eff7294a5().ᜨ();
		// Fill opacity from method_14 is applied the same way as stroke opacity in ApplyPen:
		// directly to an spr䎻 brush, or as truncated alpha on an spr䎲 colour.
		method_14(ref opacity);
		var fillPath = path.ᝯ() as spr䟞;
		fillPath.ᜀ(brush.ᝯ() as spr䎙);
		var opacityBrush = fillPath.ᜁ() as spr䎻;
		if (opacityBrush != null)
		{
			opacityBrush.ᜀ(opacity);
		}
		else
		{
			var colorBrush = fillPath.ᜁ() as spr䎲;
			if (colorBrush != null && opacity != 1f)
			{
				var color = colorBrush.ᜀ();
				colorBrush.ᜀ(spr䎛.ᜀ((int)(opacity * 255f), color.ᜁ(), color.ᜂ(), color.ᜃ()));
			}
		}
		// Remembering the fill lets the next ApplyPen attach its pen to this path; the fill group
		// below is still added either way.
		if (ᜆ)
		{
			pendingFillPath = fillPath;
		}
		var group = new spr䟎();
		group.ᜀ(fillPath);
		group.ᜀ(GetTextClipPath(base.__n9ba8e90e2376b82eff7294a5().ᜪ(), null, PointF.Empty));
		GetCurrentGroup().ᜀ(group);
	}

	protected override void ProcessText(spr䦯 text, out spr䦨 clip)
	{
		(text as spr䥺).ᜂ();
		AppendText(text, out clip);
	}

	public override void __n7addf222e8a12fd5ec516586(float x, float y)
	{
		LogCall($"[DrawPixel(...)] x:{x} y:{y}");
	}

	public override void DrawRectangle(spr䦦 source)
	{
		// The rectangle is built at the origin with the source's sizes, and the current transform
		// placed on the group positions it.
		spr䟚 shape = new spr䟚(new PointF(0f, 0f), new SizeF((float)source.ᜄ(), (float)source.ᜃ()), ((spr䟚)((spr䥢)source).ᝯ()).ᜇ());
		spr䟎 group = new spr䟎();
		group.ᜀ((spr䎮)((spr䥢)base.__n9ba8e90e2376b82eff7294a5().__n956e6de7a9f35b6174829277()).ᝯ());
		group.ᜀ(shape);
		GetCurrentGroup().ᜀ(group);
	}

	public override void __n8da48f95facf17fa455685d9(spr䦜 element)
	{
		// The flag is false until DrawingEnabled(true) is called, so by default these elements are
		// dropped.
		if (!drawingEnabled)
		{
			return;
		}
		var opacity = base.__n9ba8e90e2376b82eff7294a5().ᜨ();
		method_14(ref opacity);
		element.ᜀ(GetCurrentGroup(), opacity, base.ᜏ());
	}

	protected override void SetClip(spr䦨 clip, spr䦞 fillRule)
	{
		if (clip != null)
		{
			var clipGroup = new spr䟎();
			GetCurrentGroup().ᜀ(clipGroup);
			clipGroups.Push(clipGroup);
			// The clip is transformed by the current state transform and then by the matrix 1, 0,
			// 0, -1, 0, base.ᜏ(), which maps y to base.ᜏ() minus y; base.ᜏ() is the second size
			// passed to the page in the constructor.
			clip = clip.__n01485efd6a05ab365aec7ee8();
			clip.ᜂ(base.__n9ba8e90e2376b82eff7294a5().__n956e6de7a9f35b6174829277());
			clip.ᜂ(spr䥪.ᜀ(1f, 0f, 0f, -1f, 0f, (float)base.ᜏ(), base.__n8e460346e8391531988bbcb9()));
			var clipPath = clip.ᝯ() as spr䟞;
			clipGroup.ᜀ(clipPath.ᜇ());
			// Fill rule 0 maps to FillMode.Alternate and 1 to FillMode.Winding; any other value
			// throws ArgumentOutOfRangeException after the clip group has already been pushed.
			if (fillRule != 0)
			{
				if (fillRule != (spr䦞)1)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				clipGroup.ᜅ().ᜀ(FillMode.Winding);
			}
			else
			{
				clipGroup.ᜅ().ᜀ(FillMode.Alternate);
			}
		}
	}

	private void AppendText(spr䦯 text, out spr䦨 clip)
	{
		clip = null;
		var nativeText = (text as spr䥺).ᜂ() as spr䟔;
		if (nativeText == null)
		{
			return;
		}
		// When clipActive is set, per-glyph advances are computed explicitly. An entry for a glyph
		// is emitted only when the next glyph arrives, adding ᜄ plus ᜃ when its ᜅ() is 32 and ᜃ
		// otherwise; the last glyph is flushed after the loop, adding only ᜄ when its ᜅ() is 32.
		if (clipActive)
		{
			var layout = new spr䟕.TextLayoutBuilder();
			var advance = 0.0;
			spr䦢 previous = null;
			foreach (spr䦢 glyph in text.ᜐ())
			{
				// If a glyph's own ᜂ().ᜁ is zero, advance is still zero at the next glyph, so no
				// entry is emitted for it and its spacing is not added.
				if (advance != 0.0)
				{
					if (previous.ᜅ() == 32)
					{
						advance += previous.ᜄ() + previous.ᜃ();
					}
					else
					{
						advance += previous.ᜃ();
					}
					layout.ᜀ(null, (float)advance, (float)previous.ᜂ().ᜃ, 0f - (float)previous.ᜂ().ᜄ);
					advance = 0.0;
				}
				advance += glyph.ᜂ().ᜁ;
				previous = glyph;
			}
			if (previous != null)
			{
				if (previous.ᜅ() == 32)
				{
					advance += previous.ᜄ();
				}
				else
				{
					advance += previous.ᜃ();
				}
				layout.ᜀ(null, (float)advance, (float)previous.ᜂ().ᜃ, 0f - (float)previous.ᜂ().ᜄ);
				advance = 0.0;
			}
			nativeText.ᜀ(layout.ᜅ());
		}
		GetCurrentGroup().ᜀ(nativeText);
	}

	internal void AppendTransform(spr䟎 group)
	{
		group.ᜀ((spr䎮)((spr䥢)base.__n9ba8e90e2376b82eff7294a5().__n956e6de7a9f35b6174829277()).ᝯ());
		// The group's ᜅ() serves as the fallback path and group.ᜄ() as the transform; with
		// rotation 0 the state clip is used whenever it has content.
		group.ᜀ(GetShapeClipPath(group.ᜅ(), base.__n9ba8e90e2376b82eff7294a5().ᜪ(), group.ᜄ(), 0f));
		GetCurrentGroup().ᜀ(group);
	}

	internal void AppendShape(spr䟚 shape, float rotation, bool scaled, PointF offset, float scaleX, float scaleY)
	{
		var group = new spr䟎();
		group.ᜀ((spr䎮)((spr䥢)base.__n9ba8e90e2376b82eff7294a5().__n956e6de7a9f35b6174829277()).ᝯ());
		// A nonzero rotation makes GetShapeClipPath skip the state clip and return only the
		// group's ᜅ() path or null.
		group.ᜀ(GetShapeClipPath(group.ᜅ(), base.__n9ba8e90e2376b82eff7294a5().ᜪ(), group.ᜄ(), rotation));
		if (scaled)
		{
			var innerGroup = new spr䟎();
			innerGroup.ᜀ(shape);
			var matrix = new spr䎮();
			shape.ᜅ();
			matrix.ᜀ(scaleX, scaleY);
			matrix.ᜁ(offset.X, offset.Y, MatrixOrder.Prepend);
			innerGroup.ᜀ(matrix);
			group.ᜀ(innerGroup);
		}
		else
		{
			group.ᜀ(shape);
		}
		GetCurrentGroup().ᜀ(group);
	}

	private spr䟞 GetShapeClipPath(spr䟞 fallbackPath, spr䦨 clip, spr䎮 transform, float rotation)
	{
		// The state clip is used only when its path has a positive ᜏ() and there is no rotation;
		// otherwise the fallback path, possibly null, is returned.
		if (clip != null && (clip.ᝯ() as spr䟞).ᜏ() > 0 && rotation == 0f)
		{
			spr䟞 clipPath = (clip.ᝯ() as spr䟞).ᜇ();
			// When the copied clip has no content, the fallback path is offset and returned in its
			// place.
			if (clipPath.ᜏ() <= 0 && fallbackPath != null && fallbackPath.ᜏ() > 0)
			{
				clipPath = fallbackPath;
			}
			if (transform != null)
			{
				var matrix = transform.__n9ba8e90e2376b82eff7294a5();
				clipPath.ᜁ(new spr䎮(1f, 0f, 0f, 1f, 0f - matrix.ᜎ(), 0f - matrix.ᜏ()));
				ArrayList figures = clipPath.ᜑ();
				if (figures.Count > 0 && figures[0] is spr䟟)
				{
					(figures[0] as spr䟟).ᜀ(GetStartPoint(clipPath));
				}
			}
			else
			{
				ArrayList figures = clipPath.ᜑ();
				if (figures.Count > 0 && figures[0] is spr䟟)
				{
					(figures[0] as spr䟟).ᜀ(GetStartPoint(clipPath));
				}
			}
			return clipPath;
		}
		if (fallbackPath != null)
		{
			return fallbackPath;
		}
		return null;
	}

	private spr䟞 GetTextClipPath(spr䦨 clip, spr䎮 transform, PointF origin)
	{
		if (clip != null && (clip.ᝯ() as spr䟞).ᜏ() > 0)
		{
			var clipPath = (clip.ᝯ() as spr䟞).ᜇ();
			if (transform != null)
			{
				var matrix = transform.__n9ba8e90e2376b82eff7294a5();
				var m11 = matrix.ᜊ();
				var m12 = matrix.ᜋ();
				var m21 = matrix.ᜌ();
				var m22 = matrix.ᜍ();
				// For a transform whose m12 and m21 match 1 and -1 under FloatComparer.smethod_9,
				// the clip is turned by -90 degrees about its bounding box, taken from the first
				// figure's polyline points, and shifted by width in x; the opposite signs give
				// -270 degrees with a shift of height in y.
				if (textRotation != 0 && FloatComparer.smethod_9(m12, 1.0) == 0 && FloatComparer.smethod_9(m21, -1.0) == 0)
				{
					var minPoint = GetMinPoint(clipPath);
					var maxPoint = GetMaxPoint(clipPath);
					var width = maxPoint.X - minPoint.X;
					var height = maxPoint.Y - minPoint.Y;
					var rotation = new spr䎮();
					rotation.ᜁ(height / 2f, width / 2f);
					rotation.ᜁ(-90f);
					rotation.ᜁ((0f - width) / 2f, (0f - height) / 2f);
					rotation.ᜁ(0f - matrix.ᜎ() + width, 0f - matrix.ᜏ());
					clipPath.ᜁ(rotation);
					// A positive m11 other than 1 is cancelled in x by 1/m11, so with m11 = 2 the
					// clip's x coordinates are halved.
					if (matrix.ᜊ() != 1f && matrix.ᜊ() > 0f)
					{
						clipPath.ᜁ(new spr䎮(1f / matrix.ᜊ(), 0f, 0f, 1f, 0f, 0f));
					}
					ArrayList figures = clipPath.ᜑ();
					if (figures.Count > 0 && figures[0] is spr䟟)
					{
						(figures[0] as spr䟟).ᜀ(GetStartPoint(clipPath));
					}
				}
				else if (textRotation != 0 && FloatComparer.smethod_9(m12, -1.0) == 0 && FloatComparer.smethod_9(m21, 1.0) == 0)
				{
					var minPoint = GetMinPoint(clipPath);
					var maxPoint = GetMaxPoint(clipPath);
					var width = maxPoint.X - minPoint.X;
					var height = maxPoint.Y - minPoint.Y;
					var rotation = new spr䎮();
					rotation.ᜁ(height / 2f, width / 2f);
					rotation.ᜁ(-270f);
					rotation.ᜁ((0f - width) / 2f, (0f - height) / 2f);
					rotation.ᜁ(0f - matrix.ᜎ(), 0f - matrix.ᜏ() + height);
					clipPath.ᜁ(rotation);
					if (matrix.ᜊ() != 1f && matrix.ᜊ() > 0f)
					{
						clipPath.ᜁ(new spr䎮(1f / matrix.ᜊ(), 0f, 0f, 1f, 0f, 0f));
					}
					ArrayList figures = clipPath.ᜑ();
					if (figures.Count > 0 && figures[0] is spr䟟)
					{
						(figures[0] as spr䟟).ᜀ(GetStartPoint(clipPath));
					}
				}
				else
				{
					// An identity linear part offsets by the matrix's ᜎ() and ᜏ(); any other
					// matrix offsets by the text origin instead.
					if (FloatComparer.smethod_9(m11, 1.0) == 0 && FloatComparer.smethod_9(m12, 0.0) == 0 && FloatComparer.smethod_9(m21, 0.0) == 0 && FloatComparer.smethod_9(m22, 1.0) == 0)
					{
						clipPath.ᜁ(new spr䎮(1f, 0f, 0f, 1f, 0f - matrix.ᜎ(), 0f - matrix.ᜏ()));
					}
					else
					{
						clipPath.ᜁ(new spr䎮(1f, 0f, 0f, 1f, 0f - origin.X, 0f - origin.Y));
					}
					if (matrix.ᜊ() != 1f && matrix.ᜊ() > 0f)
					{
						clipPath.ᜁ(new spr䎮(1f / matrix.ᜊ(), 0f, 0f, 1f, 0f, 0f));
					}
					ArrayList figures = clipPath.ᜑ();
					if (figures.Count > 0 && figures[0] is spr䟟)
					{
						(figures[0] as spr䟟).ᜀ(GetStartPoint(clipPath));
					}
				}
			}
			else
			{
				ArrayList figures = clipPath.ᜑ();
				if (figures.Count > 0 && figures[0] is spr䟟)
				{
					(figures[0] as spr䟟).ᜀ(GetStartPoint(clipPath));
				}
			}
			return clipPath;
		}
		return null;
	}

	private spr䟞 CreateLinePath(spr䎰 pen, PointF start, PointF end)
	{
		return new spr䟞((start.X == end.X) ? new RectangleF(start, new SizeF(pen.ᜁ(), Math.Abs(end.Y - start.Y))) : new RectangleF(start, new SizeF(Math.Abs(end.X - start.X), pen.ᜁ())));
	}

	private PointF GetMinPoint(spr䟞 path)
	{
		if (path == null)
		{
			return default(PointF);
		}
		var figures = path.ᜑ();
		// float.MinValue marks "no point seen yet"; only spr䟡 segments of the first figure count,
		// and a path with no such points yields (0,0).
		var minX = float.MinValue;
		var minY = float.MinValue;
		if (figures.Count > 0 && figures[0] is spr䟟)
		{
			var figure = figures[0] as spr䟟;
			for (int i = 0, count = figure.ᜏ(); i < count; i++)
			{
				var segment = figure.ᜂ(i);
				if (segment is spr䟡)
				{
					var polyline = segment as spr䟡;
					for (int j = 0, pointCount = polyline.ᜁ().Count; j < pointCount; j++)
					{
						var point = (PointF)polyline.ᜁ()[j];
						if (minX == float.MinValue)
						{
							minX = point.X;
						}
						if (minY == float.MinValue)
						{
							minY = point.Y;
						}
						minX = Math.Min(minX, point.X);
						minY = Math.Min(minY, point.Y);
					}
				}
			}
		}
		minX = ((minX == float.MinValue) ? 0f : minX);
		minY = ((minY == float.MinValue) ? 0f : minY);
		return new PointF(minX, minY);
	}

	/// <summary>
	/// Mirrors GetMinPoint with Math.Max, using the same first-figure, spr䟡-only scan and the same
	/// (0,0) result when no points are found.
	/// </summary>
	private PointF GetMaxPoint(spr䟞 path)
	{
		if (path == null)
		{
			return default(PointF);
		}
		var figures = path.ᜑ();
		var maxX = float.MinValue;
		var maxY = float.MinValue;
		if (figures.Count > 0 && figures[0] is spr䟟)
		{
			var figure = figures[0] as spr䟟;
			for (int i = 0, count = figure.ᜏ(); i < count; i++)
			{
				var segment = figure.ᜂ(i);
				if (segment is spr䟡)
				{
					var polyline = segment as spr䟡;
					for (int j = 0, pointCount = polyline.ᜁ().Count; j < pointCount; j++)
					{
						var point = (PointF)polyline.ᜁ()[j];
						if (maxX == float.MinValue)
						{
							maxX = point.X;
						}
						if (maxY == float.MinValue)
						{
							maxY = point.Y;
						}
						maxX = Math.Max(maxX, point.X);
						maxY = Math.Max(maxY, point.Y);
					}
				}
			}
		}
		maxX = ((maxX == float.MinValue) ? 0f : maxX);
		maxY = ((maxY == float.MinValue) ? 0f : maxY);
		return new PointF(maxX, maxY);
	}

	/// <summary>
	/// Returns the first point of the first spr䟡 segment of the first figure, or (0,0) when any of
	/// these is missing; callers use it to reset the first figure's start after moving a path.
	/// </summary>
	private PointF GetStartPoint(spr䟞 path)
	{
		if (path == null)
		{
			return default(PointF);
		}
		var result = default(PointF);
		var figures = path.ᜑ();
		if (figures.Count > 0 && figures[0] is spr䟟)
		{
			var figure = figures[0] as spr䟟;
			if (figure.ᜏ() > 0)
			{
				var segment = figure.ᜂ(0);
				if (segment is spr䟡)
				{
					var polyline = segment as spr䟡;
					if (polyline.ᜁ().Count > 0)
					{
						result = (PointF)polyline.ᜁ()[0];
					}
				}
			}
		}
		return result;
	}

	internal void DrawText(spr䟔 text, PointF location, sprㄷ rotation)
	{
		textRotation = rotation;
		var group = new spr䟎();
		// The origin is raised by GetBaselineOffset, and the state transform's ᜏ() result is
		// translated to it, so the text group and its clip share this origin.
		var origin = new PointF(location.X, location.Y - GetBaselineOffset(text));
		var transform = base.__n9ba8e90e2376b82eff7294a5().__n956e6de7a9f35b6174829277().ᜏ();
		transform.ᜀ(origin.X, origin.Y);
		// A value of text.ᜏ other than 1 scales the transform horizontally only.
		if (text.ᜏ != 1f)
		{
			(transform.ᝯ() as spr䎮).ᜀ(text.ᜏ, 1f);
		}
		group.ᜀ((spr䎮)((spr䥢)transform).ᝯ());
		// The clip must be computed after the translation and scaling above, since GetTextClipPath
		// reads group.ᜄ() and the origin to undo the offset on the clip.
		group.ᜀ(GetTextClipPath(base.__n9ba8e90e2376b82eff7294a5().ᜪ(), group.ᜄ(), origin));
		group.ᜀ(text);
		GetCurrentGroup().ᜀ(group);
	}

	internal void StrokePath(spr䎰 pen, spr䟞 path)
	{
		path.ᜀ(pen);
		GetCurrentGroup().ᜀ(path);
	}

	internal void DrawLine(spr䎰 pen, PointF start, PointF end)
	{
		var line = new spr䞾(start, end, pen);
		GetCurrentGroup().ᜀ(line);
	}

	public override void Close()
	{
		LogCall("[Dispose(...)]");
	}

	private float GetBaselineOffset(spr䟔 text)
	{
		if (text == null)
		{
			return 0f;
		}
		double offset = text.ᜎ();
		// Without font metrics the offset is text.ᜎ() alone; font info comes from the shared
		// smethod_3 table when it holds the font, else from method_437.
		if (sprㄳ_0 != null)
		{
			var font = text.ᜀ();
			sprㄴ fontInfo;
			if (sprㄳ.smethod_3().ContainsKey(font))
			{
				fontInfo = sprㄳ.smethod_3()[font];
			}
			else
			{
				fontInfo = sprㄳ_0.method_437(font);
			}
			if (fontInfo.method_26())
			{
				offset += fontInfo.method_34();
				// When method_34 adds nothing positive and method_11 and method_15 differ by more
				// than 0.005, half their gap is subtracted; with method_15 = 10, method_11 = 8 and
				// method_34 = 0, the offset drops by 1.
				if (fontInfo.method_34() <= 0.0 && FloatComparer.smethod_8(fontInfo.method_11(), fontInfo.method_15(), 0.005) != 0)
				{
					double gap = fontInfo.method_15() - fontInfo.method_11();
					offset -= gap * 0.5;
				}
			}
		}
		return (float)offset;
	}

	private static void LogCall(string message)
	{
	}
}
