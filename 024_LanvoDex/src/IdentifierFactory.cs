/*
 * Hands out fresh random GUIDs from a static method, and its private constructor keeps the class
 * from being instantiated.
 */
using System;

internal class IdentifierFactory
{

    private IdentifierFactory()
    { }

    public static Guid NewId(params object[] values)
    {
        return Guid.NewGuid();
    }
}
