/*
 * Renders a Type 3 glyph through a nested Type3GlyphRenderer and fills the resulting path; also
 * turns PDF dictionaries into string-keyed maps. RenderGlyph saves the graphics state and may fold
 * a scaled glyph matrix into the transform. It then fills a cached path from A_3, replays A_3's
 * content elements, or parses A_0's stream. The child shares this renderer's graphics and
 * resources, and its result is filled before the state is restored. FillPath2 closes any pending
 * ClipPathState, then builds and draws a new one.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class Type3GlyphRenderer : IDisposable, IDrawState
{
  public Type3FontGraphics RenderGlyph(
    PdfObject2 A_0,
    PdfDictionary A_1,
    Matrix A_2,
    Type3FontGraphics A_3,
    ref float A_4)
  {
    Type3FontGraphics type3FontGraphics1 = null;
    // Restored on both returns, so the transform and interpolation changes below don't leak into
    // later drawing.
    GraphicsState gstate = this.xvu().Save();
    // Set before any other work, so the caller gets it on the cached-path return too.
    A_4 = this.Rotation();
    bool flag1 = false;
    if (A_2 != null && A_1.kjc(PdfNamedAction.b("", 15)) is PdfArray)
    {
      Matrix transform = this.xvu().Transform;
      float[] elements2 = A_2.Elements;
      // Scale terms (elements 0 and 3) and the x offset (element 4) are multiplied by Rotation(),
      // shear is kept and the y offset becomes 0; e.g. {1,0,0,1,5,7} with Rotation() 2 gives
      // {2,0,0,2,10,0}.
      float num1 = elements2[0] * this.Rotation();
      float num2 = elements2[3] * this.Rotation();
      float num3 = elements2[4] * this.Rotation();
      Matrix matrix = new Matrix(num1, elements2[1], elements2[2], num2, num3, 0.0f);
      this.xvu().Transform = BitmapHelper.nqs(matrix, transform);
      if (A_1.kjc(PdfNamedAction.b("", 15)) is PdfName2)
      {
        string[] nameParts = (A_1.kjc(PdfNamedAction.b("", 15)) as PdfName2).aeem().Split(new char[] { '-' });
        if (nameParts[nameParts.Length - 1] == PdfNamedAction.b("", 15))
          flag1 = true;
      }
    }
    ResourceSet resources = new ResourceSet();
    // Effect() is used only when it has entries; otherwise the child gets an empty ResourceSet.
    if (this.Effect() != null && this.Effect().anxw().Count > 0)
      resources = this.Effect();
    Type3GlyphRenderer renderer = null;
    if (A_3 == null)
    {
      PdfStream stream = A_0 as PdfStream;
      stream.WriteObjectTree();
      ContentStreamParser parser = new ContentStreamParser(stream.GetDataStream().ToArray());
      renderer = new Type3GlyphRenderer(parser.ParseContent(), resources, this.xvu(), this.xwc(), false, resources);
    }
    else if (A_3.Type3FontData is GraphicsPath)
    {
      GraphicsPath cachedPath = A_3.Type3FontData as GraphicsPath;
      // A non-empty cached path is filled directly and the child renderer is never built.
      if (cachedPath != null && cachedPath.PointCount != 0)
      {
        this.FillAndStrokePath(FillMode.Winding, cachedPath, flag1);
        this.xvu().Restore(gstate);
        return type3FontGraphics1;
      }
    }
    else
    {
      renderer = new Type3GlyphRenderer(A_3.ContentElements, resources, this.xvu(), this.xwc(), false, resources);
      renderer.xvb(A_3);
    }
    renderer.xvb(this);
    this.xwg(true);
    renderer.xvv(true);
    renderer.xvl(true);
    // Values cross over: the child's qfs takes this renderer's qfr, and its qfq takes this
    // renderer's qfs.
    renderer.xvt().qfs(this.xvt().qfr());
    renderer.xvt().qfq(this.xvt().qfs());
    // Bicubic interpolation applies only while the glyph is built, then the old mode is put back.
    InterpolationMode interpolationMode = this.xvu().InterpolationMode;
    this.xvu().InterpolationMode = InterpolationMode.HighQualityBicubic;
    renderer.BuildType3Glyph();
    this.xvu().InterpolationMode = interpolationMode;
    // The child's result goes back to the caller and can be passed in again as A_3 to reach the
    // cached-path branch.
    type3FontGraphics1 = renderer.xvm();
    if (type3FontGraphics1 != null && type3FontGraphics1.Type3FontData is GraphicsPath)
    {
      GraphicsPath glyphPath = type3FontGraphics1.Type3FontData as GraphicsPath;
      if (glyphPath != null && glyphPath.PointCount != 0)
        this.FillAndStrokePath(FillMode.Winding, glyphPath, flag1);
    }
    this.xvu().Restore(gstate);
    return type3FontGraphics1;
  }

  private void FillPath2(string A_0, PathData A_1, string A_2, bool A_3)
  {
    // The pending state from the previous call is closed first: the current point moves by its
    // aseq() amount, along Y when A_1.tqk() is true and along X otherwise.
    if (this.currentPattern != null)
    {
      if (A_1.tqk())
        this.currentPoint.Y = this.currentPoint.Y + this.currentPattern.aseq();
      else
        this.currentPoint.X = this.currentPoint.X + this.currentPattern.aseq();
      this.currentPattern = null;
    }
    // Captures the current rotation, width, spacing, line width, italic, fill and stroke settings;
    // the state then stays pending until the next call.
    ClipPathState state = new ClipPathState(A_2);
    state.aseq(A_1);
    state.asem(this.Rotation());
    state.asep(this.width);
    state.aseq(this.characterSpacing);
    state.aser(this.LineWidth);
    state.aseq(this.isItalic);
    state.asek(this.filling);
    state.asem(this.isStroked);
    state.asek(this.xvs());
    this.currentPattern = state;
    // An empty Tint() falls back to black.
    if (this.Tint() != Color.Empty)
      this.currentPattern.aseq(this.Tint());
    else
      this.currentPattern.aseq(Color.Black);
    this.currentPattern.asek(this.xvl());
    this.currentPattern.asek(this.xvu(), this, A_3);
    this.isClipped = false;
  }

  /// <summary>
  /// Follows one reference from key A_1 to a dictionary and resolves each entry's reference one
  /// level; a null A_0, missing key or non-dictionary gives an empty map.
  /// </summary>
  private Dictionary<string, object> ResolveEntries(
    PdfDictionary A_0,
    string A_1)
  {
    Dictionary<string, object> a = new Dictionary<string, object>();
    if (A_0 != null)
    {
      PdfObject2 entry = A_0.kjc(A_1);
      if (entry != null)
      {
        PdfDictionary dictionary;
        if (entry is PdfReference)
          dictionary = (entry as PdfReference).amal() as PdfDictionary;
        else
          dictionary = entry as PdfDictionary;
        if (dictionary != null)
        {
          foreach (KeyValuePair<PdfName2, PdfObject2> current in dictionary.Entries())
          {
            if (current.Value is PdfReference)
              a.Add(current.Key.aeem(), (current.Value as PdfReference).amal());
            else
              a.Add(current.Key.aeem(), current.Value);
          }
        }
      }
    }
    return a;
  }

  /// <summary>
  /// Same one-level resolution as ResolveEntries, on A_0's own entries; Add throws if two keys give
  /// the same string.
  /// </summary>
  private Dictionary<string, object> ResolveAllEntries(
    PdfDictionary A_0)
  {
    Dictionary<string, object> dictionary = new Dictionary<string, object>();
    if (A_0 != null)
    {
      foreach (KeyValuePair<PdfName2, PdfObject2> current in A_0.Entries())
      {
        if (current.Value is PdfReference)
          dictionary.Add(current.Key.aeem(), (current.Value as PdfReference).amal());
        else
          dictionary.Add(current.Key.aeem(), current.Value);
      }
    }
    return dictionary;
  }
}
