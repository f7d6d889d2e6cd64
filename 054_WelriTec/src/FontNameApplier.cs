/*
 * Applies a font-name property to the context: a null name is ignored, a name equal to the decoded
 * BookmarkStart.b string sets a context flag, then name and second value go to ᜆ().
 */
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;

internal class FontNameApplier : sprι
{

    protected override void ApplyFontProperty(PropertyContext A_0, int A_1)
    {
        PropertyCollection prlStream = A_0.ᜏ();
        FontProperty prl = (FontProperty)prlStream.ᜀ().ᜊ(A_1);

        if (prl.ᜁ() == null)
        {
            return;
        }

        // When equal, ᜀ(true) is called before the name is still passed on below.
        if (prl.ᜁ() == BookmarkStart.b("", 6))
        {
            A_0.ᜀ(true);
        }

        A_0.ᜆ().ᜀ(prl.ᜁ(), prl.ᜂ());
    }
}
