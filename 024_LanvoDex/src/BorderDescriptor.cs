/*
 * Holds one border's style, color, line width, spacing and a 0-or-1 flag, and turns them into an
 * ordered array of property entries. The byte-array constructor decodes either a 4-byte packed
 * record or a longer serialized record. It then converts the decoded border type to this class's
 * own style enumeration through a static table, which the static constructor fills once for all
 * instances. BuildProperties writes the stored values in a fixed order and leaves the width out
 * while it still holds UInt32.MaxValue. The two explicit ElementBase members forward to
 * BuildProperties and GetSubItems, and properties let callers replace the values after
 * construction.
 */
#region Using directives

using System;
using System.Collections;
using System.IO;
#endregion

/// <summary>
/// Border Descriptor
/// </summary>
internal class BorderDescriptor : ElementBase
{
    #region Wborder value enumeration

    /// <summary>
    /// Wborder value enumeration
    /// </summary>
    internal enum WborderValues
    {
        /// <summary>
        /// Values run without gaps from 0 to 191. Each member carries its text token in a
        /// System.ComponentModel Description attribute, which reflection can read back, so renaming
        /// a member leaves its token unchanged but editing the attribute changes it.
        /// </summary>
        [System.ComponentModel.Description("nil")]		Nil =				0,
        /// <summary>
        /// None (1) is the target of the decoded "none" type, while Nil (0) is the target of the
        /// decoded "ignored" type, so the two stay distinct after conversion.
        /// </summary>
        [System.ComponentModel.Description("none")]		None =				1,
        [System.ComponentModel.Description("single")]	Single =			2,
        [System.ComponentModel.Description("thick")]	Thick =				3,
        [System.ComponentModel.Description("double")]	Double =			4,
        [System.ComponentModel.Description("dotted")]	Dotted =			5,
        [System.ComponentModel.Description("dashed")]	Dashed =			6,
        [System.ComponentModel.Description("dot-dash")]	Dot_dash =			7,
        [System.ComponentModel.Description("dot-dot-dash")]	Dot_dot_dash =	8,
        [System.ComponentModel.Description("triple")]	Triple =			9,
        /// <summary>
        /// The gap-style members from here to 18 keep the same thin/thick order and gap size as
        /// their decoded counterparts in the static map; swapping two of them would swap the styles
        /// written out.
        /// </summary>
        [System.ComponentModel.Description("thin-thick-small-gap")]		Thin_thick_small_gap =		10,
        [System.ComponentModel.Description("thick-thin-small-gap")]		Thick_thin_small_gap =		11,
        [System.ComponentModel.Description("thin-thick-thin-small-gap")]	Thin_thick_thin_small_gap =	12,
        [System.ComponentModel.Description("thin-thick-medium-gap")]		Thin_thick_medium_gap =		13,
        [System.ComponentModel.Description("thick-thin-medium-gap")]		Thick_thin_medium_gap =		14,
        [System.ComponentModel.Description("thin-thick-thin-medium-gap")]	Thin_thick_thin_medium_gap =	15,
        [System.ComponentModel.Description("thin-thick-large-gap")]		Thin_thick_large_gap =		16,
        [System.ComponentModel.Description("thick-thin-large-gap")]		Thick_thin_large_gap =		17,
        [System.ComponentModel.Description("thin-thick-thin-large-gap")]	Thin_thick_thin_large_gap =	18,
        /// <summary>
        /// Members from 19 to 26 are line effects and members from 27 onward are art borders; the
        /// static map pairs each one with a decoded type of matching name.
        /// </summary>
        [System.ComponentModel.Description("wave")]			Wave =			19,
        [System.ComponentModel.Description("double-wave")]	Double_wave =	20,
        [System.ComponentModel.Description("dash-small-gap")]		Dash_small_gap =	21,
        [System.ComponentModel.Description("dash-dot-stroked")]		Dash_dot_stroked =	22,
        [System.ComponentModel.Description("three-d-emboss")]		Three_d_emboss =	23,
        [System.ComponentModel.Description("three-d-engrave")]		Three_d_engrave =	24,
        [System.ComponentModel.Description("outset")]		Outset =		25,
        [System.ComponentModel.Description("inset")]		Inset =		26,
        [System.ComponentModel.Description("apples")]		Apples =		27,
        [System.ComponentModel.Description("arched-scallops")]		Arched_scallops =	28,
        [System.ComponentModel.Description("baby-pacifier")]		Baby_pacifier =	29,
        [System.ComponentModel.Description("baby-rattle")]		Baby_rattle =	30,
        [System.ComponentModel.Description("balloons-3-colors")]		Balloons_3_colors =	31,
        [System.ComponentModel.Description("balloons-hot-air")]		Balloons_hot_air =	32,
        [System.ComponentModel.Description("basic-black-dashes")]		Basic_black_dashes =	33,
        [System.ComponentModel.Description("basic-black-dots")]		Basic_black_dots =			34,
        [System.ComponentModel.Description("basic-black-squares")]		Basic_black_squares =	35,
        [System.ComponentModel.Description("basic-thin-lines")]		Basic_thin_lines =	36,
        [System.ComponentModel.Description("basic-white-dashes")]		Basic_white_dashes =	37,
        [System.ComponentModel.Description("basic-white-dots")]		Basic_white_dots =	38,
        [System.ComponentModel.Description("basic-white-squares")]		Basic_white_squares =	39,
        [System.ComponentModel.Description("basic-wide-inline")]		Basic_wide_inline =	40,
        [System.ComponentModel.Description("basic-wide-midline")]		Basic_wide_midline =	41,
        [System.ComponentModel.Description("basic-wide-outline")]		Basic_wide_outline =	42,
        [System.ComponentModel.Description("bats")]		Bats =	43,
        [System.ComponentModel.Description("birds")]		Birds =	44,
        [System.ComponentModel.Description("birds-flight")]		Birds_flight =			45,
        [System.ComponentModel.Description("cabins")]		Cabins =	46,
        [System.ComponentModel.Description("cake-slice")]		Cake_slice =	47,
        [System.ComponentModel.Description("candy-corn")]		Candy_corn =			48,
        [System.ComponentModel.Description("celtic-knotwork")]		Celtic_knotwork =	49,
        [System.ComponentModel.Description("certificate-banner")]		Certificate_banner =	50,
        [System.ComponentModel.Description("chain-link")]		Chain_link =	51,
        [System.ComponentModel.Description("champagne-bottle")]		Champagne_bottle =	52,
        [System.ComponentModel.Description("checked-bar-black")]		Checked_bar_black =	53,
        [System.ComponentModel.Description("checked-bar-color")]		Checked_bar_color =	54,
        [System.ComponentModel.Description("checkered")]		Checkered =	55,
        [System.ComponentModel.Description("christmas-tree")]		Christmas_tree =	56,
        [System.ComponentModel.Description("circles-lines")]		Circles_lines =	57,
        [System.ComponentModel.Description("circles-rectangles")]		Circles_rectangles =	58,
        [System.ComponentModel.Description("classical-wave")]		Classical_wave =	59,
        [System.ComponentModel.Description("clocks")]		Clocks =	60,
        [System.ComponentModel.Description("compass")]		Compass =	61,
        [System.ComponentModel.Description("confetti")]		Confetti =	62,
        [System.ComponentModel.Description("confetti-grays")]		Confetti_grays =	63,
        [System.ComponentModel.Description("confetti-outline")]		Confetti_outline =	64,
        [System.ComponentModel.Description("confetti-streamers")]		Confetti_streamers =	65,
        [System.ComponentModel.Description("confetti-white")]		Confetti_white =	66,
        [System.ComponentModel.Description("corner-triangles")]		Corner_triangles =	67,
        [System.ComponentModel.Description("coupon-cutout-dashes")]		Coupon_cutout_dashes =	68,
        [System.ComponentModel.Description("coupon-cutout-dots")]		Coupon_cutout_dots =	69,
        [System.ComponentModel.Description("crazy-maze")]		Crazy_maze =		70,
        [System.ComponentModel.Description("creatures-butterfly")]		Creatures_butterfly =	71,
        [System.ComponentModel.Description("creatures-fish")]		Creatures_fish =		72,
        [System.ComponentModel.Description("creatures-insects")]		Creatures_insects =		73,
        [System.ComponentModel.Description("ncreatures-lady-bugil")]		Creatures_lady_bug =	74,
        [System.ComponentModel.Description("cross-stitch")]		Cross_stitch =		75,
        [System.ComponentModel.Description("cup")]		Cup =			76,
        [System.ComponentModel.Description("deco-arch")]		Deco_arch =		77,
        [System.ComponentModel.Description("deco-arch-color")]		Deco_arch_color =	78,
        [System.ComponentModel.Description("deco-blocks")]		Deco_blocks =		79,
        [System.ComponentModel.Description("diamonds-gray")]		Diamonds_gray =	80,
        [System.ComponentModel.Description("double-d")]		Double_d =		81,
        [System.ComponentModel.Description("double-diamonds")]		Double_diamonds =	82,
        [System.ComponentModel.Description("earth-1")]		Earth1 =			83,
        [System.ComponentModel.Description("earth-2")]		Earth2 =			84,
        [System.ComponentModel.Description("eclipsing-squares-1")]		Eclipsing_squares_1 =	85,
        [System.ComponentModel.Description("eclipsing-squares-2")]		Eclipsing_squares_2 =	86,
        [System.ComponentModel.Description("eggs-black")]		Eggs_black =		87,
        [System.ComponentModel.Description("fans")]		Fans =			88,
        [System.ComponentModel.Description("film")]		Film =			89,
        [System.ComponentModel.Description("firecrackers")]		Firecrackers =	90,
        [System.ComponentModel.Description("flowers-block-print")]		Flowers_block_print =	91,
        [System.ComponentModel.Description("flowers-daisies")]		Flowers_daisies =	92,
        [System.ComponentModel.Description("flowers-modern-1")]		Flowers_modern_1 =	93,
        [System.ComponentModel.Description("flowers-modern-2")]		Flowers_modern_2 =	94,
        [System.ComponentModel.Description("flowers-pansy")]		Flowers_pansy =	95,
        [System.ComponentModel.Description("flowers-red-rose")]		Flowers_red_rose =	96,
        [System.ComponentModel.Description("flowers-roses")]		Flowers_roses =	97,
        [System.ComponentModel.Description("flowers-teacup")]		Flowers_teacup =	98,
        [System.ComponentModel.Description("flowers-tiny")]		Flowers_tiny =	99,
        [System.ComponentModel.Description("gems")]		Gems =			100,
        [System.ComponentModel.Description("gingerbread-man")]		Gingerbread_man =	101,
        [System.ComponentModel.Description("gradient")]		Gradient =		102,
        [System.ComponentModel.Description("handmade-1")]		Handmade1 =		103,
        [System.ComponentModel.Description("handmade-2")]		Handmade2 =		104,
        [System.ComponentModel.Description("heart-balloon")]		Heart_balloon =	105,
        [System.ComponentModel.Description("heart-gray")]		Heart_gray =	106,
        [System.ComponentModel.Description("hearts")]		Hearts =		107,
        [System.ComponentModel.Description("heebie-jeebies")]		Heebie_jeebies =	108,
        [System.ComponentModel.Description("holly")]		Holly =		109,
        [System.ComponentModel.Description("house-funky")]		House_funky =	110,
        [System.ComponentModel.Description("hypnotic")]		Hypnotic =	111,
        [System.ComponentModel.Description("ice-cream-cones")]		Ice_cream_cones =	112,
        [System.ComponentModel.Description("light-bulb")]		Light_bulb =	113,
        [System.ComponentModel.Description("lightning-1")]		Lightning1 =	114,
        [System.ComponentModel.Description("lightning-2")]		Lightning2 =	115,
        [System.ComponentModel.Description("map-pins")]		Map_pins =	116,
        [System.ComponentModel.Description("maple-leaf")]		Maple_leaf =		117,
        [System.ComponentModel.Description("maple-muffins")]		Maple_muffins =	118,
        [System.ComponentModel.Description("marquee")]		Marquee =		119,
        [System.ComponentModel.Description("marquee-toothed")]		Marquee_toothed =	120,
        [System.ComponentModel.Description("moons")]		Moons =		121,
        [System.ComponentModel.Description("mosaic")]		Mosaic =		122,
        [System.ComponentModel.Description("music-notes")]		Music_notes =	123,
        [System.ComponentModel.Description("northwest")]		Northwest =		124,
        [System.ComponentModel.Description("ovals")]		Ovals =		125,
        [System.ComponentModel.Description("packages")]		Packages =		126,
        [System.ComponentModel.Description("palms-black")]		Palms_black =	127,
        [System.ComponentModel.Description("palms-color")]		Palms_color =	128,
        [System.ComponentModel.Description("paper-clips")]		Paper_clips =	129,
        [System.ComponentModel.Description("papyrus")]		Papyrus =		130,
        [System.ComponentModel.Description("party-favor")]		Party_favor =	131,
        [System.ComponentModel.Description("party-glass")]		Party_glass =	132,
        [System.ComponentModel.Description("pencils")]		Pencils =		133,
        [System.ComponentModel.Description("people")]		People =		134,
        [System.ComponentModel.Description("people-waving")]		People_waving =	135,
        [System.ComponentModel.Description("people-hats")]		People_hats =	136,
        [System.ComponentModel.Description("poinsettias")]		Poinsettias =	137,
        [System.ComponentModel.Description("postage-stamp")]		Postage_stamp =	138,
        [System.ComponentModel.Description("pumpkin-1")]		Pumpkin1 =		139,
        [System.ComponentModel.Description("push-pin-note-2")]		Push_pin_note_2 =	140,
        [System.ComponentModel.Description("push-pin-note-1")]		Push_pin_note_1 =	141,
        [System.ComponentModel.Description("pyramids")]		Pyramids =		142,
        [System.ComponentModel.Description("pyramids-above")]		Pyramids_above =	143,
        [System.ComponentModel.Description("quadrants")]		Quadrants =		144,
        [System.ComponentModel.Description("rings")]		Rings =		145,
        [System.ComponentModel.Description("safari")]		Safari =		146,
        [System.ComponentModel.Description("sawtooth")]		Sawtooth =		147,
        [System.ComponentModel.Description("sawtooth-gray")]		Sawtooth_gray =	148,
        [System.ComponentModel.Description("scared-cat")]		Scared_cat =	149,
        [System.ComponentModel.Description("seattle")]		Seattle =		150,
        [System.ComponentModel.Description("shadowed-squares")]		Shadowed_squares =	151,
        [System.ComponentModel.Description("sharks-teeth")]		Sharks_teeth =	152,
        [System.ComponentModel.Description("shorebird-tracks")]		Shorebird_tracks =	153,
        [System.ComponentModel.Description("skyrocket")]		Skyrocket =		154,
        [System.ComponentModel.Description("snowflake-fancy")]		Snowflake_fancy =	155,
        [System.ComponentModel.Description("snowflakes")]		Snowflakes =		156,
        [System.ComponentModel.Description("sombrero")]		Sombrero =		157,
        [System.ComponentModel.Description("southwest")]		Southwest =		158,
        [System.ComponentModel.Description("stars")]		Stars =		159,
        [System.ComponentModel.Description("stars-top")]		Stars_top =		160,
        [System.ComponentModel.Description("stars-3d")]		Stars_3d =		161,
        [System.ComponentModel.Description("stars-black")]		Stars_black =	162,
        [System.ComponentModel.Description("stars-shadowed")]		Stars_shadowed =	163,
        [System.ComponentModel.Description("sun")]		Sun =			164,
        [System.ComponentModel.Description("swirligig")]		Swirligig =		165,
        [System.ComponentModel.Description("torn-paper")]		Torn_paper =			166,
        [System.ComponentModel.Description("torn-paper-black")]		Torn_paper_black =	167,
        [System.ComponentModel.Description("trees")]		Trees =		168,
        [System.ComponentModel.Description("triangle-party")]		Triangle_party =	169,
        [System.ComponentModel.Description("triangles")]		Triangles =		170,
        [System.ComponentModel.Description("tribal-1")]		Tribal1 =		171,
        [System.ComponentModel.Description("tribal-2")]		Tribal2 =		172,
        [System.ComponentModel.Description("tribal-3")]		Tribal3 =		173,
        [System.ComponentModel.Description("tribal-4")]		Tribal4 =		174,
        [System.ComponentModel.Description("tribal-5")]		Tribal5 =		175,
        [System.ComponentModel.Description("tribal-6")]		Tribal6 =		176,
        [System.ComponentModel.Description("twisted-lines-1")]		Twisted_lines_1 =	177,
        [System.ComponentModel.Description("twisted-lines-2")]		Twisted_lines_2 =	178,
        [System.ComponentModel.Description("vine")]		Vine =			179,
        [System.ComponentModel.Description("waveline")]		Waveline =		180,
        [System.ComponentModel.Description("weaving-angles")]		Weaving_angles =	181,
        [System.ComponentModel.Description("weaving-braid")]		Weaving_braid =	182,
        [System.ComponentModel.Description("weaving-ribbon")]		Weaving_ribbon =	183,
        [System.ComponentModel.Description("weaving-strips")]		Weaving_strips =	184,
        [System.ComponentModel.Description("white-flowers")]		White_flowers =	185,
        [System.ComponentModel.Description("woodwork")]		Woodwork =		186,
        [System.ComponentModel.Description("x-illusions")]		X_illusions =		187,
        [System.ComponentModel.Description("zany-triangles")]		Zany_triangles =	188,
        [System.ComponentModel.Description("zig-zag")]		ZigZag =		189,
        [System.ComponentModel.Description("zig-zag-stitch")]		Zig_zag_stitch =	190,
        /// <summary>
        /// NullValue (191) is the field default for the style and appears nowhere in the static
        /// map, so a descriptor built from bytes never ends up with it; it only remains after the
        /// parameterless constructor or an explicit assignment.
        /// </summary>
        [System.ComponentModel.Description("null value")]		NullValue =	191
    };
    #endregion

