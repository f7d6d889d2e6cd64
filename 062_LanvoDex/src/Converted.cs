/*
 * Implements colour transforms that rewrite one channel or component of an ArgbColor, two colour
 * elements that resolve through a ColorContext or a parsed name, a layout span kind, an XMP schema
 * wrapper, and a point path over lists of layout elements. Most transforms pass channel A through
 * unchanged and either edit channels B to D directly or edit a component of a BoundsAdapter built
 * from the colour and convert it back. PointPath keeps its elements in base.elementLists and
 * addresses them by one flat index across all lists. It also snaps each added inline element to
 * the Y of the first inline element it received.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
using LanvoDex.Xmp;

internal class HueScaleTransform : ColorTransform
{
	public override ArgbColor Transform(ArgbColor color)
	{
		// The adapter's component B is set from its component A scaled by the option value, so
		// component B's old value is discarded.
		BoundsAdapter adapter = new BoundsAdapter(color);
		adapter.SetComponentB(adapter.GetComponentA() * this.GetOptions().GetValue());
		return new ArgbColor(color.GetChannelA(), adapter.ToColor());
	}

	protected override ColorTransform CreateCopy()
	{
		return new HueScaleTransform();
	}
}

internal class AlphaOffsetTransform : ColorTransform
{
	public override ArgbColor Transform(ArgbColor color)
	{
		// The option value is taken as a fraction of 255 and added to channel D, so a value of 0.2
		// adds 51; the sum is passed on without clamping here.
		return new ArgbColor(color.GetChannelA(), color.GetChannelB(), color.GetChannelC(), color.GetChannelD() + MathHelper.RoundToInt(255.0 * this.GetOptions().GetValue()));
	}

	protected override ColorTransform CreateCopy()
	{
		return new AlphaOffsetTransform();
	}
}

internal partial class ThemeColorReference : ColorElement
{
	public ThemeColor ThemeColor
	{
		get
		{
			return this.themeColor;
		}
		set
		{
			this.themeColor = value;
		}
	}

	protected override ArgbColor Resolve(ColorContext context)
	{
		ColorNode node = context.GetThemeColor(this.ThemeColor);
		// The theme node is resolved with a null state, so it resolves from the context alone.
		return node.Resolve(context, (ColorResolveState)null);
	}

	public override ColorNode Clone()
	{
		ThemeColorReference copy = new ThemeColorReference();
		copy.ThemeColor = this.ThemeColor;
		this.CopyBaseTo(copy);
		return copy;
	}
}

internal class SaturationOffsetTransform : ColorTransform
{
	public override ArgbColor Transform(ArgbColor color)
	{
		BoundsAdapter adapter = new BoundsAdapter(color);
		// Component A receives component C plus the option value, so component A's old value is
		// not used.
		adapter.SetComponentA(adapter.GetComponentC() + this.GetOptions().GetValue());
		return new ArgbColor(color.GetChannelA(), adapter.ToColor());
	}

	protected override ColorTransform CreateCopy()
	{
		return new SaturationOffsetTransform();
	}
}

internal class SpaceSpan : LayoutSpan
{
	public override BasicLayoutSpanType SpanType
	{
		get
		{
			return BasicLayoutSpanType.Space;
		}
	}
}

internal class XmpPagedTextSchema : XmpSchema
{
	public override XmpSchemaType SchemaType
	{
		get
		{
			return XmpSchemaType.PagedTextSchema;
		}
	}

	protected override string NamespaceUri
	{
		get
		{
			int num = 15;
			return PdfNamedAction.b("", num);
		}
	}

	protected override string Prefix
	{
		get
		{
			int num = 7;
			return PdfNamedAction.b("", num);
		}
	}

	public XmpMeasureStructure DimensionsStructure()
	{
		int num = 2;
		// The cast yields null when the stored structure is not an XmpMeasureStructure.
		XmpStructure structure = base.GetStructure(PdfNamedAction.b("", num), XmpStructureType.Dimensions);
		return structure as XmpMeasureStructure;
	}

	public int ItemCount
	{
		get
		{
			int num = 15;
			XmpIntegerValue property = this.GetSimpleProperty(PdfNamedAction.b("", num));
			return property.GetValue();
		}
		set
		{
			int num = 4;
			XmpIntegerValue property = this.GetSimpleProperty(PdfNamedAction.b("", num));
			property.SetValue(value);
		}
	}

	public XmpArray BagArray()
	{
		int num = 7;
		XmpArray result = this.GetArray(PdfNamedAction.b("", num), XmpArrayType.Bag);
		return result;
	}

	public XmpArray SeqArray()
	{
		int num = 11;
		XmpArray result = this.GetArray(PdfNamedAction.b("", num), XmpArrayType.Seq);
		return result;
	}

	public XmpArray SeqArrayDefault()
	{
		int num = 3;
		XmpArray result = this.GetArray(PdfNamedAction.b("", num), XmpArrayType.Seq);
		return result;
	}

	protected internal XmpPagedTextSchema(XmpMetadata metadata) : base(metadata)
	{
	}
}

[DefaultMember("Item")]
internal partial class PointPath : ElementCollection2
{
	static PointPath()
	{
		UnsetY = -1f;
	}

	internal PointPath()
	{
		this.baselineY = PointPath.UnsetY;
	}

	internal PointPath(ArrayList list)
	{
		this.baselineY = PointPath.UnsetY;
		base.elementLists.Add(list);
	}

	/// <summary>
	/// Another PointPath is flattened element by element through AddElement, so its inline elements
	/// are re-aligned to this path's baseline. Any other element is added as the single entry.
	/// </summary>
	internal PointPath(BaseElement element)
	{
		this.baselineY = PointPath.UnsetY;
		PointPath path = element as PointPath;
		if (path != null)
		{
			for (int i = 0; i < path.TotalCount; i++)
			{
				this.AddElement(path.ElementAt(i));
			}
		}
		else
		{
			this.AddElement(element);
		}
	}

	internal ElementWrapper GetSegment(int index)
	{
		return new ElementWrapper(0, index, base.elementLists);
	}

	internal override bool AddElement(BaseElement element)
	{
		InlineElement inline = element as InlineElement;
		if (inline != null)
		{
			// Only inline elements take part in baseline alignment; other elements are added with
			// their anchors untouched.
			this.AlignToBaseline(inline);
		}
		return base.AddElement(element);
	}

	private void AlignToBaseline(InlineElement element)
	{
		// UnsetY of -1 marks that no baseline has been taken yet. The first inline element fixes
		// baselineY, and each later one keeps its X but has its Y moved onto that baseline.
		if (this.baselineY != PointPath.UnsetY)
		{
			PointF current = element.Anchor;
			if (current.Y == this.baselineY)
			{
				return;
			}
			PointF anchor = element.Anchor;
			element.Anchor = new PointF(anchor.X, this.baselineY);
			return;
		}
		this.baselineY = element.Anchor.Y;
	}

	internal void Translate(PointF offset)
	{
		// The offset is added to every element's anchor.
		for (int i = 0; i < this.TotalCount; i++)
		{
			PointF anchor = this.ElementAt(i).Anchor;
			this.ElementAt(i).Anchor = new PointF(anchor.X + offset.X, anchor.Y + offset.Y);
		}
	}

	internal override float MeanLength
	{
		get
		{
			// The last element's MeanLength is added up front because the loop stops one short.
			// Each pass adds one gap and one element length, giving n element lengths plus n-1
			// gaps, and the sum is divided by 2n-1. Example: lengths 4 and 6 with a gap of 10 give
			// (6+10+4)/3 ≈ 6.67.
			float total = this.TotalCount > 0 ? this.ElementAt(this.TotalCount - 1).MeanLength : 0f;
			for (int i = 0; i < this.TotalCount - 1; i++)
			{
				total += (float)GeometryHelper.Distance(this.ElementAt(i), this.ElementAt(i + 1));
				total += this.ElementAt(i).MeanLength;
			}
			if (this.TotalCount > 0)
			{
				return total / (2 * this.TotalCount - 1);
			}
			return 0f;
		}
	}

	internal BaseElement ElementAt(int index)
	{
		int messageKey = 18;
		// When ResolveCount is exactly 1, only the first list is indexed. A count below 1 throws.
		if (this.ResolveCount() == 1)
		{
			if (index < 0 || index >= base.elementLists.GetList(0).Count)
			{
				throw new InvalidOperationException(PdfNamedAction.b("", messageKey));
			}
			return (BaseElement)base.elementLists.GetList(0)[index];
		}
		if (this.ResolveCount() <= 1)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", messageKey));
		}
		// The flat index is walked across the lists, subtracting each list's size until it falls
		// inside one. With sizes 3 and 5, index 4 becomes index 1 of the second list. An index
		// past the end throws after the loop.
		for (int i = 0; i < base.elementLists.ListCount(); i++)
		{
			if (index < 0)
			{
				throw new InvalidOperationException(PdfNamedAction.b("", messageKey));
			}
			if (index < base.elementLists.GetList(i).Count)
			{
				return (BaseElement)base.elementLists.GetList(i)[index];
			}
			index -= base.elementLists.GetList(i).Count;
		}
		throw new InvalidOperationException(PdfNamedAction.b("", messageKey));
	}

	internal override float MaximumSize
	{
		get
		{
			float total = 0f;
			// Sums MaximumSize over the wrappers this collection enumerates; an empty collection
			// gives 0.
			foreach (ElementWrapper wrapper in this)
			{
				total += wrapper.GetElement().MaximumSize;
			}
			return total;
		}
	}

	internal int ResolveCount()
	{
		return this.Count();
	}

	internal override PointF Anchor
	{
		get
		{
			// Reads the first element, so an empty path throws through ElementAt. The setter only
			// updates the base value and moves no element.
			return this.ElementAt(0).Anchor;
		}
		set
		{
			base.Anchor = value;
		}
	}

	internal int TotalCount
	{
		get
		{
			// The single-list case returns directly; otherwise the sizes of all lists are summed.
			if (base.elementLists.ListCount() == 1)
			{
				return base.elementLists.GetList(0).Count;
			}
			int total = 0;
			for (int i = 0; i < base.elementLists.ListCount(); i++)
			{
				total += base.elementLists.GetList(i).Count;
			}
			return total;
		}
	}
}

internal class RgbScaleClampTransform : ColorTransform
{
	public RgbScaleClampTransform()
	{
	}

	public RgbScaleClampTransform(TransformOptions options)
	{
		this.SetOptions(options);
	}

	public override ArgbColor Transform(ArgbColor color)
	{
		int first = this.ScaleChannel(color.GetChannelB());
		int second = this.ScaleChannel(color.GetChannelC());
		int third = this.ScaleChannel(color.GetChannelD());
		return new ArgbColor(color.GetChannelA(), first, second, third);
	}

	/// <summary>
	/// The channel is mapped to the unit range, scaled and clamped to 0..1 before mapping back.
	/// Example: unit 0.8 with value 1.5 gives 1.2, which clamps to 1.0.
	/// </summary>
	private int ScaleChannel(int channel)
	{
		double num = ColorMath.ToUnit(channel);
		num *= this.GetOptions().GetValue();
		return ColorMath.FromUnit(MathHelper.Clamp(num, 0.0, 1.0));
	}

	protected override ColorTransform CreateCopy()
	{
		return new RgbScaleClampTransform();
	}
}

internal class HueSetTransform : ColorTransform
{
	public override ArgbColor Transform(ArgbColor color)
	{
		BoundsAdapter adapter = new BoundsAdapter(color);
		// Component A is overwritten with the option value regardless of its old value.
		adapter.SetComponentA(this.GetOptions().GetValue());
		return new ArgbColor(color.GetChannelA(), adapter.ToColor());
	}

	protected override ColorTransform CreateCopy()
	{
		return new HueSetTransform();
	}
}

internal class LuminanceScaleTransform : ColorTransform
{
	public override ArgbColor Transform(ArgbColor color)
	{
		BoundsAdapter adapter = new BoundsAdapter(color);
		// Only component D is scaled; the other components are converted back as they were.
		adapter.SetComponentD(adapter.GetComponentD() * this.GetOptions().GetValue());
		return new ArgbColor(color.GetChannelA(), adapter.ToColor());
	}

	protected override ColorTransform CreateCopy()
	{
		return new LuminanceScaleTransform();
	}
}

internal partial class NamedColorReference : ColorElement
{
	public NamedColorReference()
	{
	}

	public NamedColorReference(String name)
	{
		this.colorName = name;
	}

	public String ColorName
	{
		get
		{
			// A null name is replaced with an empty string and stored, so this getter, and Resolve
			// through it, never yield null.
			if (this.colorName == null)
			{
				this.colorName = String.Empty;
			}
			return this.colorName;
		}
		set
		{
			this.colorName = value;
		}
	}

	protected override ArgbColor Resolve(ColorContext context)
	{
		// The context is not used; the colour comes only from parsing the name.
		return ColorParser.Parse(this.ColorName);
	}

	public override ColorNode Clone()
	{
		NamedColorReference copy = new NamedColorReference();
		copy.ColorName = this.ColorName;
		this.CopyBaseTo(copy);
		return copy;
	}
}
