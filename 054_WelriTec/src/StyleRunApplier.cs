/*
 * Looks up entry A_1 in the context's section properties, ignores it when ᜁ() is null, sets a
 * context flag when ᜁ() is exactly "HYPERLINK" (a case-sensitive match), then passes ᜁ() and ᜂ()
 * on through A_0.ᜆ().
 */
using WelriTec;
using WelriTec.Documents.Converters.BinaryDoc.Doc;

internal class StyleRunApplier : sprΆ
{
    protected override void ApplyStyleProperty(ConversionContext A_0, int A_1)
    {
        SectionProperties2 properties = A_0.ᜏ();
        sprᴸ entry = (sprᴸ)properties.ᜀ().ᜊ(A_1);
        if (entry.ᜁ() == null)
        {
            return;
        }
        if (entry.ᜁ() == "HYPERLINK")
        {
            A_0.ᜀ(true);
        }
        A_0.ᜆ().ᜀ(entry.ᜁ(), entry.ᜂ());
    }
}
