/*
 * Builds a fixed nested record tree and keeps a separate collection of sections. The tree is a
 * root block holding an end marker and a child block, and the child block holds a further block
 * with a header and a range record. Index 0 serializes the root tree followed by the first
 * section, and any other index serializes that section alone. ComputeTotal sizes the output,
 * WriteMessage streams it behind a 0x0EC header, and SerializeSection fills a byte array; at least
 * one section must exist first.
 */
using System;
using System.Windows.Forms;

internal class DrawingContainer
{
	private BlockRecord m_ai;
	private BlockRecord m_ai_axis;
	private RecordCollection m_list_axis;

	public DrawingContainer()
	{
		m_ai = new BlockRecord(0xF002, 15, 0);
		m_ai_axis = new BlockRecord(0xF003, 15, 0);
		m_list_axis = new RecordCollection();
		m_ai.Children.Add(new EndMarker(0, 1));
		m_ai.Children.Add(m_ai_axis);
		BlockRecord axis = new BlockRecord(0xF004, 15, 0);
		axis.Children.Add(new HeaderRecord(1, 0));
		axis.Children.Add(new RangeRecord(2, 0, 1024, 5));
		m_ai_axis.Children.Add(axis);
	}



	/// <summary>
	/// Any nonzero index returns that section's own length and leaves the blocks untouched.
	/// </summary>
	public int ComputeTotal(int index)
	{
		int iRet = 0;

		if (index != 0)
		{
			return m_list_axis[index].GetLength();
		}

		foreach (RecordBase item in m_list_axis)
		{
			iRet += item.GetLength();
		}

		// Every section's length, section 0 included, becomes the extra length of both blocks, so
		// the root's GetLength reflects it before the sum is replaced.
		m_ai.SetExtraLength(iRet);
		m_ai_axis.SetExtraLength(iRet);
		iRet = m_ai.GetLength() + m_list_axis[0].GetLength();

		return iRet;
	}


	public void WriteMessage(TransferStream writer, int index)
	{
		RecordHeader header = new RecordHeader();
		header.Type = 0x0EC;
		// The cast to ushort keeps only the low 16 bits, so a total of 65536 would be written as
		// 0.
		header.Length = (ushort)ComputeTotal(index);
		byte[] arrTemp = RecordHeader.ToBytes(header);

		writer.WriteBytes(arrTemp, arrTemp.Length);

		if (index == 0)
		{
			m_ai.WriteTo(writer);
			m_list_axis[0].WriteTo(writer);
		}
		else
		{
			m_list_axis[index].WriteTo(writer);
		}
	}

	public byte[] SerializeSection(int index)
	{
		// The array is sized by ComputeTotal, which for index 0 also updates the blocks' extra
		// lengths before they are written.
		int iLen = ComputeTotal(index);
		int iIndex = 0;

		byte[] arr = new byte[iLen];

		if (index == 0)
		{
			m_ai.WriteTo(arr, ref iIndex);
			m_list_axis[0].WriteTo(arr, ref iIndex);
		}
		else
		{
			m_list_axis[index].WriteTo(arr, ref iIndex);
		}

		return arr;
	}

	public BlockRecord RootSection{get{ return m_ai; }}
	public BlockRecord ChildSection{get{ return m_ai_axis; }}
	public RecordCollection Sections { get { return m_list_axis; } }
}
