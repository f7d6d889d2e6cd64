/*
 * Reads attributes from the context's reader and applies the two matched ones to the cursor,
 * skipping entries that the check at the loop top consumes.
 */
using WelriTec;

/// <summary>
/// Reads the extent of a shape and applies it to the node.
/// </summary>
internal class ShapeSizeApplier
{
    private ShapeSizeApplier()
    {
    }

    internal static void ApplyExtent(DocumentContext8 context, NodeCursor cursor, bool inline)
    {
        int key = 12;
        StreamDocumentReader reader = context.wxa();
        while (reader.jhw())
        {
            if (DocumentContext8.wwv(reader, cursor.pvq()))
                continue;

            string name = reader.jhl();
            if (name == null)
                continue;

            if (name == BookmarkStart.b("", key))
            {
                // Each value is converted by UnitConverter3.nun and narrowed to float before it is
                // passed to pvq or pvp.
                cursor.pvq((float)UnitConverter3.nun(reader.jhn()));
            }
            else if (name == BookmarkStart.b("", key))
            {
                cursor.pvp((float)UnitConverter3.nun(reader.jhn()));
            }
        }
    }
}
