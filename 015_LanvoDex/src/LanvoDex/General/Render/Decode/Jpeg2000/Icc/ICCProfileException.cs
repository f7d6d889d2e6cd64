/*
 * Serializable exception type that only carries an optional message string to its base Exception.
 */
namespace LanvoDex.General.Render.Decode.Jpeg2000.Icc
{
    using System;

    [Serializable]
    public class ICCProfileException : Exception
    {
        public ICCProfileException(string msg)
            : base(msg)
        {
        }

        public ICCProfileException()
        {
        }
    }
}
