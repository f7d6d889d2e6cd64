/*
 * Holds one shared table of default values for shape properties, keyed by integer property number,
 * and exposes those defaults to the rest of the code. The static field `defaults` is filled by the
 * static constructor, and `GetInnerList` hands the base class that same table whatever the
 * instance. The typed getters each call `GetOrDefault` with a fixed key and cast the boxed result.
 * Because unboxing must match the stored type exactly, the value's type written in the static
 * constructor decides which cast a getter or caller may use. `GetDefaultValue` gives static,
 * untyped access to the same entries.
 */
using System.Drawing;
using WelriTec.Collections;

internal class ShapeDefaults : SortedObjectList
{
    /// <summary>
    /// These constants are independent of the table. `DefaultHorizontalPlacement`,
    /// `DefaultVerticalPlacement`, `DefaultHorizontalAnchor`, `DefaultVerticalAnchor` and
    /// `DefaultWrappingStyle` hold the same values as entries 911, 913, 912, 914 and 4097, so
    /// changing one side does not change the other.
    /// </summary>
    internal const bool DefaultFlagFour = false;

    internal const bool DefaultFlagThree = true;

    internal const bool DefaultFlagTwo = false;

    internal const bool DefaultFlagOne = false;

    internal const bool DefaultFlagFive = true;

    internal const int DefaultOffsetR = 0;

    internal const int DefaultOffsetP = 0;

    internal const int DefaultOffsetQ = 0;

    internal const int DefaultOffsetS = 0;

    internal const double DefaultSize = 36d;

    internal const int DefaultOffsetU = 0;

    internal const string EmptyText = "";

    internal const WelriTec.Fields.Shape.HorizontalAlignment DefaultHorizontalPlacement = WelriTec.Fields.Shape.HorizontalAlignment.None;

    internal const WelriTec.Fields.Shape.VerticalAlignment DefaultVerticalPlacement = WelriTec.Fields.Shape.VerticalAlignment.None;

    internal const WelriTec.Fields.Shape.RelativeHorizontalPosition DefaultHorizontalAnchor = WelriTec.Fields.Shape.RelativeHorizontalPosition.Column;

    internal const WelriTec.Fields.Shape.RelativeVerticalPosition DefaultVerticalAnchor = WelriTec.Fields.Shape.RelativeVerticalPosition.Paragraph;

    internal const WelriTec.Documents.TextWrappingStyle DefaultWrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;

    internal const double DefaultMarginOne = 0d;

    internal const double DefaultMarginTwo = 0d;

    internal const double DefaultMarginThree = 0d;

    internal const double DefaultMarginFour = 0d;

    internal const int DefaultInsetOne = 0;

    internal const int DefaultInsetTwo = 0;

    internal const int DefaultInsetThree = 0;

    internal const int DefaultInsetFour = 0;

    /// <summary>
    /// A static field initializer runs before the static constructor body, so this instance exists
    /// when the constructor starts calling `Add` on it. The public empty constructor is what builds
    /// it.
    /// </summary>
    private static readonly ShapeDefaults defaults = new ShapeDefaults();

    internal bool IsLocked
    {
        get
        {
            // Key 944 is stored as `true`, so an unset shape reads as locked. The cast succeeds
            // only because the entry is a boxed bool.
            return (bool)GetOrDefault(944);
        }
    }

    internal bool IsHidden
    {
        get
        {
            // Key 954 is stored as `false`.
            return (bool)GetOrDefault(954);
        }
    }

    internal long ObjectId
    {
        get
        {
            // The entry for 4154 is written as `0L`. Had it been written as `0`, it would be a
            // boxed int, and unboxing it with `(long)` would throw `InvalidCastException`.
            return (long)GetOrDefault(4154);
        }
    }

    internal WelriTec.Documents.TextWrappingStyle WrappingStyle
    {
        get
        {
            // Key 4097 defaults to `InFrontOfText`, which also makes `IsInline` false unless the
            // value is overridden.
            return (WelriTec.Documents.TextWrappingStyle)GetOrDefault(4097);
        }
    }

