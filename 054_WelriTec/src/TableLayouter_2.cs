/*
 * Creates the cell style dictionary, keyed by ChildObjectRef, on first use, so every later call
 * shares one instance and never gets null.
 */
using System.Collections.Generic;

partial class TableLayouter : LayoutBase {
    [System.Runtime.CompilerServices.SpecialName]
    private System.Collections.Generic.Dictionary<ChildObjectRef, LayoutNode> GetOrCreateCellStyles() {
        if (this.cellStyles == null) {
            this.cellStyles = new System.Collections.Generic.Dictionary<ChildObjectRef, LayoutNode>();
        }
        return this.cellStyles;
    }
}
