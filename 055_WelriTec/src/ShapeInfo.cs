/// <summary>
/// Holds the data for one shape: an integer Id, position and size as doubles, wrapping style and
/// type, two flags and numbered string attributes. The constructor creates a new wt for Properties,
/// so that field is set on every new instance while all the others keep their defaults until a
/// caller assigns them.
/// </summary>
internal class ShapeInfo
{
	internal wt Properties;

	internal int Id;

	internal string Attribute01;

	internal string Attribute02;

	internal string Attribute03;

	internal string Attribute04;

	internal string Attribute05;

	internal string Attribute06;

	internal string Attribute07;

	internal double Left;

	internal double Top;

	internal double Width;

	internal double Height;

	internal string Attribute08;

	internal string Attribute09;

	internal string Attribute10;

	internal string Attribute11;

	internal string Attribute12;

	internal string Attribute13;

	internal WelriTec.Documents.TextWrappingStyle WrappingStyle;

	internal WelriTec.Documents.TextWrappingType WrappingType;

	internal string Attribute14;

	internal string Attribute15;

	internal string Attribute16;

	internal string Attribute17;

	internal string Attribute18;

	internal string Attribute19;

	internal string Attribute20;

	internal string Attribute21;

	internal string Attribute22;

	internal string Attribute23;

	internal string Attribute24;

	internal string Attribute25;

	internal string Attribute26;

	internal string Attribute27;

	internal string Attribute28;

	internal string Attribute29;

	internal bool Flag1;

	internal string Attribute30;

	internal string Attribute31;

	internal string Attribute32;

	internal string Attribute33;

	internal bool Flag2;

	internal ShapeInfo()
	{
		Properties = new wt();
	}
}