    #region Attributes
    /// <summary>
    /// Shared by every instance and keyed by boxed sprỄ.BrcType values with boxed WborderValues
    /// values; because Hashtable is non-generic, each lookup returns object and the caller must
    /// unbox it. A missing key yields null instead of throwing, so the cast at the lookup site is
    /// where an unknown type fails.
    /// </summary>
    internal static Hashtable BorderStyleMap;
    /// <summary>
    /// Defaults to NullValue, which BuildProperties still emits as the first entry; no step treats
    /// it as absent.
    /// </summary>
    private WborderValues m_xBorderValue = WborderValues.NullValue;
    private LineColor m_oBorderColor;		// color of the border
    /// <summary>
    /// UInt32.MaxValue marks "no width"; BuildProperties tests for exactly this value to decide
    /// whether to write a width entry, so any real width must be below it.
    /// </summary>
    private UInt32 m_nLineWidth = UInt32.MaxValue;
    /// <summary>
    /// Holds 1 or 0 according to a boolean read from the decoded record, wrapped in CellMargin; it
    /// is written as the last value before the terminating entry.
    /// </summary>
    private CellMargin m_bBorderColorIndex;
    /// <summary>
    /// Built from the decoded record's spacing value and written after the optional width entry.
    /// </summary>
    private Spacing m_oPadding;
    /// <summary>
    /// Not set by any constructor or property here, so it holds whatever the terminating entry in
    /// BuildProperties receives unless something else assigns it.
    /// </summary>
    private MergeSpan m_oEOPAttribute;
    #endregion

