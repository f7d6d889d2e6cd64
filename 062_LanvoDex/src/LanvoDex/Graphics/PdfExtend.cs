/*
 * Flags that mark which ends a gradient extends past; the implicit values make Both equal 3, which
 * is Start | End.
 */
using System;

namespace LanvoDex.Graphics
{
    [Flags]
    public enum PdfExtend
    {
        None,
        Start,
        End,
        Both
    }
}
