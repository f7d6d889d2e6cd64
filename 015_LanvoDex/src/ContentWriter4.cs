internal partial class ContentWriter4 : NamedResource
{
	/// <summary>
	/// The pattern writer created here supplies the Key() that the descriptor references. WriteTo
	/// writes its output right after the descriptor.
	/// </summary>
	internal ContentWriter4(RenderContext context, StyledFont font)
		: base(context)
	{
		ajxj = font;
		ajxk = new BrushPatternWriter(context, font);
	}

	public override void WriteTo(XrefWriter writer)
	{
		WriteDescriptor(writer);
		ajxk.WriteTo(writer);
	}

	private void WriteDescriptor(XrefWriter writer)
	{
		int num = 14;
		// The object is recorded with the writer before its dictionary opens. The nested object
		// closes before the outer one, and WriteEnd completes the record.
		writer.RecordObject(this);
		writer.WriteStartObject();
		writer.WriteNamedValue(num.ToString(), num.ToString());
		writer.WriteNamedValue(num.ToString(), num.ToString());
		writer.WriteNamedValue(num.ToString(), string.Format(num.ToString(), ajxj.GetFontAlias()));
		writer.WriteNamedValue(num.ToString(), num.ToString());
		writer.WriteNamedValue(num.ToString(), ajxk.Key());
		writer.WriteNamedInt(num.ToString(), 1000);
		writer.WriteNamedValue(num.ToString(), ajxj.FontName());
		writer.WriteRaw(num.ToString());
		writer.WriteStartObject();
		writer.WriteRaw(num.ToString());
		writer.WriteEndObject();
		writer.WriteEndObject();
		writer.WriteEnd();
	}
}
