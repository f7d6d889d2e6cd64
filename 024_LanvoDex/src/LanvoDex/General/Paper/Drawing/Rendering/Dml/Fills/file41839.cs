#region Using Directives

using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

#endregion

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills
{
    #region GradientFill

    internal class GradientFill : DmlFill
    {
        #region Properties

        #region TileFlipMode

        public DmlTileFlipMode TileFlipMode
        {
            get
            {
                return this.tileFlipMode;
            }
            set
            {
                this.tileFlipMode = value;
            }
        }

        #region Member Variables

        private DmlTileFlipMode tileFlipMode;

        #endregion

        #endregion

        #region IsEnabled

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }
            set
            {
                this.isEnabled = value;
            }
        }

        #region Member Variables

        private bool isEnabled;

        #endregion

        #endregion

        #region Entries

        public ArrayList Entries
        {
            get
            {
                // Created on first read, so FirstStop and LastStop never see a null list. Every
                // entry must be a GradientStop, or the casts throw.
                if (entries == null)
                    entries = new ArrayList();

                return entries;
            }
            set
            {
                this.entries = value;
            }
        }

        #region Member Variables

        private ArrayList entries;

        #endregion

        #endregion

        #region Painter

        public GradientPainter Painter
        {
            get
            {
                // Defaults to a linear painter when none is set.
                if (painter == null)
                    painter = new LinearGradientPainter();

                return painter;
            }
            set
            {
                this.painter = value;
            }
        }

        #region Member Variables

        private GradientPainter painter;

        #endregion

        #endregion

        #region Transformer

        public FillTransform Transformer
        {
            get
            {
                if (transformer == null)
                    transformer = new FillTransform();

                return transformer;
            }
            set
            {
                this.transformer = value;
            }
        }

        #region Member Variables

        private FillTransform transformer;

        #endregion

        #endregion

        #region NeedsStartStop

        /// <summary>
        /// Returns true if the first color stop is not at offset 0.
        /// </summary>
        private bool NeedsStartStop
        {
            get
            {
                // The comparison is exact, so a first stop at 0.0001 still adds a start stop. An
                // empty list never needs one.
                if (FirstStop != null)
                    return FirstStop.Position.ToDouble() != 0d;

                return false;
            }
        }

        #endregion

        #region NeedsEndStop

        /// <summary>
        /// Returns true if the last color stop is not at offset 1.
        /// </summary>
        private bool NeedsEndStop
        {
            get
            {
                if (LastStop != null)
                    return LastStop.Position.ToDouble() != 1d;

                return false;
            }
        }

        #endregion

        #region FirstStop

        /// <summary>
        /// Gets the first color stop.
        /// </summary>
        private GradientStop FirstStop
        {
            get
            {
                if (Entries.Count == 0)
                    return null;

                return (GradientStop)Entries[0];
            }
        }

        #endregion

        #region LastStop

        /// <summary>
        /// Get the last color stop.
        /// </summary>
        private GradientStop LastStop
        {
            get
            {
                if (Entries.Count == 0)
                    return null;

                return (GradientStop)Entries[Entries.Count - 1];
            }
        }

        #endregion

        #endregion

        #region Methods

        #region CreateBrush

        public override PaintBrush CreateBrush(FillContext context)
        {
            RectangleF bounds = GetGradientBounds(context);

            GradientBrush brush = Painter.CreateBrush(bounds, context, IsEnabled);
            // The stops are null when there are no entries. The brush is then cast to WrapBrush,
            // so the painter must return one; TileFlipXY mirrors the gradient outside the bounds.
            brush.SetColorStops(GetColorStops(context));

            ((WrapBrush)brush).WrapMode = WrapMode.TileFlipXY;

            return brush;
        }

        #endregion

        #region Render

        public override void Render(RenderContext context)
        {
            foreach (GradientStop st in Entries)
                st.Color.Render(context);
        }

        #endregion

        #region Clone

        /// <summary>
        /// Creates a deep copy of this object.
        /// </summary>
        /// <returns>A deep copy of this object.</returns>
        public override DmlFill Clone()
        {
            GradientFill gf = new GradientFill();

            gf.IsEnabled = IsEnabled;
            gf.TileFlipMode = TileFlipMode;

            foreach (GradientStop st in Entries)
                gf.Entries.Add(st.Clone());

            // Reading these properties creates defaults, so the copy always holds a painter and a
            // transformer, even when this fill had none.
            gf.Painter = Painter.Clone();
            gf.Transformer = Transformer.Clone();

            return gf;
        }

        #endregion

        #region GetShape

        public override DmlColor GetShape(FillContext context)
        {
            return DmlColor.Empty;
        }

        #endregion

        #region GetGradientBounds

        /// <summary>
        /// Gets the linear gradient rectangle.
        /// </summary>
        /// <param name="context">The fill context to get the rectangle of.</param>
        /// <returns>The linear gradient rectangle.</returns>
        private RectangleF GetGradientBounds(FillContext context)
        {
            // Reads the field rather than the property, so the getter does not create a default
            // transformer; with none, the bounds pass through unchanged.
            if (transformer != null)
                return Transformer.TransformBounds(context.Bounds);

            return context.Bounds;
        }

        #endregion

        #region GetColorStops

        /// <summary>
        /// Gets the color stops of the gradient.
        /// </summary>
        /// <param name="context">The fill context.</param>
        /// <returns>The color stops, or null if there are no entries.</returns>
        private ColorStop[] GetColorStops(FillContext context)
        {
            if (Entries.Count == 0)
                return null;

            // The array holds one slot per entry plus one for each missing edge stop. Reversal
            // runs last so that edge stops are reversed along with the rest.
            ColorStop[] stops = CreateStopArray();

            FillEdgeStops(stops, context);
            FillStops(stops, context);
            ReverseColors(stops);

            return stops;
        }

        #endregion

        #region ReverseColors

        /// <summary>
        /// Reverses the colors of the stops if the painter requires it.
        /// </summary>
        /// <param name="stops">The color stops to adjust.</param>
        private void ReverseColors(ColorStop[] stops)
        {
            if (!Painter.IsReversed)
                return;

            // Each pair swaps colors but keeps its slot's position, so positions stay in ascending
            // order. With 5 stops, i runs 0, 1, 2 and the middle slot swaps with itself; with 4
            // stops, i runs 0, 1.
            for (int i = 0; i < stops.Length / 2f; i++)
            {
                DmlColor tmp = stops[i].Color;
                int j = stops.Length - 1 - i;
                stops[i] = new ColorStop(stops[j].Color, stops[i].Position);
                stops[j] = new ColorStop(tmp, stops[j].Position);
            }
        }

        #endregion

        #region CreateStopArray

        /// <summary>
        /// Creates the array for the color stops.
        /// </summary>
        /// <returns>The array for the color stops.</returns>
        private ColorStop[] CreateStopArray()
        {
            // Stops at 0.2 and 0.8 give 4 slots; stops at 0 and 1 give 2. A single stop at 0.5
            // gives 3, since it needs both edge stops.
            int count = Entries.Count;
            if (this.NeedsStartStop)
                count++;
            if (this.NeedsEndStop)
                count++;

            return new ColorStop[count];
        }

        #endregion

        #region FillStops

        /// <summary>
        /// Copies the color stops into the array, after the leading edge stop if there is one.
        /// </summary>
        /// <param name="stops">The array to save values to.</param>
        /// <param name="context">The fill context.</param>
        private void FillStops(ColorStop[] stops, FillContext context)
        {
            // Slot 0 is left for the leading edge stop. The last slot written is offset + Count -
            // 1, which leaves the final slot for the end stop when there is one.
            int offset = this.NeedsStartStop ? 1 : 0;

            for (int i = 0; i < Entries.Count; i++)
            {
                GradientStop st = (GradientStop)Entries[i];
                stops[offset + i] = st.ToColorStop(context.Theme, context.ColorMap);
            }
        }

        #endregion

        #region FillEdgeStops

        /// <summary>
        /// Adds the edge stops at the start and the end where they are needed.
        /// </summary>
        /// <param name="stops">The array to save values to.</param>
        /// <param name="context">The fill context.</param>
        private void FillEdgeStops(ColorStop[] stops, FillContext context)
        {
            // Edge stops repeat the colors of the first and last entries. This writes only slot 0
            // and the final slot, which FillStops leaves free.
            if (this.NeedsStartStop)
                stops[0] = FirstStop.ToColorStop(0f, context.Theme, context.ColorMap);

            if (this.NeedsEndStop)
                stops[stops.Length - 1] = LastStop.ToColorStop(1f, context.Theme, context.ColorMap);
        }

        #endregion

        #endregion
    }

    #endregion

    #region ColorAdjuster

    /// <summary>
    /// Adjusts the components of a color according to the brightness value.
    /// </summary>
    internal class ColorAdjuster : ColorModifier
    {
        #region ColorAdjuster

        public ColorAdjuster() { }

        #endregion

        #region ColorAdjuster

        public ColorAdjuster(Percentage value)
        {
            Value = value;
        }

        #endregion

        #region AdjustColor

        public override DmlColor AdjustColor(DmlColor color)
        {
            int a = Adjust(color.Component1);
            int b = Adjust(color.Component2);
            int c = Adjust(color.Component3);

            return new DmlColor(color.ColorType, a, b, c);
        }

        /// <summary>
        /// Adjusts a color component according to the brightness value.
        /// </summary>
        /// <param name="component">The component to adjust.</param>
        /// <returns>The adjusted component.</returns>
        private int Adjust(int component)
        {
            double linear = ColorMath.ToLinear(component);
            double brightness = Value.ToDouble();

            // Works in linear space. A positive value blends toward 1, so 0.2 at 0.5 gives 0.2 *
            // 0.5 + 0.5 = 0.6. Zero or a negative value scales toward 0, so 0.2 at -0.25 gives
            // 0.15, and zero leaves it unchanged.
            if (brightness > 0)
                linear = linear * brightness + (1 - brightness);
            else
                linear *= 1 + brightness;

            return ColorMath.FromLinear(linear);
        }

        #endregion

        #region Clone

        protected override ColorModifier Clone()
        {
            return new ColorAdjuster();
        }

        #endregion
    }

    #endregion

    #region AlphaModifier

    /// <summary>
    /// Scales one component of a color by the modifier value.
    /// </summary>
    internal class AlphaModifier : ColorModifier
    {
        #region AdjustColor

        public override DmlColor AdjustColor(DmlColor color)
        {
            // Only the second component changes; it is multiplied by the value and rounded, so 200
            // at 0.5 gives 100.
            return new DmlColor(
                color.ColorType,
                color.Component1,
                NumericHelper.Round(color.Component2 * Value.ToDouble()),
                color.Component3);
        }

        #endregion

        #region Clone

        protected override ColorModifier Clone()
        {
            return new AlphaModifier();
        }

        #endregion
    }

    #endregion
}
