/*
 * Builds a PDF Type 3 (stitching) function dictionary, holding Bounds, Encode and Functions both
 * in fields and in the underlying dictionary. Each setter updates the field and writes the
 * dictionary entry together, while getters return only the field. Values should therefore go
 * through the setters, or the two drift apart.
 */
using System;
internal class StitchingFunction : LanvoDex.Functions.PdfFunction
{
	private float[] bounds;
	private float[] encode;
	private PdfArray functions;
	internal StitchingFunction()
	 : base(new PdfDictionary())
	{
		// Defaults give a domain of [0 1], three output components each ranging over [0 1], and
		// empty Encode and Functions arrays.
		Domain = new PdfArray(new float[]{(Single)0.0f,(Single)1.0f});
		Range = new PdfArray(new float[]{(Single)0.0f,(Single)1.0f,(Single)0.0f,(Single)1.0f,(Single)0.0f,(Single)1.0f});
		Encode(new float[0]);
		Bounds(new float[]{(Single)0.0f,(Single)1.0f});
		Functions(new PdfArray());
		FunctionType = new PdfNumber(3);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float[] Bounds()
	{
		return bounds;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Bounds(float[] value)
	{
		bounds = value;
		Dictionary.SetValue(LanvoDex.Actions.PdfNamedAction.b(new byte[]{(Byte)0x3f,(Byte)0x34,(Byte)0x38,(Byte)0x26,(Byte)0x2f,(Byte)0x2e,(Byte)0x3c,(Byte)0x75,(Byte)0x6c,(Byte)0x72,(Byte)0x7c,(Byte)0x75,(Byte)0x34,(Byte)0x23,(Byte)0x2f,(Byte)0x3c,(Byte)0x26,(Byte)0x34,(Byte)0x18}, 16), (PdfObject2)new PdfArray(value));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float[] Encode()
	{
		return encode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Encode(float[] value)
	{
		encode = value;
		Dictionary.SetValue(LanvoDex.Actions.PdfNamedAction.b(new byte[]{(Byte)0x3f,(Byte)0x34,(Byte)0x38,(Byte)0x26,(Byte)0x2f,(Byte)0x2e,(Byte)0x3c,(Byte)0x70,(Byte)0x68,(Byte)0x6f,(Byte)0x74,(Byte)0x73,(Byte)0x2f,(Byte)0x38,(Byte)0x3c,(Byte)0x37}, 11), (PdfObject2)new PdfArray(encode));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PdfArray Functions()
	{
		return functions;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Functions(PdfArray value)
	{
		functions = value;
		Dictionary.SetValue(LanvoDex.Actions.PdfNamedAction.b(new byte[]{(Byte)0x3f,(Byte)0x34,(Byte)0x38,(Byte)0x26,(Byte)0x2f,(Byte)0x2e,(Byte)0x3c,(Byte)0x66,(Byte)0x79,(Byte)0x3c,(Byte)0x34,(Byte)0x26,(Byte)0x3b,(Byte)0x34,(Byte)0x3c}, 7), (PdfObject2)value);
	}

}
