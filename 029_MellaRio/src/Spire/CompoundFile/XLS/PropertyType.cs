using System;

namespace Spire.CompoundFile.XLS
{
	/// <summary>
	/// The type of a property value.
	/// </summary>
    [Flags]
    public enum PropertyType
    {
        /// <summary>
        /// boolean
        /// </summary>
        Bool = 0xb,
        /// <summary>
        /// signed integer
        /// </summary>
        Int = 0x16,
        /// <summary>
        /// signed int
        /// </summary>
        Int32 = 0x3,
        /// <summary>
        /// signed short
        /// </summary>
        Int16 = 0x2,
        /// <summary>
        /// unsigned int
        /// </summary>
        UInt32 = 0x13,
        /// <summary>
        /// UTF-16LE
        /// </summary>
        String = 0x1f,
        /// <summary>
        /// 	OLE27 AsciiString
        /// </summary>
        AsciiString = 0x1e,
        /// <summary>
        /// Flags is set, but most members are plain type codes, not bits. Only Vector is meant to
        /// be ORed in.
        /// </summary>
        DateTime = 0x40,
        Blob = 0x41,
        Vector = 0x1000,
        Object = 0xc,
        Double = 0x5,
        Empty = 0x0,
        Null = 0x1,
        ClipboardData = 0x47,
        /// <summary>
        /// Array types OR Vector (0x1000) with the element type. For example, StringArray is
        /// 0x101F; clearing Vector gives back String.
        /// </summary>
        AsciiStringArray = Vector | AsciiString,
        StringArray = Vector | String,
        ObjectArray = Vector | Object,
    }
}
