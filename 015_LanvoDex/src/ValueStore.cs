/*
 * Keeps four lists of accepted values, for a header's Category, Offset, Index and Kind. Matches
 * treats each list as a filter that accepts anything when empty. ReadAndMatch tests the header at
 * the stream position without consuming it, and BuildValueRecord turns single-valued lists into a
 * header.
 */
using System;
using System.Collections;
using System.IO;

internal class ValueStore
{
	/// <summary>
	/// Accepted Category values; the next three lists do the same for Offset, Index and Kind.
	/// </summary>
	private ArrayList flipOptions = new ArrayList();

	private ArrayList horizontalOffset = new ArrayList();

	private ArrayList verticalOffset = new ArrayList();

	private ArrayList regionOfInterest = new ArrayList();

	public ValueStore()
	{
	}

	internal void AddShort(short A_0)
	{
		flipOptions.Add(A_0);
	}

	internal void AddLong(long A_0)
	{
		horizontalOffset.Add(A_0);
	}

	internal void AddInt(int A_0)
	{
		verticalOffset.Add(A_0);
	}

	internal void AddExtraShort(short A_0)
	{
		regionOfInterest.Add(A_0);
	}

	/// <summary>
	/// Replace narrows the list to this one value, while Add widens it.
	/// </summary>
	internal void ReplaceShort(short A_0)
	{
		flipOptions.Clear();
		flipOptions.Add(A_0);
	}

	internal void ReplaceLong(long A_0)
	{
		horizontalOffset.Clear();
		horizontalOffset.Add(A_0);
	}

	internal void ReplaceInt(int A_0)
	{
		verticalOffset.Clear();
		verticalOffset.Add(A_0);
	}

	internal void ReplaceExtraShort(short A_0)
	{
		regionOfInterest.Clear();
		regionOfInterest.Add(A_0);
	}

	internal static bool ReadAndMatch(ValueStore A_0, BinaryReader A_1)
	{
		// At end of stream there is no header to test, so the result is false.
		if (A_1.BaseStream.Position == A_1.BaseStream.Length)
		{
			return false;
		}
		DrawingRecordHeader packedHeader = new DrawingRecordHeader();
		packedHeader.Read(A_1);
		// Steps back 8 bytes so the caller's next read starts at the header again.
		A_1.BaseStream.Position -= 8L;
		return A_0.Matches(packedHeader);
	}

	internal bool Matches(DrawingRecordHeader A_0)
	{
		// A field passes if its list is empty or any entry equals it; for example, a Category list
		// of {1, 3} accepts Category 3. Later fields are checked only if earlier ones pass.
		bool flag = flipOptions.Count == 0;
		foreach (short flipOption in flipOptions)
		{
			flag = (flipOption == A_0.Category) | flag;
		}
		if (flag)
		{
			bool flag2 = horizontalOffset.Count == 0;
			foreach (long item in horizontalOffset)
			{
				flag2 = (item == A_0.Offset) | flag2;
			}
			if (flag2)
			{
				bool flag3 = verticalOffset.Count == 0;
				foreach (int item2 in verticalOffset)
				{
					flag3 = (item2 == A_0.Index) | flag3;
				}
				if (flag3)
				{
					bool flag4 = regionOfInterest.Count == 0;
					foreach (short item3 in regionOfInterest)
					{
						flag4 = (item3 == A_0.Kind) | flag4;
					}
					return flag4;
				}
			}
		}
		return false;
	}

	internal DrawingRecordHeader BuildValueRecord()
	{
		// A header holds one value per field, so a list with several entries cannot be built, and
		// an empty list leaves that field at its default.
		if (flipOptions.Count > 1 || horizontalOffset.Count > 1 || verticalOffset.Count > 1 || regionOfInterest.Count > 1)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("㐭亯䤱愳猵搷稹\u008b\u008d\u008f簑紓萕栗\u009b昝", 7));
		}
		DrawingRecordHeader packedHeader = new DrawingRecordHeader();
		if (flipOptions.Count != 0)
		{
			packedHeader.Category = (short)flipOptions[0];
		}
		if (horizontalOffset.Count != 0)
		{
			packedHeader.Offset = (long)horizontalOffset[0];
		}
		if (verticalOffset.Count != 0)
		{
			packedHeader.Index = (int)verticalOffset[0];
		}
		if (regionOfInterest.Count != 0)
		{
			packedHeader.Kind = (short)regionOfInterest[0];
		}
		return packedHeader;
	}

	internal static ValueStore CreateSentinel()
	{
		// All four fields are set to -1, so Matches accepts only headers where every field is -1.
		ValueStore valueStore = new ValueStore();
		valueStore.ReplaceShort((-1));
		valueStore.ReplaceLong(-1L);
		valueStore.ReplaceInt(-1);
		valueStore.ReplaceExtraShort(-1);
		return valueStore;
	}
}
