using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Visitor;
#if NoDrawing
using SpireImage = WelriTec.Interface.SpireImage;
#else
#endif
using WelriTec.Fields;


internal class EquationControlProperties : SdtControlProperties
{
    internal override SdtType GetSdtType()
    {
        return SdtType.Equation;
    }
}
