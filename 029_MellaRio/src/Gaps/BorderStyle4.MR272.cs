// Written from its callers for MR272: the kind CellStyle4.2 keeps in its field border (get_Border/set_Border), named by
// nothing else built. The other built users of this placeholder name meant the table column's totals-row function and
// now use CellKind4 (twin CellRecord7); NoHeadColor is the one name left, and nothing numbers it.
internal enum BorderStyle4
{
    NoHeadColor
}
