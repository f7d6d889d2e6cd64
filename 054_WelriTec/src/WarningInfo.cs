/*
 * Records one conversion warning as a fixed triple of warning type, source and message, set once
 * by the constructor and read back through three public getters. The fields are readonly, so an
 * instance cannot change after it is built. A separate static helper, DescribeSource, turns a
 * WarningSource value into text without touching any instance. It does this through a switch with
 * one case per listed source, and it throws for any value outside those cases.
 */
using System;

internal class WarningInfo
{
    /// <summary>
    /// Category of the warning, as passed in at construction.
    /// </summary>
    private readonly WelriTec.Documents.Converters.Warning.WarningType type;

    /// <summary>
    /// Which part of the conversion raised the warning; DescribeSource can turn this value into
    /// text.
    /// </summary>
    private readonly WelriTec.Documents.Converters.Warning.WarningSource source;

    /// <summary>
    /// Warning text, stored exactly as given, so a null argument is kept and later returned as
    /// null.
    /// </summary>
    private readonly string message;

    /// <summary>
    /// Copies the three arguments into the readonly fields in order: A_0 to type, A_1 to source and
    /// A_2 to message. No argument is checked.
    /// </summary>
    internal WarningInfo(WelriTec.Documents.Converters.Warning.WarningType A_0, WelriTec.Documents.Converters.Warning.WarningSource A_1, string A_2)
    {
        this.type = A_0;
        this.source = A_1;
        this.message = A_2;
    }

