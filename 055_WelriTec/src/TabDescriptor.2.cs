/*
 * Packs a tab's justification and leader into one byte, with bits 0 to 2 holding the justification
 * and bits 3 to 5 holding the leader.
 */
using WelriTec.Documents;
using WelriTec.Interface;

using System;

internal class TabDescriptor
{
	internal static int Version;

	private TabJustification justification;

	private TabLeader leader;

	internal TabJustification Justification
	{
		get
		{
			return justification;
		}
		set
		{
			if (value != justification)
			{
				justification = value;
			}
		}
	}

	internal TabLeader Leader
	{
		get
		{
			return leader;
		}
		set
		{
			if (value != leader)
			{
				leader = value;
			}
		}
	}

	internal TabDescriptor(byte brcType)
	{
		// For example, 0x1A (binary 011010) gives justification 2 and leader 3.
		justification = (TabJustification)(byte)(brcType & 7);
		leader = (TabLeader)(byte)((brcType & 0x38) >> 3);
	}

	internal TabDescriptor(TabJustification justification, TabLeader leader)
	{
		this.justification = justification;
		this.leader = leader;
	}

	internal byte ToByte()
	{
		// Reverses the byte constructor, so a descriptor built from 0x1A returns 0x1A, while bits
		// 6 and 7 of the input come back as zero.
		int num = ((byte)leader << 3) | (byte)justification;
		return (byte)num;
	}

	static TabDescriptor()
	{
		Version = 1;
	}
}
