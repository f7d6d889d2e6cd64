using System;

namespace LanvoDex.General.Paper.Css.Parser
{
    /// <summary>
    /// One enum holds tokenizer kinds, selector parts, unit suffixes, keyword values, functions and
    /// at-rules. No member has an explicit value, so each one is its index from 0 in declaration
    /// order. Inserting a member shifts every later value, so new members belong at the end
    /// wherever values are stored or tested by range.
    /// </summary>
    internal enum TokenType
    {
		/// <summary>
		/// Undefined is 0, so any TokenType field or array slot holds it until it is assigned;
		/// Invalid is the separate value 1.
		/// </summary>
		Undefined,
		Invalid,
		Ident,					// Identifier
		Atkeyword,				// '@ident'
		String,					// String
		BadString,				// Bad String
		BadUri,					// Bad Uri
		BadComment,				// Bad comment
		Hash,					// Hash '#'
		Number,					// Číslo
		Dimension,				// Mìøedlný údaj
		Uri,					// Uri
		UnicodeRange,			// Rozsah Unicode
		Cdo,					// <!--
		Cdc,					// -->
		Colon,					// :
		Semicolon,				// ;
		LeftCurlyBracket,		// {
		RigthCurlyBracket,		// }
		LeftRoundBracket,		// (
		RigthRoundBracket,		// )
		LeftSquareBracket,		// [
		RigthSquareBracket,		// ]
		S,						// WhiteSpace
		Comment,				// Comment
		Function,				// Identifier with '('

		/// <summary>
		/// The ~= and |= operators each appear twice: Includes and Dashmatch here, InList and
		/// Hyphenated below. The two pairs are different values, so a test for one pair never
		/// matches the other.
		/// </summary>
		Includes,				// ~=
		Dashmatch,				// |=
		Delim,					// Delimitr

		/// <summary>
		/// Selector kinds begin here at value 29. Equal (37) through Contains (42) carry the
		/// attribute-match operators, with InList and Hyphenated among them.
		/// </summary>
		Class,					// Class selektor
		Type,					// Typ
		Universal,				// Universal
		NamespacePrefix,		// Pøedpona jmenného prostoru
		Id,						// Id selektor
		Comma,					// Èárka
		Pseudo,					// Pseudotøída
		Attribute,				// Atribut
		Equal,					// =
		InList,					// ~=
		Hyphenated,				// |=
		BeginsWith,				// ^=
		EndsWith,				// $=
		Contains,				// *=
		Plus,					// Plus sign +
		Minus,					// Minus sign -
		Multiply,				// Multiple *
		GreaterThanSign,	// >
		LessThanSign,		// <
		Tilde,					// Tilde ~
		Ampersand,				// Ampersand &
		VerticalLine,			// Vertical line |
				
		/// <summary>
		/// The unit suffixes form one contiguous run, from ValueEms (51) to ValuePercent (67).
		/// ValueDpi, ValueDpcm and ValueDppx are declared much later, so a range test over this run
		/// misses them.
		/// </summary>
		ValueEms,				// em
		ValueExs,				// ex
		ValuePx,				// px
		ValueCm,				// cm
		ValueMm,				// mm
		ValueIn,				// in
		ValuePt,				// pt
		ValuePc,				// pc
		ValueDeg,				// deg
		ValueRad,				// rad
		ValueGrad,				// grad
		ValueMs,				// ms
		ValueS,					// s
		ValueHz,				// hz
		ValueKhz,				// khz
		ValueDimension,			// x
		ValuePercent,			// x%
		/// <summary>
		/// Hexcolor (68) is a different member from Hash (8) and from Color further down.
		/// </summary>
		Hexcolor,				// hexnumber

		/// <summary>
		/// Url (69) and Uri (11) are separate members; a test for one does not accept the other.
		/// </summary>
		Url,					// Uri locator

