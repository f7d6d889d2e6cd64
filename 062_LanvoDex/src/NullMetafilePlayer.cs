/*
 * Declares a metafile player type that adds nothing to ShapeContainer's behaviour.
 */
using System.Drawing.Drawing2D;

internal class NullMetafilePlayer : ShapeContainer {
}
