// Written from its callers (WordSprm.2 GetOptionType, TableProperties, TableLayout.3): the table-position sprm codes, values as SprmCode.cs lists them.
namespace WelriTec.Core.Biff_Records
{
	internal enum WordSprmOptionType
	{
		sprmTPositionCode = 0x360D, // sprmTPc
		sprmTFrameLeft = 0x940E, // sprmTDxaAbs
		sprmTFrameTop = 0x940F, // sprmTDyaAbs
		sprmTFromTextLeft = 0x9410, // sprmTDxaFromText
		sprmTFromTextTop = 0x9411, // sprmTDyaFromText
		sprmTFromTextRight = 0x941E, // sprmTDxaFromTextRight
		sprmTFromTextBottom = 0x941F, // sprmTDyaFromTextBottom
		sprmTFNoAllowOverlap = 0x3465
	}
}