    internal WelriTec.Documents.TextWrappingType WrappingType
    {
        get
        {
            // Key 4098 defaults to `TextWrappingType.Both`.
            return (WelriTec.Documents.TextWrappingType)GetOrDefault(4098);
        }
    }

    internal WelriTec.Fields.Shape.HorizontalAlignment HorizontalPlacement
    {
        get
        {
            // The four placement keys interleave: 911 and 913 hold the horizontal and vertical
            // alignments, while 912 and 914 hold the horizontal and vertical anchors.
            return (WelriTec.Fields.Shape.HorizontalAlignment)GetOrDefault(911);
        }
    }

    internal WelriTec.Fields.Shape.VerticalAlignment VerticalPlacement
    {
        get
        {
            return (WelriTec.Fields.Shape.VerticalAlignment)GetOrDefault(913);
        }
    }

    internal WelriTec.Fields.Shape.RelativeHorizontalPosition HorizontalAnchor
    {
        get
        {
            // Key 912 defaults to `Column`, matching `DefaultHorizontalAnchor`.
            return (WelriTec.Fields.Shape.RelativeHorizontalPosition)GetOrDefault(912);
        }
    }

    internal WelriTec.Fields.Shape.RelativeVerticalPosition VerticalAnchor
    {
        get
        {
            // Key 914 defaults to `Paragraph`, matching `DefaultVerticalAnchor`.
            return (WelriTec.Fields.Shape.RelativeVerticalPosition)GetOrDefault(914);
        }
    }

    internal double OffsetX
    {
        get
        {
            // Keys 4129 and 4130 are stored as `0d`. An int `0` there would make these `(double)`
            // unboxings throw.
            return (double)GetOrDefault(4129);
        }
    }

    internal double OffsetY
    {
        get
        {
            return (double)GetOrDefault(4130);
        }
    }

    internal bool IsInline
    {
        get
        {
            // This is derived rather than stored. It compares the resolved `WrappingStyle`; with
            // the table default `InFrontOfText`, it yields false.
            return WrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline;
        }
    }

    protected override SortedObjectList GetInnerList()
    {
        // Every instance returns the one static table, so all lookups through the base class
        // resolve against the same shared entries.
        return defaults;
    }

    internal static object GetDefaultValue(int key)
    {
        // The result is untyped. Keys stored as `null` (for example 325 or 899) return null, and
        // unboxing that to a non-nullable value type throws `NullReferenceException`.
        return defaults.GetOrDefault(key);
    }

