/// <summary>
/// Walks the context's attribute reader while its advancing call returns true. It skips entries
/// ListHelper.ivs accepts, sends entries whose ecd() value equals the Word schema URN to
/// ParagraphHelper.kij and counts them, and hands every other entry back to the reader. More than
/// one match clears avy and hides the background shape, and syr(true, true) always runs last.
/// </summary>
internal class ViewHelper {
    private ViewHelper() {
    }

    internal static void ResetBackgroundView(DocumentContext3 context) {
        int count = 0;
        AttributeReader reader = context.syy();
        while (reader.__n4e07408562bedb8b60ce05c1("")) {
            if (ListHelper.ivs(context, true)) {
                continue;
            }
            string value;
            if ((value = reader.ecd()) != null && value == "urn:schemas-microsoft-com:office:word") {
                ParagraphHelper.kij(context);
                count++;
            }
            else {
                reader.__nd4735e3a265e16eee03f5971();
            }
        }
        if (count > 1) {
            context.syw().avy(null);
            context.syw().ViewSetup.DisplayBackgroundShape = false;
        }
        context.syr(true, true);
    }
}
