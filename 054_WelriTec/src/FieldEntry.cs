/*
 * Records a field, whether it is nested, its collected document objects, and its start and end
 * positions.
 */
using System.Collections.Generic;

internal struct FieldEntry
{
    public WelriTec.Fields.Field Field;
    public bool IsNested;
    public List<WelriTec.DocumentObject> Items;
    public DocPosition Start;
    public DocPosition End;
}
