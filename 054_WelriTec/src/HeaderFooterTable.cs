using System.IO;
using WelriTec.Documents; 
#pragma warning disable 1591

/// <summary>
/// Header Footer Table
/// </summary>
internal class HeaderFooterTable : RecordBase
{
	internal const int HeaderSlotCount = 6;
	internal const int SlotsPerSubdocument = 6;
	private readonly int subdocType;			  // Subdocument type
	internal static bool initialized;
	#region Constructor Function
	/* Constructor */
	internal HeaderFooterTable() : base(0) { }
	/* Constructor */
	internal HeaderFooterTable(DocumentContext5 tr, BinaryReader reader, int subdocType) : this()
	{
		this.subdocType = subdocType;
		dnl(reader, tr.rdk.oeh);
	}
	#endregion

	#region override method
	internal override int GetWriteSize(BinaryWriter stream)
	{
		if (dmy() <= 6)
			return 0;
		else
			return base.dnk(stream);
	}
	#endregion

	#region TFD maintenance
	/// <summary>
	/// Gets the header footer range of subdocument i with the given type.
	/// </summary>
	/// <param name="i">Subdocument number</param>
	/// <param name="hdrtFlds">Header footer type</param>
	internal HeaderFooterRange GetHeaderFooter(int i, HeaderFooterType hdrtFlds)
	{
		int start = 6 + i * 6 + (int)hdrtFlds;
		return FindHeaderFooter(start);
	}
	/// <summary>
	/// Gets the header footer range at the index of the given kind.
	/// </summary>
	internal HeaderFooterRange GetHeaderFooterByKind(HeaderFooterKind kind)
	{
		return FindHeaderFooter((int)kind);
	}

	/// <summary>
	/// Gets the range between the entry at the given index and the next one.
	/// </summary>
	/// <param name="index">Entry index</param>
	/// <returns>The range, or null when the index lies beyond the last range</returns>
	private HeaderFooterRange FindHeaderFooter(int index)
	{
		int last = dmx() - 1;
		if (IsHeaderTable())
			last--;
		last--;

		if (index > last)
			return null;

		HeaderFooterRange tfd = new HeaderFooterRange(dnf(index), dnf(index + 1));

		// the last range of a non-header table ends one position earlier
		if (index == last && !IsHeaderTable())
			tfd.tft(tfd.tfu() - 1);

		return tfd;
	}
	/// <summary>
	/// Determine whether a Header TFD
	/// </summary>
	/// <returns></returns>
	private bool IsHeaderTable()
	{
		// Subdocument 值
		int itfd = 6 + subdocType * 6 + 1 + 1;
		return (itfd == dmx());
	}
	#endregion
}
