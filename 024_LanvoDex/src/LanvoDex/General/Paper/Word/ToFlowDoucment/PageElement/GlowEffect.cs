/*
 * A glow shape effect that is always enabled and reports its type as Glow. Apply passes the group,
 * this effect and the inherited iec to EffectApplier.ᜀ. Color and Radius are plain stored values
 * with no checks, so a caller must set them before Apply for the glow to use them.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    /// <summary>
    /// Glow effect.
    /// </summary>
    internal class GlowEffect:sprᷝ
    {
        private EffectColor color;

        private double radius;

        /// <summary>
        /// The single-argument constructor uses Emu as the unit.
        /// </summary>
        internal GlowEffect(RenderSettings A_0):
            this(A_0, PsUnits.Emu)
        {}

        internal GlowEffect(RenderSettings A_0, PsUnits A_1):
            base(A_0, A_1)
        {}

        /// <summary>
        /// Returns whatever EffectApplier.ᜀ produces, without changing this effect.
        /// </summary>
        public override ChartShapeGroup Apply(ChartShapeGroup A_0)
        {
            return EffectApplier.ᜀ(A_0, this, iec);
        }

        public override bool IsEnabled
        {
            get
            {
                return true;
            }
        }

        public override DmlShapeEffectType EffectType
        {
            get
            {
                return DmlShapeEffectType.Glow;
            }
        }

        internal EffectColor Color
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
            }
        }

        /// <summary>
        /// Gets or sets a value specifing radius of glow added after blur radius.
        /// </summary>
        internal double Radius
        {
            get
            {
                return this.radius;
            }
            set
            {
                this.radius = value;
            }
        }
    }
}