    /// <summary>
    /// This runs once, before the type is first used. The boxed type of each value written here
    /// (bool, int, long, double, enum, `Color`, string or object) is what any later cast must
    /// match.
    /// </summary>
    static ShapeDefaults()
    {
        // Integer literals such as `0` are boxed as `int`, so readers of these keys must cast to
        // `int`, not `long` or `double`.
        defaults.Add(4, 0);
        defaults.Add(119, false);
        defaults.Add(120, false);
        defaults.Add(121, false);
        defaults.Add(122, false);
        defaults.Add(123, false);
        defaults.Add(124, false);
        defaults.Add(125, false);
        defaults.Add(126, false);
        defaults.Add(127, false);
        defaults.Add(128, 0);
        // The `sprỹ.ᜈ` and `sprỹ.ᜄ` results are computed once here and stored, not recomputed per
        // lookup.
        defaults.Add(129, sprỹ.ᜈ(7.2));
        // Keys are not added in ascending order (131 before 130 here, 261 before 260, 404 before
        // 401), so nothing in this file depends on insertion order.
        defaults.Add(131, sprỹ.ᜈ(7.2));
        defaults.Add(130, sprỹ.ᜈ(3.6));
        defaults.Add(132, sprỹ.ᜈ(3.6));
        defaults.Add(133, WelriTec.TextBoxWrapMode.Square);
        defaults.Add(134, 0);
        defaults.Add(135, WelriTec.Fields.Shape.TextBoxAnchor.Top);
        defaults.Add(136, WelriTec.Fields.Shape.LayoutFlow.Horizontal);
        defaults.Add(137, WelriTec.Fields.Shape.FontRotation.Right);
        defaults.Add(138, 0);
        defaults.Add(187, true);
        defaults.Add(188, false);
        defaults.Add(189, false);
        defaults.Add(190, false);
        defaults.Add(191, false);
        defaults.Add(192, string.Empty);
        defaults.Add(193, string.Empty);
        defaults.Add(194, WelriTec.Fields.Shape.TextPathAlignment.Center);
        defaults.Add(195, sprỹ.ᜄ(36d));
        defaults.Add(196, sprỹ.ᜄ(1d));
        // This value comes from `ColumnCollection.b` at type initialization, like the other
        // computed entries.
        defaults.Add(197, ColumnCollection.b("", 15));
        defaults.Add(240, false);
        defaults.Add(241, false);
        defaults.Add(242, false);
        defaults.Add(243, false);
        defaults.Add(244, false);
        defaults.Add(245, false);
        defaults.Add(246, false);
        defaults.Add(247, false);
        defaults.Add(248, false);
        defaults.Add(249, false);
        defaults.Add(250, false);
        defaults.Add(251, false);
        defaults.Add(252, false);
        defaults.Add(253, false);
        defaults.Add(254, false);
        defaults.Add(255, false);
        defaults.Add(256, 0);
        defaults.Add(257, 0);
        defaults.Add(258, 0);
        defaults.Add(259, 0);
        defaults.Add(261, 0);
        defaults.Add(260, 0);
        defaults.Add(404, 0);
        defaults.Add(402, 0);
        defaults.Add(401, 0);
        defaults.Add(403, 0);
        // `Color.Empty` is stored distinct from any ARGB color, so a comparison with `Color.Black`
        // or `Color.White` tells it apart.
        defaults.Add(263, Color.Empty);
        defaults.Add(264, sprỹ.ᜄ(1d));
        defaults.Add(265, 0);
        defaults.Add(266, 0);
        defaults.Add(316, false);
        defaults.Add(317, false);
        defaults.Add(318, false);
        defaults.Add(319, false);
        // Several keys in this range hold `null` instead of a typed value.
        defaults.Add(325, null);
        defaults.Add(326, null);
        defaults.Add(327, 0);
        defaults.Add(328, 0);
        defaults.Add(329, 0);
        defaults.Add(330, 0);
        defaults.Add(331, 0);
        defaults.Add(332, 0);
        defaults.Add(333, 0);
        defaults.Add(334, 0);
        defaults.Add(335, 0);
        defaults.Add(336, 0);
        defaults.Add(337, null);
        defaults.Add(338, null);
        defaults.Add(339, 0);
        defaults.Add(340, 0);
        defaults.Add(341, null);
        defaults.Add(342, null);
        defaults.Add(343, null);
        defaults.Add(344, WelriTec.Fields.Shape.ConnectionSiteType.None);
        defaults.Add(378, true);
        defaults.Add(379, true);
        defaults.Add(380, true);
        defaults.Add(381, false);
        defaults.Add(382, false);
        defaults.Add(383, true);
        defaults.Add(384, WelriTec.Fields.Shape.FillType.Solid);
        defaults.Add(385, Color.White);
        defaults.Add(386, sprỹ.ᜄ(1d));
        defaults.Add(387, Color.White);
        defaults.Add(388, sprỹ.ᜄ(1d));
        defaults.Add(395, 0);
        defaults.Add(396, 0);
        defaults.Add(397, 0);
        defaults.Add(398, 0);
        defaults.Add(399, 0);
        defaults.Add(400, 0);
        defaults.Add(405, WelriTec.Fields.Shape.FillDimensionType.Default);
        defaults.Add(406, 0);
        defaults.Add(407, null);
        defaults.Add(408, 0);
        defaults.Add(409, 0);
        defaults.Add(410, 0);
        defaults.Add(411, 0);
        defaults.Add(441, false);
        defaults.Add(442, false);
        defaults.Add(443, true);
        defaults.Add(444, true);
        defaults.Add(445, true);
        defaults.Add(446, false);
        defaults.Add(447, false);
        // `default(LineFormat)` is evaluated once and the same stored value is returned for every
        // lookup of 4156.
        defaults.Add(4156, default(LineFormat));
        // A single `ShapeTransform` built with 100f and 100f is stored under 4158.
        defaults.Add(4158, new ShapeTransform(100f, 100f));
        // Key 4157 is added after 4158, continuing the out-of-order insertion.
        defaults.Add(4157, false);
        defaults.Add(448, Color.Black);
        defaults.Add(449, sprỹ.ᜄ(1d));
        defaults.Add(450, Color.White);
        defaults.Add(452, WelriTec.Fields.Shape.LineFillType.Solid);
        defaults.Add(458, WelriTec.Fields.Shape.FillDimensionType.Default);
        // This is stored as a boxed `int` 9525, not a `long`.
        defaults.Add(459, 9525);
        defaults.Add(461, WelriTec.Documents.ShapeLineStyle.Single);
        defaults.Add(462, WelriTec.LineDashing.Solid);
        defaults.Add(463, null);
        defaults.Add(464, WelriTec.Fields.Shape.ArrowType.None);
        defaults.Add(465, WelriTec.Fields.Shape.ArrowType.None);
        defaults.Add(466, WelriTec.StrokeArrowWidth.Medium);
        defaults.Add(467, WelriTec.StrokeArrowLength.Medium);
        defaults.Add(468, WelriTec.StrokeArrowWidth.Medium);
        defaults.Add(469, WelriTec.StrokeArrowLength.Medium);
        defaults.Add(470, WelriTec.StrokeJoinStyle.Round);
        defaults.Add(471, WelriTec.StrokeEndCap.Flat);
        defaults.Add(507, false);
        defaults.Add(508, true);
        defaults.Add(509, true);
        defaults.Add(510, true);
        defaults.Add(511, false);
        defaults.Add(512, WelriTec.Fields.Shape.ShadowType.Offset);
        defaults.Add(513, Color.FromArgb(128, 128, 128));
        defaults.Add(514, Color.FromArgb(203, 203, 203));
        defaults.Add(516, sprỹ.ᜄ(1d));
        // Keys 517 and 518 both hold the int 25400.
        defaults.Add(517, 25400);
        defaults.Add(518, 25400);
        defaults.Add(519, 0);
        defaults.Add(520, 0);
        defaults.Add(521, sprỹ.ᜄ(1d));
        defaults.Add(522, 0);
        defaults.Add(523, 0);
        defaults.Add(524, sprỹ.ᜄ(1d));
        defaults.Add(525, 0);
        defaults.Add(526, 0);
        // Hexadecimal literals such as `0x100` and `0x10000` are still boxed as `int`.
        defaults.Add(527, 0x100);
        defaults.Add(528, 0);
        defaults.Add(529, 0);
        defaults.Add(574, false);
        defaults.Add(575, false);
        defaults.Add(576, WelriTec.Fields.Shape.PerspectiveType.Shape);
        defaults.Add(577, 0);
        defaults.Add(578, 0);
        defaults.Add(579, 0x10000);
        defaults.Add(580, 0);
        defaults.Add(581, 0);
        defaults.Add(582, 0x10000);
        defaults.Add(583, 0);
        defaults.Add(584, 0);
        defaults.Add(585, 0x100);
        defaults.Add(586, 0x8000);
        defaults.Add(587, 0x8000);
        defaults.Add(639, false);
        defaults.Add(640, 0);
        defaults.Add(641, 0x10000);
        defaults.Add(642, 5);
        defaults.Add(643, 12700);
        defaults.Add(644, 0);
        defaults.Add(645, 457200);
        defaults.Add(646, WelriTec.Fields.Shape.PlaneType.XY);
        defaults.Add(647, Color.Empty);
        defaults.Add(648, Color.Empty);
        defaults.Add(700, false);
        defaults.Add(701, false);
        defaults.Add(702, false);
        defaults.Add(703, true);
        defaults.Add(704, 0);
        defaults.Add(705, 0);
        defaults.Add(706, 100);
        defaults.Add(707, 0);
        defaults.Add(708, 0);
        defaults.Add(709, 0);
        defaults.Add(710, 0);
        defaults.Add(711, 0);
        defaults.Add(712, 0);
        defaults.Add(713, WelriTec.Fields.Shape.ThreeDRenderMode.FullRender);
        defaults.Add(714, 30000);
        defaults.Add(715, 1250000);
        // Negative values are stored directly, for example -1250000 here and -0x8000 at 719, so
        // readers must not assume these keys are non-negative.
        defaults.Add(716, -1250000);
        defaults.Add(717, 9000000);
        defaults.Add(718, 0x8000);
        defaults.Add(719, -0x8000);
        defaults.Add(720, -8847360);
        defaults.Add(721, 50);
        defaults.Add(722, 20000);
        defaults.Add(723, 50000);
        defaults.Add(724, 0);
        defaults.Add(725, 10000);
        defaults.Add(726, 38000);
        defaults.Add(727, -50000);
        defaults.Add(728, 0);
        defaults.Add(729, 10000);
        defaults.Add(730, 38000);
        defaults.Add(763, true);
        defaults.Add(764, false);
        defaults.Add(765, true);
        defaults.Add(766, true);
        defaults.Add(767, false);
        defaults.Add(771, WelriTec.Fields.Shape.ConnectorType.None);
        defaults.Add(772, WelriTec.Fields.Shape.BWMode.Automatic);
        defaults.Add(773, WelriTec.Fields.Shape.BWMode.Automatic);
        defaults.Add(774, WelriTec.Fields.Shape.BWMode.Automatic);
        defaults.Add(777, WelriTec.Fields.Shape.DiagramNodeLayout.Standard);
        defaults.Add(778, WelriTec.Fields.Shape.DiagramNodeKind.Node);
        defaults.Add(826, false);
        defaults.Add(827, false);
        defaults.Add(828, false);
        defaults.Add(830, false);
        defaults.Add(832, WelriTec.Fields.Shape.CalloutType.TwoSegment);
        defaults.Add(833, sprỹ.ᜈ(6d));
        defaults.Add(834, WelriTec.Fields.Shape.CalloutAngle.Any);
        defaults.Add(835, WelriTec.Fields.Shape.CalloutDropType.Specified);
        defaults.Add(836, sprỹ.ᜈ(9d));
        defaults.Add(837, 0);
        defaults.Add(889, false);
        defaults.Add(890, false);
        defaults.Add(891, true);
        defaults.Add(892, false);
        defaults.Add(893, false);
        defaults.Add(894, false);
        defaults.Add(895, false);
        // Keys 896, 897 and 898 all hold an empty string; `""` and `string.Empty` compare equal.
        defaults.Add(896, "");
        defaults.Add(897, string.Empty);
        defaults.Add(898, string.Empty);
        defaults.Add(899, null);
        defaults.Add(900, sprỹ.ᜈ(9d));
        defaults.Add(901, 0);
        defaults.Add(902, sprỹ.ᜈ(9d));
        defaults.Add(903, 0);
        defaults.Add(909, string.Empty);
        defaults.Add(910, string.Empty);
        // These four entries back the `HorizontalPlacement`, `VerticalPlacement`,
        // `HorizontalAnchor` and `VerticalAnchor` getters.
        defaults.Add(911, WelriTec.Fields.Shape.HorizontalAlignment.None);
        defaults.Add(913, WelriTec.Fields.Shape.VerticalAlignment.None);
        defaults.Add(912, WelriTec.Fields.Shape.RelativeHorizontalPosition.Column);
        defaults.Add(914, WelriTec.Fields.Shape.RelativeVerticalPosition.Paragraph);
        defaults.Add(915, 1000);
        defaults.Add(916, WelriTec.ShapeHorizontalAlignment.Left);
        defaults.Add(919, string.Empty);
        // This entry backs `IsLocked`.
        defaults.Add(944, true);
        defaults.Add(945, false);
        defaults.Add(946, false);
        defaults.Add(947, false);
        defaults.Add(948, false);
        defaults.Add(950, true);
        defaults.Add(951, false);
        defaults.Add(952, false);
        defaults.Add(953, false);
        // This entry backs `IsHidden`.
        defaults.Add(954, false);
        defaults.Add(955, false);
        defaults.Add(956, false);
        defaults.Add(957, false);
        defaults.Add(958, false);
        defaults.Add(959, true);
        defaults.Add(1280, WelriTec.EditAs.Group);
        defaults.Add(1281, 0);
        defaults.Add(1284, null);
        defaults.Add(1285, sprỹ.ᜄ(1d));
        defaults.Add(1286, sprỹ.ᜄ(1d));
        defaults.Add(1287, 12);
        defaults.Add(1288, null);
        defaults.Add(1289, sprỹ.ᜄ(1d));
        defaults.Add(1340, false);
        defaults.Add(1341, false);
        defaults.Add(1342, false);
        defaults.Add(1343, false);
        defaults.Add(4096, WelriTec.Core.DataStreamParser.Escher.FlipOrientation.None);
        // This entry backs `WrappingStyle` and `IsInline`. Its value equals the
        // `DefaultWrappingStyle` constant.
        defaults.Add(4097, WelriTec.Documents.TextWrappingStyle.InFrontOfText);
        defaults.Add(4098, WelriTec.Documents.TextWrappingType.Both);
        defaults.Add(4099, false);
        defaults.Add(4125, 0);
        defaults.Add(4126, 0);
        // Keys 4127 and 4128 both hold the int 21600, while 4125 and 4126 hold 0.
        defaults.Add(4127, 21600);
        defaults.Add(4128, 21600);
        defaults.Add(4102, null);
        defaults.Add(4103, string.Empty);
        defaults.Add(4104, string.Empty);
        // Each of keys 4106 to 4109 gets its own `new Border2()` call rather than one shared
        // expression.
        defaults.Add(4106, new Border2());
        defaults.Add(4107, new Border2());
        defaults.Add(4108, new Border2());
        defaults.Add(4109, new Border2());
        defaults.Add(4110, null);
        defaults.Add(4111, null);
        defaults.Add(4112, null);
        defaults.Add(4113, string.Empty);
        defaults.Add(4114, string.Empty);
        defaults.Add(4115, string.Empty);
        defaults.Add(4116, false);
        defaults.Add(4117, false);
        defaults.Add(4118, WelriTec.Fields.Shape.OleLinkType.Picture);
        defaults.Add(4119, 0);
        defaults.Add(4120, string.Empty);
        defaults.Add(4121, WelriTec.Fields.Shape.PresetTexture.Custom);
        defaults.Add(4122, WelriTec.Fields.Shape.PresetTexture.Custom);
        defaults.Add(4123, false);
        defaults.Add(4124, 0);
        // These four entries are written with the `d` suffix so that `(double)` casts, as in
        // `OffsetX` and `OffsetY`, succeed.
        defaults.Add(4129, 0d);
        defaults.Add(4130, 0d);
        defaults.Add(4131, 0d);
        defaults.Add(4132, 0d);
        // This group is added as 1986, 1987, 1984, 1985, which again is not ascending order.
        defaults.Add(1986, 0);
        defaults.Add(1987, 0);
        defaults.Add(1984, 0);
        defaults.Add(1985, 0);
        defaults.Add(1988, WelriTec.Fields.Shape.RelativeWidth.Page);
        defaults.Add(1989, WelriTec.Fields.Shape.RelativeHeight.Page);
        // The `0L` literal keeps `ObjectId`'s `(long)` cast valid.
        defaults.Add(4154, 0L);
        defaults.Add(4155, WelriTec.Fields.Shape.ShapeType.NonPrimitive);
        defaults.Add(1855, false);
        defaults.Add(1927, null);
        defaults.Add(1981, false);
        defaults.Add(1921, null);
        defaults.Add(1983, false);
        defaults.Add(1922, null);
        // Among keys 1980 to 1983, only 1980 defaults to `true`.
        defaults.Add(1980, true);
        defaults.Add(1926, null);
        defaults.Add(1982, false);
        defaults.Add(1928, null);
        defaults.Add(1923, null);
        defaults.Add(1924, null);
        defaults.Add(1925, null);
        defaults.Add(824, false);
        defaults.Add(825, false);
    }

    /// <summary>
    /// The constructor does nothing itself. It is the constructor used to create the static
    /// `defaults` table.
    /// </summary>
    public ShapeDefaults()
    {
    }
}
