/*
 * Drives a markup writer from a source node, one pulled state at a time, and defines a set that
 * holds one bit for each 16-bit character value. The writer registers itself as the source's
 * listener. Each Process call then reads one SyncState and dispatches it. Tag events change the
 * mode or suppression flag, or write a tab. The charset state streams the codec's reader into the
 * writer unless output is suppressed, an encoding state may switch the stream's encoding, and
 * Encode writes a line break, flushes and finishes.
 */
using System;
using System.IO;

internal class TextFormatWriter : ParseResult, IFlushable, IDisposable
{
	/// <summary>
	/// Passed by ref to WriteWithState so the reader can update it, and set to Block by the first
	/// group of tag codes; Reset leaves it unchanged.
	/// </summary>
	private SyncMode mode;
	private bool finished;
	private bool continuation;
	private bool suppressSync;
	private MarkupWriterBase writer;
	private SourceNode source;
	private bool checkContinuation = true;

	internal TextFormatWriter( SourceNode source, MarkupWriterBase writer, System.IO.Stream stream, bool ownsStream, int bufferSize )
	{
		this.writer = writer;
		this.source = source;
		this.source.SetListener( this );
	}

	bool IFlushable.CanReset()
	{
		return ( ( IFlushable )writer ).CanReset();
	}

	void IFlushable.Flush()
	{
		( ( IFlushable )writer ).Flush();
	}

	public override bool IsComplete()
	{
		if( finished == false )
		{
			// IsComplete may need several calls, since each Process handles only one pending state.
			Process();
		}
		return finished;
	}

	private void Process( SyncState state )
	{
		// The codec is flushed from the source for every state, including Encode and default,
		// which never use it.
		Codec codec = source.Flush();
		switch( state )
		{
			case SyncState.Encode:
			{
				writer.Write( "\r\n" );
				writer.Flush();
				finished = true;
				return;
			}
			case SyncState.PrepareCharset:
			{
				if( !suppressSync )
				{
					TextNodeReader.TextCursorReader reader = codec.Reader;
					reader.WriteWithState( writer, ref mode );
				}
				return;
			}
			case SyncState.SetEncoding:
			{
				EncodingStreamWriter stream = writer as EncodingStreamWriter;
				if( stream != null )
				{
					int depth = codec.Depth;
					if( stream.WriteBom )
					{
						// The encoding is switched only when the stream reports this flag (AutoFlush in the
						// twin EncodingStreamWriter.cs, the same fifth constructor argument), so
						// nothing buffered under the old encoding is written with the new one.
						stream.Encoding =  CharsetResolver.GetEncoding( depth ) ;
					}
				}
				return;
			}
			case SyncState.EncodeOneWord:
			{
				if( codec.IsRecognized() )
				{
					byte code = codec.GetTagId();
					if( code == 8 )
					{
						if( checkContinuation )
						{
							continuation = !codec.IsEndTag();
						}
					}
					else
					{
						switch( code )
						{
							case 11:
							case 21:
							case 23:
							case 25:
							case 26:
							case 29:
							case 30:
							case 32:
							case 35:
							case 36:
							case 37:
							case 38:
							case 41:
							case 43:
							case 46:
							case 47:
							case 48:
							case 49:
							case 50:
							case 51:
							case 53:
							case 65:
							case 67:
							case 68:
							case 69:
							case 70:
							case 78:
							case 79:
							case 80:
							case 81:
							case 83:
							case 84:
							case 92:
							case 100:
							case 101:
							case 102:
							case 105:
							case 107:
							case 109:
							case 112:
								mode = SyncMode.Block;
								break;
							case 31:
							case 74:
							case 75:
							case 91:
							case 97:
								// A start tag with one of these codes suppresses charset output
								// and any matching end tag turns it back on; nesting is not
								// counted, so an inner end tag re-enables output early.
								suppressSync = !codec.IsEndTag();
								break;
							case 103:
							case 106:
								if( !codec.IsEndTag() )
								{
									writer.Write( "\t" );
								}
								break;
						}
					}
				}
				// Called whether or not IsRecognized() was true; the byte read here is discarded.
				codec.GetTagId();
				return;
			}
			default:
				return;
		}
	}

	void IFlushable.Reset()
	{
		( ( IFlushable )writer ).Reset();
		// Clearing finished lets IsComplete and Process pull states again after a reset.
		finished = false;
		suppressSync = false;
		continuation = false;
	}

	public override void Process()
	{
		if( finished )
		{
			return;
		}
		// A None state is consumed with no action, so Process can return without progress.
		SyncState state = source.ReadResult();
		if( state != SyncState.None )
		{
			Process( state );
		}
	}

	void System.IDisposable.Dispose()
	{
		if( source != null )
		{
			( ( IDisposable )source ).Dispose();
		}
		if( writer != null )
		{
			( ( IDisposable )writer ).Dispose();
		}
		// Nulling both fields makes a second Dispose skip the inner disposals.
		source = null;
		writer = null;
		GC.SuppressFinalize( this );
	}

}
internal struct CharSet
{
	private uint[] bits;
	internal static uint[] bitMasks;
	internal static readonly CharSet Full;
	internal static readonly CharSet Empty;
	internal CharSet(ushort[] chars)
	{
		// 2048 words × 32 bits = 65,536 bits, one per ushort value.
		bits = new uint[2048];
		for (int i = 0; i < chars.Length; i++)
		{
			Add(chars[i]);
		}
	}
	internal CharSet(bool full, ValueEntry[] entries)
	{
		bits = new uint[2048];
		if (full)
		{
			for (int j = 0; j < bits.Length; j++)
			{
				bits[j] = uint.MaxValue;
			}
		}
		else if (entries != null)
		{
			for (int k = 0; k < entries.Length; k++)
			{
				// Only entry keys are added; when full is true, entries are ignored.
				Add(entries[k].GetKey());
			}
		}
	}
	internal CharSet(bool full)
	{
		bits = new uint[2048];
		if (full)
		{
			for (int i = 0; i < bits.Length; i++)
			{
				bits[i] = uint.MaxValue;
			}
		}
	}
	internal bool DoesNotContain(ushort value)
	{
		// Word index is value / 32 and bit index value % 32; for value 70 that is word 2, mask
		// bitMasks[6] = 64.
		return (0u == (bits[(int)(value / 32u)] & bitMasks[value % 32u]));
	}
	internal bool Contains(ushort value)
	{
		return !(0u == (bits[(int)(value / 32u)] & bitMasks[value % 32u]));
	}
	internal void Add(ushort value)
	{
		bits[(int)(value / 32u)] |= bitMasks[value % 32u];
	}
	static CharSet()
	{
		bitMasks = new uint[]
		{
			1u,
			2u,
			4u,
			8u,
			16u,
			32u,
			64u,
			128u,
			256u,
			512u,
			1024u,
			2048u,
			4096u,
			8192u,
			16384u,
			32768u,
			65536u,
			131072u,
			262144u,
			524288u,
			1048576u,
			2097152u,
			4194304u,
			8388608u,
			16777216u,
			33554432u,
			67108864u,
			134217728u,
			268435456u,
			536870912u,
			1073741824u,
			2147483648u
		};
		// Full and Empty are structs that hold an array reference, so calling Add on a copy of
		// either changes the shared bits.
		Full = new CharSet(true);
		Empty = new CharSet(false);
	}
}
