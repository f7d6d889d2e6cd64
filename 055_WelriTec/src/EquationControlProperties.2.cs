/*
 * Control properties that report the equation structured document tag type.
 */
using WelriTec.Documents;

class EquationControlProperties : SdtControlProperties
{
    internal override SdtType SdtType
    {
        get 
        {
            return SdtType.Equation;
        }
    }
}
