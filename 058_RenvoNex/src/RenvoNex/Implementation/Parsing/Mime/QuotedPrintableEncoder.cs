/*
 * Encodes bytes as quoted-printable in a streaming way, so Encode can be called repeatedly with
 * any split of input and output buffers. Printable ASCII other than '=' and '.' is copied as is,
 * and CRLF pairs pass through as hard line breaks. Lone CR, lone LF, whitespace before CRLF and
 * every other byte become "=XX" escapes. A "=" CRLF soft break is inserted so lines stay within 76
 * characters. Output that does not fit is parked in cur/curPos and drained first on the next call.
 * A space, tab or CR at the end of a chunk is held in state until the next byte shows how to
 * encode it.
 */
namespace RenvoNex.Implementation.Parsing.Mime
{
	using System;
	
	internal class QuotedPrintableEncoder : Base64Transform
	{
		/// <summary>
		/// Each template is a soft break, an escape, or both, sometimes followed by a line break.
		/// Callers copy the whole array or only its tail, skipping the leading soft break when the
		/// escape still fits on the line. The last two bytes of curNothingSp are overwritten with
		/// the hex digits of each escaped byte.
		/// </summary>
		public QuotedPrintableEncoder()
		{
			this.curLf = new byte[] { (byte)'=', 0x0d, 0x0a, (byte)'=', (byte)'0', (byte)'A', (byte)'=', 0x0d, 0x0a };
			this.cur20 = new byte[] { (byte)'=', (byte)'2', (byte)'0', 0x0d, 0x0a };
			this.curSpLf = new byte[] { (byte)'=', 0x0d, 0x0a, (byte)'=', (byte)'2', (byte)'0', 0x0d, 0x0a };
			this.cur09 = new byte[] { (byte)'=', (byte)'0', (byte)'9', 0x0d, 0x0a };
			this.curTbLf = new byte[] { (byte)'=', 0x0d, 0x0a, (byte)'=', (byte)'0', (byte)'9', 0x0d, 0x0a };
			this.curNothingSp = new byte[] { (byte)'=', 0x0d, 0x0a, (byte)'=', 0x00, 0x00 };
			this.curNothingLf = new byte[] { (byte)'=', 0x0d, 0x0a, (byte)'=', (byte)'0', (byte)'D' };
			this.curNothingNoLf = new byte[] { (byte)'=', 0x0d, 0x0a };
		}
		
		/// <summary>
		/// Builds the same templates as the parameterless constructor and also stores the
		/// end-of-input flag.
		/// </summary>
		public QuotedPrintableEncoder( bool isEndOfInput )
		{
			this.curLf = new byte[] { (byte)'=', 0x0d, 0x0a, (byte)'=', (byte)'0', (byte)'A', (byte)'=', 0x0d, 0x0a };
			this.cur20 = new byte[] { (byte)'=', (byte)'2', (byte)'0', 0x0d, 0x0a };
			this.curSpLf = new byte[] { (byte)'=', 0x0d, 0x0a, (byte)'=', (byte)'2', (byte)'0', 0x0d, 0x0a };
			this.cur09 = new byte[] { (byte)'=', (byte)'0', (byte)'9', 0x0d, 0x0a };
			this.curTbLf = new byte[] { (byte)'=', 0x0d, 0x0a, (byte)'=', (byte)'0', (byte)'9', 0x0d, 0x0a };
			this.curNothingSp = new byte[] { (byte)'=', 0x0d, 0x0a, (byte)'=', 0x00, 0x00 };
			this.curNothingLf = new byte[] { (byte)'=', 0x0d, 0x0a, (byte)'=', (byte)'0', (byte)'D' };
			this.curNothingNoLf = new byte[] { (byte)'=', 0x0d, 0x0a };
			this.IsEndOfInput = isEndOfInput;
		}
		
		/// <summary>
		/// While a pending sequence is only partly delivered, the counter can sit below its final
		/// value, even negative; it reaches the true column once the rest is drained.
		/// </summary>
		public int LineLength
		{
			get
			{
				return this.currentColumn;
			}
			set
			{
				this.currentColumn = value;
			}
		}
		
