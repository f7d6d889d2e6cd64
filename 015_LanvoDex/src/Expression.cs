/*
 * Models an indexed integer sequence that can be written out; Create chooses the concrete kind
 * from the offset.
 */
#pragma warning disable 1591


internal abstract class Expression {
	
	public abstract int Count { get; }
	
	public abstract int GetValue(int index);
	
	public abstract void Write(ByteWriter writer);
	
	public static Expression Create(PdfDataReader reader, int offset) {
		if (FlagSetting.IsBinaryFlag(offset)) {
			return new FlagSetting(offset);
		}
		
		// Flag offsets never touch the reader; only other offsets move its position before
		// parsing.
		reader.Seek(offset);
		return StreamBlock.Read(reader);
	}
	
	protected Expression() {
	}
}
#pragma warning restore 1591
