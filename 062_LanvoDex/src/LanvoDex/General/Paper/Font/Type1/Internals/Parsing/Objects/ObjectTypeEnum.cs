/*
 * Tags parsed objects by kind, numbered 0 through 8 in declaration order, with String as the
 * default.
 */
using System;
using System.Collections.Generic;

namespace LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects
{
    internal enum ObjectTypeEnum
    {
        String,
        Integer,
        Number,
        Dictionary,
        Array,
        InlineArray,
        Matrix,
        Bytes,
        PSProgramBytes
    }
}
