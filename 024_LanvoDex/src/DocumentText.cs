/*
 * Keeps a document's text as one string split into pieces, with parallel per-piece tables for
 * character start offsets, stream byte positions, a one-byte or two-byte encoding flag and font
 * indexes. Load reads the piece table from a section in one stream and pulls each piece's
 * characters from another stream, building Text and the tables. Save writes the pieces back to
 * back, pads to a 512-byte boundary and writes a rebuilt table and section. InsertText and Append
 * edit Text and shift offsets so the tables stay aligned with it. The two Map methods convert
 * between character offsets and byte positions using those tables.
 */
using System;
using System.Text;
using System.Collections;
using System.IO;

class DocumentText
{
	/// <summary>
	/// Save rebuilds this list in write order, so after a save the entries ascend, which the
	/// BinarySearch in MapToFilePosition relies on.
	/// </summary>
	private ArrayList filePositions; //Fontslicetable 索引，指和开始字符索引对应的content stream 索引
	/// <summary>
	/// Holds one entry per piece plus a final one equal to the total character count, so piece k
	/// spans Offsets[k] up to Offsets[k+1].
	/// </summary>
	internal ArrayList Offsets; //FontSliceTable
	/// <summary>
	/// True stores a piece in code page 1252 at one byte per character; false stores it as UTF-16
	/// at two bytes per character.
	/// </summary>
	private ArrayList compressedFlags;
	private ArrayList headers;
	/// <summary>
	/// Distinct fonts found by Load, deduplicated with Equals; each piece's index list entry points
	/// into these lists, or is -1 when the piece has no such font.
	/// </summary>
	private ArrayList ansiFonts;
	private ArrayList ansiFontIndexes;
	private ArrayList unicodeFonts;
	private ArrayList unicodeFontIndexes;
	/// <summary>
	/// Fragments whose position lists InsertText shifts after each insertion.
	/// </summary>
	private ArrayList runs;
	internal string Text;
	/// <summary>
	/// While true, the next Append replaces Text instead of adding to it.
	/// </summary>
	internal bool IsFirstAppend = true;

	public ArrayList RunList()
	{
		return this.runs;
	}

	public string GetText()
	{
		return (string)this.Text.Clone();
	}

	public long TotalLength()
	{
		// The final Offsets entry marks the end of the last piece and so equals the total length;
		// an empty table yields 0.
		if (this.Offsets.Count != 0)
			return (long)this.Offsets[this.Offsets.Count - 1];
		return 0;
	}

	public DocumentText()
	{
		filePositions = new ArrayList();
		Offsets = new ArrayList();
		compressedFlags = new ArrayList();
		headers = new ArrayList();
		ansiFonts = new ArrayList();
		ansiFontIndexes = new ArrayList();
		unicodeFonts = new ArrayList();
		unicodeFontIndexes = new ArrayList();
		runs = new ArrayList();
	}

	private void ClearTables()
	{
		this.filePositions.Clear();
		this.Offsets.Clear();
		this.compressedFlags.Clear();
		this.headers.Clear();
		this.ansiFonts.Clear();
		this.ansiFontIndexes.Clear();
		this.unicodeFonts.Clear();
		this.unicodeFontIndexes.Clear();
	}