    /// <summary>
    /// Static, so it can describe any WarningSource value, not only the one held by an instance.
    /// Call it as WarningInfo.DescribeSource(info.GetSource()) to get the text for a stored
    /// warning.
    /// </summary>
    internal static string DescribeSource(WelriTec.Documents.Converters.Warning.WarningSource A_0)
    {
        // Each listed source returns whatever ColumnCollection.b yields for that case's own string
        // literal, with the same second argument, 18. Adding a new WarningSource member needs a
        // new case here, or the default branch throws for it.
        switch (A_0)
        {
            case WelriTec.Documents.Converters.Warning.WarningSource.Text:
            {
                return WelriTec.Collections.ColumnCollection.b("", 18);
            }
            case WelriTec.Documents.Converters.Warning.WarningSource.Image:
            {
                return WelriTec.Collections.ColumnCollection.b("\x6f4e662f\xaaceaeae\xe521e822\xf137f036\x8368fa67\x8065807d" +
                        "\x805c8067\x8069807e\x739a719f\x83937196\xd556d046\xd243d646\x81708574\x8670807d\x8379826f\x8c3e8c42\x7",
                        18);
            }
            case WelriTec.Documents.Converters.Warning.WarningSource.DrawingML:
            {
                return WelriTec.Collections.ColumnCollection.b("\x71327078\x7515734e\x8a92958c\x87678c06\x897b917d\x74287078\x747973c0" +
                        "\x7e61786c\x9b508840\x8064888a\x799386b3\x7f8280d8", 18);
            }
            case WelriTec.Documents.Converters.Warning.WarningSource.WordML:
            {
                return WelriTec.Collections.ColumnCollection.b("", 18);
            }
            case WelriTec.Documents.Converters.Warning.WarningSource.Layout:
            {
                return WelriTec.Collections.ColumnCollection.b("", 18);
            }
            case WelriTec.Documents.Converters.Warning.WarningSource.Doc:
            {
                return WelriTec.Collections.ColumnCollection.b("", 18);
            }
            case WelriTec.Documents.Converters.Warning.WarningSource.OpenDocument:
            {
                return WelriTec.Collections.ColumnCollection.b("\x79b14e68\x968c7931\x26197c64\x4ddc3c86\x2f994ab5\x417c3d67\x3b854012\x30b34280" +
                        "\x36c536c1\x3e763ef1\x20aa22a7\x28cc259a\x38da31d9\x22892260\x2dbf2737\x44c54666\x41ec436d\x58dc562a\x884e", 18);
            }
            case WelriTec.Documents.Converters.Warning.WarningSource.Pdf:
            {
                return WelriTec.Collections.ColumnCollection.b("\x649c666c\x4c864f6d\x2f184f7c\x97107317\x2de633e5\x3be83fcd\x1ff71f4e\x15f916f0" +
                        "\x42594300\x6b04655b\x226f22db\x36a035a1", 18);
            }
            case WelriTec.Documents.Converters.Warning.WarningSource.NML:
            {
                return WelriTec.Collections.ColumnCollection.b("", 18);
            }
            case WelriTec.Documents.Converters.Warning.WarningSource.OfficeMath:
            {
                return WelriTec.Collections.ColumnCollection.b("\x7510738f\x8bbb8127\x50469ed5\x74407544\x8e36760e\x8a238633\xa4e06a8d\x87aa81d8" +
                        "\x78137232\x7a3f73c8\x8cb47da6\x649762e0\x54618795\x9ab585f9\x8ea68f9d\x79f482c5", 18);
            }
            case WelriTec.Documents.Converters.Warning.WarningSource.Html:
            {
                return WelriTec.Collections.ColumnCollection.b("\x774959de\x5f416084\x3ff03f8b\x33933408\x297828c9\x1c2b1c5e\x1c181c58\x1c1f1c6f" +
                        "\x2c122c55\x30003030\x42b64348\x343b33c8\x45094415\x290c2847\x35583513\x381139f3\x457a451a\x4a1b48d0", 18);
            }
            case WelriTec.Documents.Converters.Warning.WarningSource.Valbemex:
            {
                return WelriTec.Collections.ColumnCollection.b("\x8dbd615d\x5eda4fae\x6b8b641c\x30152e87\x1b861aa0\x7c655426\x144a1491\x21552708" +
                        "\x1b361b01\x27f22780\x17fb1675", 18);
            }
            case WelriTec.Documents.Converters.Warning.WarningSource.Shapes:
            {
                return WelriTec.Collections.ColumnCollection.b("\x97f98cd8\x65336ad1\x5b065ab2\x77df73eb\x7e5f7775\x7f8f7d26\x5cde5e26\x72744d09" +
                        "\x691f7209\x754979b5", 18);
            }
            case WelriTec.Documents.Converters.Warning.WarningSource.Metafile:
            {
                return WelriTec.Collections.ColumnCollection.b("", 18);
            }
            case WelriTec.Documents.Converters.Warning.WarningSource.Rtf:
            {
                return WelriTec.Collections.ColumnCollection.b("", 18);
            }
            case WelriTec.Documents.Converters.Warning.WarningSource.OOML:
            {
                return WelriTec.Collections.ColumnCollection.b("\x79807bbc\x524a7b1c\x44374ed2\x48047c3f\x3f5a3caa\x1f3f1zf8\x1f341b81\x1f0c1970" +
                        "\x18671800\x42a84364\x3c153d6c\x3dd83b53\x2c7b2af2\x2e572ebe\x2c4f20a2\x34793127", 18);
            }
            case WelriTec.Documents.Converters.Warning.WarningSource.Xps:
            {
                return WelriTec.Collections.ColumnCollection.b("\x6b114c62\x739c4941\x1dd319b3\x18cd170a\x18bf1676\x1ef81684\x479945ad\x18db194f" +
                        "\x1f4d1ac0\x1a2e19cb", 18);
            }
            case WelriTec.Documents.Converters.Warning.WarningSource.Unknown:
            {
                return WelriTec.Collections.ColumnCollection.b("", 18);
            }
            // Reached only by values that match none of the cases above, such as an integer cast
            // to WarningSource that names no member. The single string passed to
            // ArgumentOutOfRangeException goes to its one-string constructor, which treats it as
            // the parameter name.
            default:
            {
                throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("\x74177b55\x5d786b68\x15b01330\x17b617e6\x2d412b32\x5d0053c9\x4eหหฉ1978" +
                        "\x7c9b71a7\x0011d6d8\x528a43fc\x5eae2f0a\x510553ae\x629f55c3\x590c513c\x3c8c2d20\x379c3374\x5f4f4bd1\x6ed95d54" +
                        "\x5f4f5e54\x64896e1d\0\x1005792\x4c514f4f\x24072741\x2f982c27\x29ed2f60\x2c412e00\x1036\x40\x3c81378d\x1b971d48$\x203c21c6" +
                        "\x295526ca\x110613cb\x30\x1060b9d\x6de2661b\x6fa062f5\x751275e9\x6de2537f\x3128465d\x5fb35942\x5500642a\x502f5a20" +
                        "\x20ba2f8c\x13041ee5\x2a002b92\x730f2e2e\x2a7d2db8\x7405192c\x2b01274d\x523867dd\x66cf535b\x23963f34\x38b728b4" +
                        "\x38d72d35\x34c80c", 18));
            }
        }
    }

    /// <summary>
    /// Public getter on an internal class, so only code in the same assembly can reach it. It
    /// returns the type given to the constructor.
    /// </summary>
    public WelriTec.Documents.Converters.Warning.WarningType GetWarningType()
    {
        return this.type;
    }

    /// <summary>
    /// Returns the message unchanged, including null if null was passed in.
    /// </summary>
    public string GetMessage()
    {
        return this.message;
    }

    /// <summary>
    /// Returns the stored source; pass the result to DescribeSource for its text form.
    /// </summary>
    public WelriTec.Documents.Converters.Warning.WarningSource GetSource()
    {
        return this.source;
    }
}