		/// <summary>
		/// Keyword values start here at 70, but the run also holds members without the Keyword
		/// prefix: Important, NumberUnit, NumberOrAuto, NumberOrPercent, Integer, Quotes, Inherit,
		/// Color and OperatorDevide. A range test over the keyword members takes these in as well.
		/// </summary>
		KeywordNone,			// none
		KeywordLeft,			// left
		KeywordCenter,			// center
		KeywordRight,			// right
		KeywordTop,				// top
		KeywordBottom,			// bottom
		Important,				// !important
		KeywordRepeat,			// repeat
		KeywordRepeatX,			// repeat-x
		KeywordRepeatY,			// repeat-y
		KeywordNoRepeat,		// no-repeat
		KeywordScroll,			// scroll
		KeywordFixed,			// fixed
		KeywordCollapse,		// collapse
		KeywordSeparate,		// separate
		KeywordThin,			// thin
		KeywordThick,			// thick
		KeywordMedium,			// medium
		KeywordHidden,			// hidden
		KeywordDotted,			// dotted
		KeywordDashed,			// dashed
		KeywordSolid,			// solid
		KeywordDouble,			// double
		KeywordGroove,			// groove
		KeywordRidge,			// ridge
		KeywordInset,			// inset
		KeywordOutset,			// outset
		KeywordAuto,			// auto
		KeywordBoth,			// both
		KeywordShape,			// shape
		/// <summary>
		/// These three name kinds of value rather than literal words, yet they sit inside the
		/// keyword run.
		/// </summary>
		NumberUnit,
		NumberOrAuto,			// auto or_number
		NumberOrPercent,		// percent_number

		KeywordNormal,			// normal
		KeywordOpenQuote,		// open-quote
		KeywordCloseQuote,		// close-quote
		KeywordNoOpenQuote,		// no-open-quote
		KeywordNoCloseQuote,	// no-close-quote
		KeywordAttribute,		// attr
		KeywordCrosshair,		// crosshair
		KeywordDefault,			// default
		KeywordPointer,			// pointer
		KeywordMove,			// move
		KeywordEResize,			// e-resize
		KeywordNEResize,		// ne-resize
		KeywordNWResize,		// nw-resize
		KeywordNResize,			// n-resize
		KeywordSEResize,		// se-resize
		KeywordSWResize,		// sw-resize
		KeywordSResize,			// s-resize
		KeywordWResize,			// w-resize
		KeywordText,			// text
		KeywordWait,			// wait
		KeywordProgress,		// progress
		KeywordHelp,			// help
		KeywordRtl,				// rtl	
		KeywordLtr,				// ltr
		KeywordInline,			// inline
		KeywordBlock,			// block
		KeywordListItem,		// list-item
		KeywordInlineBlock,		// inline-block
		KeywordTable,			// table
		KeywordInlineTable,		// inline-table
		KeywordTableRowGroup,	// table-row-group
		KeywordTableHeaderGroup,// table-header-group
		KeywordTableFooterGroup,// table-footer-group
		KeywordTableRow,		// table-row
		KeywordTableColumnGroup,// table-column-group
		KeywordTableColumn,		// table-column
		KeywordTableCell,		// table-cell
		KeywordTableCaption,	// table-caption
		/// <summary>
		/// Unlike the single words around it, this member covers a whole family-name list, as its
		/// comment shows.
		/// </summary>
		KeywordFontFamily,		// [[ <familyname> | <generic-familyname> ],]* [<familyname>|<generic-familyname>] 
		KeywordXXSmall,			// xx-small
		KeywordXSmall,			// x-small
		KeywordSmall,			// small
		KeywordLarge,			// large
		KeywordXLarge,			// x-large
		KeywordXXLarge,			// xx-large
		KeywordXXXLarge,		// xxx-large
		KeywordLarger,			// larger
		KeywordSmaller,			// smaller
		KeywordSmallCaps,		// small-caps
		KeywordBold,			// bold
		KeywordBolder,			// bolder
		KeywordLighter,			// lighter
		KeywordCaption,			// caption
		KeywordIcon,			// icon
		KeywordMenu,			// menu
		KeywordMessageBox, 		// message-box
		KeywordSmallCaption,	// small-caption
		KeywordStatusBar,		// status-bar
		KeywordOutside,			// outside
		KeywordInside,			// inside
		KeywordDisc,			// disc
		KeywordCircle,			// circle
		KeywordSquare,			// square
		KeywordDecimal,			// decimal
		KeywordDecimalLeadingZero,	// decimal-leading-zero
		KeywordLowerRoman,			// lower-roman
		KeywordUpperRoman,			// upper-roman
		KeywordLowerGreek,			// lower-greek
		KeywordLowerLatin,			// lower-latin
		KeywordUpperLatin,			// upper-latin
		KeywordArmenian,			// armenian
		KeywordGeorgian,			// georgian
		KeywordLowerAlpha,			// lower-alpha
		KeywordUpperAlpha,			// upper-alpha
        Integer,					// integer
		KeywordInvert,				// Value: invert
		KeywordVisible,				// Value: visible
		KeywordAvoid,				// Value: avoid
		Quotes,						// quotes: list
		KeywordJustify,				// Value: justify
		KeywordUnderline,			// Value: underline
		KeywordOverline,			// Value: overline
		KeywordLineThrough,			// Value: line-through
		KeywordBlink,				// Value: blink
		KeywordEmbed,				// Value: embed
		KeywordBidiOverride,		// Value: bidi-override
		KeywordBaseline,			// Value: baseline
		KeywordMiddle,				// Value: middle
		KeywordSub,					// Value: sub
		KeywordSuper,				// Value: super
		KeywordTextTop,				// Value: text-top
		KeywordTextBottom,			// Value: text-bottom
		KeywordPre,					// Value: pre
		KeywordNowrap,				// Value: nowrap
		KeywordPreWrap,				// Value: pre-wrap
		KeywordPreLine,				// Value: pre-line

