/*
 * Pairs two color formats, built with false, with a fill and source.
 */
namespace MellaRio {
    internal class PatternRecord {
		internal ColorFormat Secondary = new ColorFormat(false);
		internal ColorFormat Primary = new ColorFormat(false);
		internal FillWriter Fill;
		internal FillPattern4 Source;
    }
}
