/*
 * Holds a jagged array of rows built once by a caller-supplied factory and hands out runs of those
 * rows. A request past the last row throws if no ErrorHandler is attached, and is otherwise
 * reported through hcz.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Jpeg.Classic;

internal class JaggedBuffer<T>
{
	internal JaggedBuffer(int rowCount, int columnCount, JaggedBuffer<T>.ArrayFactory factory)
	{
		this.errorManager = null;
		this.rows = factory(rowCount, columnCount);
	}
	public ErrorHandler ErrorManager
	{
		get
		{
			return this.errorManager;
		}
		set
		{
			this.errorManager = value;
		}
	}
	public T[][] CopyRows(int startRow, int count)
	{
		// With 10 rows, startRow 8 and count 3 gives 11 > 10, which is out of range.
		if (startRow + count > this.rows.Length)
		{
			if (this.errorManager == null)
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 13));
			}
			this.errorManager.hcz(J_MESSAGE_CODE.JERR_BAD_VIRTUAL_ACCESS);
		}
		T[][] array = new T[count][];
		for (int i = 0; i < count; i++)
		{
			// Only row references are copied, so writes to a returned row change the buffer's own
			// row.
			array[i] = this.rows[startRow + i];
		}
		return array;
	}
	private ErrorHandler errorManager;
	private T[][] rows;
	internal delegate T[][] ArrayFactory(int rowCount, int columnCount);
}