		public bool IsEndOfInput
		{
			get
			{
				return this.isEndOfInput;
			}
			set
			{
				this.isEndOfInput = value;
			}
		}
		
		/// <summary>
		/// MemberwiseClone shares every array, so two are copied: curNothingSp, because encoding
		/// writes into it, and cur, so the pending bytes belong to the copy alone. The other
		/// templates are only ever read, so sharing them is harmless.
		/// </summary>
		internal sealed override Base64Transform Clone()
		{
			QuotedPrintableEncoder qPEncoder = this.MemberwiseClone() as QuotedPrintableEncoder;
			qPEncoder.curNothingSp = this.curNothingSp.Clone() as byte[];
			if( this.cur != null )
			{
				qPEncoder.cur = this.cur.Clone() as byte[];
				qPEncoder.curPos = this.curPos;
			}
			qPEncoder.state = this.state;
			return qPEncoder;
		}
		
		internal sealed override void Encode( byte[] source, int sourceStart, int sourceCount, byte[] dest,
			int destStart, int destCount, bool flush, ValidationOptions context )
		{
			Base64Transform.ValidateArguments( source, sourceStart, sourceCount, dest, destStart, destCount );
			// The start offsets are stored on the context so that each exit can subtract them
			// through GetDepth and GetLimit.
			context.SetDepth( sourceStart );
			context.SetLimit( destStart );
			int sourcePos = sourceStart;
			int destPos = destStart;
			int limit = sourceStart + sourceCount;
			int destEnd = destStart + destCount;
			
			// Bytes parked by an earlier call must go out before anything new. If they still do
			// not all fit, the call returns having consumed no input and with strict set to false.
			if( this.cur != null )
			{
				if( this.curPos < this.cur.Length )
				{
					int count = Math.Min( this.cur.Length - this.curPos, destCount );
					for( int i = 0; i < count; i++ )
						dest[destPos++] = this.cur[this.curPos++];
					this.currentColumn += count;
					if( this.curPos < this.cur.Length )
					{
						context.SetDepth( 0 );
						context.SetLimit( destPos - context.GetLimit() );
						context.SetStrict( false );
						return;
					}
					this.curPos = 0;
				}
				this.cur = null;
			}
			
			// A held space, tab or CR is resolved against the first byte of this chunk.
			if( this.state != QPEncoderState.Normal )
			{
				bool resumed;
				switch( this.state )
				{
					case QPEncoderState.LastCr:
						resumed = this.EncodeAfterCr( source, ref sourcePos, limit, dest, ref destPos, destEnd );
						break;
					case QPEncoderState.LastSpace:
						resumed = this.EncodeAfterWhitespace( (byte)' ', source, ref sourcePos, limit, dest, ref destPos, destEnd );
						break;
					case QPEncoderState.LastSpaceCr:
						resumed = this.EncodeWhitespaceCr( (byte)' ', source, ref sourcePos, limit, dest, ref destPos, destEnd );
						break;
					case QPEncoderState.LastTab:
						resumed = this.EncodeAfterWhitespace( (byte)'\t', source, ref sourcePos, limit, dest, ref destPos, destEnd );
						break;
					case QPEncoderState.LastTabCr:
						resumed = this.EncodeWhitespaceCr( (byte)'\t', source, ref sourcePos, limit, dest, ref destPos, destEnd );
						break;
					case QPEncoderState.FinalCrLf:
						resumed = this.WriteSoftBreak( dest, ref destPos, destEnd );
						break;
					default:
						resumed = true;
						break;
				}
				// When flushing with no input left, an unresolved state falls through to the flush
				// block, which settles it without further input.
				if( !resumed && ( !flush || sourcePos != limit || this.cur != null ) )
				{
					context.SetDepth( sourcePos - context.GetDepth() );
					context.SetLimit( destPos - context.GetLimit() );
					context.SetStrict( false );
					return;
				}
				if( resumed )
					this.state = QPEncoderState.Normal;
			}
			
			while( sourcePos < limit && destPos < destEnd )
			{
				byte b = source[sourcePos++];
				// Space and tab are excluded by the lower bound; they are handled below because
				// their encoding depends on what follows them.
				if( b > 32 && b < 127 && b != (byte)'=' && b != (byte)'.' )
				{
					dest[destPos++] = b;
					this.currentColumn++;
				}
				else if( b == 10 )
				{
					// A bare LF becomes "=0A" followed by a soft break. If the escape would pass
					// column 75, another soft break comes first. For example, at column 73,
					// 73+3=76 exceeds 75, so all 9 bytes are written; at column 10, only the last
					// 6 are.
					int len = this.currentColumn + 3 > 75 ? 9 : 6;
					if( destPos + len > destEnd )
					{
						this.cur = this.curLf;
						this.curPos = this.cur.Length - len;
						this.FillFromPending( dest, ref destPos, destEnd );
						// The column becomes minus the undelivered byte count, so draining them
						// later brings it back to 0.
						this.currentColumn = this.curPos - this.cur.Length;
						break;
					}
					Array.Copy( this.curLf, this.curLf.Length - len, dest, destPos, len );
					destPos += len;
					this.currentColumn = 0;
					continue;
				}
				else if( b == 13 )
				{
					if( !this.EncodeAfterCr( source, ref sourcePos, limit, dest, ref destPos, destEnd ) )
						break;
				}
				else if( b == 32 || b == 9 )
				{
					if( !this.EncodeAfterWhitespace( b, source, ref sourcePos, limit, dest, ref destPos, destEnd ) )
						break;
				}
				else
				{
					// At column 74, len is 6 and the output is a soft break then the escape,
					// leaving the column at 3. At column 40, only the 3-byte escape is written and
					// the column becomes 43.
					int len = this.currentColumn + 3 > 75 ? 6 : 3;
					this.curNothingSp[4] = Base64Transform.HexDigits[b >> 4];
					this.curNothingSp[5] = Base64Transform.HexDigits[b & 0x0f];
					if( destPos + len > destEnd )
					{
						this.cur = this.curNothingSp;
						this.curPos = this.cur.Length - len;
						this.FillFromPending( dest, ref destPos, destEnd );
						// For example, len 3 with one byte delivered: curPos is 4, so the column
						// grows by 4-6+3=1. Draining the other two bytes later adds 2, for 3 in
						// total.
						if( len != 6 )
							this.currentColumn += this.curPos - this.cur.Length + len;
						else
							this.currentColumn = this.curPos - this.cur.Length + 3;
						break;
					}
					Array.Copy( this.curNothingSp, this.curNothingSp.Length - len, dest, destPos, len );
					destPos += len;
					if( len != 6 )
						this.currentColumn += 3;
					else
						this.currentColumn = 3;
					if( this.currentColumn >= 75 && !this.WriteSoftBreak( dest, ref destPos, destEnd ) )
						break;
					continue;
				}
				
				// Literal bytes can bring the column to 75; the soft break then ends the line at
				// 76 characters.
				if( this.currentColumn >= 75 && !this.WriteSoftBreak( dest, ref destPos, destEnd ) )
					break;
			}
			
			// Any still-held state is settled now.
			if( flush && sourcePos == limit )
			{
				int pos = 0;
				switch( this.state )
				{
					case QPEncoderState.LastCr:
						// curNothingSp[0] is '=', which is neither CR nor LF, so each helper takes
						// its path for "not followed by a line break".
						this.EncodeAfterCr( this.curNothingSp, ref pos, 1, dest, ref destPos, destEnd );
						break;
					case QPEncoderState.LastSpace:
						this.EncodeAfterWhitespace( (byte)' ', this.curNothingSp, ref pos, 1, dest, ref destPos, destEnd );
						break;
					case QPEncoderState.LastSpaceCr:
						this.EncodeWhitespaceCr( (byte)' ', this.curNothingSp, ref pos, 1, dest, ref destPos, destEnd );
						break;
					case QPEncoderState.LastTab:
						this.EncodeAfterWhitespace( (byte)'\t', this.curNothingSp, ref pos, 1, dest, ref destPos, destEnd );
						break;
					case QPEncoderState.LastTabCr:
						this.EncodeWhitespaceCr( (byte)'\t', this.curNothingSp, ref pos, 1, dest, ref destPos, destEnd );
						break;
				}
				this.state = QPEncoderState.Normal;
				// A non-empty last line gets a closing soft break. If the output is full,
				// FinalCrLf makes the next call write it.
				if( this.currentColumn > 0 || ( this.cur != null && this.currentColumn + this.cur.Length - this.curPos > 0 ) )
				{
					if( destPos != destEnd )
						this.WriteSoftBreak( dest, ref destPos, destEnd );
					else
						this.state = QPEncoderState.FinalCrLf;
				}
			}
			
			context.SetLimit( destPos - context.GetLimit() );
			context.SetDepth( sourcePos - context.GetDepth() );
			// Strict is true only when all input is consumed, nothing is pending and no state is
			// held.
			context.SetStrict( sourcePos == limit && ( this.cur == null || this.curPos >= this.cur.Length ) && this.state == QPEncoderState.Normal );
		}
		
