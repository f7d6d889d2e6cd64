/*
 * Plain state holder: options, a format snapshot, an enable flag and an item list.
 */
using System.Collections;

internal class ContextState
{
    private ProcessingOptions options;
    internal object tag;
    private CellFormatSnapshot snapshot;
    internal bool enabled;
    private ArrayList items;
    private BorderStyle5 borderStyle;
}
