/*
 * Structured document tag properties whose reported type is always SdtType.Equation.
 */
using WelriTec.Collections;
using WelriTec.Documents;

internal class EquationSdtProperties : SdtControlProperties
{
    internal override SdtType GetSdtType
    {
        get
        {
            return SdtType.Equation;
        }
    }
}
