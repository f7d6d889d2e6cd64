// The secondary shape property table of the .doc drawing record family (OfficeArtSecondaryFOPT, [MS-ODRAW]): the OPT record's property list under the secondary record type.
using WelriTec;
using WelriTec.Core.Escher;

internal class SecondaryPropertiesRecord : EscherOptRecord
{
	internal SecondaryPropertiesRecord(Document document)
		: base(document)
	{
		GetHeader().Type = MSOFBT.msofbtSecondaryFOPT;
	}

	internal override OfficeArtRecord Duplicate()
	{
		OfficeArtRecord copy = base.Duplicate();
		copy.GetHeader().Type = MSOFBT.msofbtSecondaryFOPT;
		return copy;
	}
}
