/*
 * Holds two integers stored as consecutive 32-bit values, First then Second, and formats them
 * through BookmarkStart.b for display.
 */
using System.IO;
using WelriTec; 
#pragma warning disable 1591

internal class IntPairRecord2
{
	internal int First;
	internal int Second;
	#region Constructor
	/* Constructor */
	internal IntPairRecord2()
	{
		this.First = 0;
		this.Second = 0;
	}
	/* Constructor */
	internal IntPairRecord2(int first, int second)
	{
		this.First = first;
		this.Second = second;
	}
	#endregion

	#region Methods
	/* Read from the stream */
	internal void Read(BinaryReader reader)
	{
		// Must stay in the same order as Write, so eight bytes round-trip as First then Second.
		this.First = reader.ReadInt32();
		this.Second = reader.ReadInt32();
	}

	/* Write to the output stream */
	internal void Write(BinaryWriter writer)
	{
		writer.Write(this.First);
		writer.Write(this.Second);
	}  

	public override string ToString()
	{
		int stdCask = 15;
		// An all-zero pair returns a separate string instead of formatting both numbers.
		if (this.First == 0 && this.Second == 0)
			return BookmarkStart.b("", stdCask);
		string numstr = BookmarkStart.b("嚠帼䓪伬䯮到䱲吴坶嗸購回喾噀嶂崄帆䐈堊㔌，唎唐哒夔唖吘帚刜坞嗠吢周哦咨", stdCask);
		return string.Format(numstr, this.First, this.Second);
	}
	#endregion
}
