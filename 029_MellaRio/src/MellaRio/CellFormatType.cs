/*
 * Cell format kinds, where Unknown is 0 and also the default value.
 */
using System;

namespace MellaRio
{
    public enum CellFormatType
    {
        Unknown,
        General,
        Text,
        Number,
        DateTime,
        Formula
    }
}
