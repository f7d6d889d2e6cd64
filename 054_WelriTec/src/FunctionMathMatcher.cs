/*
 * Accepts a document object when base.ᜀ accepts it, or when it is an OfficeMath object whose
 * ᜄ().ᜀ() yields FunctionName; the parameterless ᜀ reports Function as its math type.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class FunctionMathMatcher : al
{
    internal override bool ᜀ(DocumentObject A_0)
    {
        if (base.ᜀ(A_0))
        {
            return true;
        }
        switch (A_0.DocumentObjectType)
        {
            case DocumentObjectType.OfficeMath:
                {
                    return (((hg)A_0).ᜄ().ᜀ() == Caculation.MathObjectType.FunctionName);
                }
        }
        return false;
    }

    internal override Caculation.MathObjectType ᜀ()
    {
        return Caculation.MathObjectType.Function;
    }
}
