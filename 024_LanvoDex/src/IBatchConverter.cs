/*
 * Turns one InputItem, either alone or with a SourceItem array, into an InputStream2.
 */
using System;

using LanvoDex.General.Opentype;

using LanvoDex.General.Shaping.Utils;



internal interface IBatchConverter
{
    InputStream2 Convert(InputItem input);

    InputStream2 Convert(SourceItem[] items, InputItem input);
}
