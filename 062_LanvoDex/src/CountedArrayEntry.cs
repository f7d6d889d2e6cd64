/*
 * Checks for and rebuilds the header of a container record whose header has Style 0 and Extent
 * 61720. It uses the header's Level to hold the number of children, and each child is created as a
 * ContainerItem.
 */
using LanvoDex.Actions;
using System;
using System.IO;

internal class CountedArrayEntry : RecordContainer
{
	public static MatchCriteria CreateDefaultFilter()
	{
		MatchCriteria criteria = new MatchCriteria();
		criteria.SetShortFlag(0);
		criteria.SetIntId(61720);
		return criteria;
	}

	protected override void ReadHeader(BinaryReader reader)
	{
		// Matches only peeks at the next header and moves the stream back, so a passing check
		// leaves the header in place to be read again.
		if (!MatchCriteria.Matches(CountedArrayEntry.CreateDefaultFilter(), reader))
		{
			throw new Exception(PdfNamedAction.DecryptString("", 12));
		}
	}

	protected override RecordHeader BuildRecord()
	{
		RecordHeader header = CreateDefaultFilter().BuildEntry();
		// The header comes from the filter (Style 0, Extent 61720) and its Level is set to the
		// child count, so three children give Level 3.
		header.Level = (short)base.Children.Count;
		return header;
	}

	protected override BinaryRecord CreateChild()
	{
		return new ContainerItem();
	}
}
