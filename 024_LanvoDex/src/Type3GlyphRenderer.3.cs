/*
 * Paints glyph paths and turns color operators into renderer state. PaintPath and
 * FillAndStrokePath each build a pen from the current width, cap, join and miter settings. When
 * dashArgs is set, they run it through ParseDashArray and then ScaleDashPattern before drawing,
 * and they always reset the shared path afterwards. For colors, ResolveColorSpace names a color
 * space and ApplyColorOperands converts the operands to RGB or to a pattern brush. SetRgbColor
 * then writes the fill or stroke color into the color state and keeps that color's existing alpha.
 */
#pragma warning disable 1591, 0169, 0414, 0219, 1573
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Threading;
using LanvoDex.General.Render.ColorSpace;
using Convert = System.Convert;
#pragma warning restore 1591, 0169, 0414, 0219, 1573

internal partial class Type3GlyphRenderer : IDisposable, IDrawState {
    
    /// <summary>
    /// Strokes the current path only, with no fill. Errors during drawing are swallowed, so a bad
    /// path draws nothing and rendering continues.
    /// </summary>
    private void PaintPath(FillMode mode)  {
        Pen stroke = new Pen(GetStrokeColor());
        stroke.Width = LineWidth;
        stroke.StartCap = lineCap;
        stroke.EndCap = lineCap;
        stroke.LineJoin = lineJoin;
        stroke.MiterLimit = miterLimit;
        if (dashArgs != null) {
            ApplyDashStyle(stroke);
        }
        if (GetPath() != null) {
            try {
                if (GetPath().PointCount != 0) {
                    // A two-point path whose bounds equal RectangleF.Empty (position and size all
                    // zero) is drawn as a filled circle one pen width across, so the degenerate
                    // segment still leaves a visible dot.
                    if (GetPath().GetBounds() == RectangleF.Empty && 
                            GetPath().PointCount == 2) {
                        // Convert.ToInt32 rounds to the nearest integer, with halves going to
                        // even, so 2.5 becomes 2 and 3.5 becomes 4.
                        int size = Convert.ToInt32(GetPath().PathPoints[0].X);
                        int point = Convert.ToInt32(GetPath().PathPoints[0].Y);
                        Rectangle rectange = new Rectangle(size, point, Convert.ToInt32(
                                stroke.Width), Convert.ToInt32(stroke.Width));
                        using (SolidBrush brush = new SolidBrush(stroke.Color)) {
                            GetGraphics().FillEllipse(brush, rectange);
                        }
                    }
                    else {
                        GetPath().FillMode = mode;
                        GetGraphics().DrawPath(stroke, GetPath());
                    }
                }
            }
            catch (Exception) {
            }
            // The reset runs even after a caught exception, so the next path operator starts from
            // an empty path.
            GetPath().Reset();
        }
        stroke.Dispose();
    }
    
    /// <summary>
    /// Leaves the pen solid when ParseDashArray returns null, which happens when every gap in the
    /// pattern is zero.
    /// </summary>
    private void ApplyDashStyle(Pen stroke)  {
        float[] dashes = null;
        float phase = 0;
        ParseDashArray(ref dashes, ref phase);
        if (dashes != null) {
            ScaleDashPattern(dashes, phase, stroke);
        }
    }
    
