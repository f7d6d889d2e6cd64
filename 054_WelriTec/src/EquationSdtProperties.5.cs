/*
 * SDT control properties whose type override always reports SdtType.Equation; all other behaviour
 * is inherited from SdtControlProperties.
 */
using WelriTec.Documents;

#pragma warning disable RCS1139
#pragma warning disable RCS1036
#pragma warning disable CS1591

internal class EquationSdtProperties : SdtControlProperties
{
    #region Properties (1) 

    internal override SdtType ᜀ()
    {
        return SdtType.Equation;
    }

    #endregion Properties 
}
