/*
 * Builds an outer shadow for a group of shapes. ShadowOutline, wrapping an OffsetShadow made from
 * this instance, computes the shadow paths, and ColorSource resolves their color against the
 * render settings' parent context. The options' shadow mode then picks one of two ways to render
 * them: any mode other than Simple strokes each path and blurs the group with ShadowBuilder, while
 * Simple renders each path on its own through ShapeFactory.RenderScaled. ApplyEffect reads
 * renderSettings and ColorSource directly, so both must be set before it runs. The other members
 * store the shadow settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

internal partial class OuterShadowEffect : ShapeEffect
{
    /// <summary>
    /// Uses EMU units, the same unit ApplyEffect assumes for the blur radius.
    /// </summary>
    internal OuterShadowEffect(ShapeEffectOwner owner)
        : this(owner, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu)
    {
    }

    /// <summary>
    /// Sets zero offsets and stretch, 100000 for both scales, bottom alignment and rotation with
    /// the shape.
    /// </summary>
    internal OuterShadowEffect(ShapeEffectOwner owner, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits units)
        : base(owner, units)
    {
        this.offsetX = new Angle(0.0);
        this.alignment = LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom;
        this.offsetY = new Angle(0.0);
        this.stretch = new Angle(0.0);
        this.scaleX = new ScaleValue(100000.0);
        this.scaleY = new ScaleValue(100000.0);
        this.rotateWithShape = true;
    }

    public override ShapeGroup2 ApplyEffect(ShapeGroup2 group)
    {
        ShapeGroup2 outlines = null;
        IEnumerator pathEnumerator = null;
        // Paths are computed once from the input group, and both branches below draw this same
        // list.
        ShadowOutline outline = new ShadowOutline(new OffsetShadow(this, this.renderSettings.GetParentContext()));
        ArrayList paths = outline.GetPaths(group);
        // GetColor is called on ColorSource without a check, so a missing color source throws
        // here.
        ColorValue2 color = this.ColorSource().GetColor(this.renderSettings.GetParentContext(), null);
        ShapeGroup2 result = new ShapeGroup2();
        // Outside Simple mode the paths are stroked into one group and blurred as a whole, not
        // rendered one by one.
        if (this.renderSettings.GetOptions().GetShadowMode() != ShadowRenderMode.Simple)
        {
            outlines = new ShapeGroup2();
            IEnumerator enumerator = paths.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    PdfPath2 path = (PdfPath2)enumerator.Current;
                    // The float cast happens before dividing, so the width is a quarter of the
                    // blur radius: a radius of 40 gives a 10f pen.
                    path.SetPen(new PenDefinition(color, (float)this.BlurRadius() / 4));
                    // Round joins keep sharp corners from producing mitered spikes in the stroked
                    // outline.
                    path.GetPen().SetLineJoin(LineJoin.Round);
                    outlines.Add(path);
                }
            }
            finally
            {
                // Disposes the enumerator if it supports it, the same cleanup a foreach loop
                // performs.
                IDisposable disposable = enumerator as IDisposable;
                if(disposable != null)
                    disposable.Dispose();
            }
            ShadowBuilder builder = new ShadowBuilder(this.renderSettings);
            // The radius is cast to int before the EMU-to-pixel conversion, so 12700.9 becomes
            // 12700 and the fraction is dropped.
            builder.SetBlurRadius((double)UnitConverter.EmuToPixels((int)this.BlurRadius()));
            result.Add(builder.ApplyEffect(outlines));
        }
        else
        {
            for (pathEnumerator = paths.GetEnumerator(); pathEnumerator.MoveNext(); )
            {
                PdfPath2 path = (PdfPath2)pathEnumerator.Current;
                // Each path gets the unconverted EMU blur radius and the shared color.
                ContentElement element = ShapeFactory.RenderScaled(path, this.BlurRadius(), color, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu, false);
                result.Add(element);
            }
        }
        return result;
    }

    public override bool RequiresRasterization()
    {
        // Always true, so callers treat this shadow as needing rasterization.
        return true;
    }

    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType EffectType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.OuterShadow;
    }

    internal CellRow ColorSource()
    {
        return this.colorSource;
    }

    internal void SetColorSource(CellRow value)
    {
        this.colorSource = value;
    }

    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment Alignment()
    {
        return this.alignment;
    }

    internal void SetAlignment(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment value)
    {
        this.alignment = value;
    }

    /// <summary>
    /// ApplyEffect treats this value as EMU in both branches, whatever units were given to the
    /// constructor.
    /// </summary>
    internal double BlurRadius()
    {
        return this.blurRadius;
    }

    internal void SetBlurRadius(double value)
    {
        this.blurRadius = value;
    }

    /// <summary>
    /// ApplyEffect does not read the offset, distance, stretch, scale, alignment or rotation
    /// settings directly; OffsetShadow receives the whole instance.
    /// </summary>
    internal Angle OffsetX()
    {
        return this.offsetX;
    }

    internal void SetOffsetX(Angle value)
    {
        this.offsetX = value;
    }

    internal double Distance()
    {
        return this.distance;
    }

    internal void SetDistance(double value)
    {
        this.distance = value;
    }

    internal Angle OffsetY()
    {
        return this.offsetY;
    }

    internal void SetOffsetY(Angle value)
    {
        this.offsetY = value;
    }

    internal Angle Stretch()
    {
        return this.stretch;
    }

    internal void SetStretch(Angle value)
    {
        this.stretch = value;
    }

    internal ScaleValue ScaleX()
    {
        return this.scaleX;
    }

    internal void SetScaleX(ScaleValue value)
    {
        this.scaleX = value;
    }

    internal ScaleValue ScaleY()
    {
        return this.scaleY;
    }

    internal void SetScaleY(ScaleValue value)
    {
        this.scaleY = value;
    }

    internal bool RotateWithShape()
    {
        return this.rotateWithShape;
    }

    internal void SetRotateWithShape(bool value)
    {
        this.rotateWithShape = value;
    }
}
