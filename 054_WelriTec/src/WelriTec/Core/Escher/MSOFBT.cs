// The Office Drawing (Escher) record types ([MS-ODRAW] OfficeArt record header recType), the names the .doc drawing records use.
namespace WelriTec.Core.Escher
{
	internal enum MSOFBT
	{
		msofbtDggContainer = 0xF000,
		msofbtBstoreContainer = 0xF001,
		msofbtDgContainer = 0xF002,
		msofbtSpgrContainer = 0xF003,
		msofbtSpContainer = 0xF004,
		msofbtSolverContainer = 0xF005,
		msofbtDgg = 0xF006,
		msofbtBSE = 0xF007,
		msofbtDg = 0xF008,
		msofbtSpgr = 0xF009,
		msofbtSp = 0xF00A,
		msofbtOPT = 0xF00B,
		msofbtTextbox = 0xF00C,
		msofbtClientTextbox = 0xF00D,
		msofbtAnchor = 0xF00E,
		msofbtChildAnchor = 0xF00F,
		msofbtClientAnchor = 0xF010,
		msofbtClientData = 0xF011,
		msofbtConnectorRule = 0xF012,
		msofbtAlignRule = 0xF013,
		msofbtArcRule = 0xF014,
		msofbtClientRule = 0xF015,
		msofbtCLSID = 0xF016,
		msofbtCalloutRule = 0xF017,
		msofbtBlipFirst = 0xF018,
		msofbtBlipEMF = 0xF01A,
		msofbtBlipWMF = 0xF01B,
		msofbtBlipPICT = 0xF01C,
		msofbtBlipJPEG = 0xF01D,
		msofbtBlipPNG = 0xF01E,
		msofbtBlipDIB = 0xF01F,
		msofbtBlipTIFF = 0xF029,
		msofbtBlipCMYKJPEG = 0xF02A,
		msofbtREGROUPItems = 0xF118,
		msofbtSecondaryFOPT = 0xF121,
		msofbtTertiaryFOPT = 0xF122
	}
}
