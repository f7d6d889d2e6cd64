/*
 * Plain text extraction enumerations: conversion mode, extraction type, and a byte-sized text
 * mapping with Unicode as zero and three symbol mappings.
 */
namespace RenvoNex.Implementation.IO.Plain
{
    internal enum PlainConversionMode
    {
        ConvertCodePageOnly,
        Normal
    }
    
    internal enum ExtractionType
    {
        Normal = 0,
        Text
    }
    
    internal enum TextMapping : byte
    {
        OtherSymbol = 3,
        Symbol = 1,
        Unicode = 0,
        Wingdings = 2
    }
}