		/// <summary>
		/// Inherit has no Keyword prefix and lies far from KeywordInitial, so a test for both
		/// values must name each one.
		/// </summary>
		Inherit,					// Value: inherit
		/// <summary>
		/// This value is distinct from S (23), the ordinary whitespace kind.
		/// </summary>
		DoubleWhiteSpaces,			// Value: '  '

		Color,						// A color value

		KeywordShow,				// Value: show
		KeywordHide,				// Value: hide
		KeywordItalic,				// Value: italic
        KeywordOblique,				// Value: oblique
		KeywordAlways,				// Value: always 
		KeywordStatic,				// Value: static
		KeywordRelative,			// Value: relative
		KeywordAbsolute,			// Value: absolute
		KeywordCapitalize,			// Value: capitalize
		KeywordUppercase,			// Value: uppercase
		KeywordLowercase,			// Value: lowercase

		/// <summary>
		/// The '/' operator has a member of its own, apart from Delim.
		/// </summary>
		OperatorDevide,				// Operator: /
		KeywordLeftSide,			// Value: left-side
        KeywordFarLeft,				// Value: far-left
		KeywordCenterLeft,			// Value: center-left
		KeywordCenterRight,			// Value: center-right
        KeywordFarRight,			// Value: far-right
        KeywordRightSide, 			// Value: right-side
        KeywordLeftwards,			// Value: leftwards
        KeywordRightwards, 			// Value: rightwards

        Page,						// @page
		PageRuleFirst,				// @page :first
		PageRuleLeft,				// @page :left
		PageRuleRight,				// @page :right

		/// <summary>
		/// The media types from KeywordAll to KeywordTv are contiguous and follow Media directly.
		/// </summary>
		Media,						// @media
		KeywordAll,					// Med: all
		KeywordBraille,				// Med: braille
		KeywordEmbossed,			// Med: embossed
		KeywordHandheld,			// Med: handheld
		KeywordPrint,				// Med: print
		KeywordProjection,			// Med: projection
		KeywordScreen,				// Med: screen
		KeywordSpeech,				// Med: speech
		KeywordTty,					// Med: tty
		KeywordTv,					// Med: tv

		Import,						// @import

