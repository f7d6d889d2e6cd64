/*
 * Serializes an ActionInfo onto a PdfStream2, encoding its function and colors through
 * ActionFormatter.kux or ValueEncoder.aixg, as one flag chooses. WriteAction returns false without
 * writing anything when FileHelper.ylj rejects the function and hxg is not a LinkInfo. Otherwise
 * it writes "/D", the hxf-derived entries, "/Range", "/Function" and "/Colors", then hands the
 * nested action and the destination to the helpers below.
 */
using System;
using System.Text;
using Spire.License;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal class PdfActionSerializer
{
    internal static bool WriteAction(PdfStream2 stream, PdfContext context, ActionInfo action, bool useFormatter)
    {
        int key = 15;
        string function;
        if (useFormatter)
        {
            ActionFormatter formatter = new ActionFormatter();
            function = formatter.kux(action, false);
        }
        else
        {
            ValueEncoder encoder = new ValueEncoder();
            function = encoder.aixg(action);
        }

        // A rejected function survives only when hxg is a LinkInfo, and it is then replaced by a
        // PdfNamedAction.b result.
        if (!FileHelper.ylj(function))
        {
            if (!(action.hxg() is LinkInfo))
            {
                return false;
            }
            function = PdfNamedAction.b("", key);
        }

        stream.ahnp("/D");
        if (action.hxf() != null)
        {
            stream.ahnw(PdfNamedAction.b("", key), NumberFormatter.adia(action.hxf().wgf()));
            // The "/Domain" entry is written from wgk only when MatrixHelper.mjt rejects the
            // function string; otherwise a fixed pair of PdfNamedAction.b values takes its place.
            if (!(MatrixHelper.mjt(function)))
            {
                stream.ahnw("/Domain", NumberFormatter.adia(action.hxf().wgk()));
            }
            else
            {
                stream.ahnw(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
            }

            // The wgn entry is added only for the Miter and MiterClipped joins that wgk yields.
            if (action.hxf().wgk() == System.Drawing.Drawing2D.LineJoin.Miter || action.hxf().wgk() == System.Drawing.Drawing2D.LineJoin.MiterClipped)
            {
                stream.anvb(PdfNamedAction.b("", key), action.hxf().wgn());
            }

            stream.ahnw(PdfNamedAction.b("", key), NumberFormatter.adia(action.hxf().wgi()));
            stream.ahnw(PdfNamedAction.b("", key), NumberFormatter.adia(action.hxf().wgj()));
            // A zero wgp skips the three entries below, including "/Extend".
            if (action.hxf().wgp() != 0)
            {
                stream.anvb(PdfNamedAction.b("", key), action.hxf().wgh());
                stream.ahnw(PdfNamedAction.b("", key), NumberFormatter.adia(action.hxf().wgo()));
                stream.ahnw("/Extend", JoinValues(action.hxf().wgq()));
            }
        }

        // "/Range" is written only when TransformMatrix.ahbt, called with the range value and a
        // null TransformMatrix, returns true.
        if (TransformMatrix.ahbt(action.__nd4735e3a265e16eee03f5971(), (TransformMatrix)null))
        {
            stream.anvb("/Range", action.__nd4735e3a265e16eee03f5971());
        }

        stream.ahnw("/Function", function);

        // "/Colors" goes through the same encoder choice as the function, so useFormatter governs
        // both entries.
        if (action.__n4e07408562bedb8b60ce05c1() != null)
        {
            if (useFormatter)
            {
                ActionFormatter obj2 = new ActionFormatter();
                stream.ahnw("/Colors", obj2.kux(action.__n4e07408562bedb8b60ce05c1(), false));
            }
            else
            {
                ValueEncoder obj = new ValueEncoder();
                stream.ahnw("/Colors", obj.aixg(action.__n4e07408562bedb8b60ce05c1()));
            }
        }

        if (action.hxg() != null)
        {
            WriteNestedAction(stream, context, action.hxg());
        }
        if (action.hxf() != null)
        {
            WriteDestination(stream, context, action.hxf());
        }
        return true;
    }

    internal static void CloseScope(IScopeWriter writer)
    {
        writer.ahnq();
    }

    /// <summary>
    /// Joins aoaf-formatted values with single spaces and adds a trailing space for an odd count:
    /// values a, b, c give "a b c ", two values give "a b", and an empty array gives an empty
    /// string.
    /// </summary>
    private static string JoinValues(float[] values)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (int index = 0; index < values.Length; index++)
        {
            stringBuilder.Append(HexFormatter.aoaf(values[index]));
            if (index < (values.Length - 1))
            {
                stringBuilder.Append(" ");
            }

        }
        if ((values.Length % 2) == 1)
        {
            stringBuilder.Append(" ");
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// With wgm set, brackets the spr3849.abkx output in one ahnp/ahnq pair; otherwise writes one
    /// adia-formatted wgl entry inside two nested pairs, closing both.
    /// </summary>
    internal static void WriteDestination(PdfStream2 stream, PdfContext context, DestinationInfo destination)
    {
        int integer = 1;
        if (destination.wgm() != null)
        {
            stream.ahnp(PdfNamedAction.b("", integer));
            spr3849.abkx(stream, context, destination.wgm());
            stream.ahnq();

        }
        else
        {
            stream.ahnp(PdfNamedAction.b("", integer));
            stream.ahnp(PdfNamedAction.b("", integer));
            stream.ahnw(PdfNamedAction.b("", integer), NumberFormatter.adia(destination.wgl()));
            stream.ahnq();
            stream.ahnq();
        }
    }

    /// <summary>
    /// Brackets the spr3849.abkx output for the annotation between one ahnp and its matching ahnq.
    /// </summary>
    internal static void WriteNestedAction(PdfStream2 stream, PdfContext context, AnnotationInfo annotation)
    {
        int integer = 17;
        stream.ahnp(PdfNamedAction.b("", integer));
        spr3849.abkx(stream, context, annotation);
        stream.ahnq();
    }
}
