/*
 * Keeps a document's text as a series of pieces, each with a character-offset range, a stream byte
 * position, a single-byte or UTF-16 storage flag and an optional font or brush resource. ReadFrom
 * rebuilds these parallel lists from a record stream's object graph, and WriteTo writes the text
 * back piece by piece and rebuilds the graph. InsertText and AppendText edit the text while
 * shifting the piece boundaries, and each child fragment's offsets, to match. OffsetForPosition
 * and PositionForOffset convert between byte positions and character offsets using the same lists.
 * WriteTo needs at least one recorded piece position, as left by ReadFrom or an earlier WriteTo.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal class SerializedTextBuffer
{
	/// <summary>
	/// Stream byte position where each piece starts, one entry per piece; ReadFrom and WriteTo
	/// rebuild it.
	/// </summary>
	private ArrayList piecePositions = new ArrayList();

	/// <summary>
	/// Character offset where each piece starts, plus a final entry holding the total text length,
	/// so it has one more entry than there are pieces.
	/// </summary>
	internal ArrayList charOffsets = new ArrayList();

	/// <summary>
	/// Per piece: true stores it as code page 1252 bytes, false as UTF-16.
	/// </summary>
	private ArrayList singleByteFlags = new ArrayList();

	private ArrayList nodes = new ArrayList();

	private ArrayList fonts = new ArrayList();

	/// <summary>
	/// Per piece index into fonts, or -1 for none; brushIndices works the same way for brushes.
	/// </summary>
	private ArrayList fontIndices = new ArrayList();

	private ArrayList brushes = new ArrayList();

	private ArrayList brushIndices = new ArrayList();

	/// <summary>
	/// Fragments whose own offset lists InsertText shifts along with the text.
	/// </summary>
	private ArrayList children = new ArrayList();

	internal string text;

	/// <summary>
	/// Until the first AppendText, the text is replaced rather than appended.
	/// </summary>
	internal bool isFirstWrite = true;

	[System.Runtime.CompilerServices.SpecialName]
	public ArrayList Children()
	{
		return this.children;
	}

	public string GetText()
	{
		return (string)this.text.Clone();
	}

	/// <summary>
	/// Total text length as held by the closing boundary; 0 when no boundaries exist.
	/// </summary>
	public long LastOffset()
	{
		bool flag = this.charOffsets.Count != 0;
		long result;
		if (flag)
		{
			result = (long)this.charOffsets[this.charOffsets.Count - 1];
		}
		else
		{
			result = 0L;
		}
		return result;
	}

	private void ClearAll()
	{
		this.piecePositions.Clear();
		this.charOffsets.Clear();
		this.singleByteFlags.Clear();
		this.nodes.Clear();
		this.fonts.Clear();
		this.fontIndices.Clear();
		this.brushes.Clear();
		this.brushIndices.Clear();
	}

	/// <summary>
	/// Inserts A_1 at character offset A_0 and moves every later boundary by its length. The binary
	/// search picks the piece holding the offset: a miss yields the piece before the insertion
	/// point, and a hit on the closing boundary steps back to the last piece so text added at the
	/// end joins it.
	/// </summary>
	public void InsertText(long A_0, string A_1, bool A_2)
	{
		this.text = this.text.Insert((int)A_0, A_1);
		int num = this.charOffsets.BinarySearch(A_0);
		bool flag = num < 0;
		if (flag)
		{
			// Example: boundaries [0, 10, 25] and offset 12 give a miss whose complement is 2, so
			// piece 1.
			num = ~num - 1;
		}
		else if (num == this.charOffsets.Count - 1)
		{
			num--;
		}
		// When the piece's storage flag differs from A_2, a new boundary is added at A_0; it
		// copies the piece's font and brush indices and is single-byte only when both the piece
		// and A_2 are.
		bool flag2 = (bool)this.singleByteFlags[num] != A_2;
		if (flag2)
		{
			// If the piece was the last one, only the closing boundary (now at num + 2 after the
			// insert) lies after it and needs shifting.
			bool flag3 = num + 1 >= this.charOffsets.Count - 1;
			if (flag3)
			{
				this.fontIndices.Insert(num, this.fontIndices[num]);
				this.brushIndices.Insert(num, this.brushIndices[num]);
				this.charOffsets.Insert(num + 1, A_0);
				this.singleByteFlags.Insert(num + 1, (bool)this.singleByteFlags[num] ? A_2 : false);
				this.charOffsets[num + 2] = (long)this.charOffsets[num + 2] + (long)A_1.Length;
			}
			else
			{
				this.fontIndices.Insert(num, this.fontIndices[num]);
				this.brushIndices.Insert(num, this.brushIndices[num]);
				this.charOffsets.Insert(num + 1, A_0);
				ArrayList arrayList = this.singleByteFlags;
				int i = num + 1;
				bool flag4 = (bool)this.singleByteFlags[num];
				bool value;
				if (flag4)
				{
					value = A_2;
				}
				else
				{
					value = false;
				}
				arrayList.Insert(i, value);
				for (int j = num + 2; j < this.charOffsets.Count; j++)
				{
					this.charOffsets[j] = (long)this.charOffsets[j] + (long)A_1.Length;
				}
			}
		}
		else
		{
			// Same flag: the piece just grows. Example: [0, 10, 25] with 3 characters at 12
			// becomes [0, 10, 28].
			bool flag7 = num + 1 >= this.charOffsets.Count - 1;
			if (flag7)
			{
				this.charOffsets[num + 1] = (long)this.charOffsets[num + 1] + (long)A_1.Length;
			}
			else
			{
				for (int k = num + 1; k < this.charOffsets.Count; k++)
				{
					this.charOffsets[k] = (long)this.charOffsets[k] + (long)A_1.Length;
				}
			}
		}
		// Child fragments keep their own offset lists, shifted by the same rule.
		foreach (Fragment fragment in this.children)
		{
			this.ShiftOffsets(fragment.__n5feceb66ffc86f38d952786c(), A_0, (long)A_1.Length);
		}
	}

	/// <summary>
	/// Adds A_2 to every entry after the one at or before offset A_1; an entry equal to A_1 stays
	/// put. When that entry is second to last, only the final entry changes.
	/// </summary>
	private void ShiftOffsets(ArrayList A_0, long A_1, long A_2)
	{
		int num = A_0.BinarySearch(A_1);
		bool flag = num < 0;
		if (flag)
		{
			num = ~num - 1;
		}
		bool flag2 = num + 1 >= A_0.Count - 1;
		if (!flag2)
		{
			int num2;
			for (int i = num + 1; i < A_0.Count; i = num2 + 1)
			{
				A_0[i] = (long)A_0[i] + A_2;
				num2 = i;
			}
		}
		else
		{
			A_0[num + 1] = (long)A_0[num + 1] + A_2;
		}
	}

	/// <summary>
	/// Extends the last piece by moving the closing boundary; charOffsets needs at least one entry.
	/// </summary>
	internal void AppendText(string A_0)
	{
		bool flag = this.isFirstWrite;
		if (flag)
		{
			this.text = A_0;
			this.charOffsets[this.charOffsets.Count - 1] = (long)A_0.Length;
			this.isFirstWrite = false;
		}
		else
		{
			this.text += A_0;
			this.charOffsets[this.charOffsets.Count - 1] = (long)this.charOffsets[this.charOffsets.Count - 1] + (long)((long)A_0.Length);
		}
	}

	/// <summary>
	/// Encoding.Unicode is little-endian UTF-16, so each code unit is rebuilt from its low then
	/// high byte; any unit above 255, surrogate halves included, rules out one-byte storage.
	/// </summary>
	private bool IsSingleByteText()
	{
		byte[] bytes = Encoding.Unicode.GetBytes(this.text);
		for (int i = 0; i < bytes.Length; i += 2)
		{
			int num = (int)bytes[i + 1] << 8 | (int)bytes[i];
			bool flag = num > 255;
			if (flag)
			{
				return false;
			}
		}
		return true;
	}

	public void WriteTo(RecordStream A_0)
	{
		// If any character needs two bytes, every piece is switched to UTF-16.
		bool flag = this.IsSingleByteText();
		if (!flag)
		{
			for (int a = 0; a < this.singleByteFlags.Count; a++)
			{
				this.singleByteFlags[a] = false;
			}
		}
		ObjectData data = new ObjectData(0L);
		// Writing restarts at the first piece's old position; positions are then collected again
		// as each piece is written.
		A_0.xhk().BaseStream.Position = (long)this.piecePositions[0];
		this.piecePositions.Clear();
		// Loops over pieces only; the closing boundary is added after the loop.
		for (int i = 0; i < this.charOffsets.Count - 1; i++)
		{
			data.krl().Add(this.charOffsets[i]);
			this.piecePositions.Add(A_0.xhk().BaseStream.Position);
			long num = (long)this.charOffsets[i];
			long num2 = (long)this.charOffsets[i + 1] - (long)this.charOffsets[i];
			string s = this.text.Substring((int)num, (int)num2);
			bool b = (bool)this.singleByteFlags[i];
			if (b)
			{
				A_0.xhk().Write(Encoding.GetEncoding(1252).GetBytes(s));
			}
			else
			{
				A_0.xhk().Write(Encoding.Unicode.GetBytes(s));
			}
			OffsetData offsetData = new OffsetData();
			offsetData.qas(b);
			offsetData.qas((long)this.piecePositions[i]);
			// Pieces whose flag reads true get their position doubled, and ReadFrom halves it
			// again; e.g. position 1024 is stored as 2048.
			bool flag2 = offsetData.qat();
			if (flag2)
			{
				offsetData.qas(offsetData.qas() * 2L);
			}
			ResourceRef resourceRef = new ResourceRef();
			resourceRef.zat(false);
			resourceRef.zat(offsetData);
			// A font takes precedence over a brush; with neither, the reference carries no
			// resource.
			bool flag3 = (int)this.fontIndices[i] != -1;
			if (flag3)
			{
				resourceRef.zat(true);
				resourceRef.zat((FontResource)this.fonts[(int)this.fontIndices[i]]);
			}
			else
			{
				bool flag4 = (int)this.brushIndices[i] != -1;
				if (flag4)
				{
					resourceRef.zat(true);
					resourceRef.zat((BrushResource)this.brushes[(int)this.brushIndices[i]]);
				}
			}
			data.krm().Add(resourceRef);
		}
		// Pads with zero bytes up to the next 512-byte boundary. Example: position 1300 is in
		// block 2, the next boundary is 1536, so 236 zero bytes are written.
		bool flag5 = A_0.xhk().BaseStream.Position % 512L != 0L;
		if (flag5)
		{
			int num3 = (int)(A_0.xhk().BaseStream.Position >> 9);
			short count = (short)((num3 + 1 << 9) - A_0.xhk().BaseStream.Position);
			A_0.xhk().Write(new byte[(int)count]);
		}
		data.krl().Add(this.charOffsets[this.charOffsets.Count - 1]);
		ObjectGraph graph = new ObjectGraph();
		ObjectPointer pointer = new ObjectPointer();
		pointer.SetData(data);
		pointer.SetOffset((long)data.krk());
		graph.adlk = pointer;
		foreach (ParsedNode node in this.nodes)
		{
			NodeRef item = new NodeRef();
			item.xgd(node);
			graph.adlj.Add(item);
		}
		A_0.xhf(graph);
		A_0.xhl().abhb = this.text.Length;
	}

	/// <summary>
	/// Maps a stream byte position to a character offset. An exact hit is a piece start; otherwise
	/// the byte distance into the preceding piece is halved for UTF-16 pieces and must not pass the
	/// piece's length, else ArgumentException. Example: starts [1024, 2048], flags [true, false],
	/// boundaries [0, 100, 150]: position 2060 is 12 bytes into piece 1, so offset 106.
	/// </summary>
	public long OffsetForPosition(long A_0)
	{
		int num = this.piecePositions.BinarySearch(A_0);
		bool flag = num < 0;
		if (flag)
		{
			num = ~num - 1;
			long num2 = A_0 - (long)this.piecePositions[num];
			bool flag2 = (bool)this.singleByteFlags[num];
			if (!flag2)
			{
				num2 /= 2L;
			}
			bool flag4 = num2 <= (long)this.charOffsets[num + 1] - (long)this.charOffsets[num];
			if (flag4)
			{
				long result = (long)this.charOffsets[num] + num2;
				return result;
			}
			throw new ArgumentException();
		}
		return (long)this.charOffsets[num];
	}

	/// <summary>
	/// Inverse of OffsetForPosition: a boundary hit returns that piece's start, except the closing
	/// boundary, which has no position entry and falls through to the last piece, giving its end.
	/// </summary>
	public long PositionForOffset(long A_0)
	{
		int num = this.charOffsets.BinarySearch(A_0);
		bool flag = num >= 0 && num != this.piecePositions.Count;
		if (flag)
		{
			return (long)this.piecePositions[num];
		}
		bool flag2 = num < 0;
		if (flag2)
		{
			num = ~num;
		}
		// Steps to the piece containing the offset. With the example above, offset 106 lands in
		// piece 1, and its 6 characters doubled to 12 bytes give 2060.
		num--;
		long num2 = A_0 - (long)this.charOffsets[num];
		bool flag3 = (bool)this.singleByteFlags[num];
		if (!flag3)
		{
			num2 *= 2L;
		}
		return num2 + (long)this.piecePositions[num];
	}

	/// <summary>
	/// Linear search by Equals, returning -1 when absent; ReadFrom uses it so equal fonts share one
	/// slot. IndexOfBrush does the same for brushes.
	/// </summary>
	private int IndexOfFont(FontResource A_0)
	{
		for (int i = 0; i < this.fonts.Count; i++)
		{
			bool flag2 = this.fonts[i].Equals(A_0);
			if (flag2)
			{
				return i;
			}
		}
		return -1;
	}

	private int IndexOfBrush(BrushResource A_0)
	{
		for (int i = 0; i < this.brushes.Count; i++)
		{
			bool flag2 = this.brushes[i].Equals(A_0);
			if (flag2)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Clears the per-piece lists and rebuilds them from the object graph read at the stored
	/// offset; text is appended to here, not reset.
	/// </summary>
	public void ReadFrom(RecordStream A_0)
	{
		this.ClearAll();
		A_0.xhf().BaseStream.Seek(A_0.xhl().abjz, SeekOrigin.Begin);
		ObjectGraph graph = new ObjectGraph();
		graph.__n5feceb66ffc86f38d952786c(A_0.xhf());
		foreach (NodeRef nodeRef in graph.adlj)
		{
			this.nodes.Add(nodeRef.xgd());
		}
		ObjectData data = graph.adlk.Data();
		// The data's offset list has one more entry than there are pieces; the last entry is added
		// after the loop as the closing boundary.
		for (int i = 0; i < data.krl().Count - 1; i++)
		{
			this.charOffsets.Add(data.krl()[i]);
			ResourceRef resourceRef = (ResourceRef)data.krm()[i];
			this.singleByteFlags.Add(resourceRef.zau().qat());
			bool flag = resourceRef.zat() == null;
			if (flag)
			{
				this.fontIndices.Add(-1);
				this.brushIndices.Add(-1);
			}
			else
			{
				// Only an exact FontResource type counts as a font; any other resource is cast to
				// BrushResource.
				bool flag2 = resourceRef.zat().GetType().Equals(typeof(FontResource));
				int value;
				if (flag2)
				{
					value = this.IndexOfFont((FontResource)resourceRef.zat());
					bool flag3 = value == -1;
					if (flag3)
					{
						value = this.fonts.Add(resourceRef.zat());
					}
					this.fontIndices.Add(value);
					this.brushIndices.Add(-1);
				}
				else
				{
					value = this.IndexOfBrush((BrushResource)resourceRef.zat());
					bool flag4 = value == -1;
					if (flag4)
					{
						value = this.brushes.Add(resourceRef.zat());
					}
					this.brushIndices.Add(value);
					this.fontIndices.Add(-1);
				}
			}
			// Piece length in characters: that many bytes for single-byte pieces, twice as many
			// for UTF-16.
			long count = (long)data.krl()[i + 1] - (long)data.krl()[i];
			bool qat = resourceRef.zau().qat();
			if (qat)
			{
				// Undoes the doubling that WriteTo applies to single-byte positions.
				A_0.xhh().BaseStream.Position = resourceRef.zau().qas() / 2L;
				this.piecePositions.Add(A_0.xhh().BaseStream.Position);
				bool flag5 = A_0.xhi() == 0L;
				if (flag5)
				{
					A_0.xhf(A_0.xhh().BaseStream.Position);
				}
				byte[] bytes = A_0.xhh().ReadBytes((int)count);
				this.text += Encoding.GetEncoding(1252).GetString(bytes);
			}
			else
			{
				A_0.xhh().BaseStream.Position = resourceRef.zau().qas();
				this.piecePositions.Add(A_0.xhh().BaseStream.Position);
				bool flag6 = A_0.xhi() == 0L;
				if (flag6)
				{
					A_0.xhf(A_0.xhh().BaseStream.Position);
				}
				byte[] bytes2 = A_0.xhh().ReadBytes((int)count * 2);
				this.text += Encoding.Unicode.GetString(bytes2);
			}
		}
		this.charOffsets.Add(data.krl()[data.krl().Count - 1]);
	}
}