		internal sealed override int GetEncodedSize( int byteCount )
		{
			// For example, 10 input bytes reserve 93 output bytes.
			int num = byteCount * 9;
			// Worst case: a bare LF after a long line becomes 9 bytes, and no other byte, with any
			// soft break it causes, takes more; 3 more bytes cover the closing soft break.
			return num + 3;
		}
		
		/// <summary>
		/// Drops pending bytes and any held whitespace or CR, and returns to column 0; IsEndOfInput
		/// is kept.
		/// </summary>
		internal sealed override void Reset()
		{
			this.curPos = 0;
			this.cur = null;
			this.currentColumn = 0;
			this.state = QPEncoderState.Normal;
		}
		
		/// <summary>
		/// Copies pending bytes until either the sequence or the output runs out. curPos records
		/// how far it got.
		/// </summary>
		private void FillFromPending( byte[] dest, ref int destPos, int destEnd )
		{
			while( this.curPos < this.cur.Length && destPos < destEnd )
				dest[destPos++] = this.cur[this.curPos++];
		}
		
		/// <summary>
		/// Returns false when output must wait, either for more input (state set) or for output
		/// room (cur set). Returns true when the CR has been fully written.
		/// </summary>
		private bool EncodeAfterCr( byte[] source, ref int sourcePos, int sourceEnd, byte[] dest, ref int destPos, int destEnd )
		{
			if( sourcePos >= sourceEnd )
			{
				this.state = QPEncoderState.LastCr;
				return false;
			}
			if( source[sourcePos] == 10 )
			{
				sourcePos++;
				// If only the CR fits, the LF is parked in the last byte of curNothingSp with the
				// column at -1, so draining it yields 0.
				dest[destPos++] = 0x0d;
				if( destPos >= destEnd )
				{
					this.cur = this.curNothingSp;
					this.curPos = this.cur.Length - 1;
					this.cur[this.curPos] = 0x0a;
					this.currentColumn = -1;
					return false;
				}
				dest[destPos++] = 0x0a;
				this.currentColumn = 0;
				return true;
			}
			// A CR not followed by LF becomes "=0D". The following byte is not consumed here, so
			// the main loop encodes it next.
			int len = this.currentColumn + 3 > 75 ? 6 : 3;
			if( destPos + len > destEnd )
			{
				this.cur = this.curNothingLf;
				this.curPos = this.cur.Length - len;
				this.FillFromPending( dest, ref destPos, destEnd );
				if( len != 6 )
					this.currentColumn += this.curPos - this.cur.Length + len;
				else
					this.currentColumn = this.curPos - this.cur.Length + 3;
				return false;
			}
			Array.Copy( this.curNothingLf, this.curNothingLf.Length - len, dest, destPos, len );
			destPos += len;
			if( len != 6 )
				this.currentColumn += 3;
			else
				this.currentColumn = 3;
			return true;
		}
		
