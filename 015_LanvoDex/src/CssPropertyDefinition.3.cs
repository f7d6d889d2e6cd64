/*
 * Builds a typed value object for one property declaration by switching on the definition's
 * property kind and calling the constructor chosen for that kind. The caller passes the
 * declaration's token, its value tokens and the report document. The kind comes from
 * GetPropertyKind on the definition, not from the tokens. The token and the value list go straight
 * to the chosen constructor, and only the Content kind also gets the document. Kinds listed in the
 * group at the end of the switch, and any kind with no case, end in UnexpectedTokenException
 * raised with the declaration token.
 */
using System.Collections.Generic;

internal abstract partial class CssPropertyDefinition
{
    private partial class TypedCssProperty<T> : CssPropertyDefinition
        where T : CssProperty
    {
        /// <summary>
        /// Maps one declaration to its parsed value object. The switch tests the result of
        /// GetPropertyKind(), not T, so each case picks the concrete type from the property kind
        /// alone. Every path either builds a new object or throws. Nothing is cached here, so two
        /// calls with the same kind give two separate instances.
        /// </summary>
        public override CssProperty ComputeValue(
            Token token,
            System.Collections.Generic.IList<Token> values,
            ReportDocument document
        )
        {
            // GetPropertyKind() is read once per call, and its value alone picks the branch.
            // Neither the token nor the values are looked at here, so two declarations with
            // different value tokens but the same kind reach the same constructor. ComputeValue
            // writes no fields, so one call on a definition cannot change what a later call on it
            // returns.
            switch (GetPropertyKind())
            {
                // Each case matches one exact enum value and returns at once, so the order of the
                // case lines does not change which branch runs. For example, a definition whose
                // kind is PageBreakBefore returns new PageBreakBeforeProperty(token, values) here
                // and never reaches any later label.
                case LanvoDex.General.Paper.Css.Model.PropertyType.PageBreakBefore:
                    return new PageBreakBeforeProperty(token, values);
                // Every label names PropertyType by its full namespace path, so no using directive
                // is needed for the model namespace. If that namespace is renamed, every label in
                // this switch must change with it.
                case LanvoDex.General.Paper.Css.Model.PropertyType.MarginTop:
                    return new MarginTopProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopStyle:
                    return new BorderTopStyleProperty(token, values);
                // C# rejects a switch that has the same case label twice, so each kind can be
                // bound to at most one constructor in this method. Adding a case for a kind that
                // is already listed, including one in the throwing group at the end, fails to
                // build until the old label is removed.
                case LanvoDex.General.Paper.Css.Model.PropertyType.StringSet:
                    return new StringSetProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderCollapse:
                    return new BorderCollapseProperty(token, values);
                // The values list is passed on unchanged and unchecked. Nothing here tests its
                // count or contents, so an empty list or a null reference reaches the constructor
                // as it is, and that constructor decides whether the declaration is accepted.
                case LanvoDex.General.Paper.Css.Model.PropertyType.PaddingBottom:
                    return new PaddingBottomProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextTransform:
                    return new TextTransformProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeStyle:
                    return new MarqueeStyleProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.CaptionSide:
                    return new CaptionSideProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextEmphasisColor:
                    return new TextEmphasisColorProperty(token, values);
                // Worked trace: for a Widows definition the switch lands here and returns a
                // WidowsProperty built from the token and list the caller passed in. No other
                // constructor is called, and nothing in this class is changed.
                case LanvoDex.General.Paper.Css.Model.PropertyType.Widows:
                    return new WidowsProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.GridColumnAlign:
                    return new GridColumnAlignProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.AlignContent:
                    return new AlignContentProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderStyle:
                    return new BorderStyleShorthand(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageWidth:
                    return new BorderImageWidthProperty(token, values);
                // The type chosen for a kind is whatever this line constructs, and its name need
                // not repeat the kind's name. When you trace how a kind is parsed, follow the
                // constructor call written here rather than looking for a type named after the
                // kind.
                case LanvoDex.General.Paper.Css.Model.PropertyType.BoxShadow:
                    return new BoxShadowProperty2(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextOverflow:
                    return new TextOverflowProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.SpeakNumeral:
                    return new SpeakNumeralProperty(token, values);
                // No try block surrounds these constructor calls. An exception thrown while a
                // constructor reads its values therefore passes out of ComputeValue unchanged to
                // the caller. This method neither returns a fallback nor turns such a failure into
                // UnexpectedTokenException.
                case LanvoDex.General.Paper.Css.Model.PropertyType.FontFamily:
                    return new FontFamilyProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.FontLanguageOverride:
                    return new FontLanguageOverrideProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Outline:
                    return new BorderProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Cursor:
                    return new CursorProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderWidth:
                    return new BorderWidthProperty2(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TabSize:
                    return new TabSizeProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.ColumnWidth:
                    return new ColumnWidthProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.ColumnCount:
                    return new ColumnCountProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Clip:
                    return new ClipProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.ImageResolution:
                    return new ImageResolutionProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.PageBreakAfter:
                    return new PageBreakAfterProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDirection:
                    return new AnimationDirectionProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.GridRow:
                    return new GridRowProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialAfterAdjust:
                    return new DropInitialAfterAdjustProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.FitPosition:
                    return new FitPositionProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Fit:
                    return new FitProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Quotes:
                    return new QuotesProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationLine:
                    return new TextDecorationLineProperty(token, values);
                // The declared return type is CssProperty, so every type built in these cases must
                // derive from CssProperty for the return to compile, whether its name ends in
                // Parser, Shorthand, Declaration or Value. The caller sees the result only through
                // that base type.
                case LanvoDex.General.Paper.Css.Model.PropertyType.Border:
                    return new BorderParser(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderLeft:
                    return new BorderLeftShorthand(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Animation:
                    return new AnimationParser(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextSpaceCollapse:
                    return new TextSpaceCollapseProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Clear:
                    return new ClearProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageRepeat:
                    return new BorderImageRepeatProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundOrigin:
                    return new BackgroundOriginProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderLeftColor:
                    return new BorderLeftColorValue(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.MinHeight:
                    return new MinHeightProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Bottom:
                    return new BottomProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TargetName:
                    return new TargetNameProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Rest:
                    return new RestProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TargetPosition:
                    return new TargetPositionProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderRightColor:
                    return new BorderRightColorProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.MinWidth:
                    return new MinWidthProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationStyle:
                    return new TextDecorationStyleProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialBeforeAdjust:
                    return new DropInitialBeforeAdjustProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.ListStyle:
                    return new ListStyleProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderImage:
                    return new BackgroundProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.RestBefore:
                    return new RestBeforeProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.MarginRight:
                    return new MarginRightProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.FontStretch:
                    return new FontStretchProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.FlexGrow:
                    return new FlexGrowProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.FontStyle:
                    return new FontStyleProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.LineStackingRuby:
                    return new LineStackingRubyProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextOrientation:
                    return new TextOrientationProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.GridColumnSizing:
                    return new GridColumnSizingProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantEastAsian:
                    return new FontVariantEastAsianProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeLoop:
                    return new MarqueeLoopProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.RubySpan:
                    return new RubySpanProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.MarginBottom:
                    return new MarginBottomProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BreakAfter:
                    return new BreakAfterProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkLevel:
                    return new BookmarkLevelProperty(token, values);
                // A kind is matched by value, not by position. BorderColor reaches this line
                // whether its label sits first or last in the switch, and BorderColorProperty gets
                // exactly the arguments the caller supplied, with no change made in between.
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderColor:
                    return new BorderColorProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDuration:
                    return new AnimationDurationProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomStyle:
                    return new BorderBottomStyleValue(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialValue:
                    return new DropInitialValueProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.OverflowX:
                    return new OverflowXProperty2(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Overflow:
                    return new OverflowXProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.ObjectPosition:
                    return new ObjectPositionProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialBeforeAlign:
                    return new DropInitialBeforeAlignProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.ImeMode:
                    return new ImeModeProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Pitch:
                    return new PitchProperty2(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.AlignItems:
                    return new AlignItemsProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.ListStylePosition:
                    return new ListStylePositionProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.GridCell:
                    return new GridCellProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.FontSizeAdjust:
                    return new FontSizeAdjustProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialAfterAlign:
                    return new DropInitialAfterAlignProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.GridColumnSpan:
                    return new GridColumnSpanProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageOutset:
                    return new BorderImageOutsetProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.SpeakAs:
                    return new SpeakAsProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.NavIndex:
                    return new NavIndexProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.NavRight:
                    return new NavRightProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.CounterReset:
                    return new CounterResetProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.SpeakPunctuation:
                    return new SpeakPunctuationProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.PaddingRight:
                    return new PaddingRightProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.LetterSpacing:
                    return new LetterSpacingProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.PitchRange:
                    return new PitchRangeProperty(token, values);
                // Columns, like every other case, is built once and returned directly. Nothing
                // here runs a further step on the result, so any parsing for this kind must happen
                // inside the constructor or later in the caller.
                case LanvoDex.General.Paper.Css.Model.PropertyType.Columns:
                    return new ColumnsParser(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.NavLeft:
                    return new NavLeftProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextCombineHorizontal:
                    return new TextCombineHorizontalProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.OverflowY:
                    return new OverflowYProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth:
                    return new MaxWidthProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.OutlineStyle:
                    return new OutlineStyleDeclaration(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Pause:
                    return new PauseProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextEmphasis:
                    return new BackgroundProperty2(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.AnimationPlayState:
                    return new AnimationPlayStateProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRuleWidth:
                    return new ColumnRuleWidthProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.OverflowWrap:
                    return new OverflowWrapProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TransformStyle:
                    return new TransformStyleProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.LineStacking:
                    return new LineStackingProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantAlternates:
                    return new FontVariantAlternatesProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundImage:
                    return new BackgroundImageProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.ColumnFill:
                    return new ColumnFillProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.PagePolicy:
                    return new PagePolicyProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.PageBreakInside:
                    return new PageBreakProperty(token, values);
                // Shorthand-style kinds such as Flex are treated like single-value kinds here: one
                // constructor gets the whole value list. Any splitting into parts is left to the
                // constructed type, not to this switch.
                case LanvoDex.General.Paper.Css.Model.PropertyType.Flex:
                    return new FlexDeclaration(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.FloatOffset:
                    return new FloatOffsetProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.ZIndex:
                    return new ZIndexProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.GridRowSizing:
                    return new GridRowSizingProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BackfaceVisibility:
                    return new BackfaceVisibilityProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundRepeat:
                    return new BackgroundRepeatProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomWidth:
                    return new BorderBottomWidthProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.OutlineOffset:
                    return new OutlineOffsetProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TableLayout:
                    return new TableLayoutProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.OverflowStyle:
                    return new OverflowStyleProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.LineBreak:
                    return new LineBreakProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextUnderlinePosition:
                    return new TextUnderlinePositionProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Color:
                    return new ColorProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.HangingPunctuation:
                    return new HangingPunctuationDeclaration(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationColor:
                    return new TextDecorationColorProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.VoiceFamily:
                    return new VoiceFamilyProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.FlexShrink:
                    return new FlexShrinkProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRuleStyle:
                    return new ColumnRuleStyleProperty(token, values);
                // The token handed to each constructor is the same declaration token that the
                // default branch gives to UnexpectedTokenException. A built value and a rejected
                // kind therefore both receive one and the same source token from this method.
                case LanvoDex.General.Paper.Css.Model.PropertyType.Padding:
                    return new PaddingProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TransitionDelay:
                    return new TransitionDelayProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TransitionDuration:
                    return new TransitionDurationProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialSize:
                    return new DropInitialSizeProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantLigatures:
                    return new FontVariantLigaturesProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TransformOrigin:
                    return new TransformOriginProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Right:
                    return new RightProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.ListStyleImage:
                    return new ListStyleImageProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRule:
                    return new ColumnRuleProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomLeftRadius:
                    return new BorderBottomLeftRadiusProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Hyphens:
                    return new HyphensProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Top:
                    return new TopProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.AnimationTimingFunction:
                    return new AnimationTimingFunctionProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSlice:
                    return new BorderImageSliceProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderTop:
                    return new BorderTopProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Bleed:
                    return new BleedProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.CueBefore:
                    return new CueBeforeProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkTarget:
                    return new BookmarkTargetProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.RestAfter:
                    return new RestAfterProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextAlignLast:
                    return new TextAlignLastProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.CounterIncrement:
                    return new CounterIncrementDeclaration(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.MaxHeight:
                    return new MaxHeightProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.GridRowAlign:
                    return new GridRowAlignProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderRadius:
                    return new BorderRadiusProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextWrap:
                    return new TextWrapProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.VoiceDuration:
                    return new VoiceDurationProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkLabel:
                    return new BookmarkLabelProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextAlign:
                    return new TextAlignProperty2(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.MarqueePlayCount:
                    return new MarqueePlayCountProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.MarginLeft:
                    return new MarginLeftProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.GridFlow:
                    return new GridFlowProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.PlayDuring:
                    return new PlayDuringProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.JustifyContent:
                    return new JustifyContentProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BreakInside:
                    return new BreakInsideProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.SpeechRate:
                    return new SpeechRateDeclaration(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderRight:
                    return new BorderRightProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Speak:
                    return new SpeakProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.AlignmentAdjust:
                    return new AlignmentAdjustProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.WordWrap:
                    return new WordWrapProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundPosition:
                    return new BackgroundPositionProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Resize:
                    return new ResizeProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Icon:
                    return new IconProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TargetNew:
                    return new TargetNewProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.WritingMode:
                    return new TextAlignProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomRightRadius:
                    return new BorderBottomRightRadiusProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Transition:
                    return new TransitionShorthandProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.MoveTo:
                    return new MoveToDeclaration(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.FlexDirection:
                    return new FlexDirectionProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.OutlineWidth:
                    return new OutlineWidthProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomColor:
                    return new BorderBottomColorProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderRightStyle:
                    return new BorderRightStyleProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.PauseBefore:
                    return new PauseBeforeProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BreakBefore:
                    return new BreakBeforeProperty(token, values);
                // A newly added PropertyType member with no case here still builds. It falls to
                // default and throws at run time with the declaration token, so supporting a kind
                // means adding a case line like this one, placed above the throwing group.
                case LanvoDex.General.Paper.Css.Model.PropertyType.Margin:
                    return new MarginProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Src:
                    return new SrcProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Azimuth:
                    return new AzimuthProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.FontWeight:
                    return new FontWeightProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Richness:
                    return new RichnessProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.GridRows:
                    return new GridRowsProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.GridRowSpan:
                    return new GridRowSpanDeclaration(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Stress:
                    return new StressProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.VerticalAlign:
                    return new VerticalAlignProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Width:
                    return new WidthProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Perspective:
                    return new PerspectiveProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.PaddingLeft:
                    return new PaddingLeftProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.SpeakHeader:
                    return new SpeakHeaderProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Elevation:
                    return new ElevationProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Size:
                    return new SizeProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.EmptyCells:
                    return new EmptyCellsProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDelay:
                    return new AnimationDelayProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.CueAfter:
                    return new CueAfterProperty(token, values);
                // Content is the only case that passes document on to its constructor. For every
                // other kind the document argument is not used by this method, so a null document
                // matters here only when the kind is Content.
                case LanvoDex.General.Paper.Css.Model.PropertyType.Content:
                    return new ContentProperty2(token, values, document);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottom:
                    return new BorderBottomProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.NavUp:
                    return new NavUpProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundClip:
                    return new BackgroundClipProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Target:
                    return new TargetProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.RubyOverhang:
                    return new RubyOverhangProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantPosition:
                    return new FontVariantPositionProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.AnimationFillMode:
                    return new AnimationFillModeProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.WhiteSpace:
                    return new WhiteSpaceProperty2(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Display:
                    return new DisplayDeclaration(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Position:
                    return new PositionProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderLeftStyle:
                    return new BorderLeftStyleProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantCaps:
                    return new FontVariantCapsProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Float:
                    return new FloatProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.RotationPoint:
                    return new RotationPointProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.GridTemplate:
                    return new GridTemplateProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Visibility:
                    return new VisibilityProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.ColumnSpan:
                    return new ColumnSpanProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.PerspectiveOrigin:
                    return new PerspectiveOriginProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.AnimationIterationCount:
                    return new AnimationIterationCountValue(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Left:
                    return new LeftProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Height:
                    return new HeightProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationSkip:
                    return new TextDecorationSkipProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.LineHeight:
                    return new LineHeightProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundColor:
                    return new BackgroundColorProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRuleColor:
                    return new ColumnRuleColorProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.FlexBasis:
                    return new FlexBasisProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.LineStackingStrategy:
                    return new LineStackingStrategyProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextEmphasisStyle:
                    return new TextEmphasisStyleProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.WordSpacing:
                    return new WordSpacingProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.ObjectFit:
                    return new ObjectFitProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextEmphasisPosition:
                    return new TextEmphasisPositionProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextHeight:
                    return new TextHeightProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.InlineBoxAlign:
                    return new InlineBoxAlignProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeDirection:
                    return new MarqueeDirectionDeclaration(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.FontVariant:
                    return new FontVariantParser(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderRightWidth:
                    return new BorderRightWidthProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopWidth:
                    return new BorderTopWidthProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.WordBreak:
                    return new WordBreakProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Orphans:
                    return new OrphansProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.GridColumn:
                    return new GridColumnProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkState:
                    return new BookmarkStateProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.AlignSelf:
                    return new AlignSelfProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.RubyAlign:
                    return new RubyAlignProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.RubyPosition:
                    return new RubyPositionProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.LineStackingShift:
                    return new LineStackingShiftProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Crop:
                    return new CropProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.UnicodeBidi:
                    return new UnicodeBidiProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.ColumnGap:
                    return new ColumnGapProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.FlexWrap:
                    return new FlexWrapProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.ImageOrientation:
                    return new ImageOrientationProperty(token, values);
                // Worked trace: for an Order definition the switch returns a new OrderProperty. A
                // second call on the same definition with the same arguments returns another
                // OrderProperty, because each branch runs its constructor afresh.
                case LanvoDex.General.Paper.Css.Model.PropertyType.Order:
                    return new OrderProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopLeftRadius:
                    return new BoxShadowProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopRightRadius:
                    return new BorderTopRightRadiusProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextDecoration:
                    return new BackgroundProperty3(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Opacity:
                    return new OpacityProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BoxSizing:
                    return new BoxSizingProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopColor:
                    return new BorderTopColorProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderSpacing:
                    return new BorderSpacingProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.PauseAfter:
                    return new PauseAfterProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BaselineShift:
                    return new BaselineShiftProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.PaddingTop:
                    return new PaddingTopDeclaration(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.FontSize:
                    return new FontSizeProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Marks:
                    return new MarksDeclaration(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextIndent:
                    return new TextIndentProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.GridColumns:
                    return new GridColumnsProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.NavDown:
                    return new NavDownProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantNumeric:
                    return new FontVariantNumericProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TransitionProperty:
                    return new TransitionPropertyValue(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.FlexFlow:
                    return new FlexFlowProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.AnimationName:
                    return new AnimationNameProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Font:
                    return new FontProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextJustify:
                    return new TextJustifyProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Cue:
                    return new CueProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.AlignmentBaseline:
                    return new AlignmentBaselineProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.DominantBaseline:
                    return new DominantBaselineProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderLeftWidth:
                    return new BorderLeftWidthProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Background:
                    return new BackgroundProperty4(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Volume:
                    return new VolumeProperty2(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextShadow:
                    return new TextShadowProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.ListStyleType:
                    return new ListStyleTypeProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundAttachment:
                    return new BackgroundAttachmentProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSource:
                    return new BorderImageSourceProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeSpeed:
                    return new MarqueeSpeedProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.OutlineColor:
                    return new OutlineColorProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Rotation:
                    return new RotationProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Transform:
                    return new TransformProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundSize:
                    return new BackgroundSizeProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.VoiceBalance:
                    return new VoiceBalanceProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.Direction:
                    return new DirectionProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TextCombineMode:
                    return new TextCombineModeProperty(token, values);
                case LanvoDex.General.Paper.Css.Model.PropertyType.TransitionTimingFunction:
                    return new TransitionTimingFunctionProperty(token, values);
                // These stacked labels have no body of their own and share the block that ends in
                // the throw below. A definition of any of these kinds behaves exactly as one with
                // no case at all. To support one of them, its label must be taken out of this
                // group before a case of its own is added, because a label cannot appear twice.
                case LanvoDex.General.Paper.Css.Model.PropertyType.VoicePitch:
                case LanvoDex.General.Paper.Css.Model.PropertyType.VoiceRange:
                case LanvoDex.General.Paper.Css.Model.PropertyType.VoiceRate:
                case LanvoDex.General.Paper.Css.Model.PropertyType.VoiceStress:
                case LanvoDex.General.Paper.Css.Model.PropertyType.VoiceVolume:
                case LanvoDex.General.Paper.Css.Model.PropertyType.BoxDecorationBreak:
                // Default catches every kind not matched above, including any PropertyType member
                // added later. No path in this switch returns null: each branch either returns a
                // new object or throws.
                default:
                    // The exception carries the declaration token, so the error points at the
                    // declaration whose kind has no value type here. Worked trace: a VoiceRate
                    // definition matches the label above, skips every constructor and throws here
                    // with the token the caller passed, even if that token is null.
                    throw new UnexpectedTokenException(token);
            }
        }
    }
}
