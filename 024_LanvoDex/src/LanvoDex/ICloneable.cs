/*
 * Declares a cloning contract whose single Clone method returns an object.
 */
namespace LanvoDex
{
    using System;

    public interface ICloneable
    {
        object Clone();
    }
}
