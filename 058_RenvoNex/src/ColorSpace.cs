/// <summary>
/// The writer handed out with a new row of values (CodeEmitter.ResolveTarget = BaseCodec's lhe(bool, out token), ChannelWriter.Write(key,
/// out token), Cursor.WriteToken): the owner and the row index. CodeEmitter's rendering names it ColorSpace, the BaseCodec rendering
/// Token (a name other files use for the RTF token, so not taken). Declared in no copy; no caller reads it yet.
/// </summary>
internal struct ColorSpace
{
	private CodeEmitter owner;

	private int row;

	internal ColorSpace(CodeEmitter owner, int row)
	{
		this.owner = owner;
		this.row = row;
	}
}
