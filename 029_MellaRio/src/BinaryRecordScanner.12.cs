/*
 * Walks a byte stream of one-byte codes, each followed by an operand whose size is fixed by the
 * code (and for a few codes by the next byte or a 16-bit count), so both methods advance the
 * offset the same way. DecodeCommands rewrites, in place, the row and column operands of
 * single-cell and area codes that fall inside a source block so they point to the same spot in a
 * block at targetRow/targetColumn. It also raises the code byte of references already inside that
 * target block. ValidateStream makes the same walk without changing anything and reports whether
 * one of six codes appears before the stream ends or an unlisted code stops it.
 */
using System;

internal partial class BinaryRecordScanner {
	internal static void DecodeCommands(CellRange7 range,int targetRow,int targetColumn,SheetContext context,bool relocateRelative,
byte[] data,int offset,int end) {
		// An offset of -1 means the whole buffer: its first four bytes hold the stream length, so
		// the codes run from byte 4 to length+4; otherwise offset and end are used as given.
		if(offset==-1) {
			offset=4;
			end=BitConverter.ToInt32(data,0)+offset;
		}
		// The source block's rows are bounded by StartRow..StartColumn and its columns by
		// EndRow..EndColumn; lastRow and lastColumn are the far corner of a same-sized block
		// placed at the target. For example, rows 2..5 and columns 1..3 moved to row 10, column 7
		// give lastRow 13 and lastColumn 9.
		int lastRow=targetRow+range.StartColumn-range.StartRow;
		int lastColumn=targetColumn+range.EndColumn-range.EndRow;
		while(offset<end) {
			byte code=data[offset];
			switch(code) {
			case 1: case 2:
				offset+=7;
				break;
			case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
			case 11: case 12: case 13: case 14: case 15: case 16: case 17:
			case 18: case 19: case 20: case 21: case 22:
				offset++;
				break;
			case 23: {
				// The 16-bit count gives the number of two-byte units after the code and the count
				// itself, so the step is 3 plus twice the count.
				int count=BitConverter.ToUInt16(data,offset+1);
				offset+=count*2+3;
				break;
			}
			case 24:
				// This code's size depends on its next byte: 25 and 29 select longer forms, and
				// any other value skips just the code byte.
				if(data[offset+1]==25) {
					offset+=14;
				} else if(data[offset+1]==29) {
					offset+=6;
				} else {
					offset++;
				}
				break;
			case 25: {
				byte attribute=data[offset+1];
				// Only attribute 4 carries a variable-length payload: the 16-bit value that
				// follows, plus one, gives its count of two-byte offsets.
				if(attribute==4) {
					ushort length=BitConverter.ToUInt16(data,offset+2);
					offset+=length*2+6;
				} else {
					offset+=4;
				}
				break;
			}
			case 28: case 29:
				offset+=2;
				break;
			case 30: case 33: case 65: case 97:
				offset+=3;
				break;
			case 31:
				offset+=9;
				break;
			case 32: case 64: case 96:
				offset+=15;
				break;
			case 34: case 66: case 98:
				offset+=4;
				break;
			case 35: case 67: case 99:
				offset+=5;
				break;
			case 36: case 68: case 100: {
				// A single-cell operand is a 32-bit row at +1 and a column read by BitHelper.amcp
				// at +5. In the example above, row 4, column 2 lies in the source and becomes row
				// 12, column 8; row 11, column 8 lies only in the target, so its code byte is
				// raised by 6 and its operands are left unchanged.
				if(relocateRelative) {
					int row=BitConverter.ToInt32(data,offset+1);
					int column=BitHelper.amcp(data,offset+5);
					if(row>=range.StartRow&&row<=range.StartColumn&&column>=range.EndRow&&column<=range.EndColumn) {
						row=targetRow+row-range.StartRow;
						column=targetColumn+column-range.EndRow;
						BitHelper.amcq(data,offset+1,row,0,false,false);
						BitHelper.amcp(data,offset+5,column,0,false,false);
					} else if(row>=targetRow&&row<=lastRow&&column>=targetColumn&&column<=lastColumn) {
						data[offset]=(byte)(data[offset]+6);
					}
				}
				offset+=7;
				break;
			}
			case 37: case 69: case 101: {
				// For areas the rows sit at +1 and +5 and the columns at +9 and +11. The area
				// moves only when both corners lie within the source, and both corners are shifted
				// by the same amount.
				if(relocateRelative) {
					int firstRow=BitConverter.ToInt32(data,offset+1);
					int firstColumn=BitHelper.amcp(data,offset+9);
					int secondRow=BitConverter.ToInt32(data,offset+5);
					int secondColumn=BitHelper.amcp(data,offset+11);
					if(firstRow>=range.StartRow&&secondRow<=range.StartColumn&&firstColumn>=range.EndRow&&secondColumn<=range.EndColumn) {
						firstRow=targetRow+firstRow-range.StartRow;
						firstColumn=targetColumn+firstColumn-range.EndRow;
						BitHelper.amcq(data,offset+1,firstRow,0,false,false);
						BitHelper.amcp(data,offset+9,firstColumn,0,false,false);
						secondRow=targetRow+secondRow-range.StartRow;
						secondColumn=targetColumn+secondColumn-range.EndRow;
						BitHelper.amcq(data,offset+5,secondRow,0,false,false);
						BitHelper.amcp(data,offset+11,secondColumn,0,false,false);
					} else if(firstRow>=targetRow&&secondRow<=lastRow&&firstColumn>=targetColumn&&secondColumn<=lastColumn) {
						data[offset]=(byte)(data[offset]+6);
					}
				}
				offset+=13;
				break;
			}
			case 38: case 70: case 102:
			case 39: case 71: case 103:
			case 40: case 72: case 104:
				offset+=7;
				break;
			case 41: case 73: case 105:
				offset+=3;
				break;
			case 42: case 44: case 74: case 76: case 106: case 108:
				offset+=7;
				break;
			case 43: case 75: case 107:
				offset+=13;
				break;
			case 45: case 77: case 109:
				offset+=13;
				break;
			case 57: case 89: case 121:
				offset+=7;
				break;
			case 58: case 90: case 122: {
				// These codes start with a 16-bit sheet index, so row and column sit two bytes
				// later. They are changed only when the sheet that index maps to through context
				// equals context.juy(), regardless of relocateRelative, and the code byte is
				// raised by 2 rather than 6.
				int sheet=BitConverter.ToUInt16(data,offset+1);
				if(context.jsn().rdz().kji(sheet)==context.juy()) {
					int row=BitConverter.ToInt32(data,offset+3);
					int column=BitHelper.amcp(data,offset+7);
					if(row>=range.StartRow&&row<=range.StartColumn&&column>=range.EndRow&&column<=range.EndColumn) {
						row=targetRow+row-range.StartRow;
						column=targetColumn+column-range.EndRow;
						BitHelper.amcq(data,offset+3,row,0,false,false);
						BitHelper.amcp(data,offset+7,column,0,false,false);
					} else if(row>=targetRow&&row<=lastRow&&column>=targetColumn&&column<=lastColumn) {
						data[offset]=(byte)(data[offset]+2);
					}
				}
				offset+=9;
				break;
			}
			case 59: case 91: case 123: {
				int sheet=BitConverter.ToUInt16(data,offset+1);
				if(context.jsn().rdz().kji(sheet)==context.juy()) {
					int firstRow=BitConverter.ToInt32(data,offset+3);
					int firstColumn=BitHelper.amcp(data,offset+11);
					int secondRow=BitConverter.ToInt32(data,offset+7);
					int secondColumn=BitHelper.amcp(data,offset+13);
					if(firstRow>=range.StartRow&&secondRow<=range.StartColumn&&firstColumn>=range.EndRow&&secondColumn<=range.EndColumn) {
						firstRow=targetRow+firstRow-range.StartRow;
						firstColumn=targetColumn+firstColumn-range.EndRow;
						BitHelper.amcq(data,offset+3,firstRow,0,false,false);
						BitHelper.amcp(data,offset+11,firstColumn,0,false,false);
						secondRow=targetRow+secondRow-range.StartRow;
						secondColumn=targetColumn+secondColumn-range.EndRow;
						BitHelper.amcq(data,offset+7,secondRow,0,false,false);
						BitHelper.amcp(data,offset+13,secondColumn,0,false,false);
					} else if(firstRow>=targetRow&&secondRow<=lastRow&&firstColumn>=targetColumn&&secondColumn<=lastColumn) {
						data[offset]=(byte)(data[offset]+2);
					}
				}
				offset+=15;
				break;
			}
			case 60: case 92: case 124:
				offset+=9;
				break;
			case 61: case 93: case 125:
				offset+=15;
				break;
			// An unlisted code ends the walk quietly and leaves any later bytes untouched.
			default:
				return;
			}
		}
	}

