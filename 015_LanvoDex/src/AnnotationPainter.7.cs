/*
 * Turns parsed element nodes into drawable paths and matrices. Rectangle and point-list nodes
 * become GraphicsPath2 objects. Each path may get content and a transform depending on which style
 * keys the node holds, then gets styles, and is finally appended to a DrawingElement. Transform
 * text is split into PathCommand2 entries keyed by consecutive integers, which ParseTransform
 * replays in key order to build a Matrix. TransformPoints runs a flat x,y array through such a
 * matrix.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;

internal partial class AnnotationPainter
{
  /// <summary>
  /// Decodes the bytes as a bitmap only to read its pixel width and height into the ref arguments;
  /// undecodable data makes the Bitmap constructor throw.
  /// </summary>
  private static void GetImageSize(byte[] data, ref float width, ref float height)
  {
    using (Bitmap bitmap = new Bitmap((Stream) new MemoryStream(data)))
    {
      width = (float) bitmap.Width;
      height = (float) bitmap.Height;
    }
  }

  /// <summary>
  /// Content is added before the transform, and the transform before styles, so styling sees the
  /// final path. Because element.hvf is the last step, an exception at any earlier step is
  /// swallowed and nothing is added.
  /// </summary>
  internal void DrawRectangle(SvgElementNode node, DrawingElement element, SizeF size)
  {
    try
    {
      GraphicsPath2 path = new GraphicsPath2();
      path.hvf((IDrawable) this.BuildRectanglePath(node, size));
      if (node.Styles.ContainsKey((object) PdfNamedAction.b("", 4)))
        path.hvo(this.CreateContent(size, node));
      if (node.Styles.ContainsKey((object) PdfNamedAction.b("", 4)))
        this.ApplyTransformToElement(node, (IDrawable) path, size);
      this.ApplyStyles(path, node, size, element);
      element.hvf((IDrawable) path);
    }
    catch (Exception)
    {
    }
  }

  /// <summary>
  /// Splits one style value into tokens and reads them as alternating x and y; only y values go
  /// through Span with size.Height when flipY is set. Closing appends a copy of the first pair, so
  /// "10 20 30 40" fills six slots: x1, y1, x2, y2, x1, y1.
  /// </summary>
  private float[] ParsePointList(SizeF size, SvgElementNode node, bool close, bool flipY)
  {
    int pointIndex = 0;
    bool isY = false;
    float[] values = new float[0];
    string[] parts = Convert.ToString(node.Styles[(object) PdfNamedAction.b("", 19)]).Split(new string[2]{ PdfNamedAction.b("", 19), PdfNamedAction.b("", 19) }, StringSplitOptions.RemoveEmptyEntries);
    // The two extra slots for closing hold the repeated first point; with no tokens they just copy
    // the zeros already in slots 0 and 1.
    if (close)
      values = new float[parts.Length + 2];
    else
      values = new float[parts.Length];
    for (int partIndex = 0; partIndex < parts.Length; ++partIndex)
    {
      string part = parts[partIndex];
      if (!isY)
      {
        values[pointIndex] = this.ConvertToPoints(part.Trim(), "", node);
        isY = true;
      }
      else
      {
        if (flipY)
          values[pointIndex] = this.Span(this.ConvertToPoints(part.Trim(), "", node), size.Height);
        else
          values[pointIndex] = this.ConvertToPoints(part.Trim(), "", node);
        isY = false;
      }
      ++pointIndex;
    }
    if (close)
    {
      // pointIndex now equals the token count, which makes it the first of the two extra slots.
      values[pointIndex] = values[0];
      values[pointIndex + 1] = values[1];
    }
    return values;
  }

  /// <summary>
  /// Y flipping is always on here. The points are nested as PointSequence inside PathSegment3
  /// inside GraphicsPath2, and the transform is applied here rather than in DrawPolyline.
  /// </summary>
  private GraphicsPath2 BuildPolylinePath(SvgElementNode node, SizeF size, bool close)
  {
    float[] points = this.ParsePointList(size, node, close, true);
    GraphicsPath2 path = new GraphicsPath2();
    PathSegment3 segment = new PathSegment3();
    PointSequence sequence = new PointSequence(points);
    segment.hvf((IDrawable) sequence);
    path.hvf((IDrawable) segment);
    if (node.Styles.ContainsKey((object) PdfNamedAction.b("", 11)))
      this.ApplyTransformToElement(node, (IDrawable) path, size);
    return path;
  }

  /// <summary>
  /// close chooses whether the first point is repeated at the end. Exceptions are swallowed, and
  /// element.hvf is the last step, so a failure adds nothing.
  /// </summary>
  internal void DrawPolyline(SvgElementNode node, DrawingElement element, SizeF size, bool close)
  {
    try
    {
      GraphicsPath2 path = this.BuildPolylinePath(node, size, close);
      if (node.Styles.ContainsKey((object) PdfNamedAction.b("", 15)))
        path.hvo(this.CreateContent(size, node));
      this.ApplyStyles(path, node, size, element);
      element.hvf((IDrawable) path);
    }
    catch (Exception)
    {
    }
  }

  /// <summary>
  /// Each non-empty split part is taken as an argument list. Its name is recovered by scanning the
  /// original text backwards from the part's position. Results are stored under integer keys
  /// starting at 0.
  /// </summary>
  internal Hashtable ParseTransformCommands(string text, SizeF size)
  {
    Hashtable hashtable = new Hashtable();
    string[] parts = text.Split(new string[6]{ PdfNamedAction.b("", 3), PdfNamedAction.b("", 3), PdfNamedAction.b("", 3), PdfNamedAction.b("", 3), PdfNamedAction.b("", 3), PdfNamedAction.b("", 3) }, StringSplitOptions.RemoveEmptyEntries);
    int key = 0;
    int start = 0;
    for (int partIndex = 0; partIndex < parts.Length; ++partIndex)
    {
      string part = parts[partIndex];
      if (part.Trim().Length == 0)
        continue;
      int argumentsIndex = text.IndexOf(part);
      // The scan stops on a space, comma or ')' and keeps that delimiter index. The Trim and
      // Replace calls below strip it from the name. With no delimiter, start ends at 0.
      for (int scan = argumentsIndex; scan >= 0; --scan)
      {
        start = scan;
        if (text[scan] == ' ' || text[scan] == ',' || text[scan] == ')')
          break;
      }
      string name = text.Substring(start, argumentsIndex - start).Trim().Replace(PdfNamedAction.b("", 3), "").Replace(PdfNamedAction.b("", 3), "");
      string arguments = part.Replace(PdfNamedAction.b("", 3), "").Replace(PdfNamedAction.b("", 3), "").Trim();
      // For most names, arguments are read as invariant-culture decimals; the two excluded names
      // have their arguments converted through ConvertToPoints instead.
      bool isUnitless = name != PdfNamedAction.b("", 3) && name != PdfNamedAction.b("", 3);
      string[] values = arguments.Split(new string[2]{ PdfNamedAction.b("", 3), PdfNamedAction.b("", 3) }, StringSplitOptions.RemoveEmptyEntries);
      if (values.Length > 2)
      {
        // Three arguments expand into three entries. For "30 10 20" they are (p(10), p(20)), then
        // (30), then (-p(10), -p(20)). The key advances 2 here and 1 at the loop end, so the next
        // entry goes at key+3.
        if (values.Length == 3 && name == PdfNamedAction.b("", 3))
        {
          hashtable.Add((object) key, (object) new PathCommand2(PdfNamedAction.b("", 3), new float[2]
          {
            this.ConvertToPoints(values[1], "", (SvgElementNode) null),
            this.ConvertToPoints(values[2], "", (SvgElementNode) null)
          }));
          hashtable.Add((object) (key + 1), (object) new PathCommand2(PdfNamedAction.b("", 3), new float[1]
          {
            (float) Convert.ToDecimal(values[0], (IFormatProvider) CultureInfo.InvariantCulture)
          }));
          hashtable.Add((object) (key + 2), (object) new PathCommand2(PdfNamedAction.b("", 3), new float[2]
          {
            this.ConvertToPoints(values[1], "", (SvgElementNode) null) * -1f,
            this.ConvertToPoints(values[2], "", (SvgElementNode) null) * -1f
          }));
          key += 2;
        }
        else if (name == PdfNamedAction.b("", 3))
        {
          // Six-argument form: stores values 4 and 5 as points, then values 0 and 3 as plain
          // numbers, using two keys.
          hashtable.Add((object) key, (object) new PathCommand2(PdfNamedAction.b("", 3), new float[2]
          {
            this.ConvertToPoints(values[4], "", (SvgElementNode) null),
            this.ConvertToPoints(values[5], "", (SvgElementNode) null)
          }));
          hashtable.Add((object) (key + 1), (object) new PathCommand2(PdfNamedAction.b("", 3), new float[2]
          {
            (float) Convert.ToDecimal(values[0], (IFormatProvider) CultureInfo.InvariantCulture),
            (float) Convert.ToDecimal(values[3], (IFormatProvider) CultureInfo.InvariantCulture)
          }));
          ++key;
        }
      }
      else
      {
        float first = isUnitless ? (float) Convert.ToDecimal(values[0], (IFormatProvider) CultureInfo.InvariantCulture) : this.ConvertToPoints(values[0], "", (SvgElementNode) null);
        float second = 0.0f;
        // A single argument is duplicated, so "2" becomes (2, 2).
        if (values.Length <= 1)
          second = first;
        else
          second = isUnitless ? (float) Convert.ToDecimal(values[1], (IFormatProvider) CultureInfo.InvariantCulture) : this.ConvertToPoints(values[1], "", (SvgElementNode) null);
        hashtable.Add((object) key, (object) new PathCommand2(name, new float[2]
        {
          first,
          second
        }));
      }
      ++key;
    }
    return hashtable;
  }

  /// <summary>
  /// Replays entries 0..Count-1 onto one matrix. Matrix calls prepend by default, so each
  /// Translate(0, h) … Translate(0, -h) pair performs its middle operation about (0, size.Height).
  /// Rotation angles and translation y values are negated. Any exception yields an identity matrix.
  /// </summary>
  internal Matrix ParseTransform(string text, SizeF size)
  {
    try
    {
      Matrix matrix = new Matrix();
      Hashtable commands = this.ParseTransformCommands(text, size);
      for (int index = 0; index < commands.Count; ++index)
      {
        PathCommand2 command = (PathCommand2) commands[(object) index];
        string name = command.Data;
        float[] values = command.Arguments;
        if (name == null)
          continue;
        if (name == PdfNamedAction.b("", 8))
        {
          if (values.Length <= 2)
          {
            matrix.Translate(0.0f, size.Height);
            matrix.Rotate(values[0] * -1f);
            matrix.Translate(0.0f, -size.Height);
          }
        }
        else if (name == PdfNamedAction.b("", 8))
        {
          matrix.Translate(0.0f, size.Height);
          matrix.Translate(values[0], values[1] * -1f);
          matrix.Translate(0.0f, -size.Height);
        }
        else if (name == PdfNamedAction.b("", 8))
        {
          matrix.Translate(0.0f, size.Height);
          matrix.Scale(values[0], values[1]);
          matrix.Translate(0.0f, -size.Height);
        }
        else if (name == PdfNamedAction.b("", 8))
        {
          matrix.Shear(values[0], values[1]);
        }
        else if (name == PdfNamedAction.b("", 8))
        {
          // Angles in degrees become shear factors via their tangent; 45 gives tan(π/4) = 1.
          matrix.Shear((float) Math.Tan(values[0] / 180f * Math.PI), (float) Math.Tan(values[1] / 180f * Math.PI));
        }
      }
      return matrix;
    }
    catch (Exception)
    {
      return new Matrix();
    }
  }

  /// <summary>
  /// Joins consecutive points with lines, transforms the path, and copies PathPoints back in order
  /// into an array the same length as the input. With fewer than four values, no line is added.
  /// </summary>
  internal float[] TransformPoints(Matrix matrix, float[] points)
  {
    GraphicsPath path = new GraphicsPath();
    try
    {
      for (int index = 0; index < points.Length - 3; index += 2)
        path.AddLine(points[index], points[index + 1], points[index + 2], points[index + 3]);
      path.Transform(matrix);
      float[] result = new float[points.Length];
      int resultIndex = 0;
      foreach (PointF pointF in path.PathPoints)
      {
        result[resultIndex] = pointF.X;
        result[resultIndex + 1] = pointF.Y;
        resultIndex += 2;
      }
      return result;
    }
    finally
    {
      // The finally block disposes the GDI+ path on every exit, including when the transform
      // throws.
      if (path != null)
        ((IDisposable) path).Dispose();
    }
  }
}
