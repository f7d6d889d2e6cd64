/*
 * Groups a field with its start and end ranges, the child objects between them, and whether it is
 * nested.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal struct FieldSpan
{
    public Field Field;
    public bool IsNested;
    public List<DocumentObject> Children;
    public FieldRange Start;
    public FieldRange End;
}