    #region Constructors
    /// <summary>
    /// Runs once, before the first use of the type, so the map is complete before any constructor
    /// looks up a border type. Hashtable.Add throws on a duplicate key; a repeated entry would make
    /// the type initializer fail and leave the whole class unusable.
    /// </summary>
    static BorderDescriptor()
    {
        // The map is created fresh and then filled in place; any reader that runs after the static
        // constructor sees all entries.
        BorderStyleMap = new Hashtable();
        BorderStyleMap.Add(sprỄ.BrcType.none, WborderValues.None);
        BorderStyleMap.Add(sprỄ.BrcType.single, WborderValues.Single);
        // The decoded double-line type maps to Double (4), and the pairing does not follow
        // declaration order: solid on the next line maps to Thick (3). Example: a record whose
        // type is doubleLine yields Style == WborderValues.Double.
        BorderStyleMap.Add(sprỄ.BrcType.doubleLine, WborderValues.Double);
        // The decoded solid type maps to Thick, not Single; Single comes only from the decoded
        // single type on the line above.
        BorderStyleMap.Add(sprỄ.BrcType.solid, WborderValues.Thick);
        BorderStyleMap.Add(sprỄ.BrcType.dotted, WborderValues.Dotted);
        BorderStyleMap.Add(sprỄ.BrcType.dashed, WborderValues.Dashed);
        BorderStyleMap.Add(sprỄ.BrcType.dotDash, WborderValues.Dot_dash);
        BorderStyleMap.Add(sprỄ.BrcType.dotDotDash, WborderValues.Dot_dot_dash);
        BorderStyleMap.Add(sprỄ.BrcType.triple, WborderValues.Triple);
        BorderStyleMap.Add(sprỄ.BrcType.thinThickSmallGap, WborderValues.Thin_thick_small_gap);
        BorderStyleMap.Add(sprỄ.BrcType.thickThinSmallGap, WborderValues.Thick_thin_small_gap);
        BorderStyleMap.Add(sprỄ.BrcType.thinThickThinSmallGap, WborderValues.Thin_thick_thin_small_gap);
        BorderStyleMap.Add(sprỄ.BrcType.thinThickMediumGap, WborderValues.Thin_thick_medium_gap);
        BorderStyleMap.Add(sprỄ.BrcType.thickThinMediumGap, WborderValues.Thick_thin_medium_gap);
        BorderStyleMap.Add(sprỄ.BrcType.thinThickThinMediumGap, WborderValues.Thin_thick_thin_medium_gap);
        BorderStyleMap.Add(sprỄ.BrcType.thinThickLargeGap, WborderValues.Thin_thick_large_gap);
        BorderStyleMap.Add(sprỄ.BrcType.thickThinLargeGap, WborderValues.Thick_thin_large_gap);
        BorderStyleMap.Add(sprỄ.BrcType.thinThickThinLargeGap, WborderValues.Thin_thick_thin_large_gap);
        BorderStyleMap.Add(sprỄ.BrcType.wave, WborderValues.Wave);
        BorderStyleMap.Add(sprỄ.BrcType.doubleWave, WborderValues.Double_wave);
        BorderStyleMap.Add(sprỄ.BrcType.dashSmallGap, WborderValues.Dash_small_gap);
        BorderStyleMap.Add(sprỄ.BrcType.dashDotStroked, WborderValues.Dash_dot_stroked);
        BorderStyleMap.Add(sprỄ.BrcType.threeDEmboss, WborderValues.Three_d_emboss);
        BorderStyleMap.Add(sprỄ.BrcType.threeDEngrave, WborderValues.Three_d_engrave);
        BorderStyleMap.Add(sprỄ.BrcType.outset, WborderValues.Outset);
        BorderStyleMap.Add(sprỄ.BrcType.inset, WborderValues.Inset);
        BorderStyleMap.Add(sprỄ.BrcType.apples, WborderValues.Apples);
        BorderStyleMap.Add(sprỄ.BrcType.archedScallops, WborderValues.Arched_scallops);
        BorderStyleMap.Add(sprỄ.BrcType.babyPacifier, WborderValues.Baby_pacifier);
        BorderStyleMap.Add(sprỄ.BrcType.babyRattle, WborderValues.Baby_rattle);
        BorderStyleMap.Add(sprỄ.BrcType.balloons3Colors, WborderValues.Balloons_3_colors);
        BorderStyleMap.Add(sprỄ.BrcType.balloonsHotAir, WborderValues.Balloons_hot_air);
        BorderStyleMap.Add(sprỄ.BrcType.basicBlackDashes, WborderValues.Basic_black_dashes);
        BorderStyleMap.Add(sprỄ.BrcType.basicBlackDots, WborderValues.Basic_black_dots);
        BorderStyleMap.Add(sprỄ.BrcType.basicBlackSquares, WborderValues.Basic_black_squares);
        BorderStyleMap.Add(sprỄ.BrcType.basicThinLines, WborderValues.Basic_thin_lines);
        BorderStyleMap.Add(sprỄ.BrcType.basicWhiteDashes, WborderValues.Basic_white_dashes);
        BorderStyleMap.Add(sprỄ.BrcType.basicWhiteDots, WborderValues.Basic_white_dots);
        BorderStyleMap.Add(sprỄ.BrcType.basicWhiteSquares, WborderValues.Basic_white_squares);
        BorderStyleMap.Add(sprỄ.BrcType.basicWideInline, WborderValues.Basic_wide_inline);
        BorderStyleMap.Add(sprỄ.BrcType.basicWideMidline, WborderValues.Basic_wide_midline);
        BorderStyleMap.Add(sprỄ.BrcType.basicWideOutline, WborderValues.Basic_wide_outline);
        BorderStyleMap.Add(sprỄ.BrcType.bats, WborderValues.Bats);
        BorderStyleMap.Add(sprỄ.BrcType.birds, WborderValues.Birds);
        BorderStyleMap.Add(sprỄ.BrcType.birdsFlight, WborderValues.Birds_flight);
        BorderStyleMap.Add(sprỄ.BrcType.cabins, WborderValues.Cabins);
        BorderStyleMap.Add(sprỄ.BrcType.cakeSlice, WborderValues.Cake_slice);
        BorderStyleMap.Add(sprỄ.BrcType.candyCorn, WborderValues.Candy_corn);
        BorderStyleMap.Add(sprỄ.BrcType.celticKnotwork, WborderValues.Celtic_knotwork);
        BorderStyleMap.Add(sprỄ.BrcType.certificateBanner, WborderValues.Certificate_banner);
        BorderStyleMap.Add(sprỄ.BrcType.chainLink, WborderValues.Chain_link);
        BorderStyleMap.Add(sprỄ.BrcType.champagneBottle, WborderValues.Champagne_bottle);
        BorderStyleMap.Add(sprỄ.BrcType.checkedBarBlack, WborderValues.Checked_bar_black);
        BorderStyleMap.Add(sprỄ.BrcType.checkedBarColor, WborderValues.Checked_bar_color);
        BorderStyleMap.Add(sprỄ.BrcType.checkered, WborderValues.Checkered);
        BorderStyleMap.Add(sprỄ.BrcType.christmasTree, WborderValues.Christmas_tree);
        BorderStyleMap.Add(sprỄ.BrcType.circlesLines, WborderValues.Circles_lines);
        BorderStyleMap.Add(sprỄ.BrcType.circlesRectangles, WborderValues.Circles_rectangles);
        BorderStyleMap.Add(sprỄ.BrcType.classicalWave, WborderValues.Classical_wave);
        BorderStyleMap.Add(sprỄ.BrcType.clocks, WborderValues.Clocks);
        BorderStyleMap.Add(sprỄ.BrcType.compass, WborderValues.Compass);
        BorderStyleMap.Add(sprỄ.BrcType.confetti, WborderValues.Confetti);
        BorderStyleMap.Add(sprỄ.BrcType.confettiGrays, WborderValues.Confetti_grays);
        BorderStyleMap.Add(sprỄ.BrcType.confettiOutline, WborderValues.Confetti_outline);
        BorderStyleMap.Add(sprỄ.BrcType.confettiStreamers, WborderValues.Confetti_streamers);
        BorderStyleMap.Add(sprỄ.BrcType.confettiWhite, WborderValues.Confetti_white);
        BorderStyleMap.Add(sprỄ.BrcType.cornerTriangles, WborderValues.Corner_triangles);
        BorderStyleMap.Add(sprỄ.BrcType.couponCutoutDashes, WborderValues.Coupon_cutout_dashes);
        BorderStyleMap.Add(sprỄ.BrcType.couponCutoutDots, WborderValues.Coupon_cutout_dots);
        BorderStyleMap.Add(sprỄ.BrcType.crazyMaze, WborderValues.Crazy_maze);
        BorderStyleMap.Add(sprỄ.BrcType.creaturesButterfly, WborderValues.Creatures_butterfly);
        BorderStyleMap.Add(sprỄ.BrcType.creaturesFish, WborderValues.Creatures_fish);
        BorderStyleMap.Add(sprỄ.BrcType.creaturesInsects, WborderValues.Creatures_insects);
        BorderStyleMap.Add(sprỄ.BrcType.creaturesLadyBug, WborderValues.Creatures_lady_bug);
        BorderStyleMap.Add(sprỄ.BrcType.crossStitch, WborderValues.Cross_stitch);
        BorderStyleMap.Add(sprỄ.BrcType.cup, WborderValues.Cup);
        BorderStyleMap.Add(sprỄ.BrcType.decoArch, WborderValues.Deco_arch);
        BorderStyleMap.Add(sprỄ.BrcType.decoArchColor, WborderValues.Deco_arch_color);
        BorderStyleMap.Add(sprỄ.BrcType.decoBlocks, WborderValues.Deco_blocks);
        BorderStyleMap.Add(sprỄ.BrcType.diamondsGray, WborderValues.Diamonds_gray);
        BorderStyleMap.Add(sprỄ.BrcType.doubleD, WborderValues.Double_d);
        BorderStyleMap.Add(sprỄ.BrcType.doubleDiamonds, WborderValues.Double_diamonds);
        BorderStyleMap.Add(sprỄ.BrcType.earth1, WborderValues.Earth1);
        BorderStyleMap.Add(sprỄ.BrcType.earth2, WborderValues.Earth2);
        BorderStyleMap.Add(sprỄ.BrcType.eclipsingSquares1, WborderValues.Eclipsing_squares_1);
        BorderStyleMap.Add(sprỄ.BrcType.eclipsingSquares2, WborderValues.Eclipsing_squares_2);
        BorderStyleMap.Add(sprỄ.BrcType.eggsBlack, WborderValues.Eggs_black);
        BorderStyleMap.Add(sprỄ.BrcType.fans, WborderValues.Fans);
        BorderStyleMap.Add(sprỄ.BrcType.film, WborderValues.Film);
        BorderStyleMap.Add(sprỄ.BrcType.firecrackers, WborderValues.Firecrackers);
        BorderStyleMap.Add(sprỄ.BrcType.flowersBlockPrint, WborderValues.Flowers_block_print);
        BorderStyleMap.Add(sprỄ.BrcType.flowersDaisies, WborderValues.Flowers_daisies);
        BorderStyleMap.Add(sprỄ.BrcType.flowersModern1, WborderValues.Flowers_modern_1);
        BorderStyleMap.Add(sprỄ.BrcType.flowersModern2, WborderValues.Flowers_modern_2);
        BorderStyleMap.Add(sprỄ.BrcType.flowersPansy, WborderValues.Flowers_pansy);
        BorderStyleMap.Add(sprỄ.BrcType.flowersRedRose, WborderValues.Flowers_red_rose);
        BorderStyleMap.Add(sprỄ.BrcType.flowersRoses, WborderValues.Flowers_roses);
        BorderStyleMap.Add(sprỄ.BrcType.flowersTeacup, WborderValues.Flowers_teacup);
        BorderStyleMap.Add(sprỄ.BrcType.flowersTiny, WborderValues.Flowers_tiny);
        BorderStyleMap.Add(sprỄ.BrcType.gems, WborderValues.Gems);
        BorderStyleMap.Add(sprỄ.BrcType.gingerbreadMan, WborderValues.Gingerbread_man);
        BorderStyleMap.Add(sprỄ.BrcType.gradient, WborderValues.Gradient);
        BorderStyleMap.Add(sprỄ.BrcType.handmade1, WborderValues.Handmade1);
        BorderStyleMap.Add(sprỄ.BrcType.handmade2, WborderValues.Handmade2);
        BorderStyleMap.Add(sprỄ.BrcType.heartBalloon, WborderValues.Heart_balloon);
        BorderStyleMap.Add(sprỄ.BrcType.heartGray, WborderValues.Heart_gray);
        BorderStyleMap.Add(sprỄ.BrcType.hearts, WborderValues.Hearts);
        BorderStyleMap.Add(sprỄ.BrcType.heebieJeebies, WborderValues.Heebie_jeebies);
        BorderStyleMap.Add(sprỄ.BrcType.holly, WborderValues.Holly);
        BorderStyleMap.Add(sprỄ.BrcType.houseFunky, WborderValues.House_funky);
        BorderStyleMap.Add(sprỄ.BrcType.hypnotic, WborderValues.Hypnotic);
        BorderStyleMap.Add(sprỄ.BrcType.iceCreamCones, WborderValues.Ice_cream_cones);
        BorderStyleMap.Add(sprỄ.BrcType.lightBulb, WborderValues.Light_bulb);
        BorderStyleMap.Add(sprỄ.BrcType.lightning1, WborderValues.Lightning1);
        BorderStyleMap.Add(sprỄ.BrcType.lightning2, WborderValues.Lightning2);
        BorderStyleMap.Add(sprỄ.BrcType.mapPins, WborderValues.Map_pins);
        BorderStyleMap.Add(sprỄ.BrcType.mapleLeaf, WborderValues.Maple_leaf);
        BorderStyleMap.Add(sprỄ.BrcType.mapleMuffins, WborderValues.Maple_muffins);
        BorderStyleMap.Add(sprỄ.BrcType.marquee, WborderValues.Marquee);
        BorderStyleMap.Add(sprỄ.BrcType.marqueeToothed, WborderValues.Marquee_toothed);
        BorderStyleMap.Add(sprỄ.BrcType.moons, WborderValues.Moons);
        BorderStyleMap.Add(sprỄ.BrcType.mosaic, WborderValues.Mosaic);
        BorderStyleMap.Add(sprỄ.BrcType.musicNotes, WborderValues.Music_notes);
        BorderStyleMap.Add(sprỄ.BrcType.northwest, WborderValues.Northwest);
        BorderStyleMap.Add(sprỄ.BrcType.ovals, WborderValues.Ovals);
        BorderStyleMap.Add(sprỄ.BrcType.packages, WborderValues.Packages);
        BorderStyleMap.Add(sprỄ.BrcType.palmsBlack, WborderValues.Palms_black);
        BorderStyleMap.Add(sprỄ.BrcType.palmsColor, WborderValues.Palms_color);
        BorderStyleMap.Add(sprỄ.BrcType.paperClips, WborderValues.Paper_clips);
        BorderStyleMap.Add(sprỄ.BrcType.papyrus, WborderValues.Papyrus);
        BorderStyleMap.Add(sprỄ.BrcType.partyFavor, WborderValues.Party_favor);
        BorderStyleMap.Add(sprỄ.BrcType.partyGlass, WborderValues.Party_glass);
        BorderStyleMap.Add(sprỄ.BrcType.pencils, WborderValues.Pencils);
        BorderStyleMap.Add(sprỄ.BrcType.people, WborderValues.People);
        BorderStyleMap.Add(sprỄ.BrcType.peopleWaving, WborderValues.People_waving);
        BorderStyleMap.Add(sprỄ.BrcType.peopleHats, WborderValues.People_hats);
        BorderStyleMap.Add(sprỄ.BrcType.poinsettias, WborderValues.Poinsettias);
        BorderStyleMap.Add(sprỄ.BrcType.postageStamp, WborderValues.Postage_stamp);
        BorderStyleMap.Add(sprỄ.BrcType.pumpkin1, WborderValues.Pumpkin1);
        BorderStyleMap.Add(sprỄ.BrcType.pushPinNote2, WborderValues.Push_pin_note_2);
        BorderStyleMap.Add(sprỄ.BrcType.pushPinNote1, WborderValues.Push_pin_note_1);
        BorderStyleMap.Add(sprỄ.BrcType.pyramids, WborderValues.Pyramids);
        BorderStyleMap.Add(sprỄ.BrcType.pyramidsAbove, WborderValues.Pyramids_above);
        BorderStyleMap.Add(sprỄ.BrcType.quadrants, WborderValues.Quadrants);
        BorderStyleMap.Add(sprỄ.BrcType.rings, WborderValues.Rings);
        BorderStyleMap.Add(sprỄ.BrcType.safari, WborderValues.Safari);
        BorderStyleMap.Add(sprỄ.BrcType.sawtooth, WborderValues.Sawtooth);
        BorderStyleMap.Add(sprỄ.BrcType.sawtoothGray, WborderValues.Sawtooth_gray);
        BorderStyleMap.Add(sprỄ.BrcType.scaredCat, WborderValues.Scared_cat);
        BorderStyleMap.Add(sprỄ.BrcType.seattle, WborderValues.Seattle);
        BorderStyleMap.Add(sprỄ.BrcType.shadowedSquares, WborderValues.Shadowed_squares);
        BorderStyleMap.Add(sprỄ.BrcType.sharksTeeth, WborderValues.Sharks_teeth);
        BorderStyleMap.Add(sprỄ.BrcType.shorebirdTracks, WborderValues.Shorebird_tracks);
        BorderStyleMap.Add(sprỄ.BrcType.skyrocket, WborderValues.Skyrocket);
        BorderStyleMap.Add(sprỄ.BrcType.snowflakeFancy, WborderValues.Snowflake_fancy);
        BorderStyleMap.Add(sprỄ.BrcType.snowflakes, WborderValues.Snowflakes);
        BorderStyleMap.Add(sprỄ.BrcType.sombrero, WborderValues.Sombrero);
        BorderStyleMap.Add(sprỄ.BrcType.southwest, WborderValues.Southwest);
        BorderStyleMap.Add(sprỄ.BrcType.stars, WborderValues.Stars);
        BorderStyleMap.Add(sprỄ.BrcType.starsTop, WborderValues.Stars_top);
        BorderStyleMap.Add(sprỄ.BrcType.stars3d, WborderValues.Stars_3d);
        BorderStyleMap.Add(sprỄ.BrcType.starsBlack, WborderValues.Stars_black);
        BorderStyleMap.Add(sprỄ.BrcType.starsShadowed, WborderValues.Stars_shadowed);
        BorderStyleMap.Add(sprỄ.BrcType.sun, WborderValues.Sun);
        BorderStyleMap.Add(sprỄ.BrcType.swirligig, WborderValues.Swirligig);
        BorderStyleMap.Add(sprỄ.BrcType.tornPaper, WborderValues.Torn_paper);
        BorderStyleMap.Add(sprỄ.BrcType.tornPaperBlack, WborderValues.Torn_paper_black);
        BorderStyleMap.Add(sprỄ.BrcType.trees, WborderValues.Trees);
        BorderStyleMap.Add(sprỄ.BrcType.triangleParty, WborderValues.Triangle_party);
        BorderStyleMap.Add(sprỄ.BrcType.triangles, WborderValues.Triangles);
        BorderStyleMap.Add(sprỄ.BrcType.tribal1, WborderValues.Tribal1);
        BorderStyleMap.Add(sprỄ.BrcType.tribal2, WborderValues.Tribal2);
        BorderStyleMap.Add(sprỄ.BrcType.tribal3, WborderValues.Tribal3);
        BorderStyleMap.Add(sprỄ.BrcType.tribal4, WborderValues.Tribal4);
        BorderStyleMap.Add(sprỄ.BrcType.tribal5, WborderValues.Tribal5);
        BorderStyleMap.Add(sprỄ.BrcType.tribal6, WborderValues.Tribal6);
        BorderStyleMap.Add(sprỄ.BrcType.twistedLines1, WborderValues.Twisted_lines_1);
        BorderStyleMap.Add(sprỄ.BrcType.twistedLines2, WborderValues.Twisted_lines_2);
        BorderStyleMap.Add(sprỄ.BrcType.vine, WborderValues.Vine);
        BorderStyleMap.Add(sprỄ.BrcType.waveline, WborderValues.Waveline);
        BorderStyleMap.Add(sprỄ.BrcType.weavingAngles, WborderValues.Weaving_angles);
        BorderStyleMap.Add(sprỄ.BrcType.weavingBraid, WborderValues.Weaving_braid);
        BorderStyleMap.Add(sprỄ.BrcType.weavingRibbon, WborderValues.Weaving_ribbon);
        BorderStyleMap.Add(sprỄ.BrcType.weavingStrips, WborderValues.Weaving_strips);
        BorderStyleMap.Add(sprỄ.BrcType.whiteFlowers, WborderValues.White_flowers);
        BorderStyleMap.Add(sprỄ.BrcType.woodwork, WborderValues.Woodwork);
        BorderStyleMap.Add(sprỄ.BrcType.xIllusions, WborderValues.X_illusions);
        BorderStyleMap.Add(sprỄ.BrcType.zanyTriangles, WborderValues.Zany_triangles);
        BorderStyleMap.Add(sprỄ.BrcType.zigZag, WborderValues.ZigZag);
        BorderStyleMap.Add(sprỄ.BrcType.zigZagStitch, WborderValues.Zig_zag_stitch);
        // The decoded ignored type is the only one mapped to Nil. Together with the entries above,
        // every enum member except NullValue is the target of exactly one entry.
        BorderStyleMap.Add(sprỄ.BrcType.ignored, WborderValues.Nil);
    }
    /// <summary>
    /// Leaves every field at its initializer: style NullValue, width UInt32.MaxValue and the
    /// reference-typed fields null. BuildProperties still runs on such an instance and emits five
    /// entries, with null passed for color, padding, flag and terminator.
    /// </summary>
    internal BorderDescriptor()
    {
    }
    /// <summary>
    /// The only constructor this call can bind to without a cycle is the byte-array one, so the
    /// grouped record first converts itself to bytes and then goes through the same decoding. A
    /// null argument throws before any field is set.
    /// </summary>
    internal BorderDescriptor(sprᵽ grfBrc) : this(grfBrc.ᜃ())
    {
    }
    /// <summary>
    /// Chooses a decoding path by array length alone: exactly 4 bytes is taken as the packed form,
    /// and any other length, including 0, goes to the stream reader. A null array throws at the
    /// length check.
    /// </summary>
    internal BorderDescriptor(byte[] bytes)
    {
        sprỄ oBrc;
        if (bytes.Length == 4)
        {
            // BitConverter.ToInt32 uses the machine's byte order; on a little-endian machine
            // {0x10, 0x00, 0x00, 0x00} becomes 16. The packed record is then converted to the same
            // sprỄ shape that the other branch builds, so the field assignments below handle both
            // branches alike.
            BorderRecord oBrc10 = new BorderRecord(BitConverter.ToInt32(bytes, 0));
            oBrc = oBrc10.ToBorderSpec();
        }
        else
        {
            // Wraps the whole array so the record's own read method can take as many bytes as it
            // needs; if it reads past the end, BinaryReader raises EndOfStreamException and the
            // constructor fails.
            BinaryReader oContent = new BinaryReader(new MemoryStream(bytes));
            oBrc = new sprỄ();
            oBrc.ᜉ(oContent);
        }
        // Unboxes the table lookup for the decoded border type. A type that is not a key returns
        // null, and unboxing null to the enum throws NullReferenceException, so construction fails
        // for any type the static constructor did not add. Example: the single type yields Single
        // (2).
        this.m_xBorderValue = (WborderValues)BorderStyleMap[oBrc.ᜄ()];
        // The explicit cast does not throw on an out-of-range value in the default unchecked
        // context. A result equal to UInt32.MaxValue cannot be told apart from the unset marker,
        // and BuildProperties will then omit the width.
        this.m_nLineWidth = (UInt32)oBrc.ᜀ();
        // Turns the decoded boolean into 1 for true and 0 for false before wrapping it.
        this.m_bBorderColorIndex = new CellMargin(oBrc.ᜁ() ? 1 : 0);
        // Reads three separate components of the same decoded color object and passes them to
        // LineColor in this order; changing the argument order would change the stored color.
        this.m_oBorderColor = new LineColor(oBrc.ᜂ().ᜂ(), oBrc.ᜂ().ᜀ(), oBrc.ᜂ().ᜁ());
        // Wraps the decoded spacing value; it is the last field set, so a failure in any earlier
        // lookup leaves it unset.
        this.m_oPadding = new Spacing(oBrc.ᜃ());
    }
    #endregion

