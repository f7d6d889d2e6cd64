/*
 * Turns entries of an ActionDictionary into drawable shapes and hands them to a RenderContext3.
 * Coordinate strings become flat X/Y float arrays, and each shape is wrapped in an ActionInfo.
 * Depending on which keys the dictionary holds, the shape then gets resolved nodes, a transformed
 * path and styles. Transform strings are split into an ordered table of named value groups, which
 * ParseTransform folds into a GDI+ Matrix that TransformPoints applies to point arrays. Single
 * path command letters map to PathCommand values.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using System.Globalization;
using System.Drawing;
using LanvoDex;
using LanvoDex.Lists;

partial class ActionTextLayout
{
    /// <summary>
    /// Runs the outline, the optional node and transform steps, then styling, in that order, and
    /// passes the result to A_1 only as the last step inside the try; a failure in any earlier step
    /// means A_1 never receives the shape.
    /// </summary>
    internal void BuildShape(ActionDictionary A_0, RenderContext3 A_1, SizeF A_2)
    {
        try
        {
            ActionInfo v28 = new ActionInfo();
            v28.hww(this.BuildOutline(A_0, A_2));

            if (A_0.hoh.ContainsKey(PdfNamedAction.b("", 7)) || A_0.hoh.ContainsKey(PdfNamedAction.b("", 7)))
            {
                v28.hxf(this.ResolveNodes(A_2, A_0));
            }

            if (A_0.hoh.ContainsKey(PdfNamedAction.b("", 7)))
            {
                this.EmitTransformedPath(A_0, v28, A_2);
            }

            this.ApplyStyles(v28, A_0, A_2, A_1);
            A_1.hww(v28);
        }
        catch (Exception ex)
        {

        }
    }

    /// <summary>
    /// Reads the list under key 13 as alternating X and Y tokens, starting with X. When A_3 is set,
    /// every Y goes through Difference with A_0.Height. When A_2 is set, the first pair is repeated
    /// at the end, so the four tokens 10,20,30,40 give the six values x0,y0,x1,y1,x0,y0.
    /// </summary>
    private float[] ParseCoordinateList(SizeF A_0, ActionDictionary A_1, bool A_2, bool A_3)
    {
        float[] v0 = new float[0];
        int v1 = 0;

        string v2;
        string[] v3 = Convert.ToString(A_1.hoh[PdfNamedAction.b("", 13)]).Split(new string[] { PdfNamedAction.b("", 13), PdfNamedAction.b("", 13) }, StringSplitOptions.RemoveEmptyEntries);
        bool v4 = false;
        if (A_2)
        {
            // Two extra slots hold the copy of the first point that closes the figure.
            v0 = new float[v3.Length + 2];
        }
        else
        {
            v0 = new float[v3.Length];
        }

        for (int v5 = 0; v5 < v3.Length; v5++)
        {
            v2 = v3[v5];
            // v4 is the parity flag: false means the next token is an X value, true means it is a
            // Y value.
            if (!v4)
            {
                v0[v1] = this.ParseLength(v2.Trim(), "", A_1);
                v4 = true;
            }
            else if (A_3)
            {
                v0[v1] = this.Difference(this.ParseLength(v2.Trim(), "", A_1), A_0.Height);
                v4 = false;
            }
            else
            {
                v0[v1] = this.ParseLength(v2.Trim(), "", A_1);
                v4 = false;
            }
            v1++;
        }

        if (A_2)
        {
            v0[v1] = v0[0];
            v0[v1 + 1] = v0[1];
        }

        return v0;
    }

    /// <summary>
    /// Wraps the coordinate array in FloatVector, then AnnotationPath, then ActionInfo. It always
    /// passes true for the Y handling, so every Y is taken relative to A_1.Height. A_2 only decides
    /// whether the figure is closed.
    /// </summary>
    private ActionInfo BuildPathGroup(ActionDictionary A_0, SizeF A_1, bool A_2)
    {
        ActionInfo v0;
        AnnotationPath v1;
        FloatVector v2;

        v0 = new ActionInfo();
        v1 = new AnnotationPath();
        v2 = new FloatVector(this.ParseCoordinateList(A_1, A_0, A_2, true));
        v1.hww(v2);
        v0.hww(v1);

        if (A_0.hoh.ContainsKey(PdfNamedAction.b("", 10)))
        {
            this.EmitTransformedPath(A_0, v0, A_1);
        }
        return v0;
    }
    /// <summary>
    /// Same as BuildShape, but the path comes from BuildPathGroup, with A_3 choosing whether the
    /// first point is repeated at the end. Swallowing exceptions here also means a failed shape
    /// never reaches A_1.
    /// </summary>
    internal void BuildShapeFlagged(ActionDictionary A_0, RenderContext3 A_1, SizeF A_2, bool A_3)
    {
        try
        {
            ActionInfo v28 = this.BuildPathGroup(A_0, A_2, A_3);
            if (A_0.hoh.ContainsKey(PdfNamedAction.b("", 8)) || A_0.hoh.ContainsKey(PdfNamedAction.b("", 8)))
            {
                v28.hxf(this.ResolveNodes(A_2, A_0));
            }

            this.ApplyStyles(v28, A_0, A_2, A_1);
            A_1.hww(v28);
        }
        catch (Exception ex)
        {

        }
    }

    /// <summary>
    /// Produces a Hashtable keyed by consecutive ints from 0, so ParseTransform can read the groups
    /// back in source order. Each value is a NamedValues holding a name and its numbers.
    /// </summary>
    internal Hashtable ParsePathSegments(string A_0, SizeF A_1)
    {
        Hashtable v0 = new Hashtable();
        string[] o1 = A_0.Split(new string[] { PdfNamedAction.b("", 1), PdfNamedAction.b("", 1), PdfNamedAction.b("", 1), PdfNamedAction.b("", 1), PdfNamedAction.b("", 1), PdfNamedAction.b("", 1) }, StringSplitOptions.RemoveEmptyEntries);
        int v2 = 0;
        int v3 = 0;
        int v6 = 0;
        string v4;
        for (v3 = 0; v3 < o1.Length; v3++)
        {
            v4 = o1[v3];
            if (v4.Trim().Length == 0)
            {
                continue;
            }

            // The name of a group sits just before its argument token in the source text. The loop
            // walks back from that position to the nearest space, comma or ')', or to index 0, to
            // find where the name starts.
            int v15 = A_0.IndexOf(v4);
            for (int v5 = v15; v5 >= 0; v5--)
            {
                v6 = v5;
                if (A_0[v5] == ' ' || A_0[v5] == ',' || A_0[v5] == ')')
                {
                    break;
                }
            }

            string v17 = A_0.Substring(v6, v15 - v6).Trim().Replace(PdfNamedAction.b("", 1), "").Replace(PdfNamedAction.b("", 1), "");
            string v18 = v4.Replace(PdfNamedAction.b("", 1), "").Replace(PdfNamedAction.b("", 1), "").Trim();
            // v19 decides how arguments are read: for most names they are plain invariant-culture
            // decimals, and for the two excluded names they go through ParseLength.
            bool v19 = v17 != PdfNamedAction.b("", 1) && v17 != PdfNamedAction.b("", 1);
            string[] v20 = v18.Split(new string[] { PdfNamedAction.b("", 1), PdfNamedAction.b("", 1) }, StringSplitOptions.RemoveEmptyEntries);
            if (v20.Length > 2)
            {
                // A three-argument group is expanded into three entries: the pair (arg1,arg2),
                // then the single arg0, then the negated pair. The key counter moves by 2 here and
                // by 1 more after the loop body, so the three entries take three keys.
                if (v20.Length == 3 && v17 == PdfNamedAction.b("", 1))
                {
                    v0.Add(v2, new NamedValues(PdfNamedAction.b("", 1), new float[] { this.ParseLength(v20[1], "", null), this.ParseLength(v20[2], "", null) }));
                    v0.Add(v2 + 1, new NamedValues(PdfNamedAction.b("", 1), new float[] { (float)Convert.ToDecimal(v20[0], CultureInfo.InvariantCulture) }));
                    v0.Add(v2 + 2, new NamedValues(PdfNamedAction.b("", 1), new float[] { this.ParseLength(v20[1], "", null) * -1, this.ParseLength(v20[2], "", null) * -1 }));
                    v2 += 2;
                }
                else if (v17 == PdfNamedAction.b("", 1))
                {
                    // This branch reads six arguments: it stores (arg4,arg5), then (arg0,arg3),
                    // and the keys advance by two in all.
                    v0.Add(v2, new NamedValues(PdfNamedAction.b("", 1), new float[] { this.ParseLength(v20[4], "", null), this.ParseLength(v20[5], "", null) }));
                    v0.Add(v2 + 1, new NamedValues(PdfNamedAction.b("", 1), new float[] { (float)Convert.ToDecimal(v20[0], CultureInfo.InvariantCulture), (float)Convert.ToDecimal(v20[3], CultureInfo.InvariantCulture) }));
                    v2++;
                }
            }
            else
            {
                float v21 = 0, v22 = 0;
                if (v19)
                {
                    v21 = (float)Convert.ToDecimal(v20[0], CultureInfo.InvariantCulture);
                }
                else
                {
                    v21 = this.ParseLength(v20[0], "", null);
                }

                if (v20.Length > 1)
                {
                    if (v19)
                    {
                        v22 = (float)Convert.ToDecimal(v20[1], CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        v22 = this.ParseLength(v20[1], "", null);
                    }
                }
                else
                {
                    // With a single argument, the value is used for both components, so "2"
                    // becomes (2,2).
                    v22 = v21;
                }

                v0.Add(v2, new NamedValues(v17, new float[] { v21, v22 }));
            }

            v2++;
        }

        return v0;
    }
    /// <summary>
    /// Applies each parsed group to the matrix in key order. Any exception, including a bad cast or
    /// a short value array, returns an identity Matrix instead.
    /// </summary>
    internal Matrix ParseTransform(string A_0, SizeF A_1)
    {
        Matrix v0;
        try
        {
            v0 = new Matrix();
            Hashtable v1 = this.ParsePathSegments(A_0, A_1);

            for (int v2 = 0; v2 < v1.Count; v2++)
            {
                NamedValues v3 = (NamedValues)v1[v2];
                string v4 = v3.Name;
                float[] v5 = v3.Values;

                if (v4 == PdfNamedAction.b("", 6))
                {
                    // Matrix.Translate prepends by default, so a point is first shifted by
                    // -Height, then gets the operation, then is shifted back. The operation
                    // therefore acts about (0, Height). The Y offset is negated because Y grows in
                    // the opposite direction.
                    v0.Translate(0, A_1.Height);
                    v0.Translate(v5[0], v5[1] * -1);
                    v0.Translate(0, -A_1.Height);
                }
                else if (v4 == PdfNamedAction.b("", 6))
                {
                    if (v5.Length <= 2)
                    {
                        v0.Translate(0, A_1.Height);
                        // The angle is negated to match the flipped Y axis; groups with more than
                        // two values are ignored here.
                        v0.Rotate(v5[0] * -1);
                        v0.Translate(0, -A_1.Height);
                    }
                }
                else if (v4 == PdfNamedAction.b("", 6))
                {
                    v0.Translate(0, A_1.Height);
                    v0.Scale(v5[0], v5[1]);
                    v0.Translate(0, -A_1.Height);
                }
                else if (v4 == PdfNamedAction.b("", 6))
                {
                    // Angles are in degrees and converted to shear factors with tan, so 45 gives a
                    // factor of 1.
                    v0.Shear((float)Math.Tan(v5[0] / 180 * Math.PI), (float)Math.Tan(v5[1] / 180 * Math.PI));
                }
                else if (v4 == PdfNamedAction.b("", 6))
                {
                    v0.Shear(v5[0], v5[1]);
                }
            }
        }
        catch (Exception ex)
        {
            v0 = new Matrix();
        }
        return v0;
    }

    /// <summary>
    /// Joins consecutive points with lines in a GraphicsPath, applies the matrix, and copies
    /// PathPoints back as X,Y pairs into an array the length of the input. The loop bound Length-3
    /// means at least two points are needed before any line is added.
    /// </summary>
    internal float[] TransformPoints(Matrix A_0, float[] A_1)
    {
        float[] v0 = null;
        using (GraphicsPath v1 = new GraphicsPath())
        {
            for (int v2 = 0; v2 < A_1.Length - 3; v2 += 2)
            {
                v1.AddLine(A_1[v2], A_1[v2 + 1], A_1[v2 + 2], A_1[v2 + 3]);
            }
            v1.Transform(A_0);

            v0 = new float[A_1.Length];
            int v3 = 0;
            PointF[] v4 = v1.PathPoints;

            for (int v5 = 0; v5 < v4.Length; v5++)
            {
                PointF v6 = v4[v5];
                v0[v3] = v6.X;
                v0[v3 + 1] = v6.Y;
                v3 += 2;
            }
        }

        return v0;
    }

    /// <summary>
    /// Uppercase letters map to the absolute commands and lowercase letters to the relative ones,
    /// except that both z and Z close the path. Any other string, including multi-character or
    /// empty ones, gives PathCommand.None.
    /// </summary>
    private PathCommand ParseCommand(string A_0)
    {
        PathCommand v0;
        switch (A_0)
        {
            case "M":
                v0 = PathCommand.MoveToAbsolute;
                break;
            case "m":
                v0 = PathCommand.MoveToRelative;
                break;
            case "z":
            case "Z":
                v0 = PathCommand.ClosePath;
                break;
            case "V":
                v0 = PathCommand.VerticalLineToAbsolute;
                break;
            case "v":
                v0 = PathCommand.VerticalLineToRelative;
                break;
            case "C":
                v0 = PathCommand.CurveToAbsolute;
                break;
            case "c":
                v0 = PathCommand.CurveToRelative;
                break;
            case "S":
                v0 = PathCommand.SmoothCurveToAbsolute;
                break;
            case "s":
                v0 = PathCommand.SmoothCurveToRelative;
                break;
            case "Q":
                v0 = PathCommand.QuadraticCurveToAbsolute;
                break;
            case "q":
                v0 = PathCommand.QuadraticCurveToRelative;
                break;
            case "T":
                v0 = PathCommand.SmoothQuadraticCurveToAbsolute;
                break;
            case "t":
                v0 = PathCommand.SmoothQuadraticCurveToRelative;
                break;
            case "H":
                v0 = PathCommand.HorizontalLineToAbsolute;
                break;
            case "h":
                v0 = PathCommand.HorizontalLineToRelative;
                break;
            case "L":
                v0 = PathCommand.LineToAbsolute;
                break;
            case "l":
                v0 = PathCommand.LineToRelative;
                break;
            case "A":
                v0 = PathCommand.ElipticalArcAbsolute;
                break;
            case "a":
                v0 = PathCommand.ElipticalArcRelative;
                break;
            default:
                v0 = PathCommand.None;
                break;
        }
        return v0;
    }
}