	//加入文本
	public void InsertText(long position, string text, bool compressed)
	{
		this.Text = this.Text.Insert((int)position, text);
		// A miss gives the complement of the next larger entry, so ~num - 1 is the piece
		// containing position: for Offsets [0,10,25] and position 12 the search returns ~2 and num
		// becomes 1. An exact hit on an inner boundary keeps num, which puts the insertion at the
		// start of the piece that begins there.
		int num = this.Offsets.BinarySearch(position);
		if (num < 0)
		{
			num = ~num - 1;
		}
		else if (num == this.Offsets.Count - 1)
		{
			// An exact hit on the end offset belongs to the last piece.
			num--;
		}
		// With the same encoding the piece simply grows, so every boundary after it moves by the
		// inserted length; the else branch covers num+1 being the final boundary.
		if ((bool)this.compressedFlags[num] == compressed)
		{
			if (num + 1 < (this.Offsets.Count - 1))
			{
				//修改FontSliceTable，将位于字符串之后的字符串位置增加文本长度
				for (int i = (num + 1); i < this.Offsets.Count; i++)
				{
					this.Offsets[i] = (long)((long)this.Offsets[i] + text.Length);
				}
			}
			else
			{
				this.Offsets[num + 1] = (long)((long)this.Offsets[num + 1] + text.Length);
			}
		}
		else if (num + 1 < (this.Offsets.Count - 1))
		{
			// With a different encoding a new boundary is added at position, and the new piece
			// copies piece num's font indexes.
			this.ansiFontIndexes.Insert(num, this.ansiFontIndexes[num]);
			this.unicodeFontIndexes.Insert(num, this.unicodeFontIndexes[num]);
			this.Offsets.Insert(num + 1, position);
			// Since the flags differ, flags[num] && compressed is false either way, so the new
			// piece, holding the inserted text plus the rest of the old piece, is stored as
			// UTF-16.
			bool flag = (bool)this.compressedFlags[num] ? compressed : false;
			this.compressedFlags.Insert(num + 1, flag);
			// Boundaries from num+2 onward lie after the inserted text. filePositions gets no
			// entry for the new piece here; Save rebuilds that list.
			for (int i = (num + 2); i < this.Offsets.Count; i++)
			{
				this.Offsets[i] = (long)((long)this.Offsets[i] + text.Length);
			}
		}
		else
		{
			// Same split for the last piece, where only the end boundary needs shifting.
			this.ansiFontIndexes.Insert(num, this.ansiFontIndexes[num]);
			this.unicodeFontIndexes.Insert(num, this.unicodeFontIndexes[num]);
			this.Offsets.Insert(num + 1, position);
			this.compressedFlags.Insert(num + 1, (bool)this.compressedFlags[num] ? compressed : false);
			this.Offsets[num + 2] = (long)((long)this.Offsets[num + 2] + text.Length);
		}
		foreach (Fragment current in this.runs)
		{
			this.ShiftPositions(current.__n5feceb66ffc86f38d952786c(), position, (long)text.Length);
		}
	}

	private void ShiftPositions(ArrayList positions, long position, long length)
	{
		// Finds the last entry not after position, and the entries past it shift; if position
		// precedes every entry, num becomes -1 and all entries shift.
		int num = positions.BinarySearch(position);
		if (num < 0)
		{
			num = ~num - 1;
		}
		if ((num + 1) < (positions.Count - 1))
		{
			for (int i = (num + 1); i < positions.Count; i++)
			{
				positions[i] = (long)((long)positions[i] + length);
			}
		}
		else
		{
			positions[num + 1] = (long)((long)positions[num + 1] + length);
		}
	}

	internal void Append(string text)
	{
		if (this.IsFirstAppend)
		{
			this.Text = text;
			// The final offset becomes the text length, so the last piece spans the new text;
			// later calls extend it, e.g. a final offset of 40 plus 5 appended characters gives
			// 45.
			this.Offsets[this.Offsets.Count - 1] = (long)text.Length;
			this.IsFirstAppend = false;
		}
		else
		{
			this.Text = this.Text + text;
			this.Offsets[this.Offsets.Count - 1] = (long)((long)this.Offsets[this.Offsets.Count - 1] + text.Length);
		}
	}

	/// <summary>
	/// Unicode要小于等于255
	/// </summary>
	/// <returns></returns>
	private bool IsAnsiText()
	{
		// Encoding.Unicode is little-endian, so each byte pair is the low then the high byte of
		// one UTF-16 code unit; any unit above 255, surrogates included, returns false.
		byte[] bytes = Encoding.Unicode.GetBytes(this.Text);
		for (int i = 0; i < bytes.Length; i += 2)
		{
			int num2 = (bytes[i + 1] << 8) | bytes[i];
			if (num2 > 255)
			{
				return false;
			}
		}
		return true;
	}

