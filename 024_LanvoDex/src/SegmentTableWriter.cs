/// <summary>
/// Writes the point count, then the rww of the first and last points narrowed to bytes, then each
/// point through its own rwx. Points must hold at least one point, or indexing throws.
/// </summary>
internal class SegmentTableWriter
{
	public OutlinePoint[] Points;

	public void WriteSegments(ByteWriter writer)
	{
		writer.abrh(this.Points.Length);
		writer.abrh((byte)this.Points[0].rww);
		writer.abrh((byte)this.Points[this.Points.Length - 1].rww);
		OutlinePoint[] array = this.Points;
		for (int num = 0; num < array.Length; num++)
		{
			OutlinePoint point = array[num];
			point.rwx(writer);
		}
	}
}
