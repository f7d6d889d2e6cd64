/*
 * Declares SDT control properties whose GetSdtType always reports SdtType.Equation, with no extra
 * construction.
 */
using WelriTec.Documents;
namespace WelriTec.Documents.Converters.BinaryDoc.evnelin
{
	internal class EquationSdtProperties
		: WelriTec.Documents.SdtControlProperties
	{
		[System.Runtime.CompilerServices.SpecialName]
		internal override WelriTec.Documents.SdtType GetSdtType()
		{
			return WelriTec.Documents.SdtType.Equation;
		}
		public EquationSdtProperties()
		{
		}
	}
}
