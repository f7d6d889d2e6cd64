/*
 * Value type holding a single PointConverter field named Converter.
 */
using System.Drawing;
using System.Security.Permissions;

internal struct StateHolder
{
    public PointConverter Converter;
}
