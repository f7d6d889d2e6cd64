using System;
using System.Collections;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
    /// <summary>
    /// Contains methods for converting strings to enumeration members.
    /// </summary>
    internal class ChartEnumLookup
    {
        private static readonly Hashtable axisPositions;
        private static readonly Hashtable barDirections;
        private static readonly Hashtable groupings;
        private static readonly Hashtable builtInUnits;
        private static readonly Hashtable crossBetweens;
        private static readonly Hashtable crossesValues;
        private static readonly Hashtable dataLabelPositions;
        private static readonly Hashtable displayBlanksAsValues;
        private static readonly Hashtable errorBarDirections;
        private static readonly Hashtable errorBarTypes;
        private static readonly Hashtable errorValueTypes;
        private static readonly Hashtable labelAlignments;
        private static readonly Hashtable layoutModes;
        private static readonly Hashtable layoutTargets;
        private static readonly Hashtable legendPositions;
        private static readonly Hashtable markerStyles;
        private static readonly Hashtable ofPieTypes;
        private static readonly Hashtable orientations;
        private static readonly Hashtable pageSetupOrientations;
        private static readonly Hashtable pictureFormats;
        private static readonly Hashtable radarStyles;
        private static readonly Hashtable scatterStyles;
        private static readonly Hashtable shapes;
        private static readonly Hashtable sizeRepresentsValues;
        private static readonly Hashtable splitTypes;
        private static readonly Hashtable tickLabelPositions;
        private static readonly Hashtable tickMarks;
        private static readonly Hashtable timeUnits;
        private static readonly Hashtable trendlineTypes;

        static ChartEnumLookup()
        {
            axisPositions = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[] { AxisPosition.Bottom, AxisPosition.Left, AxisPosition.Right, AxisPosition.Top });

            barDirections = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[] { BarDirection.Bar, BarDirection.Column });

            groupings = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[] { Grouping.Clustered, Grouping.PercentStacked, Grouping.Stacked, Grouping.Standard });

            builtInUnits = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[]
                {
                    BuiltInUnit.Billions, BuiltInUnit.HundredMillions, BuiltInUnit.Hundreds,
                    BuiltInUnit.HundredThousands, BuiltInUnit.Millions, BuiltInUnit.TenMillions,
                    BuiltInUnit.TenThousands, BuiltInUnit.Thousands, BuiltInUnit.Trillions
                });

            crossBetweens = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[] { CrossBetween.Between, CrossBetween.MidpointOfCategory });

            crossesValues = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[] { Crosses.AutoZero, Crosses.Max, Crosses.Min });

            dataLabelPositions = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[]
                {
                    DataLabelPosition.Bottom, DataLabelPosition.BestFit, DataLabelPosition.Center,
                    DataLabelPosition.InsideBase, DataLabelPosition.InsideEnd, DataLabelPosition.Left,
                    DataLabelPosition.OutsideEnd, DataLabelPosition.Right, DataLabelPosition.Top
                });

            displayBlanksAsValues = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[] { DisplayBlanksAs.Gap, DisplayBlanksAs.Span, DisplayBlanksAs.Zero });

            errorBarDirections = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[] { ErrorBarDirection.X, ErrorBarDirection.Y });

            errorBarTypes = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[] { ErrorBarType.Both, ErrorBarType.Minus, ErrorBarType.Plus });

            errorValueTypes = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[]
                {
                    ErrorValueType.CustomErrorBars, ErrorValueType.FixedValue, ErrorValueType.Percentage,
                    ErrorValueType.StandardDeviation, ErrorValueType.StandardError
                });

            labelAlignments = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[] { LabelAlignment.Center, LabelAlignment.Left, LabelAlignment.Right });

            layoutModes = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[] { LayoutMode.Edge, LayoutMode.Factor });

            layoutTargets = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[] { LayoutTarget.Inner, LayoutTarget.Outer });

            legendPositions = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[]
                {
                    LegendPosition.Bottom, LegendPosition.Left, LegendPosition.Right,
                    LegendPosition.Top, LegendPosition.TopRight
                });

            markerStyles = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[]
                {
                    MarkerStyle.Circle, MarkerStyle.Dash, MarkerStyle.Diamond, MarkerStyle.Dot,
                    MarkerStyle.None, MarkerStyle.Picture, MarkerStyle.Plus, MarkerStyle.Square,
                    MarkerStyle.Star, MarkerStyle.Triangle, MarkerStyle.X
                });

            ofPieTypes = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[] { OfPieType.Bar, OfPieType.Pie });

            orientations = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[] { Orientation.MaxMin, Orientation.MinMax });

            pageSetupOrientations = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[] { PageSetupOrientation.Default, PageSetupOrientation.Landscape, PageSetupOrientation.Portrait });

            pictureFormats = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[] { PictureFormat.Stack, PictureFormat.StackScale, PictureFormat.Stretch });

            radarStyles = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[] { RadarStyle.Filled, RadarStyle.Marker, RadarStyle.Standard });

            scatterStyles = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[]
                {
                    ScatterStyle.Line, ScatterStyle.LineMarker, ScatterStyle.Marker,
                    ScatterStyle.None, ScatterStyle.Smooth, ScatterStyle.SmoothMarker
                });

            shapes = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[]
                {
                    Shape.Box, Shape.Cone, Shape.ConeToMax,
                    Shape.Cylinder, Shape.Pyramid, Shape.PyramidToMax
                });

            sizeRepresentsValues = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[] { SizeRepresents.Area, SizeRepresents.Width });

            splitTypes = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[]
                {
                    SplitType.Auto, SplitType.Custom, SplitType.Percentage,
                    SplitType.Position, SplitType.Value
                });

            tickLabelPositions = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[] { TickLabelPosition.High, TickLabelPosition.Low, TickLabelPosition.NextTo, TickLabelPosition.None });

            tickMarks = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[] { TickMark.Cross, TickMark.Inside, TickMark.None, TickMark.Outside });

            timeUnits = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[] { TimeUnit.Days, TimeUnit.Months, TimeUnit.Years });

            trendlineTypes = CreateTable(
                new object[]
                {
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13),
                    LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13)
                },
                new object[]
                {
                    TrendlineType.Exponential, TrendlineType.Linear, TrendlineType.Logarithmic,
                    TrendlineType.MovingAverage, TrendlineType.Polynomial, TrendlineType.Power
                });
        }

        private ChartEnumLookup()
        {
        }

        /// <summary>
        /// Converts a string to its AxisPosition representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The AxisPosition value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no AxisPosition representation for <paramref name="value" />.
        /// </exception>
        internal static AxisPosition ParseAxisPosition(string value)
        {
            return (AxisPosition)Lookup(axisPositions, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 1));
        }

        /// <summary>
        /// Converts a string to its BarDirection representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The BarDirection value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no BarDirection representation for <paramref name="value" />.
        /// </exception>
        internal static BarDirection ParseBarDirection(string value)
        {
            return (BarDirection)Lookup(barDirections, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 6));
        }

        /// <summary>
        /// Converts a string to its Grouping representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The Grouping value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no Grouping representation for <paramref name="value" />.
        /// </exception>
        internal static Grouping ParseGrouping(string value)
        {
            return (Grouping)Lookup(groupings, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 4));
        }

        /// <summary>
        /// Converts a string to its BuiltInUnit representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The BuiltInUnit value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no BuiltInUnit representation for <paramref name="value" />.
        /// </exception>
        internal static BuiltInUnit ParseBuiltInUnit(string value)
        {
            return (BuiltInUnit)Lookup(builtInUnits, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 1));
        }

        /// <summary>
        /// Converts a string to its CrossBetween representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The CrossBetween value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no CrossBetween representation for <paramref name="value" />.
        /// </exception>
        internal static CrossBetween ParseCrossBetween(string value)
        {
            return (CrossBetween)Lookup(crossBetweens, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 12));
        }

        /// <summary>
        /// Converts a string to its Crosses representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The Crosses value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no Crosses representation for <paramref name="value" />.
        /// </exception>
        internal static Crosses ParseCrosses(string value)
        {
            return (Crosses)Lookup(crossesValues, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 11));
        }

        /// <summary>
        /// Converts a string to its DataLabelPosition representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The DataLabelPosition value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no DataLabelPosition representation for <paramref name="value" />.
        /// </exception>
        internal static DataLabelPosition ParseDataLabelPosition(string value)
        {
            return (DataLabelPosition)Lookup(dataLabelPositions, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 11));
        }

        /// <summary>
        /// Converts a string to its DisplayBlanksAs representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The DisplayBlanksAs value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no DisplayBlanksAs representation for <paramref name="value" />.
        /// </exception>
        internal static DisplayBlanksAs ParseDisplayBlanksAs(string value)
        {
            return (DisplayBlanksAs)Lookup(displayBlanksAsValues, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13));
        }

        /// <summary>
        /// Converts a string to its ErrorBarDirection representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The ErrorBarDirection value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no ErrorBarDirection representation for <paramref name="value" />.
        /// </exception>
        internal static ErrorBarDirection ParseErrorBarDirection(string value)
        {
            return (ErrorBarDirection)Lookup(errorBarDirections, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 19));
        }

        /// <summary>
        /// Converts a string to its ErrorBarType representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The ErrorBarType value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no ErrorBarType representation for <paramref name="value" />.
        /// </exception>
        internal static ErrorBarType ParseErrorBarType(string value)
        {
            return (ErrorBarType)Lookup(errorBarTypes, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 1));
        }

        /// <summary>
        /// Converts a string to its ErrorValueType representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The ErrorValueType value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no ErrorValueType representation for <paramref name="value" />.
        /// </exception>
        internal static ErrorValueType ParseErrorValueType(string value)
        {
            return (ErrorValueType)Lookup(errorValueTypes, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13));
        }

        /// <summary>
        /// Converts a string to its LabelAlignment representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The LabelAlignment value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no LabelAlignment representation for <paramref name="value" />.
        /// </exception>
        internal static LabelAlignment ParseLabelAlignment(string value)
        {
            return (LabelAlignment)Lookup(labelAlignments, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 8));
        }

        /// <summary>
        /// Converts a string to its LayoutMode representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The LayoutMode value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no LayoutMode representation for <paramref name="value" />.
        /// </exception>
        internal static LayoutMode ParseLayoutMode(string value)
        {
            return (LayoutMode)Lookup(layoutModes, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 7));
        }

        /// <summary>
        /// Converts a string to its LayoutTarget representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The LayoutTarget value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no LayoutTarget representation for <paramref name="value" />.
        /// </exception>
        internal static LayoutTarget ParseLayoutTarget(string value)
        {
            return (LayoutTarget)Lookup(layoutTargets, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 10));
        }

        /// <summary>
        /// Converts a string to its LegendPosition representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The LegendPosition value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no LegendPosition representation for <paramref name="value" />.
        /// </exception>
        internal static LegendPosition ParseLegendPosition(string value)
        {
            return (LegendPosition)Lookup(legendPositions, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 4));
        }

        /// <summary>
        /// Converts a string to its MarkerStyle representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The MarkerStyle value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no MarkerStyle representation for <paramref name="value" />.
        /// </exception>
        internal static MarkerStyle ParseMarkerStyle(string value)
        {
            return (MarkerStyle)Lookup(markerStyles, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13));
        }

        /// <summary>
        /// Converts a string to its OfPieType representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The OfPieType value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no OfPieType representation for <paramref name="value" />.
        /// </exception>
        internal static OfPieType ParseOfPieType(string value)
        {
            return (OfPieType)Lookup(ofPieTypes, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 15));
        }

        /// <summary>
        /// Converts a string to its Orientation representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The Orientation value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no Orientation representation for <paramref name="value" />.
        /// </exception>
        internal static Orientation ParseOrientation(string value)
        {
            return (Orientation)Lookup(orientations, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 19));
        }

        /// <summary>
        /// Converts a string to its PageSetupOrientation representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The PageSetupOrientation value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no PageSetupOrientation representation for <paramref name="value" />.
        /// </exception>
        internal static PageSetupOrientation ParsePageSetupOrientation(string value)
        {
            return (PageSetupOrientation)Lookup(pageSetupOrientations, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 14));
        }

        /// <summary>
        /// Converts a string to its PictureFormat representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The PictureFormat value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no PictureFormat representation for <paramref name="value" />.
        /// </exception>
        internal static PictureFormat ParsePictureFormat(string value)
        {
            return (PictureFormat)Lookup(pictureFormats, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 14));
        }

        /// <summary>
        /// Converts a string to its RadarStyle representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The RadarStyle value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no RadarStyle representation for <paramref name="value" />.
        /// </exception>
        internal static RadarStyle ParseRadarStyle(string value)
        {
            return (RadarStyle)Lookup(radarStyles, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 11));
        }

        /// <summary>
        /// Converts a string to its ScatterStyle representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The ScatterStyle value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no ScatterStyle representation for <paramref name="value" />.
        /// </exception>
        internal static ScatterStyle ParseScatterStyle(string value)
        {
            return (ScatterStyle)Lookup(scatterStyles, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 13));
        }

        /// <summary>
        /// Converts a string to its Shape representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The Shape value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no Shape representation for <paramref name="value" />.
        /// </exception>
        internal static Shape ParseShape(string value)
        {
            return (Shape)Lookup(shapes, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 3));
        }

        /// <summary>
        /// Converts a string to its SizeRepresents representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The SizeRepresents value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no SizeRepresents representation for <paramref name="value" />.
        /// </exception>
        internal static SizeRepresents ParseSizeRepresents(string value)
        {
            return (SizeRepresents)Lookup(sizeRepresentsValues, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 11));
        }

        /// <summary>
        /// Converts a string to its SplitType representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The SplitType value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no SplitType representation for <paramref name="value" />.
        /// </exception>
        internal static SplitType ParseSplitType(string value)
        {
            return (SplitType)Lookup(splitTypes, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 16));
        }

        /// <summary>
        /// Converts a string to its TickLabelPosition representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The TickLabelPosition value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no TickLabelPosition representation for <paramref name="value" />.
        /// </exception>
        internal static TickLabelPosition ParseTickLabelPosition(string value)
        {
            return (TickLabelPosition)Lookup(tickLabelPositions, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 5));
        }

        /// <summary>
        /// Converts a string to its TickMark representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The TickMark value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no TickMark representation for <paramref name="value" />.
        /// </exception>
        internal static TickMark ParseTickMark(string value)
        {
            return (TickMark)Lookup(tickMarks, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 17));
        }

        /// <summary>
        /// Converts a string to its TimeUnit representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The TimeUnit value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no TimeUnit representation for <paramref name="value" />.
        /// </exception>
        internal static TimeUnit ParseTimeUnit(string value)
        {
            return (TimeUnit)Lookup(timeUnits, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 4));
        }

        /// <summary>
        /// Converts a string to its TrendlineType representation.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>The TrendlineType value for value.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when there is no TrendlineType representation for <paramref name="value" />.
        /// </exception>
        internal static TrendlineType ParseTrendlineType(string value)
        {
            return (TrendlineType)Lookup(trendlineTypes, value, LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 9));
        }

        private static object Lookup(Hashtable table, string key, string typeName)
        {
            object result = table[key];
            
            if (result != null)
            {
                return result;
            }

            throw new System.ArgumentException(string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 19), typeName));
        }

        private static Hashtable CreateTable(object[] keys, object[] values)
        {
            if (keys.Length != values.Length)
            {
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString(@"", 14));
            }

            Hashtable table = new Hashtable();

            for (int i = 0; i < keys.Length; i++)
            {
                table.Add(keys[i], values[i]);
            }

            return table;
        }
    }
}
