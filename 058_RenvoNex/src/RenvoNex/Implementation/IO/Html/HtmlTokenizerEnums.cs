/*
 * Enumerations shared by the HTML tokenizer and writer: the kind of each selected piece of text or
 * tag, a byte-sized token identifier with None as zero, and the writer's current state.
 */
using System;

namespace RenvoNex.Implementation.IO.Html
{
    /// <summary>
    /// Every non-zero value has its low 24 bits clear and sits in the top byte, from Text at
    /// 0x01000000 to TagTail at 0x15000000.
    /// </summary>
    internal enum HtmlSelectorType : uint
    {
        AttrCloseQuote = 301989888,
        AttrEqual = 234881024,
        AttrName = 218103808,
        AttrOpenQuote = 251658240,
        AttrValue = 268435456,
        AttrValueEntity = 285212672,
        Invalid = 0,
        TagName = 184549376,
        TagPrefix = 167772160,
        TagSuffix = 335544320,
        TagTail = 352321536,
        TagText = 318767104,
        TagWhitespace = 201326592,
        Text = 16777216
    }
    internal enum HtmlTokenId : byte
    {
        EncodingChange = 3,
        EndOfFile = 1,
        InjectionBegin = 8,
        InjectionEnd = 9,
        None = 0,
        OverlappedClose = 6,
        OverlappedReopen = 7,
        Restart = 5,
        Tag = 4,
        Text = 2
    }
    
    internal enum HtmlWriterState
    {
        Default = 0,
        Tag,
        Attribute
    }
}
