using System;

namespace WelriTec
{
    /// <summary>
    /// Represents the data type of a property value.
    /// </summary>
    public enum PropertyValueType
    {
        /// <summary>
        /// Implicitly numbered from 0 in this order; inserting a member shifts later values.
        /// </summary>
        Boolean,
        Date,
        Float,
        Double,
        Int,
        Int32,
        String,
        ByteArray,
        StringArray,
        ObjectArray,
        ClipData,
        AsciiString,
        Other
    }
}
