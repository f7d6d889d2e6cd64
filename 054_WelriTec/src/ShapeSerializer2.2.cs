using System;
using System.Text;

internal class ShapeSerializer2
{
    private readonly DocumentWriter3 writer;
    private readonly WelriTec.Fields.Shape.ShapeBase shape;
    private bool arrowheadsOk;
    private bool fillOk = true;
    private bool lineOk = true;
    private bool shadowOk = true;
    private bool threeDOk = true;
    private bool fillShadeOk;
    private bool textPathOk;
    private int limoX;
    private int limoY;
    private string connectionType;
    private TextBoxRect[] inscribeRects;
    private PathPoint2[] connectionSites;
    private int[] connectionSiteDirections;
    private PathPoint2[] vertices;
    private PathSegment[] segments;
    private readonly string[] adjustValues = new string[10];
    private BorderSpec2[] guides;
    private FormulaState[] handles;

    internal ShapeSerializer2(WelriTec.Fields.Shape.ShapeBase shape, DocumentWriter3 writer)
    {
        this.writer = writer;
        this.shape = shape;
    }

    internal void ApplyOption(int key, object value)
    {
        switch (key)
        {
            case 325:
                this.vertices = (PathPoint2[]) value;
                return;

            case 326:
                this.segments = (PathSegment[]) value;
                return;

            case 327:
            case 328:
            case 329:
            case 330:
            case 331:
            case 332:
            case 333:
            case 334:
            case 335:
            case 336:
                this.adjustValues[key - 327] = NumberParser.adfm((int) value);
                return;

            case 337:
                this.connectionSites = (PathPoint2[]) value;
                return;

            case 338:
                this.connectionSiteDirections = (int[]) value;
                return;

            case 339:
                this.limoX = (int) value;
                return;

            case 340:
                this.limoY = (int) value;
                return;

            case 341:
                this.handles = (FormulaState[]) value;
                return;

            case 342:
                this.guides = (BorderSpec2[]) value;
                return;

            case 343:
                this.inscribeRects = (TextBoxRect[]) value;
                return;

            case 344:
                this.connectionType = EnumFormatter.aewr((ColorKind2) value);
                return;

            case 378:
                this.shadowOk = (bool) value;
                return;

            case 379:
                this.threeDOk = (bool) value;
                return;

            case 380:
                this.lineOk = (bool) value;
                return;

            case 381:
                this.textPathOk = (bool) value;
                return;

            case 382:
                this.fillShadeOk = (bool) value;
                return;

            case 383:
                this.fillOk = (bool) value;
                return;

            case 507:
                this.arrowheadsOk = (bool) value;
                return;

            default:
                return;
        }
    }

    internal void BuildPendingValues()
    {
        if (this.shape.ShapeType == WelriTec.Documents.ShapeType.RoundRectangle)
        {
            return;
        }
        if (this.shape.ShapeType == WelriTec.Documents.ShapeType.CustomShape)
        {
            if (this.adjustValues[0] == null)
            {
                this.adjustValues[0] = WelriTec.BookmarkStart.b("", 6);
            }
            if (this.adjustValues[2] == null)
            {
                this.adjustValues[2] = WelriTec.BookmarkStart.b("", 6);
            }
        }
        StringBuilder builder = new StringBuilder();
        for (int j = 0; j <= 9; j++)
        {
            if (this.adjustValues[j] != null)
            {
                builder.Append(this.adjustValues[j]);
            }
            builder.Append(',');
        }
        this.writer.pwk(WelriTec.BookmarkStart.b("", 6), builder.ToString().TrimEnd(new char[] { ',' }));
    }