	public void Save(StreamContext context)
	{
		// The one-byte form holds only one byte per character, so if any character exceeds 255
		// every piece is written as UTF-16.
		if (!this.IsAnsiText())
		{
			for (int i = 0; i < this.compressedFlags.Count; i++)
			{
				this.compressedFlags[i] = false;
			}
		}

		EntryTable res = new EntryTable(0L);
		// Writing restarts at the first piece's old position, and the pieces are then written
		// contiguously.
		context.whc().BaseStream.Position = (long)this.filePositions[0];
		this.filePositions.Clear();

		for (int count = 0; count < (this.Offsets.Count - 1); count++)
		{
			res.GetFourByteEntries().Add(this.Offsets[count]);

			//获取开始位置
			this.filePositions.Add(context.whc().BaseStream.Position);

			long startIndex = (long)this.Offsets[count];
			long length = ((long)this.Offsets[count + 1] - (long)this.Offsets[count]);
			string text = this.Text.Substring((int)startIndex, (int)length);

			if ((bool)this.compressedFlags[count])
			{
				context.whc().Write(Encoding.GetEncoding(1252).GetBytes(text));
			}
			else
			{
				//一个字符 2个字节
				context.whc().Write(Encoding.Unicode.GetBytes(text));
			}

			ValueBuffer valueBuffer = new ValueBuffer();
			valueBuffer.jnj((bool)this.compressedFlags[count]);
			valueBuffer.jnj((long)this.filePositions[count]);
			// For one-byte pieces the stored position is doubled, mirroring Load, which halves it
			// before seeking.
			if (valueBuffer.jnj())
			{
				valueBuffer.jnj(valueBuffer.jni() * 2L);
			}

			RecordValue item = new RecordValue();
			item.dbq(false);
			item.dbq(valueBuffer);
			// An ANSI font is attached when present; a Unicode font is checked only otherwise.
			if ((int)this.ansiFontIndexes[count] != -1)
			{
				item.dbq(true);
				item.dbq((FontBase2)this.ansiFonts[(int)this.ansiFontIndexes[count]]);
			}
			else if ((int)this.unicodeFontIndexes[count] != -1)
			{
				item.dbq(true);
				item.dbq((FontBase2)this.unicodeFonts[(int)this.unicodeFontIndexes[count]]);
			}
			res.GetEightByteEntries().Add(item);
		}

		// Pads with zero bytes to the next 512-byte boundary: at position 1300, 1300/512 is 2, so
		// (3<<9) - 1300 = 236 bytes are written.
		if ((context.whc().BaseStream.Position % 0x200) != 0L)
		{
			int num2 = (int)(context.whc().BaseStream.Position / 0x200L);
			byte[] buffer = new byte[(((num2 + 1) << 9) - context.whc().BaseStream.Position)];
			context.whc().Write(buffer);
		}

		// The end boundary goes in after the loop, so the four-byte list has one more entry than
		// the eight-byte list, matching what Load expects.
		res.GetFourByteEntries().Add(this.Offsets[this.Offsets.Count - 1]);

		Section section = new Section();
		StreamReference reference = new StreamReference();
		reference.xtn(res);
		reference.xtn((long)res.GetTotalSize());
		section.hsb = reference;

		foreach (Header header in this.headers)
		{
			Segment segment = new Segment();
			segment.adxy(header);
			section.hsa.Add(segment);
		}

		context.whd((RecordBase2)section);
		context.whe().erz = this.Text.Length;
	}

	public long MapToFilePosition(long position)
	{
		// Maps a byte position to a character offset. A hit on a piece start returns that piece's
		// offset; otherwise the piece starting before it is used, and the byte delta is halved for
		// UTF-16. E.g. start 1024, offset 10, UTF-16, position 1030 gives 10 + 3 = 13. A delta
		// past the piece end throws ArgumentException.
		int index = this.filePositions.BinarySearch(position);
		if (index >= 0)
		{
			return (long)this.Offsets[index];
		}
		index = ~index - 1;
		long num2 = position - (long)this.filePositions[index];
		if (!(bool)this.compressedFlags[index])
		{
			num2 = num2 / 2L;
		}
		if (num2 > ((long)this.Offsets[index + 1] - (long)this.Offsets[index]))
		{
			throw new ArgumentException();
		}
		return ((long)this.Offsets[index] + num2);
	}

	public long MapToTextOffset(long position)
	{
		int index = this.Offsets.BinarySearch(position);
		// A hit on the end boundary, where index equals filePositions.Count, falls through to map
		// past the last piece. For Offsets [0,10,25], filePositions [1024,1100] and piece 1 in
		// UTF-16, offset 15 misses with ~index 2, so piece 1 gives 1100 + 5*2 = 1110.
		if (index >= 0 && index != this.filePositions.Count)
		{
			return (long)this.filePositions[index];
		}
		if (index < 0)
		{
			index = ~index;
		}
		index--;
		long num = position - (long)this.Offsets[index];
		if (!(bool)this.compressedFlags[index])
		{
			num *= 2L;
		}
		return ((long)this.filePositions[index] + num);
	}

