// The renderer's Type 1 font with an embedded font program (/FontFile, ISO 32000 9.9): held by no LanvoDex folder. Written
// from its callers (015 PDFFontViewer.CreateFont makes it for a /Type1 font whose descriptor has a FontFile; 024
// TextOperandParser.DrawGlyphs reads its font matrix ᜆ), with only those members and the outlines OutlineFont asks for. The glyph
// outlines come from the served NuGet package PdfPig (its Type 1 parser, UglyToad.PdfPig.Fonts.Type1), in glyph space,
// brought to text space by the font matrix with y downwards (the GDI way 062 TrueTypeFont.GetGlyph gives its outlines).
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using UglyToad.PdfPig.Core;

namespace LanvoDex.General.Render.Font
{
    public class Type1Font : OutlineFont
    {
        private UglyToad.PdfPig.Fonts.Type1.Type1Font program;
        private Matrix fontMatrix;

        internal Type1Font(string baseFont, PdfObject fontDictionary, PDFFontDescriptor descriptor)
            : base(baseFont, fontDictionary, descriptor)
        {
            ContentStream stream = (descriptor.FontFile as PdfReference).Resolve() as ContentStream;
            int length1 = ReadLength(stream, "Length1");
            int length2 = ReadLength(stream, "Length2");
            stream.WriteObjectTree();
            byte[] data = stream.GetBuffer().ToArray();
            program = UglyToad.PdfPig.Fonts.Type1.Parser.Type1FontParser.Parse(new MemoryInputBytes(data), length1, length2, StackDepthGuard.Infinite);
            fontMatrix = ToMatrix(program.FontMatrix);
        }

        /// <summary>The font program's /FontMatrix (glyph space to text space).</summary>
        internal Matrix ᜆ
        {
            get { return fontMatrix; }
        }

        private static int ReadLength(PdfObject stream, string key)
        {
            PdfObject value = ResolveFontObject(stream, key);
            if (value is PdfReference)
            {
                value = (value as PdfReference).Resolve();
            }
            PdfNumber number = value as PdfNumber;
            return number != null ? number.IntValue : 0;
        }

        internal static Matrix ToMatrix(TransformationMatrix matrix)
        {
            return new Matrix((float)matrix.A, (float)matrix.B, (float)matrix.C, (float)matrix.D, (float)matrix.E, (float)matrix.F);
        }

        // A glyph path of the font program (glyph space) as a GDI path in text space, y downwards.
        internal static GraphicsPath ToGraphicsPath(IReadOnlyList<PdfSubpath> subpaths, Matrix fontMatrix)
        {
            if (subpaths == null)
            {
                return null;
            }
            GraphicsPath path = new GraphicsPath();
            foreach (PdfSubpath subpath in subpaths)
            {
                path.StartFigure();
                foreach (PdfSubpath.IPathCommand command in subpath.Commands)
                {
                    if (command is PdfSubpath.Line)
                    {
                        PdfSubpath.Line line = (PdfSubpath.Line)command;
                        path.AddLine((float)line.From.X, (float)line.From.Y, (float)line.To.X, (float)line.To.Y);
                    }
                    else if (command is PdfSubpath.CubicBezierCurve)
                    {
                        PdfSubpath.CubicBezierCurve curve = (PdfSubpath.CubicBezierCurve)command;
                        path.AddBezier((float)curve.StartPoint.X, (float)curve.StartPoint.Y, (float)curve.FirstControlPoint.X, (float)curve.FirstControlPoint.Y,
                            (float)curve.SecondControlPoint.X, (float)curve.SecondControlPoint.Y, (float)curve.EndPoint.X, (float)curve.EndPoint.Y);
                    }
                    else if (command is PdfSubpath.QuadraticBezierCurve)
                    {
                        PdfSubpath.QuadraticBezierCurve curve = (PdfSubpath.QuadraticBezierCurve)command;
                        PdfPoint p0 = curve.StartPoint;
                        PdfPoint c = curve.ControlPoint;
                        PdfPoint p3 = curve.EndPoint;
                        path.AddBezier((float)p0.X, (float)p0.Y, (float)(p0.X + 2 * (c.X - p0.X) / 3), (float)(p0.Y + 2 * (c.Y - p0.Y) / 3),
                            (float)(p3.X + 2 * (c.X - p3.X) / 3), (float)(p3.Y + 2 * (c.Y - p3.Y) / 3), (float)p3.X, (float)p3.Y);
                    }
                    else if (command is PdfSubpath.Close)
                    {
                        path.CloseFigure();
                    }
                }
            }
            Matrix toText = fontMatrix.Clone();
            toText.Multiply(new Matrix(1, 0, 0, -1, 0, 0), MatrixOrder.Append);
            path.Transform(toText);
            return path;
        }

        protected internal override GraphicsPath GetOutline(string name, float width)
        {
            if (name == null || !program.ContainsNamedCharacter(name))
            {
                return null;
            }
            return ToGraphicsPath(program.GetCharacterPath(name), fontMatrix);
        }

        protected internal override GraphicsPath GetOutline(string name, float width, TypeEncodingCmap type)
        {
            return GetOutline(name, width);
        }

        // A code with no name from the PDF encoding: the font program's own /Encoding names it.
        protected internal override GraphicsPath GetOutline(char src, float width)
        {
            string name;
            if (program.Encoding == null || !program.Encoding.TryGetValue(src & 0xff, out name))
            {
                return null;
            }
            return GetOutline(name, width);
        }

        // A Type 1 program is no TrueType face.
        internal override TrueTypeRenderFont GetRenderTTFont()
        {
            return null;
        }
    }
}
