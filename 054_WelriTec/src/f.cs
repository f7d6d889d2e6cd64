/*
 * Holds small mutable merge state. MergeState carries flags and a priority that Reset clears;
 * IsActive is true whenever useDefault is set and otherwise equals enabled. MergeFieldInfo checks
 * its name through StringHelper.gnl at construction, keeps the name and size fixed, and lets the
 * index change.
 */
using System;
using WelriTec.Collections;
using WelriTec.Documents;

internal class MergeState
{
    internal bool useDefault;
    internal bool enabled, pending;
    internal int priority;
    internal MergeState()
    {
        Reset();
    }
    internal void Reset()
    {
        useDefault = false;
        enabled = false;
        pending = false;
        priority = 0;
    }
    internal bool IsActive()
    {
        if (!useDefault) {
            return enabled;
        }
        return true;
    }
}
internal class MergeFieldInfo
{
    readonly string fieldName;
    int index;
    readonly int size;
    internal MergeFieldInfo(string name, int fieldIndex, int fieldSize)
    {
        StringHelper.gnl(name, ColumnCollection.b("", 11));
        fieldName = name; index = fieldIndex; size = fieldSize;
    }
    internal string FieldName() => fieldName;
    internal int Index() => index;
    internal void Index(int value) => index = value;
    internal int Size() => size;
}
