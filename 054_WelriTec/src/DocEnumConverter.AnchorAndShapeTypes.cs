using WelriTec;
using WelriTec.Fields.Shape;
using WelriTec.Documents;


internal partial class DocEnumConverter
	{
#if WELRITEC_UNCALLED_ENUM_NAMES // FormatConnectorCode: called by no built file (only the out ShapeWriter5); its SegmentType is a line-dash kind (Solid, Dot, PresetSysDash...), not the path segment kind the SegmentType alias names
		internal static string FormatConnectorCode(SegmentType segmentType)
		{
			switch (segmentType)
			{
			default:
				return "";
			case SegmentType.None:
			case SegmentType.Solid:
				return BookmarkStart.b("", 19);
			case SegmentType.Dot:
				return BookmarkStart.b("", 19);
			case SegmentType.Dash:
				return BookmarkStart.b("", 19);
			case SegmentType.DashDot:
				return BookmarkStart.b("", 19);
			case SegmentType.DashDotDot:
				return BookmarkStart.b("", 19);
			case SegmentType.PresetSolid:
				return BookmarkStart.b("", 19);
			case SegmentType.PresetDot:
				return BookmarkStart.b("", 19);
			case SegmentType.PresetDash:
				return BookmarkStart.b("", 19);
			case SegmentType.PresetLongDash:
				return BookmarkStart.b("", 19);
			case SegmentType.PresetDashDot:
				return BookmarkStart.b("", 19);
			case SegmentType.PresetLongDashDot:
				return BookmarkStart.b("", 19);
			case SegmentType.PresetLongDashDotDot:
				return BookmarkStart.b("", 19);
			case SegmentType.PresetSysDash:
				return BookmarkStart.b("", 19);
			case SegmentType.PresetSysDot:
				return BookmarkStart.b("", 19);
			case SegmentType.PresetSysDashDot:
				return BookmarkStart.b("", 19);
			case SegmentType.PresetSysDashDotDot:
				return BookmarkStart.b("", 19);
			}
		}
#endif

#if WELRITEC_UNCALLED_ENUM_NAMES // FormatAnchorKind/ParseAnchorKind: called by no built file (DocxPackageWriter.WriteTextBoxStyle has its own); AnchorKind here has no Auto/Before/After
		internal static string FormatAnchorKind(AnchorKind anchorKind)
		{
			switch (anchorKind)
			{
			default:
				return null;
			case AnchorKind.Auto:
				return BookmarkStart.b("", 2);
			case AnchorKind.After:
				return BookmarkStart.b("", 2);
			}
		}

		internal static AnchorKind ParseAnchorKind(string anchorKind)
		{
			if (anchorKind != null)
			{
				if (anchorKind == BookmarkStart.b("", 11))
				{
					return AnchorKind.Auto;
				}
				if (anchorKind == BookmarkStart.b("", 11))
				{
					return AnchorKind.Auto;
				}
				if (anchorKind == BookmarkStart.b("", 11))
				{
					return AnchorKind.Before;
				}
				if (anchorKind == BookmarkStart.b("", 11))
				{
					return AnchorKind.After;
				}
			}
			return AnchorKind.None;
		}
#endif

		internal static ShapeType ParseShapeType(string shapeType)
		{
			if (shapeType != null)
			{
				if (shapeType == BookmarkStart.b("", 5))
				{
					return ShapeType.StraightConnector1;
				}
				if (shapeType == BookmarkStart.b("", 5))
				{
					return ShapeType.StraightConnector1;
				}
				if (shapeType == BookmarkStart.b("", 5))
				{
					return ShapeType.BentConnector3;
				}
				if (shapeType == BookmarkStart.b("", 5))
				{
					return ShapeType.CurvedConnector3;
				}
			}
			return ShapeType.StraightConnector1;
		}

		internal static string FormatShapeType(ShapeType shapeType)
		{
			switch (shapeType)
			{
			case ShapeType.StraightConnector1:
				return BookmarkStart.b("", 9);
			case ShapeType.BentConnector3:
				return BookmarkStart.b("", 9);
			case ShapeType.CurvedConnector3:
				return BookmarkStart.b("", 9);
			default:
				return BookmarkStart.b("", 9);
			}
		}

		internal static string FormatTextLayout(VerticalAlignment verticalAlignment, WelriTec.Fields.Shape.TextOrientation textOrientation, HorizontalAlignment horizontalAlignment, bool isWordArt)
		{
			string text = null;
			if (verticalAlignment == VerticalAlignment.Top)
			{
				if (textOrientation != WelriTec.Fields.Shape.TextOrientation.Upward)
				{
					text = BookmarkStart.b("", 7);
				}
				else
				{
					switch (horizontalAlignment)
					{
					default:
						text = BookmarkStart.b("", 7);
						break;
					case HorizontalAlignment.Left:
						text = BookmarkStart.b("", 7);
						break;
					case HorizontalAlignment.Center:
						text = BookmarkStart.b("", 7);
						break;
					}
				}
			}
			else if (verticalAlignment == VerticalAlignment.Middle)
			{
				if (textOrientation != WelriTec.Fields.Shape.TextOrientation.Upward)
				{
					text = BookmarkStart.b("", 7);
				}
				else
				{
					switch (horizontalAlignment)
					{
					default:
						text = BookmarkStart.b("", 7);
						break;
					case HorizontalAlignment.Left:
						text = BookmarkStart.b("", 7);
						break;
					case HorizontalAlignment.Right:
						text = BookmarkStart.b("", 7);
						break;
					}
				}
			}
			else if (verticalAlignment == VerticalAlignment.Bottom)
			{
				if (textOrientation != WelriTec.Fields.Shape.TextOrientation.Upward)
				{
					text = (isWordArt ? BookmarkStart.b("", 7) : null);
				}
				else
				{
					switch (horizontalAlignment)
					{
					default:
						text = BookmarkStart.b("", 7);
						break;
					case HorizontalAlignment.Right:
						text = BookmarkStart.b("", 7);
						break;
					case HorizontalAlignment.Center:
						text = BookmarkStart.b("", 7);
						break;
					}
				}
			}
			return text;
		}

		internal static string FormatTextPlacement(bool borderOnTop, HorizontalAlignment textHorizontalAlignment, WelriTec.Fields.Shape.TextOrientation textOrientation, VerticalAlignment verticalAlignment)
		{
			switch (textHorizontalAlignment)
			{
			case HorizontalAlignment.Left:
				if (textOrientation == WelriTec.Fields.Shape.TextOrientation.Upward)
				{
					if (verticalAlignment == VerticalAlignment.Bottom)
					{
						return BookmarkStart.b("", 15);
					}
					if (verticalAlignment == VerticalAlignment.Middle)
					{
						return BookmarkStart.b("", 15);
					}
				}
				if (borderOnTop)
				{
					return BookmarkStart.b("", 15);
				}
				return null;
			case HorizontalAlignment.Center:
				if (textOrientation != WelriTec.Fields.Shape.TextOrientation.Upward)
				{
					return BookmarkStart.b("", 15);
				}
				if (verticalAlignment == VerticalAlignment.Bottom)
				{
					return BookmarkStart.b("", 15);
				}
				if (verticalAlignment == VerticalAlignment.Middle)
				{
					return BookmarkStart.b("", 15);
				}
				return null;
			case HorizontalAlignment.Right:
				if (textOrientation == WelriTec.Fields.Shape.TextOrientation.Upward)
				{
					if (verticalAlignment == VerticalAlignment.Top)
					{
						return null;
					}
					if (verticalAlignment == VerticalAlignment.Middle)
					{
						return BookmarkStart.b("", 15);
					}
				}
				return BookmarkStart.b("", 15);
			case HorizontalAlignment.Justify:
			case HorizontalAlignment.Distribute:
				return BookmarkStart.b("", 15);
			}
			return null;
		}

		internal static string FormatTextOrientation(WelriTec.Fields.Shape.TextOrientation textOrientation)
		{
			switch (textOrientation)
			{
			default:
				return BookmarkStart.b("", 0);
			case WelriTec.Fields.Shape.TextOrientation.Horizontal:
			case WelriTec.Fields.Shape.TextOrientation.Upward:
				return null;
			case WelriTec.Fields.Shape.TextOrientation.VerticalFarEast:
				return BookmarkStart.b("", 0);
			case WelriTec.Fields.Shape.TextOrientation.HorizontalRotatedFarEast:
				return BookmarkStart.b("", 0);
			case WelriTec.Fields.Shape.TextOrientation.Downward:
				return BookmarkStart.b("", 0);
			}
		}

#if WELRITEC_UNCALLED_ENUM_NAMES // CreateLineDashPattern/BuildDashPattern: called by no built file (only the out ShapeWriter.3, ShapeWriter3.2); the dash-pattern entry they fill (SetName..SetLast) is not the built BorderSpec
		internal static BorderSpec CreateLineDashPattern(WelriTec.Fields.Shape.ShapeBase shapeBase, int id)
		{
			BorderSpec l = new BorderSpec();
			LineDashing lineDashing;
			LineDashing lineDashing2;
			if (shapeBase.ShapePr.HasValue(462))
			{
				lineDashing = (LineDashing)shapeBase.ShapePr.GetValue(462);
				lineDashing2 = lineDashing;
				switch (lineDashing2)
				{
				case LineDashing.Dot:
					l = BuildDashPattern(BookmarkStart.b("", 19), id, BookmarkStart.b("", 19), BookmarkStart.b("", 19), null, BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19));
					break;
				case LineDashing.Dash:
					l = BuildDashPattern(BookmarkStart.b("", 19), id, BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19), null, null, BookmarkStart.b("", 19));
					break;
				case LineDashing.DashDot:
					l = BuildDashPattern(BookmarkStart.b("", 19), id, BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19));
					break;
				case LineDashing.DashDotDot:
					l = BuildDashPattern(BookmarkStart.b("", 19), id, BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19));
					break;
				case LineDashing.DotGEL:
					l = BuildDashPattern(BookmarkStart.b("", 19), id, BookmarkStart.b("", 19), BookmarkStart.b("", 19), null, null, null, BookmarkStart.b("", 19));
					break;
				case LineDashing.DashGEL:
					l = BuildDashPattern(BookmarkStart.b("", 19), id, BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19), null, null, BookmarkStart.b("", 19));
					break;
				case LineDashing.LongDashGEL:
					l = BuildDashPattern(BookmarkStart.b("", 19), id, BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19));
					break;
				case LineDashing.DashDotGEL:
					l = BuildDashPattern(BookmarkStart.b("", 19), id, BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19));
					break;
				case LineDashing.LongDashDotGEL:
					l = BuildDashPattern(BookmarkStart.b("", 19), id, BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19), null, BookmarkStart.b("", 19));
					break;
				case LineDashing.LongDashDotDotGEL:
					l = BuildDashPattern(BookmarkStart.b("", 19), id, BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19), BookmarkStart.b("", 19));
					break;
				default:
					l = BuildDashPattern(BookmarkStart.b("", 19), id, BookmarkStart.b("", 19), BookmarkStart.b("", 19), null, null, null, BookmarkStart.b("", 19));
					break;
				}
			}
			return l;
		}

		private static BorderSpec BuildDashPattern(string A_0, int A_1, string A_2, string A_3, string A_4, string A_5, string A_6, string A_7)
		{
			BorderSpec spr_ = new BorderSpec();
			spr_.SetName(string.Format(BookmarkStart.b("", 1), A_0, A_1));
			spr_.SetFirst(A_2);
			spr_.SetSecond(A_3);
			spr_.SetThird(A_4);
			spr_.SetFourth(A_5);
			spr_.SetFifth(A_6);
			spr_.SetLast(A_7);
			return spr_;
		}
#endif

		private static string FormatOptionalName(string A_0)
		{
			if (StringHelper.IsNotEmpty(A_0))
			{
				return string.Format(BookmarkStart.b("", 15), A_0);
			}
			return "";
		}
	}
