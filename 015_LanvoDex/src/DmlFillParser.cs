/*
 * Turns one fill element of a drawing-markup XML stream into a fill object (solid, gradient,
 * pattern, picture, group or none), dispatching on the element's local name in Parse. Every helper
 * reads through the shared Reader that Parse installs with SetReader, so Parse must be the entry
 * point. Attributes of an element are read first, and only then do loops walk its children,
 * handing each child to a sub-parser or to SkipElement. Colours go to the lazily built ColorFill
 * parser and picture effects to the lazily built TileFill parser. Missing or unknown attribute
 * values fall back to fixed defaults instead of failing.
 */
using System.Collections;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class DmlFillParser : ActionBase, ITransformer
    {
        /// <summary>
        /// Built on first use by the ColorFill getter; serves solid fills, pattern colours and
        /// every gradient stop.
        /// </summary>
        private ChartElementProperties _colorFill;
        /// <summary>
        /// Built on first use by the TileFill getter; used only to parse the effects inside a
        /// picture element.
        /// </summary>
        private IFactory2 _tileFill;

        public DmlFillParser(ActionContext context)
            :base(context)
        {
           
        }
        /// <summary>
        /// Lazy getter: the first read creates a PdfActionParser from this parser's context and
        /// keeps it. Later reads reuse the same instance. Assigning a replacement swaps the colour
        /// parser for all later parsing, and assigning null makes the next read build a fresh
        /// default again.
        /// </summary>
        public ChartElementProperties ColorFill
        {
            get
            {
                if (_colorFill == null)
                    _colorFill = new PdfActionParser(GetContext());
                return _colorFill;
            }
            set
            {
                _colorFill = value;
            }
        }
        /// <summary>
        /// Same lazy pattern as ColorFill, building a ChartElementReader on first read. It is
        /// reached only through ParseImageEffects, so documents without picture fills never create
        /// it.
        /// </summary>
        internal IFactory2 TileFill
        {
            get
            {
                if (_tileFill == null)
                    _tileFill = new ChartElementReader(GetContext());
                return _tileFill;
            }
            set
            {
                _tileFill = value;
            }
        }

        #region ITransformer 成员

        /// <summary>
        /// Entry point. It stores the reader before anything else because every private helper
        /// reads through Reader rather than taking a parameter. An element whose name matches none
        /// of the six fill kinds is skipped and yields null, so callers must accept a null result
        /// for unrecognised content.
        /// </summary>
        public EffectBase Parse(XmlContentReader reader)
        {
            SetReader(reader);
            switch (reader.LocalName)
            { 
                case CommonStyleConstStrings.BitmapFillType: return ParseBitmapFillTypeType();
                case CommonStyleConstStrings.GradientFillType: return ParseLinearLayoutType();
                case CommonStyleConstStrings.FilledRegionType:return ParseRegionType();
                case CommonStyleConstStrings.NoFillType:return ParseEmptyType();
                case CommonStyleConstStrings.PatternFillType: return ParseTileLayoutType();
                case CommonStyleConstStrings.SolidColorFillType: return ParseSolidFillType();
                default:
                    SkipElement();
                    return null;
            }
        }

        private ReferenceNode ParseSolidFillType()
        {
            // The solid fill is only a wrapper: the reader goes straight to ColorFill, whose
            // result becomes the target.
            ReferenceNode solidType = new ReferenceNode();
            solidType.Target = ColorFill.Parse(Reader);
            return solidType;
        }

        private StyleSet ParseTileLayoutType()
        { 
            StyleSet tileType = new StyleSet();
            // The hatch preset is an attribute of the pattern element itself, so it is read before
            // the loop moves the reader onto child elements.
            tileType.Hatching = GetHatchStyle();
            // Walks the pattern element's children. Each branch passes the reader on to ColorFill
            // or SkipElement, so the loop depends on those calls to move it forward. A repeated
            // foreground or background child overwrites the earlier colour, leaving the last one.
            while (Reader.IsStartElement(CommonStyleConstStrings.PatternFillElement))
            {
                switch (Reader.LocalName)
                { 
                    case CommonStyleConstStrings.ColorColorsType:
                        tileType.PrimaryStyle = ColorFill.Parse(Reader);
                        break;
                    case CommonStyleConstStrings.ColorBackgroundType:
                        tileType.SecondaryStyle = ColorFill.Parse(Reader);
                        break;
                    default:
                        SkipElement();
                        break;
                }
            }
            return tileType;
        }

        private EmptyStyle ParseEmptyType()
        {
            return new EmptyStyle();
        }

        private DefaultResolver ParseRegionType()
        {
            return new DefaultResolver();
        }

        private GradientTileFill ParseLinearLayoutType()
        {
            // Flip mode and rotate-with-shape are attributes of the gradient element, read before
            // the children are visited. An absent rotate attribute gives false.
            GradientTileFill linearType = new GradientTileFill();
            linearType.TileFlipMode = GetTileFlipMode();
            linearType.RotateWithShape = Reader.GetAttributeBool(CommonStyleConstStrings.RotateWithShape, false);
            while (Reader.IsStartElement(CommonStyleConstStrings.GradientFillElement))
            { 
                // Both the linear and the path child write to the same Transform property, so if
                // both appear, whichever comes later in the document wins. A second stop list
                // likewise replaces the first.
                switch (Reader.LocalName)
                {
                    case CommonStyleConstStrings.GradientStopsType:
                        linearType.Fills = ParseGradientStops();
                        break;
                    case CommonStyleConstStrings.LinearGradientType:
                        linearType.Transform = ParseLinearType();
                        break;
                    case CommonStyleConstStrings.PathGradientType:
                        linearType.Transform = ParsePathGradientType();
                        break;
                    case CommonStyleConstStrings.TileRectType:
                        linearType.Layout = ParseFillRect();
                        break;
                    default:
                        SkipElement();
                        break;
                }
            }
            return linearType;
        }
        private PathShadeFill ParsePathGradientType()
        { 
            // The path kind is read from the element's own attribute before its children are
            // walked. An absent or unrecognised value becomes Shape.
            PathShadeFill dmlPathGradient = new PathShadeFill();
            dmlPathGradient.ShadeType = GetPathType();
            while (Reader.IsStartElement(CommonStyleConstStrings.PathGradientElement))
            { 
                switch (Reader.LocalName)
                { 
                    // Only the fill-to rectangle child is kept. Any other child of the path
                    // element is skipped.
                    case CommonStyleConstStrings.FillToRectType:
                        dmlPathGradient.ShapeFill = ParseFillRect();
                        break;
                    default:
                        SkipElement();
                        break;
                }
            }
            return dmlPathGradient;
        }
        /// <summary>
        /// Shared by the tile rectangle, fill-to rectangle, source rectangle and stretch fill
        /// rectangle. Each of the four edges is read on its own and defaults to 0, so an element
        /// with only a left attribute of 5 yields left 5 and zero for top, right and bottom.
        /// </summary>
        private RectangleInsets2 ParseFillRect()
        {
            RectangleInsets2 fillRect = new RectangleInsets2();
            fillRect.Bottom = new ScaledValue(Reader.GetAttributeDouble(CommonStyleConstStrings.RectBottomAttr, 0d));
            fillRect.Top = new ScaledValue(Reader.GetAttributeDouble(CommonStyleConstStrings.RectTopAttr, 0d));
            fillRect.Left = new ScaledValue(Reader.GetAttributeDouble(CommonStyleConstStrings.RectLeftAttr, 0d));
            fillRect.Right = new ScaledValue(Reader.GetAttributeDouble(CommonStyleConstStrings.RectRightAttr, 0d));
            return fillRect;
        }
        private DmlPathShadeType GetPathType()
        {
            // A missing path attribute comes back as an empty string, matches no case and lands on
            // the default, as does any unknown value.
            switch (Reader.GetAttribute(CommonStyleConstStrings.PathAttr, string.Empty))
            {
                case CommonStyleConstStrings.ShapePathValue: return DmlPathShadeType.Shape;
                case CommonStyleConstStrings.CirclePathValue: return DmlPathShadeType.Circle;
                case CommonStyleConstStrings.RectanglePathValue: return DmlPathShadeType.Rectangle;
                default: return DmlPathShadeType.Shape;
            }
        }
        private ShapeFill ParseLinearType()
        { 
            ShapeFill linearType = new ShapeFill();
            // Both values come from attributes of the linear element, which has no children here.
            // A missing angle gives Angle(0) and a missing scaled flag gives false.
            linearType.Config = new Angle(Reader.GetAttributeDouble(CommonStyleConstStrings.Angle, 0d));
            linearType.IsVisible = Reader.GetAttributeBool(CommonStyleConstStrings.Scaled, false);
            return linearType;
        }
        /// <summary>
        /// Collects stops in document order. Non-stop children are skipped, and an empty stop list
        /// produces an empty ArrayList, not null.
        /// </summary>
        private ArrayList ParseGradientStops()
        {
            ArrayList gradientStops = new ArrayList();
            while (Reader.IsStartElement(CommonStyleConstStrings.GradientStopsElement))
            {
                switch (Reader.LocalName)
                {
                    case CommonStyleConstStrings.GradientStopType:
                        gradientStops.Add(ParseGradientStop());
                        break;
                    default:
                        SkipElement();
                        break;
                }
            }
            return gradientStops;
        }
        private ChartData ParseGradientStop()
        {
            ChartData gradientStop = new ChartData();
            // The position is read first, while the reader is still on the stop element. Only then
            // is the reader handed to ColorFill, because reading attributes after that call would
            // look wherever ColorFill left the reader. A stop with no position gets 0.
            gradientStop.Size = new ScaledValue(Reader.GetAttributeDouble(CommonStyleConstStrings.PositionAttr, 0d));
            gradientStop.Format = ColorFill.Parse(Reader);
            return gradientStop;
        }
        private DmlTileFlipMode GetTileFlipMode()
        {
            // Used by both gradient fills and picture tiles. An absent flip attribute, or any
            // value outside the four listed, maps to None.
            switch (Reader.GetAttribute(CommonStyleConstStrings.Flip, string.Empty))
            {
                case CommonStyleConstStrings.FlipNoneValue: return DmlTileFlipMode.None;
                case CommonStyleConstStrings.XValue: return DmlTileFlipMode.Horizontal;
                case CommonStyleConstStrings.YValue: return DmlTileFlipMode.Vertical;
                case CommonStyleConstStrings.XYValue: return DmlTileFlipMode.HorizontalAndVertical;
                default: return DmlTileFlipMode.None;
            }
        }
        private BoxLayout ParseBitmapFillTypeType()
        {
            BoxLayout imageType = new BoxLayout();
            // The opacity attribute is read as an int and cast to uint. It defaults to 0 when
            // absent, and a negative value such as -1 would wrap to 4294967295 under the unchecked
            // cast.
            imageType.SetOpacity((uint)Reader.GetAttributeInt(CommonStyleConstStrings.OpacityAttr, 0));
            imageType.SetIsClipped(Reader.GetAttributeBool(CommonStyleConstStrings.ClipAttr, false));
            // Picture element children: the image reference goes to SetFill and the source
            // rectangle to SetStroke. Stretch and tile both go to SetShadow, so when both appear
            // the later one replaces the earlier.
            while (Reader.IsStartElement(CommonStyleConstStrings.BitmapFillElement))
            { 
                switch (Reader.LocalName)
                { 
                    case CommonStyleConstStrings.ImageObjectType:
                        imageType.SetFill(ParseImageType());
                        break;
                    case CommonStyleConstStrings.SourceRectType:
                        imageType.SetStroke(ParseFillRect());
                        break;
                    case CommonStyleConstStrings.StretchType:
                        imageType.SetShadow(ParseStretchType());
                        break;
                    case CommonStyleConstStrings.TileType:
                        imageType.SetShadow(ParseTileType());
                        break;
                    default:
                        SkipElement();
                        break;
                }
            }
            return imageType;
        }
        private TileFillStyle ParseTileType()
        {
            TileFillStyle tileType = new TileFillStyle();
            // Every tile setting is an attribute of the tile element. Alignment and flip fall back
            // to TopLeft and None.
            tileType.Alignment = GetRectangleAlignment();
            tileType.FlipMode = GetTileFlipMode();
            // The offsets default to 1 when absent, while the scales default to 0. A tile giving
            // only a horizontal scale of 2 therefore gets OffsetX 1, OffsetY 1, ScaleX 2 and
            // ScaleY 0.
            tileType.OffsetX = new ScaledValue(Reader.GetAttributeDouble(CommonStyleConstStrings.Dx, 1d));
            tileType.OffsetY = new ScaledValue(Reader.GetAttributeDouble(CommonStyleConstStrings.Dy, 1d));
            tileType.ScaleX = Reader.GetAttributeDouble(CommonStyleConstStrings.ScaleX, 0d);
            tileType.ScaleY = Reader.GetAttributeDouble(CommonStyleConstStrings.ScaleY, 0d);
            return tileType;
        }
        private DmlRectangleAlignment GetRectangleAlignment()
        {
            // Maps the nine alignment tokens one to one. An empty or unknown value falls back to
            // TopLeft, the same as the first case.
            switch (Reader.GetAttribute(CommonStyleConstStrings.Algn, string.Empty))
            {
                case CommonStyleConstStrings.AlignTopLeftValue: return DmlRectangleAlignment.TopLeft;
                case CommonStyleConstStrings.AlignTopValue: return DmlRectangleAlignment.Top;
                case CommonStyleConstStrings.AlignTopRightValue: return DmlRectangleAlignment.TopRight;
                case CommonStyleConstStrings.AlignLeftValue: return DmlRectangleAlignment.Left;
                case CommonStyleConstStrings.AlignCenterValue: return DmlRectangleAlignment.Center;
                case CommonStyleConstStrings.AlignRightValue: return DmlRectangleAlignment.Right;
                case CommonStyleConstStrings.AlignBottomLeftValue: return DmlRectangleAlignment.BottomLeft;
                case CommonStyleConstStrings.AlignBottomValue: return DmlRectangleAlignment.Bottom;
                case CommonStyleConstStrings.AlignBottomRightValue: return DmlRectangleAlignment.BottomRight;
                default: return DmlRectangleAlignment.TopLeft;
            }
        }
        private ClippedLayer ParseStretchType()
        {
            ClippedLayer stretchType = new ClippedLayer();
            // Only the fill rectangle child is kept. A stretch element with no children leaves its
            // canvas unset on the returned layer.
            while (Reader.IsStartElement(CommonStyleConstStrings.StretchElement))
            {
                switch (Reader.LocalName)
                {
                    case CommonStyleConstStrings.FillRectType:
                        stretchType.SetCanvas(ParseFillRect());
                        break;
                    default:
                        SkipElement();
                        break;
                }
            }
            return stretchType;
        }
        private FillStyle3 ParseImageType()
        {
            FillStyle3 imageType = new FillStyle3();
            // All three attributes are read before ParseImageEffects, which moves the reader into
            // the children. A missing embed or link attribute is stored as an empty string, not
            // null.
            imageType.CompressionState = GetCompressionState();
            imageType.EmbedId = Reader.GetAttribute(CommonStyleConstStrings.EmbedAttr, string.Empty);
            imageType.LinkId = Reader.GetAttribute(CommonStyleConstStrings.LinkAttr, string.Empty);
            imageType.Effects = ParseImageEffects();
            return imageType;
        }
        private ArrayList ParseImageEffects()
        {
            ArrayList effects = new ArrayList();
            // The element name is captured before the loop because the reader's LocalName changes
            // as children are consumed. The loop keeps testing against the picture element's own
            // name.
            string localName = Reader.LocalName;
            while (Reader.IsStartElement(localName))
            {
                // Each child goes to TileFill. Children it returns null for are dropped, so the
                // list holds only parsed effects and may be empty.
                IEffectSink effect = TileFill.Parse(Reader);
                if (effect != null)
                    effects.Add(effect);
            }
            return effects;
        }
        private DmlCompressionState GetCompressionState()
        {
            // An absent or unrecognised compression value maps to Email, the same result as an
            // explicit Email token.
            switch (Reader.GetAttribute(CommonStyleConstStrings.CompressionStateAttr, string.Empty))
            {
                case CommonStyleConstStrings.EmailValue: return DmlCompressionState.Email;
                case CommonStyleConstStrings.ScreenValue: return DmlCompressionState.Screen;
                case CommonStyleConstStrings.PrintValue: return DmlCompressionState.Print;
                case CommonStyleConstStrings.HighQualityPrintValue: return DmlCompressionState.HighQualityPrint;
                case CommonStyleConstStrings.CompressionNoneValue: return DmlCompressionState.None;
                default: return DmlCompressionState.Email;
            }
        }
        private HatchStyle GetHatchStyle()
        {
            // Translates the pattern preset token into a System.Drawing.Drawing2D hatch style.
            // Most tokens map to the style with the matching name. A missing or unknown preset
            // falls back to Horizontal.
            switch (Reader.GetAttribute(CommonStyleConstStrings.PatternPresetAttr, string.Empty))
            {
                case CommonStyleConstStrings.HatchPercent05: return HatchStyle.Percent05;
                case CommonStyleConstStrings.HatchPercent10: return HatchStyle.Percent10;
                case CommonStyleConstStrings.HatchPercent20: return HatchStyle.Percent20;
                case CommonStyleConstStrings.HatchPercent25: return HatchStyle.Percent25;
                case CommonStyleConstStrings.HatchPercent30: return HatchStyle.Percent30;
                case CommonStyleConstStrings.HatchPercent40: return HatchStyle.Percent40;
                case CommonStyleConstStrings.HatchPercent50: return HatchStyle.Percent50;
                case CommonStyleConstStrings.HatchPercent60: return HatchStyle.Percent60;
                case CommonStyleConstStrings.HatchPercent70: return HatchStyle.Percent70;
                case CommonStyleConstStrings.HatchPercent75: return HatchStyle.Percent75;
                case CommonStyleConstStrings.HatchPercent80: return HatchStyle.Percent80;
                case CommonStyleConstStrings.HatchPercent90: return HatchStyle.Percent90;
                case CommonStyleConstStrings.HatchHorizontal: return HatchStyle.Horizontal;
                case CommonStyleConstStrings.HatchVertical: return HatchStyle.Vertical;
                case CommonStyleConstStrings.HatchLightHorizontal: return HatchStyle.LightHorizontal;
                case CommonStyleConstStrings.HatchLightVertical: return HatchStyle.LightVertical;
                case CommonStyleConstStrings.HatchDarkHorizontal: return HatchStyle.DarkHorizontal;
                case CommonStyleConstStrings.HatchDarkVertical: return HatchStyle.DarkVertical;
                case CommonStyleConstStrings.HatchNarrowHorizontal: return HatchStyle.NarrowHorizontal;
                case CommonStyleConstStrings.HatchNarrowVertical: return HatchStyle.NarrowVertical;
                case CommonStyleConstStrings.HatchDashedHorizontal: return HatchStyle.DashedHorizontal;
                case CommonStyleConstStrings.HatchDashedVertical: return HatchStyle.DashedVertical;
                case CommonStyleConstStrings.HatchCross: return HatchStyle.Cross;
                case CommonStyleConstStrings.HatchBackwardDiagonal: return HatchStyle.BackwardDiagonal;
                case CommonStyleConstStrings.HatchForwardDiagonal: return HatchStyle.ForwardDiagonal;
                case CommonStyleConstStrings.HatchLightDownwardDiagonal: return HatchStyle.LightDownwardDiagonal;
                case CommonStyleConstStrings.HatchLightUpwardDiagonal: return HatchStyle.LightUpwardDiagonal;
                case CommonStyleConstStrings.HatchDarkDownwardDiagonal: return HatchStyle.DarkDownwardDiagonal;
                case CommonStyleConstStrings.HatchDarkUpwardDiagonal: return HatchStyle.DarkUpwardDiagonal;
                case CommonStyleConstStrings.HatchWideDownwardDiagonal: return HatchStyle.WideDownwardDiagonal;
                case CommonStyleConstStrings.HatchWideUpwardDiagonal: return HatchStyle.WideUpwardDiagonal;
                case CommonStyleConstStrings.HatchDashedDownwardDiagonal: return HatchStyle.DashedDownwardDiagonal;
                case CommonStyleConstStrings.HatchDashedUpwardDiagonal: return HatchStyle.DashedUpwardDiagonal;
                case CommonStyleConstStrings.HatchDiagonalCross: return HatchStyle.DiagonalCross;
                case CommonStyleConstStrings.HatchSmallCheckerBoard: return HatchStyle.SmallCheckerBoard;
                case CommonStyleConstStrings.HatchLargeCheckerBoard: return HatchStyle.LargeCheckerBoard;
                case CommonStyleConstStrings.HatchSmallGrid: return HatchStyle.SmallGrid;
                case CommonStyleConstStrings.HatchLargeGrid: return HatchStyle.Cross;
                case CommonStyleConstStrings.HatchDottedGrid: return HatchStyle.DottedGrid;
                case CommonStyleConstStrings.HatchSmallConfetti: return HatchStyle.SmallConfetti;
                case CommonStyleConstStrings.HatchLargeConfetti: return HatchStyle.LargeConfetti;
                case CommonStyleConstStrings.HatchHorizontalBrick: return HatchStyle.HorizontalBrick;
                case CommonStyleConstStrings.HatchDiagonalBrick: return HatchStyle.DiagonalBrick;
                case CommonStyleConstStrings.HatchSolidDiamond: return HatchStyle.SolidDiamond;
                case CommonStyleConstStrings.HatchOutlinedDiamond: return HatchStyle.OutlinedDiamond;
                case CommonStyleConstStrings.HatchDottedDiamond: return HatchStyle.DottedDiamond;
                case CommonStyleConstStrings.HatchPlaid: return HatchStyle.Plaid;
                case CommonStyleConstStrings.HatchSphere: return HatchStyle.Sphere;
                case CommonStyleConstStrings.HatchWeave: return HatchStyle.Weave;
                case CommonStyleConstStrings.HatchDivot: return HatchStyle.Divot;
                case CommonStyleConstStrings.HatchShingle: return HatchStyle.Shingle;
                case CommonStyleConstStrings.HatchWave: return HatchStyle.Wave;
                case CommonStyleConstStrings.HatchTrellis: return HatchStyle.Trellis;
                case CommonStyleConstStrings.HatchZigZag: return HatchStyle.ZigZag;
                default: return HatchStyle.Horizontal;
            }
        }

        #endregion
    }