    /// <summary>
    /// Reads dashArgs[0] as a bracketed list of lengths and dashArgs[1], when present, as the
    /// phase. It then removes zero-length gaps by merging the dashes around them, because GDI+ dash
    /// patterns cannot hold such gaps.
    /// </summary>
    private void ParseDashArray(ref float[] dashes, ref float phase)  {
        string[] parts = dashArgs[0].TrimStart(new char[] {
                '['}).TrimEnd(new char[] {
                ']'}).Replace("¿", " ").Split(new char[] {
                ' '});
        List<float> lengths = new List<float>();
        foreach (string part in parts) {
            if (part != "") {
                lengths.Add(float.Parse(part));
            }
        }
        // An odd count is made even by repeating the last length, so [3] becomes [3 3] and [3 2 1]
        // becomes [3 2 1 1].
        if (lengths.Count % 2 == 1) {
            lengths.Add(lengths[lengths.Count - 1]);
        }
        dashes = lengths.ToArray();
        if (dashArgs.Length == 2) {
            phase = float.Parse(dashArgs[1]);
        }
        else {
            phase = 0;
        }
        float[] pattern = dashes;
        float temp = 0;
        int i;
        // temp sums the gap entries at odd indexes. If it ends at zero, the pattern has no visible
        // gaps and the line is drawn solid.
        for (i = 0; i < pattern.Length; ++i) {
            if (i % 2 == 1) {
                temp = temp + pattern[i];
            }
        }
        float[] newLenths = null;
        i = 1;
        // Each zero gap is merged with its neighbours, so [2 0 3 1] becomes [5 1]. i is not
        // advanced after a merge because index i now holds the next gap, which must be checked
        // too. The condition stops before the last entry.
        while (i < pattern.Length - 1) {
            if (pattern[i] == 0) {
                newLenths = new float[pattern.Length - 2];
                float blend = pattern[i - 1] + pattern[i + 1];
                Array.Copy(pattern, 0, newLenths, 0, i - 1);
                newLenths[i - 1] = blend;
                if (i + 2 < pattern.Length) {
                    Array.Copy(pattern, i + 2, newLenths, i, newLenths.Length - i);
                }
                pattern = newLenths;
                continue;
            }
            i += 2;
        }
        // A zero final gap is handled separately. The last dash is added to the dash two places
        // before it and the phase grows by that dash. For example, [2 1 3 0] with phase 0 becomes
        // [5 1] with phase 3.
        if (pattern.Length > 0 && pattern[pattern.Length - 1] == 0 && temp != 0) {
            phase = phase + pattern[pattern.Length - 2];
            newLenths = new float[pattern.Length - 2];
            float kk = pattern[pattern.Length - 4] + pattern[pattern.Length - 2];
            Array.Copy(pattern, 0, newLenths, 0, pattern.Length - 4);
            newLenths[pattern.Length - 4] = kk;
            newLenths[newLenths.Length - 1] = pattern[pattern.Length - 3];
            pattern = newLenths;
        }
        if (temp == 0) {
            dashes = null;
        }
        else {
            dashes = pattern;
        }
    }
    
    /// <summary>
    /// Converts the parsed lengths into the units GDI+ expects, which are multiples of the pen
    /// width. The dashes array is changed in place.
    /// </summary>
    private void ScaleDashPattern(float[] dashes, float phase, Pen stroke)  {
        if (stroke.Width == 0) {
            // A zero-width pen is given the width of one device pixel in points, for example 0.75
            // at 96 DPI.
            stroke.Width = 72 / GetGraphics().DpiX;
        }
        PointF[] unitVector = {
                new PointF(0, 0), new PointF(0, stroke.Width)};
        // Transforms a vector one pen width long to find its length on the device. That length
        // decides whether thin lines need extra scaling.
        GetGraphics().Transform.TransformPoints(unitVector);
        float dxn = unitVector[0].X - unitVector[1].X;
        float dyn = unitVector[0].Y - unitVector[1].Y;
        float lengthOfUnitVector = 
                ((float)(Math.Sqrt(Math.Pow(dxn, 2) + Math.Pow(dyn, 2))));
        float hard = 72 / GetGraphics().DpiX;
        for (int i = 0; i < dashes.Length; ++i) {
            // Round and square caps reach into the gap, so one pen width is taken off each gap,
            // but never below zero.
            if (i % 2 == 1 && lineCap != LineCap.Flat) {
                if (dashes[i] - stroke.Width > 0) {
                    dashes[i] = dashes[i] - stroke.Width;
                }
                else {
                    dashes[i] = 0;
                }
            }
            // Worked example with an identity transform, a width of 2 and 96 DPI, so
            // lengthOfUnitVector is 2 and hard is 0.75. A dash of 6 becomes 3, and a zero entry
            // becomes 0.75.
            if (dashes[i] == 0) {
                dashes[i] = hard / (lengthOfUnitVector / stroke.Width);
            }
            else if (lengthOfUnitVector < hard) {
                dashes[i] = dashes[i] * (lengthOfUnitVector / stroke.Width) / hard;
            }
            else {
                dashes[i] = dashes[i] / stroke.Width;
            }
        }
        // Only round line caps give round dash caps. Square and triangle caps fall back to flat.
        DashCap dashCap = DashCap.Flat;
        if (lineCap == LineCap.Round) {
            dashCap = DashCap.Round;
        }
        stroke.DashPattern = dashes;
        stroke.DashOffset = phase;
        stroke.DashCap = dashCap;
    }
    
