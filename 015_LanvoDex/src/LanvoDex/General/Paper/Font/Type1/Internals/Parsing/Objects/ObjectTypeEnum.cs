/*
 * Object kinds numbered implicitly from 0 (String) to 8 (PSProgramBytes), so reordering members
 * changes their values.
 */
using System;
using System.Collections.Generic;

namespace LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects
{
    internal enum ObjectTypeEnum : int
    {
        String,
        Integer,
        Number,
        Dictionary,
        Array,
        InlineArray,
        Matrix,
        Bytes,
        PSProgramBytes,
    }
}
