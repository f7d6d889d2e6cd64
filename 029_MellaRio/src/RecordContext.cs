/*
 * Holds a ColumnCursor called Settings together with an Int32 offset.
 */
using System;

internal class RecordContext
{
internal ColumnCursor Settings;
internal Int32 Offset;
public RecordContext()
{
}
}
