using LanvoDex.ColorSpace;
using LanvoDex.Graphics.Images;
using System;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Interactive.DigitalSignatures.Exceptions;

/// <summary>
/// Holds a block of rows that a caller-supplied factory allocates once, and hands out ranges of
/// those rows. Range errors go to the error manager when one has been set, and otherwise raise an
/// exception.
/// </summary>
internal class VirtualArray<T>
{
	internal delegate T[][] ArrayFactory(int width, int height);

	private ErrorReportingDecoder manager;

	private T[][] rows;

	internal VirtualArray(int width, int height, VirtualArray<T>.ArrayFactory factory)
	{
		manager = null;
		rows = factory(width, height);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ErrorReportingDecoder Manager()
	{
		return manager;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Manager(ErrorReportingDecoder value)
	{
		manager = value;
	}

	public T[][] Slice(int startRow, int rowCount)
	{
		int stringId = 6;
		// With 10 rows, Slice(8, 2) returns rows 8 and 9. Slice(8, 3) needs row 10, so 11 > 10
		// triggers the error path.
		if (startRow + rowCount > rows.Length)
		{
			if (manager == null)
			{
				throw new InvalidOperationException(PdfNamedAction.DecryptString("", stringId));
			}
			manager.RaiseError(LanvoDex.General.Render.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_BAD_VIRTUAL_ACCESS);
		}
		T[][] result = new T[rowCount][];
		for (int i = 0; i < rowCount; i++)
		{
			// Only the outer array is new; each element refers to the stored row itself, so writes
			// through a slice change the stored data.
			result[i] = rows[startRow + i];
		}
		return result;
	}
}
