/*
 * Supplies three independent pieces: an XMP schema whose properties are each looked up by a key
 * string from PdfNamedAction.DecryptString, a stack operator that truncates the top value, and a
 * color filter that scales the red, green and blue channels by a factor from its source. They
 * share no state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.Xmp;

/// <summary>
/// Each accessor builds its property name fresh on every call from an integer key and reads or
/// creates the node through the base class.
/// </summary>
internal class PagedTextXmpSchema : XmpSchema
{
	[SpecialName]
	public override XmpSchemaType GetSchemaType()
	{
		return XmpSchemaType.PagedTextSchema;
	}

	[SpecialName]
	protected override string GetPrefix()
	{
		return PdfNamedAction.DecryptString("", 6);
	}

	[SpecialName]
	protected override string GetNamespaceUri()
	{
		return PdfNamedAction.DecryptString("", 0);
	}

	[SpecialName]
	public XmpDimensionsStructure GetDimensionsStructure()
	{
		XmpStructure structure = GetStructure(PdfNamedAction.DecryptString("", 5), XmpStructureType.Dimensions);
		return structure as XmpDimensionsStructure;
	}

	[SpecialName]
	public int GetItemCount()
	{
		XmpPropertyNode property = GetSimpleProperty(PdfNamedAction.DecryptString("", 15));
		return property.GetIntValue();
	}

	[SpecialName]
	public void SetItemCount(int A_0)
	{
		XmpPropertyNode property = GetSimpleProperty(PdfNamedAction.DecryptString("", 10));
		property.SetIntValue(A_0);
	}

	[SpecialName]
	public XmpArrayNode GetBagArray()
	{
		int name = 13;
		XmpArrayType arrayType = XmpArrayType.Bag;
		return GetArray(PdfNamedAction.DecryptString("", name), arrayType);
	}

	[SpecialName]
	public XmpArrayNode GetOrderedArray()
	{
		int name = 7;
		XmpArrayType arrayType = XmpArrayType.Seq;
		return GetArray(PdfNamedAction.DecryptString("", name), arrayType);
	}

	[SpecialName]
	public XmpArrayNode GetSequenceArray()
	{
		int name = 16;
		XmpArrayType arrayType = XmpArrayType.Seq;
		return GetArray(PdfNamedAction.DecryptString("", name), arrayType);
	}

	protected internal PagedTextXmpSchema(XmpMetadata A_0)
		: base(A_0)
	{
	}
}
internal class TruncateOperator : OperatorBase, IOperator
{
	public override void Evaluate(Stack<object> A_0)
	{
		// Pops exactly one operand, so an empty stack makes Stack.Pop throw
		// InvalidOperationException. Truncation rounds toward zero: 2.7 becomes 2 and -2.7 becomes
		// -2.
		A_0.Push(Math.Truncate(ToNumber(A_0.Pop())));
	}
}
internal class ColorScaleFilter : ColorFilter
{
	public ColorScaleFilter()
	{
	}

	public ColorScaleFilter(ColorFilterSource A_0)
	{
		SetSource(A_0);
	}

	public override ColorValue Transform(ColorValue A_0)
	{
		int red = ScaleComponent(A_0.GetRed());
		int green = ScaleComponent(A_0.GetGreen());
		int blue = ScaleComponent(A_0.GetBlue());
		// Alpha passes through unscaled; only the three color channels change.
		return new ColorValue(A_0.GetAlpha(), red, green, blue);
	}

	private int ScaleComponent(int A_0)
	{
		// Works in the unit interval and clamps after scaling. With factor 2, a unit value of 0.3
		// becomes 0.6, while 0.7 becomes 1.4 and is clamped to 1.0.
		double val = ComponentConverter.ToUnit(A_0);
		val *= GetSource().GetFactor();
		return ComponentConverter.FromUnit(AngleMath.Clamp(val, 0.0, 1.0));
	}

	protected override ColorFilter Clone()
	{
		return new ColorScaleFilter();
	}
}