		KeywordBehind,				// Value: behind
		KeywordBelow,				// Value: below
		KeywordLevel,				// Value: level
		KeywordAbove,				// Value: above
		KeywordHigher,				// Value: higher
		KeywordLower,				// Value: lower
		KeywordXLow,				// Value: x-low
		KeywordLow,					// Value: low
		KeywordHigh,				// Value: high
		KeywordXHigh,				// Value: x-high
		KeywordMix,					// Value: mix
		KeywordOnce,				// Value: once
		KeywordDigits,				// Value: digits
		KeywordContinuous,			// Value: continuous
		KeywordCode,				// Value: code
		KeywordSpellOut,			// Value: spell-out
		KeywordXSlow,				// Value: x-slow
		KeywordSlow,				// Value: slow
		KeywordFast,				// Value: fast
		KeywordXFast,				// Value: x-fast
		KeywordFaster,				// Value: faster
		KeywordSlower,				// Value: slower
		KeywordSilent,				// Value: silent
		KeywordXSoft,				// Value: x-soft
		KeywordSoft,				// Value: soft
		KeywordLoud,				// Value: loud
		KeywordXLoud,				// Value: x-loud
		KeywordMale,				// Value: male
		KeywordFemale,				// Value: female

		KeywordChild,				// Value: child

		NthChildExp,				// Expression: an+b
		KeywordRunIn,				// Value: run-in
		Namespace,					// @namespace

		Counter,					// counter
		CounterWithStyle,			// counter with style 2 parameters

		KeywordWavy,				// Value: wavy
		KeywordObjects,				// Value: objects
		KeywordSpaces,				// Value: spaces
		KeywordInk,					// Value: ink
		KeywordEdges,				// Value: edges
		KeywordDot,					// Value: dot
		KeywordDoubleCircle,		// Value: double-circle
		KeywordFilled,				// Value: filled
		KeywordOpen,				// Value: open
		KeywordSesame,				// Value: sesame
		KeywordTriangle,			// Value: triangle
		KeywordFirst,				// Value: first
		KeywordLast,				// Value: last
		KeywordAllowEnd,			// Value: allow-end
		KeywordForceEnd,			// Value: force-end
		KeywordBreakWord,			// Value: break-word
		KeywordManual,				// Value: manual
		KeywordLoose,				// Value: loose
		KeywordStrict,				// Value: strict
		KeywordEnd,					// Value: end
		KeywordStart,				// Value: start
		KeywordInterWord,			// Value: inter-word
		KeywordInterIdeograph,		// Value: inter-ideograph
		KeywordInterCluster,		// Value: inter-cluster
		KeywordDistribute,			// Value: distribute
		KeywordKashida,				// Value: kashida
		KeywordPreserve,			// Value: preserve (from -ms-text-align-last)
		KeywordPreserveBreaks,		// Value: preserve-breaks (from -ms-text-align-last)

		KeywordAlphabetic,			// Value: alphabetic
		KeywordBreakAll,			// Value: break-all
		KeywordKeepAll,				// Value: keep-all

		KeywordHorizontalTb,		// Value: horizontal-tb
		KeywordVerticalRl,			// Value: vertical-rl
		KeywordVerticalLr,			// Value: vertical-lr
		KeywordMixedRight,			// Value: mixed-right
        KeywordUpright,
        KeywordSidewaysRight,
        KeywordSidewaysLeft,
        KeywordSideways,
		KeywordUseGlyphOrientation, // Value: use-glyph-orientation
		KeywordAlpha,				// Value: alpha
		KeywordAlphanumeric,		// Value: alphanumeric
		KeywordLatin,				// Value: latin
		KeywordNumeric,				// Value: numeric
		KeywordCompress,			// Value: compress
		KeywordUseGlyphs,			// Value: use-glyphs
		KeywordNoCompress,			// Value: no-compress

		KeywordBorderBox,			// Value: border-box
		KeywordPaddingBox,			// Value: padding-box
		KeywordContentBox,			// Value: content-box
		KeywordCover,				// Value: cover
		KeywordContain,
		KeywordFill,				// Value: fill
		KeywordStretch,				// Value: stretch
		KeywordRound,				// Value: round
		KeywordSpace,				// Value: space