		private bool EncodeAfterWhitespace( byte b, byte[] source, ref int sourcePos, int sourceEnd, byte[] dest,
			ref int destPos, int destEnd )
		{
			if( sourcePos >= sourceEnd )
			{
				this.state = b == 32 ? QPEncoderState.LastSpace : QPEncoderState.LastTab;
				return false;
			}
			if( source[sourcePos] == 0x0d )
			{
				sourcePos++;
				return this.EncodeWhitespaceCr( b, source, ref sourcePos, sourceEnd, dest, ref destPos, destEnd );
			}
			// Whitespace followed by anything but CR is safe to write literally. The loop already
			// guaranteed room for this one byte.
			dest[destPos++] = b;
			this.currentColumn++;
			return true;
		}
		
		private bool EncodeWhitespaceCr( byte b, byte[] source, ref int sourcePos, int sourceEnd, byte[] dest,
			ref int destPos, int destEnd )
		{
			if( sourcePos >= sourceEnd )
			{
				this.state = b == 32 ? QPEncoderState.LastSpaceCr : QPEncoderState.LastTabCr;
				return false;
			}
			if( source[sourcePos] == 0x0a )
			{
				sourcePos++;
				// Whitespace before CRLF becomes "=20" or "=09" then CRLF; if that would pass
				// column 75, it is written as a soft break, then the escape and CRLF.
				if( this.currentColumn + 3 <= 75 )
					this.cur = b == 32 ? this.cur20 : this.cur09;
				else
					this.cur = b == 32 ? this.curSpLf : this.curTbLf;
				if( destPos + this.cur.Length > destEnd )
				{
					this.curPos = 0;
					this.FillFromPending( dest, ref destPos, destEnd );
					// The column is the negative count still owed, which makes it 0 once the rest
					// of the sequence is drained.
					this.currentColumn = this.curPos - this.cur.Length;
					return false;
				}
				Array.Copy( this.cur, 0, dest, destPos, this.cur.Length );
				destPos += this.cur.Length;
				this.currentColumn = 0;
				this.cur = null;
				return true;
			}
			// Whitespace followed by a CR that is not part of CRLF: the whitespace goes out
			// literally, then "=0D". The +4 counts the whitespace just written. At column 72,
			// 72+4=76 exceeds 75, so a soft break precedes the escape and the column ends at 3.
			dest[destPos++] = b;
			int len = this.currentColumn + 4 > 75 ? 6 : 3;
			if( destPos + len > destEnd )
			{
				this.cur = this.curNothingLf;
				this.curPos = this.cur.Length - len;
				this.FillFromPending( dest, ref destPos, destEnd );
				if( len != 6 )
					this.currentColumn += this.curPos - this.cur.Length + 4;
				else
					this.currentColumn = this.curPos - this.cur.Length + 3;
				return false;
			}
			Array.Copy( this.curNothingLf, this.curNothingLf.Length - len, dest, destPos, len );
			destPos += len;
			if( len != 6 )
				this.currentColumn += 4;
			else
				this.currentColumn = 3;
			return true;
		}
		
