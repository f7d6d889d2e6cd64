/*
 * Wraps a lazily created CellFillStyle for a sheet element and routes its fill kind, colors and
 * transparency to the solid, pattern, texture or gradient sub-object that matches the current
 * kind. Every write, and every read that goes through Details, calls DetachTarget, which clears a
 * link on the target when it is a CellFormat12 or Book2. Members that read the details field
 * directly (HasFill, TransparencyPercent, PeekDetails) neither create the style nor detach the
 * target. CopyFrom copies visibility and fill settings but keeps this instance's owner and target.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System;
using System.Drawing;

internal class FillFormat2
{
    private SheetModel owner;
    internal object target;
    private bool visible;
    /// <summary>
    /// Created on first access through Details or by CopyFrom; while it is null,
    /// TransparencyPercent reports 100 and ignores writes.
    /// </summary>
    private CellFillStyle details;

    internal SheetModel Owner
    {
        get
        {
            return this.owner;
        }
    }

    internal FillFormat2(SheetModel owner, object target)
    {
        this.owner = owner;
        this.target = target;
    }

    internal bool HasFill
    {
        get
        {
            // Only Texture, Pattern and Gradient count; Solid, None, Automatic and a null style
            // all give false.
            return this.details != null && this.details.aksp() == FillKind.Texture || (this.details != null && this.details.aksp() == FillKind.Pattern) || (this.details != null && this.details.aksp() == FillKind.Gradient);
        }
    }

    internal void DetachTarget()
    {
        // A target of any other type is left untouched.
        if (this.target is CellFormat12)
        {
            ((CellFormat12)this.target).atye((object)null);
        }
        else
        {
            if (!(this.target is Book2))
                return;
            ((Book2)this.target).nyb((object)null);
        }
    }

    internal void Reset()
    {
        this.DetachTarget();
    }

    public Color ForeColor
    {
        get
        {
            if (this.Details.aksp() == FillKind.Pattern)
            {
                return this.Details.aksx().aaly();
            }
            if (this.Details.aksp() == FillKind.Solid)
            {
                return this.Details.aksq().atwd();
            }
            return Color.Empty;
        }
        set
        {
            // Runs first so that a None or Automatic fill becomes Solid and the color below lands
            // in the solid branch; an existing Pattern kind is kept.
            this.FillType = ChangeKind.Custom;
            if (this.Details.aksp() == FillKind.Pattern)
            {
                this.Details.aksx().aalz(value);
            }
            else if (this.Details.aksp() == FillKind.Solid)
            {
                this.Details.aksq().atwc(value);
            }
            this.DetachTarget();
        }
    }

    public Color BackColor
    {
        get
        {
            if (this.Details.aksp() == FillKind.Solid)
            {
                return this.Details.aksq().atwa();
            }
            if (this.Details.aksp() == FillKind.Pattern)
            {
                return this.Details.aksx().aamb();
            }
            return Color.Empty;
        }
        set
        {
            // Same ordering as ForeColor: the solid or pattern kind is settled before the color is
            // stored.
            this.FillType = ChangeKind.Custom;
            if (this.Details.aksp() == FillKind.Solid)
            {
                this.Details.aksq().atwb(value);
            }
            else if (this.Details.aksp() == FillKind.Pattern)
            {
                this.Details.aksx().aalx(value);
            }
            this.DetachTarget();
        }
    }

    public ChangeKind FillType
    {
        get
        {
            if (this.Details.aksp() == FillKind.None)
                return ChangeKind.None;
            return this.Details.aksp() == FillKind.Automatic ? ChangeKind.Automatic : ChangeKind.Custom;
        }
        set
        {
            if (value == ChangeKind.None)
            {
                this.Details.aksq(FillKind.None);
            }
            else if (value == ChangeKind.Automatic)
            {
                this.Details.aksq(FillKind.Automatic);
            }
            else if (value == ChangeKind.Custom && (this.Details.aksp() == FillKind.None || this.Details.aksp() == FillKind.Automatic))
            {
                // Reached only when the current kind is None or Automatic; an existing Solid,
                // Pattern, Texture or Gradient kind is left unchanged.
                this.Details.aksq(FillKind.Solid);
            }
            this.DetachTarget();
        }
    }

    public bool Visible
    {
        get
        {
            return this.visible;
        }
        set
        {
            this.visible = value;
        }
    }

    public CellFillStyle Details
    {
        get
        {
            if (this.details == null)
                this.details = new CellFillStyle((object)this, this.owner.apjq().fev());
            // Detaches on every access, so even reading ForeColor or BackColor clears the target's
            // link.
            this.DetachTarget();
            return this.details;
        }
    }

    internal int TransparencyPercent
    {
        get
        {
            // 100 is the default when there is no style or the kind is not Solid, Texture or
            // Pattern, which makes Transparency read as 0.
            int num = 100;
            if (this.details != null)
            {
                if (this.details.aksp() == FillKind.Solid)
                    num = this.details.aksq().atwf();
                else if (this.details.aksp() == FillKind.Texture)
                    num = this.details.aksw().afph();
                else if (this.details.aksp() == FillKind.Pattern)
                    num = this.details.aksx().aamd();
            }
            return num;
        }
        set
        {
            // Writes made before the style exists are dropped instead of creating it.
            if (this.details == null)
                return;
            if (this.details.aksp() == FillKind.Solid)
                this.details.aksq().atwc(value);
            else if (this.details.aksp() == FillKind.Texture)
            {
                this.details.aksw().afpi(value);
            }
            else if (this.details.aksp() == FillKind.Pattern)
            {
                this.details.aksx().aalx(value);
            }
        }
    }

    public double Transparency
    {
        get
        {
            return Math.Round((100 - this.TransparencyPercent) / 100.0, 2);
        }
        set
        {
            if (value < 0.0 || value > 1.0)
                throw new FormulaException3(ErrorCode.InvalidArgument, CellsColor.b(string.Empty, 14));
            // Truncates toward zero: 0.333 gives (int)33.3 = 33, so percent is 67, and the getter
            // then reads back (100 - 67) / 100 = 0.33.
            int percent = 100 - (int)(value * 100.0);
            this.TransparencyPercent = percent;
            // For a Gradient kind the percent setter above stores nothing, so the same percent is
            // applied to each entry of the gradient's list; a null or empty list leaves it
            // unchanged.
            if (this.details == null || this.details.aksp() != FillKind.Gradient)
                return;
            GradientFill2 gradient = this.details.aksv();
            if (gradient.ihd() == null || gradient.ihd().Count <= 0)
                return;
            int index = 0;
            while (index < gradient.ihd().Count)
            {
                gradient.ihd().aamh(index).atxp(percent);
                ++index;
            }
        }
    }

    internal CellFillStyle PeekDetails()
    {
        return this.details;
    }

    internal void CopyFrom(FillFormat2 source)
    {
        this.visible = source.visible;
        // A new style bound to this instance is built and filled from the source's, so this
        // instance gets its own style object; the target is not copied.
        if (source.details != null)
        {
            this.details = new CellFillStyle((object)this, this.owner.apjq().fev());
            this.details.aksq(source.details);
        }
        else
            this.details = (CellFillStyle)null;
    }
}