		KeywordScrollbar,			// Value: scrollbar
		KeywordPanner,				// Value: panner
		KeywordMarquee,				// Value: marquee
		KeywordRows,				// Value: rows
		KeywordColumns,				// Value: columns

		KeywordRuby,				// Value: ruby
		KeywordRubyBase,			// Value: ruby-base
		KeywordRubyText,			// Value: ruby-text
		KeywordRubyBaseGroup,		// Value: ruby-base-group
		KeywordRubyTextGroup,		// Value: ruby-text-group
		KeywordCompact,				// Value: compact
		KeywordReverse,				// Value: reverse

		KeywordForward,				// Value: forward
		KeywordSlide,				// Value: slide
		KeywordAlternate,			// Value: alternate
		KeywordInfinite,			// Value: infinite
		KeywordAlternateReverse,	// Value: alternate-reverse

		KeywordLinear,				// Value: linear
		KeywordEase,				// Value: ease
		KeywordEaseIn,				// Value: ease-in
		KeywordEaseOut,				// Value: ease-out
		KeywordEaseInOut,			// Value: ease-in-out
		KeywordCubicBezier,			// Value cubic-bezier(1,2,3,4)

		KeywordForwards,			// Value: forwards
		KeywordBackwards,			// Value: backwards
		KeywordRunning,				// Value: running
		KeywordPaused,				// Value: paused
		Keyframes,					// Value @keyframes

		KeywordFrom,				// Value from
		KeywordTo,					// Value to

		Not,						// Value: not
		Only,						// Value: only
		And,						// Value: and
		/// <summary>
		/// ValueDpi and ValueDpcm are unit suffixes that lie outside the ValueEms to ValuePercent
		/// run.
		/// </summary>
		ValueDpi,
		ValueDpcm,
		KeywordLandscape,			// Value: landscape
		KeywordPortrait,			// Value: portrait
		AspectRatio,				// Value: aspect-ratio

		KeywordInterlace,			// Value: interlace
		KeywordProgressive,			// Value: progressive

		/// <summary>
		/// These content and environment function kinds are separate from Function (25), the
		/// generic identifier-with-'(' token.
		/// </summary>
		FuncContent,
		FuncContentBefore,
		FuncContentAfter,
		FuncContentFirstLatter,
		FuncEnvUrl,
		FuncEnvDate,
		FuncEnvTime,
		FuncEnvDateTime,

		KeywordCrop,				// Value: crop
		KeywordCross,				// Value: cross
		KeywordClosed,				// Value: closed
		KeywordCurrent,				// Value: current
		KeywordRoot,				// Value: root

		/// <summary>
		/// The transform function kinds carry the Keyword prefix, but like the FuncContent group
		/// they are separate from Function (25).
		/// </summary>
		KeywordFunctionMatrix,		// Function: matrix
		KeywordFunctionTranslate,	// Function: translate
		KeywordFunctionTranslateX,	// Function: translateX
		KeywordFunctionTranslateY,	// Function: translateY
		KeywordFunctionTranslateZ,	// Function: translateZ
		KeywordFunctionRotate,		// Function: rotate
		KeywordFunctionRotateX,		// Function: rotateX
		KeywordFunctionRotateY,		// Function: rotateY
		KeywordFunctionRotateZ,		// Function: rotateZ

		KeywordFunctionScale,		// Function: scale
		KeywordFunctionScaleX,		// Function: scaleX
		KeywordFunctionScaleY,		// Function: scaleY
		KeywordFunctionScaleZ,		// Function: scaleZ
		KeywordFunctionSkew,		// Function: skew
		KeywordFunctionSkewX,		// Function: skewX
		KeywordFunctionSkewY,		// Function: skewY
		KeywordFunctionTranslate3D,	// Function: translate3d
		KeywordFunctionRotate3D,	// Function: rotate3d
		KeywordFunctionScale3D,		// Function: scale3d
		KeywordFunctionMatrix3D,	// Function: matrix3d
		KeywordFlat,				// Value: flat
		KeywordPreserve3D,			// Value: preserve-3d