    /// <summary>
    /// Fills the current path and then strokes it with the same pen setup as PaintPath. The fill
    /// uses the tint color, unless no color space is set and a pattern brush is active.
    /// </summary>
    private void FillAndStrokePath(FillMode mode)  {
        Pen stroke = new Pen(GetStrokeColor());
        stroke.Width = LineWidth;
        stroke.StartCap = lineCap;
        stroke.EndCap = lineCap;
        stroke.LineJoin = lineJoin;
        stroke.MiterLimit = miterLimit;
        if (dashArgs != null) {
            ApplyDashStyle(stroke);
        }
        SolidBrush brush = new SolidBrush(Tint());
        if (GetPath() != null) {
            try {
                GetPath().FillMode = mode;
                if (GetColorState().ColorSpace == null && fillBrush != null) {
                    LinearGradientBrush lbrush = fillBrush as LinearGradientBrush;
                    if (lbrush != null) {
                        Matrix matrix = lbrush.Transform;
                        // Elements[4] is the horizontal translation. If the gradient's translation
                        // is smaller than the graphics', it is replaced with the difference, so 10
                        // against 50 gives 40.
                        if ((matrix.Elements[4] < graphics.Transform.Elements[
                                4])) {
                            lbrush.Transform = new Matrix(matrix.Elements[0], 
                                    matrix.Elements[1], matrix.Elements[2], 
                                    matrix.Elements[3], (
                                    graphics.Transform.Elements[4] - 
                                    matrix.Elements[4]), 
                                    matrix.Elements[5]);
                        }
                    }
                    graphics.FillPath(fillBrush, GetPath());
                }
                else {
                    GetGraphics().FillPath(brush, GetPath());
                }
                // The stroke is drawn after the fill, so the outline stays on top.
                GetGraphics().DrawPath(stroke, GetPath());
            }
            catch {
            }
            GetPath().Reset();
        }
        stroke.Dispose();
        brush.Dispose();
    }
    
    /// <summary>
    /// float.Parse here follows the current thread culture, so a decimal comma or point is read
    /// according to that culture.
    /// </summary>
    private void SetLineWidth(string[] operands)  {
        characterSpacing = float.Parse(operands[0]);
    }
    
    /// <summary>
    /// Removes every '/' and resolves the name against the page, local and form resources. Any
    /// failure returns null, which ApplyColorOperands treats as gray or as a pattern name.
    /// </summary>
    private PDFColorSpace ResolveColorSpace(string[] value)  {
        string csName = value[0];
        csName = csName.Replace("/", string.Empty);
        PDFColorSpace cs = null;
        try {
            cs = PDFColorSpace.Create(new PdfName2(csName), 
                    (PdfDictionary)Page.GetPage().GetResources(), resources, FormResources);
        }
        catch (Exception) {
        }
        return cs;
    }
    
