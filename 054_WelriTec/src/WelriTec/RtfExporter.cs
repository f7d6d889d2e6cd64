/*
 * Part of RtfExporter: a nested writer that gathers text in its buffer and lets callers chain
 * Append, Insert and Remove calls. It can copy its text into another such writer or into a
 * StreamWriter in blocks of 4096 characters. Each of these calls returns the same instance so
 * calls can be chained.
 */
using System;
using System.IO;
using WelriTec;

	internal partial class RtfExporter : LayoutConstants, IDisposable
	{
		enum NeighborSide
		{
			None,
			Buffering,
			Flushing,
			Closed,
			Right,
			Left,
			Top,
			Bottom,
		}
		
		private partial class BufferedTextWriter : IDisposable
		{
			/// <summary>
			/// Copies other's text in blocks of 4096 characters. A length of 10000 gives remainder
			/// 1808 and chunkCount 3, so two full blocks are copied, then one block of 1808.
			/// </summary>
			public RtfExporter.BufferedTextWriter Append(RtfExporter.BufferedTextWriter other)
			{
				if (other == null)
				{
					throw new ArgumentNullException("other");
				}
				int length = other.Length;
				int remainder = length%4096;
				int chunkCount = length/4096;
				if (remainder != 0)
				{
					chunkCount++;
				}
				char[] chunk = new char[4096];
				
				for(int index = 0; index < chunkCount; index++)
				{
					int count = 4096;
					if(remainder > 0 && index + 1 >= chunkCount)
					{
						count = remainder;
						// The last block gets its own array of exactly remainder characters,
						// because Append(char[]) writes the whole array and a 4096-slot array
						// would add leftover characters from the previous block.
						chunk = new char[remainder];
					}
					other.buffer.CopyTo(4096*index, chunk, 0, count);
					Append(chunk);
				}
				chunk = null;
				return this;
			}

 			public BufferedTextWriter Append(String value)
 			{
				buffer.Append(value);
				return this;
			}

			public BufferedTextWriter Append(char value)
			{
				buffer.Append(value);
				return this;
			}

			public BufferedTextWriter Append(char[] value)
			{
				buffer.Append(value);
				return this;
			}

			public BufferedTextWriter Append(int value)
			{
				buffer.Append(value);
				return this;
			}

			public BufferedTextWriter Append(float value)
			{
				// Floats are written with at most 8 significant digits.
				buffer.Append(value.ToString("G8"));
				return this;
			}

			public BufferedTextWriter Append(double value)
			{
				// Doubles are written with at most 17 significant digits.
				buffer.Append(value.ToString("G17"));
				return this;
			}

			public BufferedTextWriter Insert(int index, string value)
			{
				buffer.Insert(index, value);
				return this;
			}

			public BufferedTextWriter Remove(int startIndex, int length)
			{
				buffer.Remove(startIndex, length);
				return this;
			}

 			/// <summary>
 			/// Uses the same block split as Append(other), but sends each block to writer, which is
 			/// neither flushed nor closed here.
 			/// </summary>
 			public void WriteTo(System.IO.StreamWriter writer)
 			{
				if (writer == null)
				{
					throw new ArgumentNullException("w");
				}
				int remainder = Length%4096;
				int chunkCount = Length/4096;
				if (remainder != 0)
				{
					chunkCount++;
				}
				char[] chunk = new char[4096];
				for(int index = 0; index < chunkCount; index++)
				{
					int count = 4096;
					if(remainder > 0 && index + 1 >= chunkCount)
					{
						count = remainder;
						chunk = new char[remainder];
					}
					buffer.CopyTo(4096*index, chunk, 0, count);
					writer.Write(chunk);
				}
				chunk = null;
			}

			public int Length
 			{
				get
				{
					return buffer.Length;
				}
			}

 			public override string ToString()
 			{
				return buffer.ToString();
			}
		}
	}