    #region Sect members implementation
    /// <summary>
    /// Create an array of sprm members
    /// </summary>
    public sprṀ[] BuildProperties()
    {
        // An untyped list is used so entries can be added in order and converted to a typed array
        // at the end; order matters, because entries are emitted in the order added.
        ArrayList aAttributes = new ArrayList();
        // Every entry's first argument comes from the same call with an empty string and this
        // value.
        Int32 opCode = 5;
        // first attribute is the Border directly
        aAttributes.Add(new sprṀ(LanvoDex.Actions.PdfNamedAction.b("", opCode), m_xBorderValue));
        // The color goes second, right after the style, even when it is null after the
        // parameterless constructor.
        aAttributes.Add(new sprṀ(LanvoDex.Actions.PdfNamedAction.b("", opCode), m_oBorderColor));

        // Width is the only optional entry, so the result has 6 entries when a width is set and 5
        // when the field still holds UInt32.MaxValue.
        if (m_nLineWidth != UInt32.MaxValue)
        {
            // The width is written as decimal text rather than as a number. Example: a width of 8
            // becomes "8", giving the order style, color, "8", padding, flag and terminator.
            aAttributes.Add(new sprṀ(LanvoDex.Actions.PdfNamedAction.b("", opCode), m_nLineWidth.ToString()));
        }
        // Padding follows the width, or follows the color directly when the width is omitted.
        aAttributes.Add(new sprṀ(LanvoDex.Actions.PdfNamedAction.b("", opCode), m_oPadding));
        // The 0-or-1 flag goes last among the value entries, just before the terminating entry.
        aAttributes.Add(new sprṀ(LanvoDex.Actions.PdfNamedAction.b("", opCode), m_bBorderColorIndex));

        // the end-of-attribute sprm
        sprṀ eoAttribute = new sprṀ(LanvoDex.Actions.PdfNamedAction.b("", opCode), m_oEOPAttribute);
        // The terminating entry receives two further calls, each with a value from the same call
        // that built the entry keys, before it is appended; it must stay last in the list.
        eoAttribute.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", opCode));
        eoAttribute.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", opCode));
        aAttributes.Add(eoAttribute);

        // The typed ToArray succeeds because every element added is a sprṀ. Each call builds fresh
        // entries and a new array, so changing the returned array does not affect this descriptor.
        return (sprṀ[])aAttributes.ToArray(typeof(sprṀ));
    }
    /// <summary>
    /// Explicit interface implementation, reachable only through an ElementBase-typed reference;
    /// forwarding to the public method keeps both ways of calling it returning the same sequence.
    /// </summary>
    sprṀ[] ElementBase.ᜀ()
    {
        return this.BuildProperties();
    }

