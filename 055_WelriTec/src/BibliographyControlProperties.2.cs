/*
 * Marks a content-control property set as a bibliography control by returning
 * SdtType.Bibliography.
 */
using System.Runtime.CompilerServices;
using WelriTec.Documents;

internal class BibliographyControlProperties : SdtControlProperties
	{
		[SpecialName]
		internal override SdtType ControlType()
		{
			return SdtType.Bibliography;
		}
	}
