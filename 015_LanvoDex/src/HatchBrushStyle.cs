/*
 * Holds a hatch-pattern fill made of a hatch style plus foreground and background colour values.
 * Create resolves both colours against the evaluation context and builds an sprὟ from them.
 * Measure returns only the resolved background. Both colour getters create a default
 * NamedColorValue on demand, so they never return null, and Clone copies each value through Clone.
 */
using System.Drawing.Drawing2D;

internal class HatchBrushStyle : Fill2, IAbilityVisitor
    {
        #region variables******
        private CssValue foreground;
        private CssValue background;
        /// <summary>
        /// Left unset, this is the enum's zero value, HatchStyle.Horizontal.
        /// </summary>
        private HatchStyle hatch;
        #endregion***************
        #region properties*********
        public HatchStyle Hatch
        {
            get
            {
                return hatch;
            }
            set
            {
                this.hatch = value;
            }
        }
        public CssValue Foreground
        {
            get
            {
                // Reading the property allocates the default, so a null assigned through the
                // setter is replaced on the next read.
                if (this.foreground == null)
                {
                    foreground = new NamedColorValue();
                }
                return this.foreground;
            }
            set
            {
                this.foreground = value;
            }
        }
        public CssValue Background
        {
            get
            {
                if (this.background == null)
                {
                    background = new NamedColorValue();
                }
                return this.background;
            }
            set
            {
                this.background = value;
            }
        }
        #endregion****************
        #region methods***********
        public override sprᾪ Create(EvaluationContext A_0)
        {
            Color2 a = this.ComputeBackground(A_0);
            Color2 b = this.ComputeForeground(A_0);
            // Background is passed before foreground.
            sprὟ c = new sprὟ(this.Hatch, a, b);
            return c;
        }
        private Color2 ComputeBackground(EvaluationContext A_0)
        {
            return this.Background.ᜀ(A_0.ᜈ(), A_0.ᜇ());
        }
        private Color2 ComputeForeground(EvaluationContext A_0)
        {
            return this.Foreground.ᜀ(A_0.ᜈ(), A_0.ᜇ());
        }
        public override void Apply(CssValue A_0)
        {
            // The same value is applied to the background first and then the foreground.
            this.Background.ᜅ(A_0);
            this.Foreground.ᜅ(A_0);
        }
        void IAbilityVisitor.Apply(CssValue A_0)
        {
            ((Fill2)this).Apply(A_0);
        }
        public override Fill2 Clone()
        {
            HatchBrushStyle a = new HatchBrushStyle();
            a.Hatch = this.Hatch;
            // Reading through the getters means a missing colour is cloned as a fresh default
            // NamedColorValue.
            a.Foreground = this.Foreground.Clone();
            a.Background = this.Background.Clone();
            return a;
        }
        public override Color2 Measure(EvaluationContext A_0)
        {
            Color2 a = this.ComputeBackground(A_0);
            return a;
        }
        #endregion*************
    }
