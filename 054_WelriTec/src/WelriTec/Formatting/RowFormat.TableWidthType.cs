// Written from its callers (the RTF control-word step RtfImporter.14 ApplyControlWord, \trftsWidth and \trwWidth):
// the table's preferred width kind and value over TablePreferredWidthInfo, as its twin ListFormatter.16 sets them
// (WidthType and FtsWidth carry the same codes: 0 none, 1 auto, 2 percent, 3 twips/points).
namespace WelriTec.Formatting
{
	public partial class RowFormat
	{
		internal WidthType TableWidthType
		{
			get { return (WidthType)(int)TablePreferredWidthInfo.WidthType; }
			set { TablePreferredWidthInfo.WidthType = (FtsWidth)(int)value; }
		}

		internal float TableWidth
		{
			get { return TablePreferredWidthInfo.WidthValue; }
			set { TablePreferredWidthInfo.WidthValue = value; }
		}
	}
}
