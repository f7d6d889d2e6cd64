/*
 * Reads and writes a tab-stop record. The record holds a count byte and Int16 positions for
 * cleared tabs, then a count byte and Int16 positions for added tabs, then one flag byte for each
 * added tab. Positions are stored as whole twentieths of a tab position. The flag bits are 0–2 for
 * justification, 3–5 for the leader, and 6 for Undocumented40. A cleared tab is kept in the
 * collection as a Tab with Clear justification, its stored DeletePosition, and Position 0.
 * WriteTabs uses that same shape to tell cleared tabs from added ones.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;
using System;
using System.IO;

internal class TabSerializer
{
	/// <summary>
	/// Justification value 5 read from a flag byte is replaced with Left.
	/// </summary>
	private const TabJustification ReservedJustification = (TabJustification)5;

	/// <summary>
	/// Empties the given collection, fills it from the reader and returns it. When hasDeleteWidths
	/// is set, one Int16 per cleared tab is read after the cleared positions, so the added-tab
	/// section starts at the right place.
	/// </summary>
	internal static TabCollection ReadTabs(BinaryReader reader, TabCollection tabs, bool hasDeleteWidths)
	{
		if (tabs.Count != 0)
		{
			tabs.Clear();
		}
		int deleteCount = reader.ReadByte();
		int[] deletePositions = new int[deleteCount];
		for (int i = 0; i < deleteCount; i++)
		{
			deletePositions[i] = reader.ReadInt16();
		}
		int[] deleteWidths = null;
		if (hasDeleteWidths)
		{
			deleteWidths = new int[deleteCount];
			for (int i = 0; i < deleteCount; i++)
			{
				deleteWidths[i] = reader.ReadInt16();
			}
		}
		for (int i = 0; i < deleteCount; i++)
		{
			Tab tab = new Tab((IDocument)tabs.Document, deletePositions[i] / 20f, TabJustification.Clear, TabLeader.NoLeader);
			tab.DeletePosition = deletePositions[i];
			tab.Position = 0f;
			tabs.InternalAdd(tab);
		}
		int addCount = reader.ReadByte();
		int[] addPositions = new int[addCount];
		for (int i = 0; i < addCount; i++)
		{
			addPositions[i] = reader.ReadInt16();
		}
		byte[] flags = new byte[addCount];
		Stream baseStream = reader.BaseStream;
		// Reads no more flag bytes than the stream has left. Flags past the end stay zero, which
		// gives justification 0 and leader 0.
		int remaining = (int)(baseStream.Length - baseStream.Position);
		baseStream.Read(flags, 0, Math.Min(addCount, remaining));
		for (int i = 0; i < addCount; i++)
		{
			// Added positions must strictly increase. At the first one that does not, reading
			// stops and only the tabs added so far are returned.
			if (i > 0 && addPositions[i] <= addPositions[i - 1])
			{
				return tabs;
			}
			Tab added = tabs.AddTab(addPositions[i] / 20f, (TabJustification)(flags[i] & 7), (TabLeader)((flags[i] & 0x38) >> 3));
			if (added.Justification == ReservedJustification)
			{
				added.Justification = TabJustification.Left;
			}
			added.Undocumented40 = (flags[i] & 0x40) != 0;
		}
		return tabs;
	}

	/// <summary>
	/// An empty collection writes nothing, not even the record id.
	/// </summary>
	internal static void WriteTabs(TabCollection tabs, RecordWriter writer)
	{
		if (tabs.Count == 0)
		{
			return;
		}
		int deleteCount = 0;
		int addCount = 0;
		for (int i = 0; i < tabs.Count; i++)
		{
			if (tabs[i].IsClear || (tabs[i].Position == 0f && tabs[i].DeletePosition != 0f))
			{
				deleteCount++;
			}
			else
			{
				addCount++;
			}
		}
		bool withDeleteWidths = false;
		writer.WriteRecordId(withDeleteWidths ? PropertyId2.TabsWithDeleteWidths : PropertyId2.Tabs);
		// The length counts both count bytes, two bytes per position and one flag byte per added
		// tab. For example, 1 cleared and 2 added tabs give 1+2+1+4+2 = 10.
		int length = 1 + deleteCount * 2 + (withDeleteWidths ? deleteCount * 2 : 0) + 1 + addCount * 2 + addCount;
		writer.Write((byte)length);
		writer.Write((byte)deleteCount);
		for (int i = 0; i < tabs.Count; i++)
		{
			if (tabs[i].IsClear || (tabs[i].Position == 0f && tabs[i].DeletePosition != 0f))
			{
				writer.Write((short)tabs[i].DeletePosition);
			}
		}
		writer.Write((byte)addCount);
		for (int i = 0; i < tabs.Count; i++)
		{
			// This is the exact negation of the cleared-tab test, so the added positions and the
			// flag bytes follow the same tabs in the same order.
			if (!tabs[i].IsClear && (tabs[i].Position != 0f || tabs[i].DeletePosition == 0f))
			{
				writer.Write((short)FloatComparer.Round(tabs[i].Position * 20f, 0));
			}
		}
		for (int i = 0; i < tabs.Count; i++)
		{
			Tab tab = tabs[i];
			if (!tab.IsClear && (tab.Position != 0f || tab.DeletePosition == 0f))
			{
				int flag = 0;
				flag |= (int)tab.Justification;
				flag |= (int)tab.TabLeader << 3;
				flag |= tab.Undocumented40 ? 64 : 0;
				writer.Write((byte)flag);
			}
		}
	}
}