    internal void WritePathSegments()
    {
        if ((this.vertices == null) || (this.vertices.Length == 0))
        {
            return;
        }
        if ((this.segments == null) || (this.segments.Length == 0))
        {
            return;
        }
        StringBuilder builder = new StringBuilder();
        int vertexIndex = 0;
        for (int j = 0; j < this.segments.Length; j++)
        {
            PathSegment segment = this.segments[j];
            builder.Append(EnumFormatter.aewr(segment.qou()));
            int count = segment.qow();
            for (int k = 0; k < count; k++)
            {
                if (vertexIndex >= this.vertices.Length)
                {
                    throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 15));
                }
                PathPoint2 point = this.vertices[vertexIndex];
                builder.Append(this.FormatCoordinate(point.ysl()));
                builder.Append(',');
                builder.Append(this.FormatCoordinate(point.ysm()));
                builder.Append(',');
                vertexIndex++;
            }
            if (count > 0)
            {
                builder.Remove(builder.Length - 1, 1);
            }
        }
        this.writer.pwl(WelriTec.BookmarkStart.b("", 15), builder.ToString());
    }

    private string FormatCoordinate(TitledValue value)
    {
        if (value.IsMarked())
        {
            return (WelriTec.BookmarkStart.b("", 8) + value.Level());
        }
        return NumberParser.adfv(value.Level());
    }

    internal void WriteLineStyles()
    {
        if (this.guides != null)
        {
            this.writer.jii(WelriTec.BookmarkStart.b("", 19));
            for (int i = 0; i < this.guides.Length; i++)
            {
                BorderSpec2 guide = this.guides[i];
                this.writer.jii(WelriTec.BookmarkStart.b("", 19));
                this.writer.jin(WelriTec.BookmarkStart.b("", 19), this.FormatGuide(guide));
                this.writer.jij();
            }
            this.writer.jij();
        }
    }

    internal void WriteShape()
    {
        if (!this.arrowheadsOk && this.fillOk && this.lineOk && this.shadowOk && this.threeDOk && !this.fillShadeOk && !this.textPathOk
            && ((this.connectionType == null) || (this.connectionType == WelriTec.BookmarkStart.b("", 12)))
            && ((this.connectionSites == null) || (this.connectionSites.Length <= 0))
            && ((this.connectionSiteDirections == null) || (this.connectionSiteDirections.Length <= 0))
            && (this.inscribeRects == null))
        {
            return;
        }
        this.writer.jii(WelriTec.BookmarkStart.b("", 12));
        this.writer.pwg(WelriTec.BookmarkStart.b("", 12), this.arrowheadsOk, false);
        this.writer.pwg(WelriTec.BookmarkStart.b("", 12), this.fillOk, true);
        this.writer.pwg(WelriTec.BookmarkStart.b("", 12), this.lineOk, true);
        this.writer.pwg(WelriTec.BookmarkStart.b("", 12), this.shadowOk, true);
        this.writer.pwg(WelriTec.BookmarkStart.b("", 12), this.threeDOk, true);
        this.writer.pwg(WelriTec.BookmarkStart.b("", 12), this.fillShadeOk, false);
        this.writer.pwg(WelriTec.BookmarkStart.b("", 12), this.textPathOk, false);
        if ((this.limoX != 0) || (this.limoY != 0))
        {
            this.writer.pwl(WelriTec.BookmarkStart.b("", 12), string.Format(WelriTec.BookmarkStart.b("", 12), this.limoX, this.limoY));
        }
        if ((this.connectionSites != null) && (this.connectionSites.Length > 0) && (this.connectionType == null))
        {
            this.writer.pwl(WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12));
        }
        else
        {
            this.writer.pwf(WelriTec.BookmarkStart.b("", 12), this.connectionType, WelriTec.BookmarkStart.b("", 12));
        }
        this.WriteConnectionSites();
        this.WriteConnectionDirections();
        this.WriteInscribeRects();
        this.writer.jij();
    }

    private void WriteConnectionSites()
    {
        if ((this.connectionSites != null) && (this.connectionSites.Length > 0))
        {
            this.writer.pwl(WelriTec.BookmarkStart.b("", 9), StringEncoder.ryq(this.connectionSites, ',', ';'));
        }
    }

    private void WriteConnectionDirections()
    {
        if ((this.connectionSiteDirections != null) && (this.connectionSiteDirections.Length > 0))
        {
            StringBuilder builder = new StringBuilder(0x20);
            for (int i = 0; i < this.connectionSiteDirections.Length; i++)
            {
                int direction = this.connectionSiteDirections[i];
                builder.Append(StringEncoder.ryu(direction));
                builder.Append(',');
            }
            builder.Remove(builder.Length - 1, 1);
            this.writer.pwl(WelriTec.BookmarkStart.b("", 12), builder.ToString());
        }
    }

    private void WriteInscribeRects()
    {
        if (this.inscribeRects != null)
        {
            string str2 = this.FormatRects(this.inscribeRects);
            this.writer.pwl(WelriTec.BookmarkStart.b("", 0), str2);
            return;
        }
        if (this.shape.IsGroup || !this.shape.HasChildElements)
        {
            return;
        }
        if (this.shape.ShapeType == WelriTec.Documents.ShapeType.TextBox)
        {
            string str = this.FormatRects(((WelriTec.Fields.ShapeObject) this.shape).TextBoxRects);
            this.writer.pwl(WelriTec.BookmarkStart.b("", 0), str);
        }
        else
        {
            this.writer.pwl(WelriTec.BookmarkStart.b("", 0), WelriTec.BookmarkStart.b("", 0));
        }
    }

    private string FormatRects(TextBoxRect[] rects)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < rects.Length; i++)
        {
            TextBoxRect rect = rects[i];
            builder.Append(StringEncoder.ryq(rect.cvf));
            builder.Append(',');
            builder.Append(StringEncoder.ryq(rect.cvg));
            builder.Append(',');
            builder.Append(StringEncoder.ryq(rect.cvh));
            builder.Append(',');
            builder.Append(StringEncoder.ryq(rect.cvi));
            if (i < rects.Length - 1)
            {
                builder.Append(WelriTec.BookmarkStart.b("", 18));
            }
        }
        return builder.ToString();
    }

    internal void WriteStyleOptions()
    {
        if ((this.handles != null) && (this.handles.Length > 0))
        {
            this.writer.jii(WelriTec.BookmarkStart.b("", 14));
            for (int i = 0; i < this.handles.Length; i++)
            {
                FormulaState handle = this.handles[i];
                this.writer.jii(WelriTec.BookmarkStart.b("", 14));
                this.WritePair(WelriTec.BookmarkStart.b("", 14), new TitledValue(handle.ucl.cvm(), true), new TitledValue(handle.ucm.cvm(), true));
                if (handle.uci)
                {
                    this.writer.jin(WelriTec.BookmarkStart.b("", 14), "");
                }
                if (handle.uch)
                {
                    this.WritePair(WelriTec.BookmarkStart.b("", 14), handle.ucn, handle.uco);
                }
                if (handle.ucg)
                {
                    this.WritePair(WelriTec.BookmarkStart.b("", 14), handle.ucn, handle.uco);
                }
                if (handle.uce)
                {
                    this.WritePair(WelriTec.BookmarkStart.b("", 14), handle.ucp, handle.ucq);
                }
                if (handle.ucf)
                {
                    if ((handle.ucp.Level() != int.MinValue) || (handle.ucq.Level() != int.MaxValue))
                    {
                        this.WritePair(WelriTec.BookmarkStart.b("", 14), handle.ucp, handle.ucq);
                    }
                    if ((handle.ucr.Level() != int.MinValue) || (handle.ucs.Level() != int.MaxValue))
                    {
                        this.WritePair(WelriTec.BookmarkStart.b("", 14), handle.ucr, handle.ucs);
                    }
                }
                this.writer.jij();
            }
            this.writer.jij();
        }
    }

    private void WritePair(string name, TitledValue first, TitledValue second)
    {
        this.writer.jin(name, FormatPair(FormatValue(first), FormatValue(second)));
    }

    private static string FormatPair(string first, string second)
    {
        return string.Format(WelriTec.BookmarkStart.b("", 1), first, second);
    }

    private static string FormatValue(TitledValue value)
    {
        if (!value.IsMarked())
        {
            return value.Level().ToString();
        }
        switch (value.Level())
        {
            case 0:
                return WelriTec.BookmarkStart.b("", 12);

            case 1:
                return WelriTec.BookmarkStart.b("", 12);

            case 2:
                return WelriTec.BookmarkStart.b("", 12);
        }
        if (value.Level() >= 0x100)
        {
            return (WelriTec.BookmarkStart.b("", 12) + (value.Level() - 0x100));
        }
        return (WelriTec.BookmarkStart.b("", 12) + (value.Level() - 3));
    }

    private string FormatGuide(BorderSpec2 guide)
    {
        if ((guide.kcq == FormulaOperation.Sum) && (guide.kct == 0) && (guide.kcu == 0))
        {
            string[] valueParts = new string[] { WelriTec.BookmarkStart.b("", 15), this.FormatOperand(guide.kcs, guide.kcv()) };
            return JoinWithSpaces(valueParts);
        }
        string str2 = EnumFormatter.aewr(guide.kcq);
        switch (guide.kcq)
        {
            case FormulaOperation.Mid:
            case FormulaOperation.Min:
            case FormulaOperation.Max:
            case FormulaOperation.ATan2:
            case FormulaOperation.Sin:
            case FormulaOperation.Cos:
                string[] twoArgumentParts = new string[3];
                twoArgumentParts[0] = str2;
                twoArgumentParts[1] = this.FormatOperand(guide.kcs, guide.kcv());
                twoArgumentParts[2] = this.FormatOperand(guide.kct, guide.kcw());
                return JoinWithSpaces(twoArgumentParts);

            case FormulaOperation.Abs:
            case FormulaOperation.Sqrt:
                string[] oneArgumentParts = new string[] { str2, this.FormatOperand(guide.kcs, guide.kcv()) };
                return JoinWithSpaces(oneArgumentParts);
        }
        string[] threeArgumentParts = new string[4];
        threeArgumentParts[0] = str2;
        threeArgumentParts[1] = this.FormatOperand(guide.kcs, guide.kcv());
        threeArgumentParts[2] = this.FormatOperand(guide.kct, guide.kcw());
        threeArgumentParts[3] = this.FormatOperand(guide.kcu, guide.kcx());
        return JoinWithSpaces(threeArgumentParts);
    }

    private static string JoinWithSpaces(params string[] parts)
    {
        StringBuilder builder = new StringBuilder(0x20);
        builder.Append(parts[0]);
        for (int i = 1; i < parts.Length; i++)
        {
            builder.Append(' ');
            builder.Append(parts[i]);
        }
        return builder.ToString();
    }

    private string FormatOperand(int value, bool isReference)
    {
        if (!isReference)
        {
            return NumberParser.adfm(value);
        }
        switch (value)
        {
            case 320:
                return WelriTec.BookmarkStart.b("", 19);

            case 321:
                return WelriTec.BookmarkStart.b("", 19);

            case 322:
                return WelriTec.BookmarkStart.b("", 19);

            case 323:
                return WelriTec.BookmarkStart.b("", 19);

            case 339:
                return WelriTec.BookmarkStart.b("", 19);

            case 340:
                return WelriTec.BookmarkStart.b("", 19);

            case 508:
                return WelriTec.BookmarkStart.b("", 19);

            case 1271:
                return WelriTec.BookmarkStart.b("", 19);

            case 1272:
                return WelriTec.BookmarkStart.b("", 19);

            case 1273:
                return WelriTec.BookmarkStart.b("", 19);

            case 1276:
                return WelriTec.BookmarkStart.b("", 19);

            case 1277:
                return WelriTec.BookmarkStart.b("", 19);

            case 1278:
                return WelriTec.BookmarkStart.b("", 19);

            case 0x4ff:
                return WelriTec.BookmarkStart.b("", 19);
        }
        if (value >= 0x400)
        {
            return (WelriTec.BookmarkStart.b("", 19) + (value - 0x400));
        }
        if ((value < 327) || (value > 334))
        {
            throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 19));
        }
        return (WelriTec.BookmarkStart.b("", 19) + (value - 327));
    }
}
