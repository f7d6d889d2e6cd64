/*
 * Declares the structured-document-tag properties for equation controls: an empty constructor, and
 * a ControlType override that always returns SdtType.Equation.
 */
using WelriTec.Documents;

internal class EquationControlProperties : SdtControlProperties
{
    internal override SdtType ControlType
    {
        get { return SdtType.Equation; }
    }

    public EquationControlProperties()
    {
    }
}
