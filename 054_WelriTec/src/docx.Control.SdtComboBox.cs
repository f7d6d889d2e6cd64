/*
 * SdtControlProperties subclass whose type property always returns SdtType.Equation.
 */
using WelriTec.Documents;

internal class EquationControlProperties : SdtControlProperties
{
    internal override SdtType EquationType
    {
        get
        {
            return SdtType.Equation;
        }
    }
    public EquationControlProperties()
    {
    }
}
