/*
 * Reports the equation type for structured-document-tag control properties.
 */
using System.Runtime.CompilerServices;
using WelriTec.Documents;

internal class EquationSdtProperties : SdtControlProperties
{
    internal override SdtType ControlType()
    {
        return SdtType.Equation;
    }
}