		KeywordRow,					// Value: row
		KeywordRowReverse,			// Value: row-reverse
		KeywordColumn,				// Value: column
		KeywordColumnReverse,		// Value: column-reverse
		KeywordWrap,				// Value: wrap
		KeywordWrapReverse,			// Value: wrap-reverse
		KeywordFlexStart,			// Value: flex-start
		KeywordFlexEnd,				// Value: flex-end
		KeywordSpaceBetween,		// Value: space-between
		KeywordSpaceAround,			// Value: space-around

		KeywordMeet,				// Value: meet
		KeywordSlice,				// Value: slice

		KeywordRec,					// Value: rec
		KeywordInsetRec,			// Value: inset-rec
		KeywordHere,				// Value: here

		KeywordClip,				// Value: clip
		KeywordEllipsis,			// Value: ellipsis

		KeywordDistributeLetter,	// Value: distribute-letter
		KeywordDistributeSpace,		// Value: distribute-space

		KeywordLineEdge,			// Value: line-edge
		KeywordBefore,				// Value: before
		KeywordAfter,				// Value: after

		KeywordInterCharacter,		// Value: inter-character
		KeywordScaleDown,			// Value: scale-down

		KeywordOne,					// Value: one

		/// <summary>
		/// This is another unit suffix outside the ValueEms to ValuePercent run.
		/// </summary>
		ValueDppx,					// dppx;

		KeywordFromImage,			// from-image

		KeywordSnap,				// Value snap
		KeywordBalance,				// Value: balance

		KeywordUseScript,			// Value: use-script
		KeywordNoChange,			// Value: no-change
		KeywordResetSize,			// Value: reset-size
		KeywordHanging,				// Value: hanging
		KeywordIdeographic,			// Value: ideographic
		KeywordMathematical,		// Value: mathematical

		KeywordCentral,				// Value: central
		KeywordTextAfterEdge,		// Value: text-after-edge
		KeywordTextBeforeEdge,		// Value: text-before-edge

		KeywordInlineLineHeight,	// Value: inline-line-height
		KeywordBlockLineHeight,		// Value: block-line-height
		KeywordMaxHeight,			// Value: max-height
		KeywordGridHeight,			// Value: grid-height
		KeywordExcludeRuby,			// Value: exclude-ruby
		KeywordIncludeRuby,			// Value: include-ruby
		KeywordConsiderShifts, 		// Value: consider-shifts
		KeywordDisregardShifts,		// Value: disregard-shifts

		KeywordBeforeEdge,			// Value: before-edge
		KeywordAfterEdge,			// Value: after-edge

		KeywordInitial,				// Value: initial

		KeywordXWeak,				// Value: x-weak
		KeywordWeak,				// Value: weak
		KeywordStrong,				// Value: strong
		KeywordXStrong,				// Value: x-strong
		KeywordLiteralPunctuation,	// Value: literal-punctuation
		KeywordNoPunctuation,		// Value: no-punctuation

		KeywordCapsHeight,			// Value: caps-height
		KeywordUltraCondensed,		// Value: ultra-condensed
		KeywordExtraCondensed,		// Value: extra-condensed
		KeywordCondensed,			// Value: condensed
		KeywordSemiCondensed,		// Value: semi-condensed
		KeywordSemiExpanded,		// Value: semi-expanded
		KeywordExpanded,			// Value: expanded
		KeywordExtraExpanded,		// Value: extra-expanded
		KeywordUltraExpanded,		// Value: ultra-expanded

		KeywordStylistic,			// Value: stylistic
		KeywordHistoricalForms,		// Value: historical-forms
		KeywordStyleset,			// Value: styleset
		KeywordCharacterVariant,	// Value: character-variant
		KeywordSwash,				// Value: swash
		KeywordOrnaments,			// Value: ornaments
		KeywordAnnotation,			// Value: annotation

