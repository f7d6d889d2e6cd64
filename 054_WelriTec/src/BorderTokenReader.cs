/*
 * Token reader for borders that turns a read value into a BorderStyle through xb.ᜁ and tests pairs
 * of tokens against a fixed table.
 */
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using WelriTec.Documents;

internal class BorderTokenReader : spr᳧
{
    private static readonly Hashtable matchingTokens = new Hashtable
    {
        {
            "\a",
            "\a"
        },
        {
            "\b",
            "\b"
        },
        {
            "\v",
            "\v"
        },
        {
            "\f",
            "\f"
        },
        {
            "\r",
            "\r"
        },
        {
            "\u000e",
            "\u000e"
        },
        {
            "\u0010",
            "\u0010"
        },
        {
            "\u0011",
            "\u0011"
        },
        {
            "\u0012",
            "\u0012"
        }
    };

    internal BorderTokenReader(Stream stream)
        : base(stream)
    {
    }

    protected override BorderStyle ᜀ()
    {
        return xb.ᜁ(ᜪ());
    }

    [SpecialName]
    internal override bool ᜁ()
    {
        // The table maps nine tokens to themselves, so for a listed token this is true only when
        // ᜡ() returns that same token; an unlisted token looks up null.
        return (string)matchingTokens[ᜣ()] == ᜡ();
    }
}
