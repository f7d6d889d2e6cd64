/*
 * Measures content at a given size, running an InitialMeasureState pass and then, depending on the
 * options and kqm, a FinalMeasure pass.
 */
using System.Drawing;

internal class ContentMeasurer : ImageRenderer {

    public ContentMeasurer(ByteArrayStream stream, PlayerOptions options): base(stream, options) {
    }

    protected override ElementNode3 Measure(SizeF size, MeasureOptions options) {
        // When ajzn() is false, the initial pass is skipped and FinalMeasure runs directly.
        if (!options.ajzn()) {
            kqm.anxs(false);
            return new FinalMeasure(kqo(), kqm).kou(size, options.ajzm());
        }
        bool flag;
        // The flag is true when ajzo() holds, otherwise it takes ajzm().
        if (options.ajzo()) {
            flag = true;
        } else {
            flag = options.ajzm();
        }
        ElementNode3 result = new InitialMeasureState(kqo(), kqm).kou(size, flag);
        // The initial result is discarded if kqm.anxr() and ajzo() both hold.
        if (kqm.anxr() && options.ajzo()) {
            kqm.anxs(false);
            return new FinalMeasure(kqo(), kqm).kou(size, options.ajzm());
        }
        return result;
    }
}
