using System.Collections.Generic;

internal partial class AllocationTable
{
    public const int HeaderSize = 109; // The first 109 entries of the table are stored in the file header.

    private System.Collections.Generic.List<int> entries;

    // sectors holding the entries beyond the header, in chain order
    private System.Collections.Generic.List<int> extensionSectors = new System.Collections.Generic.List<int>();
}