	/// <summary>
	/// Linear search by Equals; it returns -1 when the font is absent, so Load adds it.
	/// </summary>
	private int FindAnsiFont(AnsiFont font)
	{
		for (int i = 0; i < this.ansiFonts.Count; i++)
		{
			if (this.ansiFonts[i].Equals(font))
			{
				return i;
			}
		}
		return -1;
	}

	private int FindUnicodeFont(UnicodeFont font)
	{
		for (int i = 0; i < this.unicodeFonts.Count; i++)
		{
			if (this.unicodeFonts[i].Equals(font))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// 加载到doc
	/// </summary>
	/// <param name="context"></param>
	public void Load(StreamContext context)
	{
		// ClearTables leaves Text and runs as they are, and each piece below is appended to Text.
		this.ClearTables();
		context.wgz().BaseStream.Seek((long)context.whe().euy, SeekOrigin.Begin);

		Section section = new Section();
		section.__n5feceb66ffc86f38d952786c(context.wgz());

		foreach (Segment current in section.hsa)
		{
			this.headers.Add(current.adxy());
		}

		EntryTable res = section.hsb.Target();

		// The last four-byte entry is the end boundary, so it is not a piece.
		for (int i = 0; i < (res.GetFourByteEntries().Count - 1); i++)
		{
			this.Offsets.Add(res.GetFourByteEntries()[i]);
			RecordValue item = (RecordValue)res.GetEightByteEntries()[i];
			this.compressedFlags.Add(item.dbr().jnj());

			if (item.dbq() == null)
			{
				this.ansiFontIndexes.Add(-1);
				this.unicodeFontIndexes.Add(-1);
			}
			else if (item.dbq().GetType().Equals(typeof(AnsiFont)))
			{
				int index = this.FindAnsiFont((AnsiFont)item.dbq());
				if (index == -1)
				{
					index = this.ansiFonts.Add(item.dbq());
				}
				this.ansiFontIndexes.Add(index);
				this.unicodeFontIndexes.Add(-1);
			}
			else
			{
				int index = this.FindUnicodeFont((UnicodeFont)item.dbq());
				if (index == -1)
				{
					index = this.unicodeFonts.Add(item.dbq());
				}
				this.unicodeFontIndexes.Add(index);
				this.ansiFontIndexes.Add(-1);
			}

			// Piece length comes from consecutive boundaries; a decreasing boundary throws.
			long length = ((long)res.GetFourByteEntries()[i + 1]) - ((long)res.GetFourByteEntries()[i]);
			if (length < 0L)
			{
				throw new ArgumentException();
			}

			// One-byte pieces store a doubled position, so it is halved before seeking, and length
			// bytes are read. Each read is capped at the bytes left in the stream.
			if (item.dbr().jnj())
			{
				context.wha().BaseStream.Position = item.dbr().jni() / 2L;
				this.filePositions.Add(context.wha().BaseStream.Position);
				// The first piece's position is passed to context.whd while context.whd() still
				// returns 0.
				if (context.whd() == 0L)
				{
					context.whd(context.wha().BaseStream.Position);
				}
				long available = Math.Max(0L, context.wha().BaseStream.Length - context.wha().BaseStream.Position);
				byte[] bytes = context.wha().ReadBytes((int)Math.Min(length, available));
				this.Text = this.Text + Encoding.GetEncoding(1252).GetString(bytes);
			}
			else
			{
				context.wha().BaseStream.Position = item.dbr().jni();
				this.filePositions.Add(context.wha().BaseStream.Position);
				if (context.whd() == 0L)
				{
					context.whd(context.wha().BaseStream.Position);
				}
				long available = Math.Max(0L, context.wha().BaseStream.Length - context.wha().BaseStream.Position);
				// UTF-16 pieces need two bytes per character.
				byte[] bytes = context.wha().ReadBytes((int)Math.Min(length * 2L, available));
				this.Text = this.Text + Encoding.Unicode.GetString(bytes);
			}
		}

		this.Offsets.Add(res.GetFourByteEntries()[res.GetFourByteEntries().Count - 1]);
	}
}
