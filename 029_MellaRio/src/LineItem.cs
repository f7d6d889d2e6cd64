// A pivot line item (an entry of the SXLI record LineItemArrayRecord's LineItems); held by no file.
using System;

// LineItemArrayRecord keeps its data as it was read and nothing reads an item's fields, so an item has no members.
[CLSCompliant(false)]
internal class LineItem
{
}
