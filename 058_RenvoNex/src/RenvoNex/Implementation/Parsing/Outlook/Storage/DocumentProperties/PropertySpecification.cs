/*
 * Property groups numbered 0 to 2, and property value types from Boolean at zero to Other at 5.
 */
using System;
using RenvoNex.Implementation.Parsing.Outlook.Storage.System;

namespace RenvoNex.Implementation.Parsing.Outlook.Storage.DocumentProperties
{
    internal enum PropertyGroup
    {
        SummaryInfo = 0,
        DocSummaryInfo = 1,
        UserDefined = 2
    }
    internal enum SsPropertyType
    {
        Boolean = 0,
        DateTime = 1,
        Double = 2,
        Number = 3,
        String = 4,
        Other = 5
    }
}
