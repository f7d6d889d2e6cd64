/*
 * Marks structured document tag properties as an equation control.
 */
using WelriTec.Documents;

internal class EquationSdtProperties : SdtControlProperties
{
    internal override SdtType ControlType
    {
        get
        {
            return SdtType.Equation;
        }
    }
}
