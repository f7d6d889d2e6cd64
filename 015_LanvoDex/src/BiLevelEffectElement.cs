/*
 * Applies a two-level colour effect: Transform turns each colour into black or white depending on
 * whether its ᜃ value falls below a threshold taken from Effects. Render and Draw first pass their
 * arguments to a wa helper built from gld. Render then also writes the Effects value, reduced by
 * 0.01, to the object returned by A_0.ᜁ().
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;
using LanvoDex.General.Paper.Base;

internal class BiLevelEffectElement : ChartSourceBase, ColorChoice
    {
        private BaselineKind effects = new BaselineKind();
        public BiLevelEffectElement(ChartSourceSettings A_0)
            : base(A_0)
        {
        }

        public BaselineKind Effects
        {
            get
            {
                return effects;
            }
            set
            {
                this.effects = value;
            }
        }

        public override void Render(sprᩕ A_0, FileFormat A_1, ColorItem A_2)
        {
            ColorChoice a = new wa(this.gld);
            a.ᜀ(A_0, A_1, A_2);
            A_0.ᜁ().ᜀ(((float)this.Effects.ᜀ()) - 0.01f);
        }

        public override void Draw(ShapePath A_0, ColorItem A_1)
        {
            ColorChoice a = new wa(this.gld);
            a.ᜀ(A_0, A_1);
            base.Draw(A_0, A_1);
        }

        [System.Runtime.CompilerServices.SpecialName]
        DmlEffectOrder ColorChoice.ᜀ()
        {
            return DmlEffectOrder.BiLevelEffect;
        }

        protected override BorderSegment Transform(BorderSegment A_0, ColorItem A_1)
        {
            // Threshold on a 0–255 scale; for example, an Effects value of 0.5 becomes 127.5
            // before conversion to int.
            int a = MathHelper.TruncateToInt(255 * this.Effects.ᜀ());
            Color2 b = A_0.ᜀ();
            Color2 c;
            // Values strictly below the threshold become black and equal or higher values become
            // white; b.ᜁ() is carried over unchanged as the first component.
            if (b.ᜃ() < a)
            {
                c = new Color2(b.ᜁ(), 0, 0, 0);
            }
            else
            {
                c = new Color2(b.ᜁ(), 255, 255, 255);
            }
            return new BorderSegment(c);
        }
    }