		/// <summary>
		/// Writes "=" CRLF and resets the column. If the output lacks 3 bytes, it parks what
		/// remains and returns false.
		/// </summary>
		private bool WriteSoftBreak( byte[] dest, ref int destPos, int destEnd )
		{
			if( destPos + 3 > destEnd )
			{
				this.cur = this.curNothingNoLf;
				this.curPos = 0;
				this.FillFromPending( dest, ref destPos, destEnd );
				this.currentColumn = this.curPos - this.cur.Length;
				return false;
			}
			Array.Copy( this.curNothingNoLf, 0, dest, destPos, this.curNothingNoLf.Length );
			destPos += this.curNothingNoLf.Length;
			this.currentColumn = 0;
			return true;
		}
		
		/// <summary>
		/// Characters written on the current output line.
		/// </summary>
		private int currentColumn;
		
		private bool isEndOfInput;
		
		/// <summary>
		/// The sequence whose remaining bytes, from curPos on, are owed to the output.
		/// </summary>
		private byte[] cur;
		
		private int curPos;
		
		/// <summary>
		/// Records a space, tab, CR, or whitespace-then-CR cut off at the end of a chunk, or a
		/// closing soft break that did not fit.
		/// </summary>
		private QPEncoderState state;
		
		private byte[] curLf;
		
		private byte[] cur20;
		
		private byte[] curSpLf;
		
		private byte[] cur09;
		
		private byte[] curTbLf;
		
		private byte[] curNothingSp;
		
		private byte[] curNothingLf;
		
		private byte[] curNothingNoLf;
	}
}
