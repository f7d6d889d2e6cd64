/*
 * Converter whose overloads both return null; the one-argument form forwards to the two-argument
 * form with no items.
 */
using Spire.License;
using System;
using System.Windows;

internal class ResourceFactory : IConverter2
{
    public ResourceFactory()
    {
    }

    public NamePair2 Convert(NamedValueBase value)
    {
        return Convert(null, value);
    }

    public NamePair2 Convert(NamedItem[] items, NamedValueBase value)
    {
        return null;
    }
}
