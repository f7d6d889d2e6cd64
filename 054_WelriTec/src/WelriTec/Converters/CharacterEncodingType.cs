// Written from its callers (the RTF control-word step RtfImporter.14 ApplyControlWord; the twin 055 RtfDocumentReader.15
// names it the same): which character set the following run's characters are read in (the RTF \loch, \hich
// and \dbch words). No format code fixes the numbers: fresh distinct values.
namespace WelriTec.Converters
{
	internal enum CharacterEncodingType
	{
		LowANSI = 0,
		HighANSI = 1,
		DoubleByte = 2
	}
}