		/// <summary>
		/// Sixteen margin symbols in top, bottom, left and right groups; only the top and bottom
		/// groups have corner members.
		/// </summary>
		TopLeftCornerSym,
		TopLeftSym,
		TopCenterSym,
		TopRightSym,
		TopRightCornerSym,
		BottomLeftCornerSym,
		BottomLeftSym,
		BottomCenterSym,
		BottomRightSym,
		BottomRightCornerSym,
		LeftTopSym,
		LeftMiddleSym,
		LeftBottomSym,
		RightTopSym,
		RightMiddleSym,
		RightBottomSym,

		KeywordAllSmallCaps,		// Value: all-small-caps
		KeywordPetiteCaps,			// Value: petite-caps
		KeywordAllPetiteCaps,		// Value: all-petite-caps
		KeywordTitlingCaps,			// Value: titling-caps
		KeywordUnicase,				// Value: unicase
		KeywordJis78,				// Value: jis78
		KeywordJis83,				// Value: jis83
		KeywordJis90,				// Value: jis90
		KeywordJis04,				// Value: jis04
		KeywordSimplified,			// Value: simplified
		KeywordTraditional,			// Value: traditional
		KeywordFullWidth,			// Value: full-width
		KeywordProportionalWidth,	// Value: proportional-width
		KeywordCommonLigatures,		// Value: common-ligatures
		KeywordNoCommonLigatures,	// Value: no-common-ligatures
		KeywordDiscretionaryLigatures,	// Value: discretionary-ligatures
		KeywordNoDiscretionaryLigatures,// Value: no-discretionary-ligatures
		KeywordHistoricalLigatures,	// Value: historical-ligatures
		KeywordNoHistoricalLigatures,	// Value: no-historical-ligatures
		KeywordContextual,			// Value: contextual
		KeywordNoContextual,			// Value: no-contextual
		KeywordLiningNums,			// Value: lining-nums
		KeywordOldstyleNums,		// Value: oldstyle-nums
		KeywordProportionalNums,	// Value: proportional-nums
		KeywordTabularNums,			// Value: tabular-nums
		KeywordDiagonalFractions,	// Value: diagonal-fractions
		KeywordStackedFractions,	// Value: stacked-fractions
		KeywordOrdinal,				// Value: ordinal
		KeywordSlashedZero,			// Value: slashed-zero

		KeywordA5,					// Value: A5
		KeywordA4,					// Value: A4
		KeywordA3,					// Value: A3
		KeywordB5,					// Value: B5
		KeywordB4,					// Value: B4
		KeywordLetter,				// Value: letter
		KeywordLegal,				// Value: legal
		KeywordLedger,				// Value: ledger

        /// <summary>
        /// CDATAStart and CDATAEnd are separate from Cdo (13) and Cdc (14).
        /// </summary>
        CDATAStart,
        CDATAEnd,
		CounterStyle,

		KeywordPage,				// Value: page
		KeywordAvoidPage,			// Value: avoid-page

		KeywordAvoidColumn,			// Value: avoid-column
		KeywordGrid,				// Value: grid
	
		KeywordInlineGrid,			// Value: inline-grid

		KeywordFontSize,			// Value: font-size
		KeywordTextSize,			// Value: text-size
		KeywordMaxSize,				// Value: max-size
		KeywordFront,				// Value: front
		KeywordBack,				// Value: back
		KeywordWindow,				// Value: window
		KeywordTab,					// Value: tab
		KeywordParent,				// Value: parent
		KeywordNew,					// Value: new
		KeywordModal,				// Value: modal
		KeywordActive,				// Value: active
		KeywordInactive,			// Value: inactive
		KeywordDisabled,			// Value: disabled
		KeywordHorizontal,			// Value: horizontal
		KeywordVertical,			// value: vertical

		FontFaceRule,				// @font-face

		KeywordFontFaceFormat,		// font-face format
		KeywordLocalUri,			// _local_ uri
		Src,						// src

		/// <summary>
		/// Charset is the last member and so the largest value; any member added after it needs a
		/// comma here first.
		/// </summary>
		Charset						// @charset
	
    }
}
