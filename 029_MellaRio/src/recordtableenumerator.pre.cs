/// <summary>
/// Reads formula tokens from a part of a record data table.
/// Tokens are read by their offsets in the table.
/// </summary>
internal abstract partial class RecordReader2 {
	
	/// <summary>
	/// Index of the current position in the record table.
	/// </summary>
	protected int offset;
	
	/// <summary>
	/// Index of the last position in the record table.
	/// </summary>
	protected int end;
	
	/// <summary>
	/// Saved position in the record table.
	/// </summary>
	protected int cursor;
	
	/// <summary>
	/// Records data table.
	/// </summary>
	protected byte[] data;
	
	/// <summary>
	/// Initializes the reader over a part of the record table.
	/// </summary>
	/// <param name="data">Data record table.</param>
	/// <param name="offset">The start of the part to read.</param>
	/// <param name="length">The length of the part to read.</param>
	public abstract void Initialize(byte[] data, int offset, int length);
	
	/// <summary>
	/// Returns the range for the given parse context.
	/// </summary>
	public abstract AreaRange ReadReference(ParseContext context);
	
	/// <summary>
	/// Returns the expression tables.
	/// </summary>
	public abstract Expression[][] GetTables();
	
	/// <summary>
	/// Returns the read data as string.
	/// </summary>
	public abstract string GetFormula();
	
	/// <summary>
	/// Gets current position in the table.
	/// </summary>
	public int GetPosition() {
		return offset;
	}
	
	/// <summary>
	/// Sets current position in the table.
	/// </summary>
	public void SetPosition(int value) {
		offset = value;
	}
	
	/// <summary>
	/// Gets the saved position in the table.
	/// </summary>
	public int GetSavedPosition() {
		return cursor;
	}
	
	/// <summary>
	/// Sets the saved position in the table.
	/// </summary>
	public void SetSavedPosition(int value) {
		cursor = value;
	}
	
	/// <summary>
	/// Checks have we got more elems or not.
	/// </summary>
	public bool HasRemaining() {
		return offset < end;
	}
	
	/// <summary>
	/// Moves the current position past the next token.
	/// </summary>
	/// <returns>False if the token type is unknown.</returns>
	public virtual bool TryParseNext() {
		byte tokenType = data[offset];
		switch (tokenType) {
			case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
			case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
			case 19: case 20: case 21: case 22:
				offset++;
				return true;
			case 24:
				if (data[offset + 1] != 25) {
					offset += 6;
				}
				else {
					offset += 14;
				}
				return true;
			case 25:
				if (data[offset + 1] != 4) {
					offset += 4;
				}
				else {
					int count = System.BitConverter.ToUInt16(data, offset + 2);
					offset += count * 2 + 6;
				}
				return true;
			case 28: case 29:
				offset += 2;
				return true;
			case 30:
			case 33: case 65: case 97:
			case 41: case 73: case 105:
			case 46: case 47: case 78: case 79: case 110: case 111:
				offset += 3;
				return true;
			case 31:
				offset += 9;
				return true;
			case 34: case 66: case 98:
				offset += 4;
				return true;
			case 35: case 67: case 99:
				offset += 5;
				return true;
			case 38: case 39: case 40: case 70: case 71: case 72: case 102: case 103: case 104:
			case 57: case 89: case 121:
				offset += 7;
				return true;
			default:
				DiagnosticHelper.Trace(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), data[offset]));
				offset = end;
				return false;
		}
	}
	
	/// <summary>
	/// Checks whether the token at the current position is a reference token.
	/// </summary>
	public bool IsOperandStart() {
		byte tokenType = data[offset];
		switch (tokenType) {
			case 36: case 44: case 58: case 60:
			case 68: case 76: case 90: case 92:
			case 100: case 108: case 122: case 124:
				return true;
			default:
				return false;
		}
	}
	
	/// <summary>
	/// Checks whether the token at the current position is an area token.
	/// </summary>
	public bool IsNumericToken() {
		byte tokenType = data[offset];
		switch (tokenType) {
			case 37: case 45: case 59: case 61:
			case 69: case 77: case 91: case 93:
			case 101: case 109: case 123: case 125:
				return true;
			default:
				return false;
		}
	}
	
	/// <summary>
	/// Checks whether the token at the current position starts a function call.
	/// </summary>
	public bool IsFunctionPrefix() {
		byte tokenType = data[offset];
		switch (tokenType) {
			case 35: case 57:
			case 67: case 89:
			case 99: case 121:
				return true;
			default:
				return false;
		}
	}
	
	protected RecordReader2() {
	}
}
