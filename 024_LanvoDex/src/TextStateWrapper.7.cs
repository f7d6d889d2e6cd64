/*
 * Wraps an ITextState held by LayerStateBase and forwards every property read to it through
 * InnerState. Each property setter first writes the value into the inner state and then calls lia
 * with PdfNamedAction.b("", num), where num is a different integer for each property. Font and
 * FallbackFont are read-only here. CloneState clones the inner state and wraps the result in a new
 * TextStateWrapper.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class TextStateWrapper : LayerStateBase, ITextState
    {
        /// <summary>
        /// Creates a fresh LayerTextState for the given layer type and makes it the inner state.
        /// </summary>
        public TextStateWrapper(LanvoDex.General.Render.ViewLayer.LayerType layerType)
            : base(new LayerTextState(layerType))
        {
        }

        /// <summary>
        /// Wraps an existing state as the inner state, for example the clone produced by
        /// CloneState.
        /// </summary>
        public TextStateWrapper(ITextState state)
            : base(state)
        {
        }

        public double HorizontalScale
        {
            get
            {
                return InnerState.HorizontalScale;
            }
            set
            {
                // The value is stored before lia runs, so whatever lia triggers already sees the
                // new HorizontalScale; the other setters keep this same order.
                int num = 1;

                InnerState.HorizontalScale = value;

                lia(PdfNamedAction.b("", num));
            }
        }

        public double CharacterSpacing
        {
            get
            {
                return InnerState.CharacterSpacing;
            }
            set
            {
                int num = 7;

                InnerState.CharacterSpacing = value;

                lia(PdfNamedAction.b("", num));
            }
        }

        public double WordSpacing
        {
            get
            {
                return InnerState.WordSpacing;
            }
            set
            {
                int num = 9;

                InnerState.WordSpacing = value;

                lia(PdfNamedAction.b("", num));
            }
        }

        public FillStyle FillStyle
        {
            get
            {
                return InnerState.FillStyle;
            }
            set
            {
                int num = 0;

                InnerState.FillStyle = value;

                lia(PdfNamedAction.b("", num));
            }
        }

        public double Leading
        {
            get
            {
                return InnerState.Leading;
            }
            set
            {
                int num = 10;

                InnerState.Leading = value;

                lia(PdfNamedAction.b("", num));
            }
        }

        public TextRenderingMode RenderingMode
        {
            get
            {
                return InnerState.RenderingMode;
            }
            set
            {
                int num = 12;

                InnerState.RenderingMode = value;
                // Same pattern with 12: the inner state is updated first, then lia is called.
                lia(PdfNamedAction.b("", num));
            }
        }

        public double Rise
        {
            get
            {
                return InnerState.Rise;
            }
            set
            {
                int num = 17;

                InnerState.Rise = value;

                lia(PdfNamedAction.b("", num));
            }
        }

        public double FontSize
        {
            get
            {
                return InnerState.FontSize;
            }
            set
            {
                int num = 16;

                InnerState.FontSize = value;

                lia(PdfNamedAction.b("", num));
            }
        }

        /// <summary>
        /// Font and FallbackFont have no setters, so they change only through the inner state
        /// itself, and that path skips the lia call.
        /// </summary>
        public FontInfo Font
        {
            get
            {
                return InnerState.Font;
            }
        }

        public FontInfo FallbackFont
        {
            get
            {
                return InnerState.FallbackFont;
            }
        }

        public object Tag
        {
            get
            {
                return InnerState.Tag;
            }
            set
            {
                int num = 15;

                // Any object, including null, is stored as is; the only extra step is the lia call
                // with 15.
                InnerState.Tag = value;

                lia(PdfNamedAction.b("", num));
            }
        }

        /// <summary>
        /// The cast runs on every access, so lhz() must return an ITextState or each property
        /// throws InvalidCastException.
        /// </summary>
        private ITextState InnerState
        {
            get
            {
                return (ITextState)lhz();
            }
        }

        public override object CloneState()
        {
            // Clone returns object, so its result is cast back to ITextState before being passed
            // to the wrapping constructor.
            ITextState state = (ITextState)InnerState.Clone();
            return new TextStateWrapper(state);
        }
    }