    /// <summary>
    /// Create an array of sprm ranges 
    /// </summary>
    public spr᷏[] GetSubItems()
    {
        // Returns an empty array, not null, so callers can loop over the result without a null
        // check; a new array is created on each call.
        return new spr᷏[0];
    }
    /// <summary>
    /// Explicit ElementBase implementation that forwards to GetSubItems, so it too always yields an
    /// empty array.
    /// </summary>
    spr᷏[] ElementBase.ᜁ()
    {
        return this.GetSubItems();
    }
    #endregion

    #region Properties

    /// <summary>
    /// Member
    /// </summary>
    public WborderValues Style
    {
        // Returns the stored style as is; after byte decoding this is never NullValue, but after
        // the parameterless constructor it is.
        get { return this.m_xBorderValue; }
        // No range check is made, so an integer cast to WborderValues outside 0 to 191 is stored
        // and later emitted by BuildProperties unchanged.
        set { this.m_xBorderValue = value; }
    }
    /// <summary>
    /// Member
    /// </summary>
    public LineColor Color2
    {
        // Exposes the border color built in the byte-array constructor; it is null after the
        // parameterless constructor unless set here.
        get { return this.m_oBorderColor; }
        // Accepts null; BuildProperties then writes a color entry holding null instead of skipping
        // it.
        set { this.m_oBorderColor = value; }
    }
		
    /// <summary>
    /// Member
    /// </summary>
    public UInt32 Index2
    {
        // Returns the line-width field, including the UInt32.MaxValue marker when no width was
        // decoded or set.
        get { return this.m_nLineWidth; }
        // Assigning UInt32.MaxValue removes the width entry from the next BuildProperties call,
        // and any other value adds it back as decimal text.
        set { m_nLineWidth = value; }
    }

    /// <summary>
    /// Member
    /// </summary>
    public Spacing Space2
    {
        // Exposes the spacing object built from the decoded record; it is null after the
        // parameterless constructor, and BuildProperties still emits an entry for it.
        get { return this.m_oPadding; }
        set { this.m_oPadding = value; }
    }
    #endregion
}