	/// <summary>
	/// Skips operands with the same sizes as DecodeCommands, but codes it does not list, such as
	/// 24, 38 or 39, return false at once.
	/// </summary>
	internal static bool ValidateStream(byte[] data,int offset,int end) {
		if(offset==-1) {
			offset=4;
			end=BitConverter.ToInt32(data,0)+offset;
		}
		while(offset<end) {
			byte code=data[offset];
			switch(code) {
			case 1: case 2:
				offset+=7;
				break;
			case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
			case 11: case 12: case 13: case 14: case 15: case 16: case 17:
			case 18: case 19: case 20: case 21: case 22:
				offset++;
				break;
			case 23: {
				int count=BitConverter.ToUInt16(data,offset+1);
				offset+=count*2+3;
				break;
			}
			case 25: {
				byte attribute=data[offset+1];
				if(attribute==4) {
					ushort length=BitConverter.ToUInt16(data,offset+2);
					offset+=length*2+6;
				} else {
					offset+=4;
				}
				break;
			}
			case 28: case 29:
				offset+=2;
				break;
			case 30: case 33: case 65: case 97:
				offset+=3;
				break;
			case 31:
				offset+=9;
				break;
			case 32: case 64: case 96:
				offset+=15;
				break;
			case 34: case 66: case 98:
				offset+=4;
				break;
			case 35: case 67: case 99:
				offset+=5;
				break;
			case 36: case 68: case 100:
				offset+=7;
				break;
			case 37: case 43: case 69: case 75: case 101: case 107:
				offset+=13;
				break;
			case 40: case 72: case 104:
				offset+=7;
				break;
			case 41: case 73: case 105:
				offset+=3;
				break;
			case 42: case 74: case 106:
				offset+=7;
				break;
			case 44: case 45: case 76: case 77: case 108: case 109:
				// Meeting any of these codes ends the scan with true without reading their
				// operands.
				return true;
			case 57: case 89: case 121:
				offset+=7;
				break;
			case 58: case 90: case 122:
				offset+=9;
				break;
			case 59: case 91: case 123:
				offset+=15;
				break;
			case 60: case 92: case 124:
				offset+=9;
				break;
			case 61: case 93: case 125:
				offset+=15;
				break;
			default:
				return false;
			}
		}
		// Reaching end without meeting one of those codes gives false.
		return false;
	}
}