    /// <summary>
    /// Handles three cases. In the first, the color space has an RGB base but the operand count is
    /// neither 3 nor 4, so the operands are taken as a pattern name and no color is set. In the
    /// second, there is no color space, so the operands are a pattern name or a single gray level.
    /// In the third, the color space converts the operand values.
    /// </summary>
    private void ApplyColorOperands(string[] values, string opName, PDFColorSpace cs)  {
        bool patternApplied = false;
        float[] rgb = new float[3];
        if (values.Length != 3 && values.Length != 4 && cs != null && 
                cs.BaseType == ColorSpaceType.RGB) {
            string patternOperand = string.Join("", values);
            if (patternOperand.Substring(0, 1) == "/") {
                string patternName = patternOperand.TrimStart(new char[] {
                        '/'});
                if (brushCache.ContainsKey(patternName)) {
                    fillBrush = brushCache[patternName].Clone() as Brush;
                }
                else {
                    SetFillPattern(patternName);
                }
            }
            return;
        }
        if ((cs == null)) {
            string operatorName = string.Join("", values);
            if (operatorName.Substring(0, 1) == "/") {
                string patternName = operatorName.TrimStart(new char[] {
                        '/'});
                if (brushCache.ContainsKey(patternName)) {
                    fillBrush = brushCache[patternName].Clone() as Brush;
                }
                else {
                    SetFillPattern(patternName);
                }
                if (fillBrush != null) {
                    return;
                }
                // When a named pattern produced no brush, the color falls back to white.
                rgb = new float[] {
                        1, 1, 1};
            }
            else {
                float[] values_orig = new float[values.Length];
                for (int i = 0; i < values.Length; i++) {
                    float.TryParse(values[i], out values_orig[i]);
                }
                // Only the first operand is used as gray, so "0.5" gives [0.5 0.5 0.5]. Text that
                // fails to parse counts as 0.
                rgb = new float[] {
                        values_orig[0], values_orig[0], values_orig[0]};
            }
        }
        else {
            CultureInfo orig = Thread.CurrentThread.CurrentCulture;
            // Switches to the invariant culture so that "0.5" always parses with '.' as the
            // decimal point. The original culture is restored further down.
            Thread.CurrentThread.CurrentCulture = 
                    CultureInfo.InvariantCulture;
            float[] colorsValue = new float[values.Length];
            for (int i = 0; i < values.Length; i++) {
                float.TryParse(values[i], out colorsValue[i]);
            }
            if (cs.ColorSpace != ColorSpaceType.RGB || colorsValue.Length == 1 || 
                    cs is CalRGBColor || cs.NumComponents == 2 || 
                    cs.NumComponents == 4) {
                rgb = cs.ToRGB(colorsValue);
            }
            else {
                // SetRgbColor reads index 2 as red, so plain RGB operands are stored in reverse
                // order.
                rgb[2] = colorsValue[0];
                rgb[1] = colorsValue[1];
                rgb[0] = colorsValue[2];
            }
            // Four operands ending in a /name set the base color first and then select the pattern
            // brush.
            if (values != null && values.Length == 4 && values[3][0] == '/') {
                SetRgbColor(opName, rgb);
                string patternName = values[3].TrimStart(new char[] {
                        '/'});
                if (brushCache.ContainsKey(patternName)) {
                    fillBrush = brushCache[patternName].Clone() as Brush;
                }
                else {
                    SetFillPattern(patternName);
                }
                patternApplied = true;
            }
            Thread.CurrentThread.CurrentCulture = orig;
        }
        if (!patternApplied) {
            SetRgbColor(opName, rgb);
        }
    }
    
    /// <summary>
    /// Reads colorsValue in blue, green, red order. Values of 1 or less are treated as fractions
    /// and scaled to 0–255, so 0.5 becomes 127 after the byte cast truncates it. Values above 1 are
    /// used as they are.
    /// </summary>
    private void SetRgbColor(string opName, float[] colorsValue)  {
        int a;
        float r;
        float g;
        float b;
        const int valueRage = 1;
        if (colorsValue[2] <= valueRage) {
            r = colorsValue[2] * 255;
        }
        else {
            r = colorsValue[2];
        }
        if (colorsValue[1] <= valueRage) {
            g = colorsValue[1] * 255;
        }
        else {
            g = colorsValue[1];
        }
        if (colorsValue[0] <= valueRage) {
            b = colorsValue[0] * 255;
        }
        else {
            b = colorsValue[0];
        }
        // Only "sc" sets the fill color, and every other operator name sets the stroke color. The
        // current alpha is kept, or 255 is used when the color is still Empty.
        if (opName == "sc") {
            if ((GetColorState().FillColor == Color.Empty)) {
                a = 255;
            }
            else {
                a = GetColorState().FillColor.A;
            }
            GetColorState().FillColor = Color.FromArgb(a, (byte)r, (byte)g, (byte)b);
        }
        else {
            if ((GetColorState().StrokeColor == Color.Empty)) {
                a = 255;
            }
            else {
                a = GetColorState().StrokeColor.A;
            }
            GetColorState().StrokeColor = Color.FromArgb(a, (byte)r, (byte)g, (byte)b);
        }
        return;
    }
}
