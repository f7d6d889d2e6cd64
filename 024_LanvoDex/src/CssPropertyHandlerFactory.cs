using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal abstract partial class CssPropertyHandlerFactory
{
   private partial class TypedHandlerFactory<T0> : CssPropertyHandlerFactory where T0 : CssPropertyHandler
   {
      /// <summary>
      /// Maps the value returned by GetPropertyType to one concrete CssPropertyHandler and builds
      /// it from the caller's arguments. Each successful path builds a fresh object with new, so
      /// this method never hands the same handler instance to two calls, and it never returns null.
      /// A_0 and A_1 go to every constructor, while A_2 is passed only in the Content case. Any
      /// PropertyType without its own case ends in a ParseException built from A_0, so callers must
      /// expect that exception rather than a null result.
      /// </summary>
      public override CssPropertyHandler CreateHandler(CssTokenReader A_0, IList<CssTokenReader> A_1, CssContext A_2)
      {
         // The kind is read once into a local before the switch, so the choice of handler rests on
         // a single call to GetPropertyType on this factory instance.
         var propertyType = GetPropertyType();
         // Case labels are enum members, and C# rejects duplicate labels at compile time, so each
         // PropertyType reaches at most one section. The textual order of the cases has no effect
         // on which handler is built. To support another kind, add a case anywhere in the switch.
         // If that kind is among the stacked labels at the end, remove it from there first, or the
         // code will not compile.
         switch (propertyType)
         {
            // Every section has the same shape: construct a handler from A_0 and A_1, in that
            // argument order, and return it at once. The return ends the section, which C#
            // requires because a non-empty section may not fall through to the next label.
            case PropertyType.PageBreakBefore:
               return new PageBreakBeforeHandler(A_0, A_1);
            // For example, if GetPropertyType yields PropertyType.MarginTop, control skips the
            // PageBreakBefore label and enters this section. The caller then receives a
            // MarginTopHandler built from the A_0 and A_1 it passed in.
            case PropertyType.MarginTop:
               return new MarginTopHandler(A_0, A_1);
            case PropertyType.BorderTopStyle:
               return new BorderTopStyleHandler(A_0, A_1);
            case PropertyType.StringSet:
               return new StringSetHandler(A_0, A_1);
            case PropertyType.BorderCollapse:
               return new BorderCollapseHandler(A_0, A_1);
            // PaddingBottom is served by BottomPaddingValue rather than a type named after the
            // property. A search by handler name alone will miss this mapping, so find the handler
            // for a kind by its case label.
            case PropertyType.PaddingBottom:
               return new BottomPaddingValue(A_0, A_1);
            case PropertyType.TextTransform:
               return new TextTransformHandler(A_0, A_1);
            case PropertyType.MarqueeStyle:
               return new MarqueeStyleHandler(A_0, A_1);
            case PropertyType.CaptionSide:
               return new CaptionSideHandler(A_0, A_1);
            case PropertyType.TextEmphasisColor:
               return new TextEmphasisColorHandler(A_0, A_1);
            case PropertyType.Widows:
               return new WidowsHandler(A_0, A_1);
            // GridColumnAlign builds GridAlignValue, while GridRowAlign further down builds
            // GridRowAlignHandler, so the two align kinds do not share a type. A change to one
            // leaves the other's handler as it is.
            case PropertyType.GridColumnAlign:
               return new GridAlignValue(A_0, A_1);
            case PropertyType.AlignContent:
               return new AlignContentHandler(A_0, A_1);
            // BorderStyle, BorderWidth and BorderColor each have their own section. So do the
            // per-side forms such as BorderTopStyle and the per-side shorthands such as
            // BorderLeft. This method never routes one of these kinds to another kind's handler,
            // so each handler type is chosen by its exact PropertyType alone.
            case PropertyType.BorderStyle:
               return new BorderStyleHandler(A_0, A_1);
            case PropertyType.BorderImageWidth:
               return new BorderImageWidthHandler(A_0, A_1);
            case PropertyType.BoxShadow:
               return new BoxShadowHandler(A_0, A_1);
            case PropertyType.TextOverflow:
               return new TextOverflowHandler(A_0, A_1);
            case PropertyType.SpeakNumeral:
               return new SpeakNumeralHandler(A_0, A_1);
            case PropertyType.FontFamily:
               return new FontFamilyHandler(A_0, A_1);
            case PropertyType.FontLanguageOverride:
               return new FontLanguageOverrideHandler(A_0, A_1);
            // Outline and its parts OutlineStyle, OutlineWidth, OutlineColor and OutlineOffset are
            // separate sections spread through the switch. Their positions carry no meaning, since
            // the switch picks by value and not by order.
            case PropertyType.Outline:
               return new OutlineHandler(A_0, A_1);
            case PropertyType.Cursor:
               return new CursorHandler(A_0, A_1);
            case PropertyType.BorderWidth:
               return new BorderWidthHandler(A_0, A_1);
            case PropertyType.TabSize:
               return new TabSizeHandler(A_0, A_1);
            case PropertyType.ColumnWidth:
               return new ColumnWidthHandler(A_0, A_1);
            case PropertyType.ColumnCount:
               return new ColumnCountHandler(A_0, A_1);
            case PropertyType.Clip:
               return new ClipHandler(A_0, A_1);
            case PropertyType.ImageResolution:
               return new ImageResolutionHandler(A_0, A_1);
            case PropertyType.AnimationDirection:
               return new AnimationDirectionHandler(A_0, A_1);
            case PropertyType.GridRow:
               return new GridRowHandler(A_0, A_1);
            case PropertyType.DropInitialAfterAdjust:
               return new DropInitialAfterAdjustHandler(A_0, A_1);
            case PropertyType.Quotes:
               return new QuotesHandler(A_0, A_1);
            case PropertyType.Fit:
               return new FitHandler(A_0, A_1);
            case PropertyType.TextDecorationLine:
               return new TextDecorationLineHandler(A_0, A_1);
            case PropertyType.BorderLeft:
               return new BorderLeftHandler(A_0, A_1);
            // The Animation shorthand and each of its parts (Direction, Duration, PlayState,
            // TimingFunction, Delay, FillMode, IterationCount and Name) are mapped independently.
            // Changing which handler serves one of them touches only that one section.
            case PropertyType.Animation:
               return new AnimationHandler(A_0, A_1);
            case PropertyType.TextSpaceCollapse:
               return new TextSpaceCollapseHandler(A_0, A_1);
            case PropertyType.Clear:
               return new ClearHandler(A_0, A_1);
            case PropertyType.BorderImageRepeat:
               return new BorderImageRepeatHandler(A_0, A_1);
            case PropertyType.RubyPosition:
               return new RubyPositionHandler(A_0, A_1);
            case PropertyType.BackgroundOrigin:
               return new BackgroundOriginHandler(A_0, A_1);
            case PropertyType.BorderLeftColor:
               return new BorderLeftColorHandler(A_0, A_1);
            case PropertyType.MinHeight:
               return new MinHeightHandler(A_0, A_1);
            case PropertyType.Bottom:
               return new BottomHandler(A_0, A_1);
            // TargetName builds TargetNameBuilder, whereas Target, TargetNew and TargetPosition
            // build types ending in Handler. Look up this one by its case label.
            case PropertyType.TargetName:
               return new TargetNameBuilder(A_0, A_1);
            case PropertyType.Rest:
               return new RestHandler(A_0, A_1);
            case PropertyType.TargetPosition:
               return new TargetPositionHandler(A_0, A_1);
            case PropertyType.TextDecorationStyle:
               return new TextDecorationStyleHandler(A_0, A_1);
            case PropertyType.BorderRightColor:
               return new BorderRightColorHandler(A_0, A_1);
            case PropertyType.MinWidth:
               return new MinWidthHandler(A_0, A_1);
            case PropertyType.DropInitialBeforeAdjust:
               return new DropInitialBeforeAdjustHandler(A_0, A_1);
            // ListStyle builds ListStyleHandler and ListStyleType builds ListStyleTypeHandler.
            // ListStylePosition and ListStyleImage build ListPositionValue and ListImageValue, so
            // the four list kinds do not follow one naming pattern.
            case PropertyType.ListStyle:
               return new ListStyleHandler(A_0, A_1);
            case PropertyType.BorderImage:
               return new BorderImageHandler(A_0, A_1);
            case PropertyType.RestBefore:
               return new RestBeforeHandler(A_0, A_1);
            case PropertyType.MarginRight:
               return new MarginRightHandler(A_0, A_1);
            case PropertyType.FontStretch:
               return new FontStretchHandler(A_0, A_1);
            case PropertyType.FlexGrow:
               return new FlexGrowHandler(A_0, A_1);
            case PropertyType.FontStyle:
               return new FontStyleHandler(A_0, A_1);
            case PropertyType.LineStackingRuby:
               return new LineStackingRubyHandler(A_0, A_1);
            case PropertyType.TextOrientation:
               return new TextOrientationHandler(A_0, A_1);
            case PropertyType.GridColumnSizing:
               return new GridColumnSizingHandler(A_0, A_1);
            case PropertyType.FontVariantEastAsian:
               return new FontVariantEastAsianHandler(A_0, A_1);
            case PropertyType.MarqueeLoop:
               return new MarqueeLoopHandler(A_0, A_1);
            case PropertyType.RubySpan:
               return new RubySpanHandler(A_0, A_1);
            case PropertyType.MarginBottom:
               return new MarginBottomHandler(A_0, A_1);
            // The Break kinds (BreakBefore, BreakAfter, BreakInside) and the PageBreak kinds are
            // distinct PropertyType values with distinct handler types. This method does not map
            // one family onto the other, so PageBreakAfter always yields PageBreakAfterHandler and
            // never BreakAfterHandler.
            case PropertyType.BreakAfter:
               return new BreakAfterHandler(A_0, A_1);
            case PropertyType.BookmarkLevel:
               return new BookmarkLevelHandler(A_0, A_1);
            case PropertyType.BorderColor:
               return new BorderColorHandler(A_0, A_1);
            case PropertyType.AnimationDuration:
               return new AnimationDurationHandler(A_0, A_1);
            case PropertyType.BorderBottomStyle:
               return new BorderBottomStyleHandler(A_0, A_1);
            // DropInitialValue builds DropInitialValueProperty. The other DropInitial kinds
            // (AfterAdjust, BeforeAdjust, BeforeAlign, AfterAlign and Size) build types ending in
            // Handler.
            case PropertyType.DropInitialValue:
               return new DropInitialValueProperty(A_0, A_1);
            // Overflow, OverflowX and OverflowY have their own handlers, as do OverflowWrap and
            // OverflowStyle further down. The Overflow case builds only OverflowHandler and does
            // not construct the axis handlers.
            case PropertyType.OverflowX:
               return new OverflowXHandler(A_0, A_1);
            case PropertyType.Overflow:
               return new OverflowHandler(A_0, A_1);
            case PropertyType.ObjectPosition:
               return new ObjectPositionHandler(A_0, A_1);
            case PropertyType.DropInitialBeforeAlign:
               return new DropInitialBeforeAlignHandler(A_0, A_1);
            case PropertyType.ImeMode:
               return new ImeModeHandler(A_0, A_1);
            case PropertyType.Pitch:
               return new PitchHandler(A_0, A_1);
            case PropertyType.AlignItems:
               return new AlignItemsHandler(A_0, A_1);
            // The handler for list-style-position is ListPositionValue; its name does not contain
            // the word Style.
            case PropertyType.ListStylePosition:
               return new ListPositionValue(A_0, A_1);
            case PropertyType.GridCell:
               return new GridCellHandler(A_0, A_1);
            case PropertyType.FontSizeAdjust:
               return new FontSizeAdjustHandler(A_0, A_1);
            case PropertyType.DropInitialAfterAlign:
               return new DropInitialAfterAlignHandler(A_0, A_1);
            case PropertyType.GridColumnSpan:
               return new GridColumnSpanHandler(A_0, A_1);
            case PropertyType.BorderImageOutset:
               return new BorderImageOutsetHandler(A_0, A_1);
            case PropertyType.SpeakAs:
               return new SpeakAsHandler(A_0, A_1);
            case PropertyType.NavIndex:
               return new NavIndexHandler(A_0, A_1);
            case PropertyType.NavRight:
               return new NavRightHandler(A_0, A_1);
            case PropertyType.CounterReset:
               return new CounterResetHandler(A_0, A_1);
            case PropertyType.SpeakPunctuation:
               return new SpeakPunctuationHandler(A_0, A_1);
            case PropertyType.PaddingRight:
               return new PaddingRightHandler(A_0, A_1);
            case PropertyType.LetterSpacing:
               return new LetterSpacingHandler(A_0, A_1);
            case PropertyType.PitchRange:
               return new PitchRangeHandler(A_0, A_1);
            case PropertyType.Columns:
               return new ColumnsHandler(A_0, A_1);
            case PropertyType.FitPosition:
               return new FitPositionHandler(A_0, A_1);
            case PropertyType.PageBreakAfter:
               return new PageBreakAfterHandler(A_0, A_1);
            case PropertyType.NavLeft:
               return new NavLeftHandler(A_0, A_1);
            case PropertyType.TextCombineHorizontal:
               return new TextCombineHorizontalHandler(A_0, A_1);
            case PropertyType.OverflowY:
               return new OverflowYHandler(A_0, A_1);
            case PropertyType.MaxWidth:
               return new MaxWidthHandler(A_0, A_1);
            case PropertyType.OutlineStyle:
               return new OutlineStyleHandler(A_0, A_1);
            // Pause builds PauseHandler and PauseBefore builds PauseBeforeHandler, while
            // PauseAfter further down builds CssValue. Find each of the three by its case label,
            // since their type names do not line up.
            case PropertyType.Pause:
               return new PauseHandler(A_0, A_1);
            // TextEmphasis and TextEmphasisColor build handlers named after them.
            // TextEmphasisStyle and TextEmphasisPosition further down build SizeValue and
            // SpacingValue instead.
            case PropertyType.TextEmphasis:
               return new TextEmphasisHandler(A_0, A_1);
            case PropertyType.AnimationPlayState:
               return new AnimationPlayStateHandler(A_0, A_1);
            case PropertyType.ColumnRuleWidth:
               return new ColumnRuleWidthHandler(A_0, A_1);
            case PropertyType.OverflowWrap:
               return new OverflowWrapHandler(A_0, A_1);
            case PropertyType.TransformStyle:
               return new TransformStyleHandler(A_0, A_1);
            case PropertyType.LineStacking:
               return new LineStackingHandler(A_0, A_1);
            case PropertyType.FontVariantAlternates:
               return new FontVariantAlternatesHandler(A_0, A_1);
            case PropertyType.BackgroundImage:
               return new BackgroundImageHandler(A_0, A_1);
            case PropertyType.PageBreakInside:
               return new PageBreakInsideHandler(A_0, A_1);
            case PropertyType.Flex:
               return new FlexHandler(A_0, A_1);
            case PropertyType.FloatOffset:
               return new FloatOffsetHandler(A_0, A_1);
            case PropertyType.ZIndex:
               return new ZIndexHandler(A_0, A_1);
            case PropertyType.GridRowSizing:
               return new GridRowSizingHandler(A_0, A_1);
            case PropertyType.BackfaceVisibility:
               return new BackfaceVisibilityHandler(A_0, A_1);
            case PropertyType.BackgroundRepeat:
               return new BackgroundRepeatHandler(A_0, A_1);
            case PropertyType.BorderBottomWidth:
               return new BorderBottomWidthHandler(A_0, A_1);
            case PropertyType.OutlineOffset:
               return new OutlineOffsetHandler(A_0, A_1);
            case PropertyType.TableLayout:
               return new TableLayoutHandler(A_0, A_1);
            case PropertyType.OverflowStyle:
               return new OverflowStyleHandler(A_0, A_1);
            case PropertyType.LineBreak:
               return new LineBreakHandler(A_0, A_1);
            case PropertyType.TextUnderlinePosition:
               return new TextUnderlinePositionHandler(A_0, A_1);
            case PropertyType.Color:
               return new ColorHandler(A_0, A_1);
            case PropertyType.HangingPunctuation:
               return new HangingPunctuationHandler(A_0, A_1);
            case PropertyType.TextDecorationColor:
               return new TextDecorationColorHandler(A_0, A_1);
            // VoiceFamily has its own handler, as do VoiceDuration and VoiceBalance. VoicePitch,
            // VoiceRange, VoiceRate, VoiceStress and VoiceVolume have no section of their own and
            // sit in the throwing group at the end.
            case PropertyType.VoiceFamily:
               return new VoiceFamilyHandler(A_0, A_1);
            case PropertyType.FlexShrink:
               return new FlexShrinkHandler(A_0, A_1);
            case PropertyType.ColumnRuleStyle:
               return new ColumnRuleStyleHandler(A_0, A_1);
            // Padding and its four sides are separate sections. PaddingTop, PaddingRight and
            // PaddingLeft build types ending in Handler, while PaddingBottom builds
            // BottomPaddingValue near the top of the switch.
            case PropertyType.Padding:
               return new PaddingHandler(A_0, A_1);
            case PropertyType.TransitionDelay:
               return new TransitionDelayHandler(A_0, A_1);
            case PropertyType.TransitionDuration:
               return new TransitionDurationHandler(A_0, A_1);
            case PropertyType.DropInitialSize:
               return new DropInitialSizeHandler(A_0, A_1);
            case PropertyType.FontVariantLigatures:
               return new FontVariantLigaturesHandler(A_0, A_1);
            case PropertyType.TransformOrigin:
               return new TransformOriginHandler(A_0, A_1);
            case PropertyType.Right:
               return new RightHandler(A_0, A_1);
            // ListStyleImage builds ListImageValue, the counterpart of ListPositionValue used for
            // ListStylePosition.
            case PropertyType.ListStyleImage:
               return new ListImageValue(A_0, A_1);
            case PropertyType.ColumnRule:
               return new ColumnRuleHandler(A_0, A_1);
            case PropertyType.BorderBottomLeftRadius:
               return new BorderBottomLeftRadiusHandler(A_0, A_1);
            case PropertyType.Hyphens:
               return new HyphensHandler(A_0, A_1);
            case PropertyType.Top:
               return new TopHandler(A_0, A_1);
            case PropertyType.AnimationTimingFunction:
               return new AnimationTimingFunctionHandler(A_0, A_1);
            case PropertyType.BorderImageSlice:
               return new BorderImageSliceHandler(A_0, A_1);
            case PropertyType.BorderTop:
               return new BorderTopHandler(A_0, A_1);
            case PropertyType.Bleed:
               return new BleedHandler(A_0, A_1);
            case PropertyType.CueBefore:
               return new CueBeforeHandler(A_0, A_1);
            case PropertyType.BookmarkTarget:
               return new BookmarkTargetHandler(A_0, A_1);
            case PropertyType.RestAfter:
               return new RestAfterHandler(A_0, A_1);
            case PropertyType.TextAlignLast:
               return new TextAlignLastHandler(A_0, A_1);
            case PropertyType.CounterIncrement:
               return new CounterIncrementHandler(A_0, A_1);
            case PropertyType.MaxHeight:
               return new MaxHeightHandler(A_0, A_1);
            // GridRowAlign builds GridRowAlignHandler, which differs from the GridAlignValue type
            // built for GridColumnAlign.
            case PropertyType.GridRowAlign:
               return new GridRowAlignHandler(A_0, A_1);
            case PropertyType.BorderRadius:
               return new BorderRadiusHandler(A_0, A_1);
            case PropertyType.TextWrap:
               return new TextWrapHandler(A_0, A_1);
            case PropertyType.VoiceDuration:
               return new VoiceDurationHandler(A_0, A_1);
            case PropertyType.BookmarkLabel:
               return new BookmarkLabelHandler(A_0, A_1);
            case PropertyType.TextAlign:
               return new TextAlignHandler(A_0, A_1);
            case PropertyType.MarqueePlayCount:
               return new MarqueePlayCountHandler(A_0, A_1);
            case PropertyType.MarginLeft:
               return new MarginLeftHandler(A_0, A_1);
            case PropertyType.GridFlow:
               return new GridFlowHandler(A_0, A_1);
            case PropertyType.PlayDuring:
               return new PlayDuringHandler(A_0, A_1);
            case PropertyType.JustifyContent:
               return new JustifyContentHandler(A_0, A_1);
            case PropertyType.BreakInside:
               return new BreakInsideHandler(A_0, A_1);
            case PropertyType.SpeechRate:
               return new SpeechRateHandler(A_0, A_1);
            case PropertyType.BorderRight:
               return new BorderRightHandler(A_0, A_1);
            case PropertyType.Speak:
               return new SpeakHandler(A_0, A_1);
            case PropertyType.AlignmentAdjust:
               return new AlignmentAdjustHandler(A_0, A_1);
            case PropertyType.WordWrap:
               return new WordWrapHandler(A_0, A_1);
            case PropertyType.BackgroundPosition:
               return new BackgroundPositionHandler(A_0, A_1);
            case PropertyType.Resize:
               return new ResizeHandler(A_0, A_1);
            case PropertyType.Icon:
               return new IconHandler(A_0, A_1);
            case PropertyType.TargetNew:
               return new TargetNewHandler(A_0, A_1);
            case PropertyType.WritingMode:
               return new WritingModeHandler(A_0, A_1);
            case PropertyType.BorderBottomRightRadius:
               return new BorderBottomRightRadiusHandler(A_0, A_1);
            // Transition and its parts TransitionProperty, TransitionDuration, TransitionDelay and
            // TransitionTimingFunction each map to their own handler. This is the same
            // one-kind-one-section pattern as the Animation family.
            case PropertyType.Transition:
               return new TransitionHandler(A_0, A_1);
            case PropertyType.MoveTo:
               return new MoveToHandler(A_0, A_1);
            case PropertyType.FlexDirection:
               return new FlexDirectionHandler(A_0, A_1);
            case PropertyType.OutlineWidth:
               return new OutlineWidthHandler(A_0, A_1);
            case PropertyType.BorderBottomColor:
               return new BorderBottomColorHandler(A_0, A_1);
            case PropertyType.BorderRightStyle:
               return new BorderRightStyleHandler(A_0, A_1);
            case PropertyType.PauseBefore:
               return new PauseBeforeHandler(A_0, A_1);
            case PropertyType.BreakBefore:
               return new BreakBeforeHandler(A_0, A_1);
            // Margin has its own handler, separate from MarginTop, MarginRight, MarginBottom and
            // MarginLeft, which all build types ending in Handler.
            case PropertyType.Margin:
               return new MarginHandler(A_0, A_1);
            case PropertyType.Src:
               return new SrcHandler(A_0, A_1);
            case PropertyType.Azimuth:
               return new AzimuthHandler(A_0, A_1);
            case PropertyType.FontWeight:
               return new FontWeightHandler(A_0, A_1);
            case PropertyType.Richness:
               return new RichnessHandler(A_0, A_1);
            case PropertyType.GridRows:
               return new GridRowsHandler(A_0, A_1);
            case PropertyType.GridRowSpan:
               return new GridRowSpanHandler(A_0, A_1);
            case PropertyType.Stress:
               return new StressHandler(A_0, A_1);
            case PropertyType.VerticalAlign:
               return new VerticalAlignHandler(A_0, A_1);
            case PropertyType.Width:
               return new WidthHandler(A_0, A_1);
            case PropertyType.Perspective:
               return new PerspectiveHandler(A_0, A_1);
            case PropertyType.PaddingLeft:
               return new PaddingLeftHandler(A_0, A_1);
            case PropertyType.SpeakHeader:
               return new SpeakHeaderHandler(A_0, A_1);
            case PropertyType.Elevation:
               return new ElevationHandler(A_0, A_1);
            case PropertyType.Size:
               return new SizeHandler(A_0, A_1);
            case PropertyType.EmptyCells:
               return new EmptyCellsHandler(A_0, A_1);
            case PropertyType.AnimationDelay:
               return new AnimationDelayHandler(A_0, A_1);
            case PropertyType.CueAfter:
               return new CueAfterHandler(A_0, A_1);
            // Content is the only section that passes A_2, the CssContext, to its handler, so it
            // is the one place where the context reaches a handler through this method. A new
            // handler that needs the context must be built the same way, with A_2 as a third
            // argument.
            case PropertyType.Content:
               return new ContentHandler(A_0, A_1, A_2);
            case PropertyType.BorderBottom:
               return new BorderBottomHandler(A_0, A_1);
            case PropertyType.NavUp:
               return new NavUpHandler(A_0, A_1);
            case PropertyType.BackgroundClip:
               return new BackgroundClipHandler(A_0, A_1);
            case PropertyType.Target:
               return new TargetHandler(A_0, A_1);
            case PropertyType.RubyOverhang:
               return new RubyOverhangHandler(A_0, A_1);
            case PropertyType.FontVariantPosition:
               return new FontVariantPositionHandler(A_0, A_1);
            case PropertyType.AnimationFillMode:
               return new AnimationFillModeHandler(A_0, A_1);
            case PropertyType.WhiteSpace:
               return new WhiteSpaceHandler(A_0, A_1);
            case PropertyType.Display:
               return new DisplayHandler(A_0, A_1);
            case PropertyType.Position:
               return new PositionHandler(A_0, A_1);
            // BorderLeftStyle builds BorderLeftStyleProperty. The top, bottom and right style
            // kinds build BorderTopStyleHandler, BorderBottomStyleHandler and
            // BorderRightStyleHandler.
            case PropertyType.BorderLeftStyle:
               return new BorderLeftStyleProperty(A_0, A_1);
            case PropertyType.FontVariantCaps:
               return new FontVariantCapsHandler(A_0, A_1);
            case PropertyType.Float:
               return new FloatHandler(A_0, A_1);
            case PropertyType.RotationPoint:
               return new RotationPointHandler(A_0, A_1);
            case PropertyType.GridTemplate:
               return new GridTemplateHandler(A_0, A_1);
            case PropertyType.Visibility:
               return new VisibilityHandler(A_0, A_1);
            case PropertyType.ColumnFill:
               return new ColumnFillHandler(A_0, A_1);
            case PropertyType.PagePolicy:
               return new PagePolicyHandler(A_0, A_1);
            case PropertyType.PerspectiveOrigin:
               return new PerspectiveOriginHandler(A_0, A_1);
            case PropertyType.AnimationIterationCount:
               return new AnimationIterationCountHandler(A_0, A_1);
            case PropertyType.Left:
               return new LeftHandler(A_0, A_1);
            case PropertyType.Height:
               return new HeightHandler(A_0, A_1);
            case PropertyType.ColumnSpan:
               return new ColumnSpanHandler(A_0, A_1);
            case PropertyType.TextDecorationSkip:
               return new TextDecorationSkipHandler(A_0, A_1);
            case PropertyType.LineHeight:
               return new LineHeightHandler(A_0, A_1);
            case PropertyType.BackgroundColor:
               return new BackgroundColorHandler(A_0, A_1);
            case PropertyType.ColumnRuleColor:
               return new ColumnRuleColorHandler(A_0, A_1);
            case PropertyType.FlexBasis:
               return new FlexBasisHandler(A_0, A_1);
            case PropertyType.LineStackingStrategy:
               return new LineStackingStrategyHandler(A_0, A_1);
            // TextEmphasisStyle is served by SizeValue, a type whose name does not mention the
            // property. Search by this case label to find it.
            case PropertyType.TextEmphasisStyle:
               return new SizeValue(A_0, A_1);
            case PropertyType.WordSpacing:
               return new WordSpacingHandler(A_0, A_1);
            case PropertyType.ObjectFit:
               return new ObjectFitHandler(A_0, A_1);
            // TextEmphasisPosition is served by SpacingValue, which also does not carry the
            // property's name.
            case PropertyType.TextEmphasisPosition:
               return new SpacingValue(A_0, A_1);
            case PropertyType.TextHeight:
               return new TextHeightHandler(A_0, A_1);
            case PropertyType.InlineBoxAlign:
               return new InlineBoxAlignHandler(A_0, A_1);
            case PropertyType.MarqueeDirection:
               return new MarqueeDirectionHandler(A_0, A_1);
            case PropertyType.FontVariant:
               return new FontVariantHandler(A_0, A_1);
            case PropertyType.BorderRightWidth:
               return new BorderRightWidthHandler(A_0, A_1);
            case PropertyType.BorderTopWidth:
               return new BorderTopWidthHandler(A_0, A_1);
            case PropertyType.WordBreak:
               return new WordBreakHandler(A_0, A_1);
            case PropertyType.Orphans:
               return new OrphansHandler(A_0, A_1);
            case PropertyType.GridColumn:
               return new GridColumnHandler(A_0, A_1);
            case PropertyType.BookmarkState:
               return new BookmarkStateHandler(A_0, A_1);
            case PropertyType.AlignSelf:
               return new AlignSelfHandler(A_0, A_1);
            case PropertyType.RubyAlign:
               return new RubyAlignHandler(A_0, A_1);
            case PropertyType.LineStackingShift:
               return new LineStackingShiftHandler(A_0, A_1);
            case PropertyType.Crop:
               return new CropHandler(A_0, A_1);
            case PropertyType.UnicodeBidi:
               return new UnicodeBidiHandler(A_0, A_1);
            case PropertyType.ColumnGap:
               return new ColumnGapHandler(A_0, A_1);
            case PropertyType.FlexWrap:
               return new FlexWrapHandler(A_0, A_1);
            case PropertyType.ImageOrientation:
               return new ImageOrientationHandler(A_0, A_1);
            case PropertyType.Order:
               return new OrderHandler(A_0, A_1);
            case PropertyType.BorderTopLeftRadius:
               return new BorderTopLeftRadiusHandler(A_0, A_1);
            case PropertyType.BorderTopRightRadius:
               return new BorderTopRightRadiusHandler(A_0, A_1);
            case PropertyType.TextDecoration:
               return new TextDecorationHandler(A_0, A_1);
            case PropertyType.Opacity:
               return new OpacityHandler(A_0, A_1);
            case PropertyType.BoxSizing:
               return new BoxSizingHandler(A_0, A_1);
            case PropertyType.BorderTopColor:
               return new BorderTopColorHandler(A_0, A_1);
            case PropertyType.BorderSpacing:
               return new BorderSpacingHandler(A_0, A_1);
            // PauseAfter is served by CssValue, which differs from the handlers built for Pause
            // and PauseBefore.
            case PropertyType.PauseAfter:
               return new CssValue(A_0, A_1);
            case PropertyType.BaselineShift:
               return new BaselineShiftHandler(A_0, A_1);
            case PropertyType.PaddingTop:
               return new PaddingTopHandler(A_0, A_1);
            case PropertyType.FontSize:
               return new FontSizeHandler(A_0, A_1);
            case PropertyType.Marks:
               return new MarksHandler(A_0, A_1);
            case PropertyType.TextIndent:
               return new TextIndentHandler(A_0, A_1);
            case PropertyType.GridColumns:
               return new GridColumnsHandler(A_0, A_1);
            case PropertyType.NavDown:
               return new NavDownHandler(A_0, A_1);
            case PropertyType.FontVariantNumeric:
               return new FontVariantNumericHandler(A_0, A_1);
            case PropertyType.Border:
               return new BorderHandler(A_0, A_1);
            case PropertyType.TransitionProperty:
               return new TransitionPropertyHandler(A_0, A_1);
            case PropertyType.FlexFlow:
               return new FlexFlowHandler(A_0, A_1);
            case PropertyType.AnimationName:
               return new AnimationNameHandler(A_0, A_1);
            // The Font shorthand has its own handler, separate from FontFamily, FontSize,
            // FontWeight, FontStyle and FontStretch. FontVariant and its sub-kinds (Caps, Numeric,
            // Ligatures, Position, EastAsian and Alternates) are also kept apart, one section
            // each.
            case PropertyType.Font:
               return new FontHandler(A_0, A_1);
            case PropertyType.TextJustify:
               return new TextJustifyHandler(A_0, A_1);
            case PropertyType.Cue:
               return new CueHandler(A_0, A_1);
            case PropertyType.AlignmentBaseline:
               return new AlignmentBaselineHandler(A_0, A_1);
            case PropertyType.DominantBaseline:
               return new DominantBaselineHandler(A_0, A_1);
            case PropertyType.BorderLeftWidth:
               return new BorderLeftWidthHandler(A_0, A_1);
            // The Background shorthand builds BackgroundHandler. Origin, Image, Repeat, Position,
            // Clip, Color, Attachment and Size each have their own section elsewhere in the
            // switch.
            case PropertyType.Background:
               return new BackgroundHandler(A_0, A_1);
            case PropertyType.Volume:
               return new VolumeHandler(A_0, A_1);
            case PropertyType.TextShadow:
               return new TextShadowHandler(A_0, A_1);
            case PropertyType.ListStyleType:
               return new ListStyleTypeHandler(A_0, A_1);
            case PropertyType.BackgroundAttachment:
               return new BackgroundAttachmentHandler(A_0, A_1);
            case PropertyType.BorderImageSource:
               return new BorderImageSourceHandler(A_0, A_1);
            case PropertyType.MarqueeSpeed:
               return new MarqueeSpeedHandler(A_0, A_1);
            case PropertyType.OutlineColor:
               return new OutlineColorHandler(A_0, A_1);
            case PropertyType.Rotation:
               return new RotationHandler(A_0, A_1);
            case PropertyType.Transform:
               return new TransformHandler(A_0, A_1);
            case PropertyType.BackgroundSize:
               return new BackgroundSizeHandler(A_0, A_1);
            case PropertyType.VoiceBalance:
               return new VoiceBalanceHandler(A_0, A_1);
            case PropertyType.Direction:
               return new DirectionHandler(A_0, A_1);
            case PropertyType.TextCombineMode:
               return new TextCombineModeHandler(A_0, A_1);
            case PropertyType.TransitionTimingFunction:
               return new TransitionTimingFunctionHandler(A_0, A_1);
            // These six kinds share the default section with every value that has no case above,
            // so all of them throw. For example, VoicePitch reaches this point and the caller
            // receives a ParseException built from A_0. The explicit labels behave the same as
            // leaving these kinds to default, but a new case for any of them must also delete its
            // label here, because C# rejects a label that appears twice.
            case PropertyType.BoxDecorationBreak:
            case PropertyType.VoicePitch:
            case PropertyType.VoiceRange:
            case PropertyType.VoiceRate:
            case PropertyType.VoiceStress:
            case PropertyType.VoiceVolume:
            default:
               // ParseException receives only A_0; A_1 and A_2 are not passed to it. Nothing in
               // this method catches it, so it propagates to whoever called CreateHandler.
               throw new ParseException(A_0);
         }
      }
   }
}
