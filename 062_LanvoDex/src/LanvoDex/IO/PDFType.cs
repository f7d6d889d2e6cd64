/*
 * Lists the kinds of PDF object; Unknown comes first, so default(PDFType) is Unknown.
 */
using System;
using System.Collections.Generic;

namespace LanvoDex.IO
{   
    internal enum PDFType
    {
        Unknown,
        String,
        Array,
        Name,
        Boolean,
        Integer,
        Real,
        Reference,
        Dictionary,
        Stream,
        Comment,
        Null

    }
}
