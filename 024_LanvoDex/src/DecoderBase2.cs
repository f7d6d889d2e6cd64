/// <summary>
/// Base for decoders: construction takes the data reader, color palette and render options from a
/// DecoderContext, in that order. Subclasses implement Decode and work through CurrentFrame, which
/// GetCurrentFrame and SetCurrentFrame read and replace. ReadSignedShort takes a value from
/// Context.apva and sign-extends it from bit 7, so 0xF0 becomes -16 while 0x70 stays 112.
/// </summary>
internal abstract class DecoderBase2
{
	public const int Code0 = 0;

	public const int Code4 = 4;

	public const int Code6 = 6;

	public const int Code7 = 7;

	public const int Code16 = 16;

	public const int Code20 = 20;

	public const int Code22 = 22;

	public const int Code23 = 23;

	public const int Code36 = 36;

	public const int Code38 = 38;

	public const int Code39 = 39;

	public const int Code40 = 40;

	public const int Code42 = 42;

	public const int Code43 = 43;

	public const int Code48 = 48;

	public const int Code49 = 49;

	public const int Code50 = 50;

	public const int Code51 = 51;

	public const int Code52 = 52;

	public const int Code53 = 53;

	public const int Code62 = 62;

	public const int Code70 = 70;

	protected internal Frame CurrentFrame;

	protected internal DataReader2 DataSource;

	protected internal ColorPalette2 ColorTable;

	protected internal RenderOptions Options;

	protected internal DecoderContext Context;

	internal Frame GetCurrentFrame()
	{
		return this.CurrentFrame;
	}

	internal void SetCurrentFrame(Frame intObj)
	{
		CurrentFrame = intObj;
	}

	public DecoderBase2(DecoderContext pdfReader)
	{
		Context = pdfReader;
		DataSource = Context.apuq();
		ColorTable = Context.apup();
		Options = Context.apur();
	}

	public abstract void Decode();

	protected short ReadSignedShort()
	{
		short value = (short)Context.apva();
		if ((value & 0x80) != 0)
		{
			value |= -256;
		}
		return value;
	}
}
