// Written from its callers (ShapeXmlReader.ReadShapeProperties ReadScene3D, ChartTextAreaWriter.WriteFontElement WriteTextAttributes, ChartXmlWriter.WritePivotTableSource, ChartParser.ReadLegend,
// the chart frame and data-label gaps): the manual layout of a chart element (ECMA-376 c:manualLayout), its values kept as the xml's text.
using System;

internal class ChartManualLayout : ICloneable
{
	// c:layoutTarget (inner / outer)
	internal string LayoutTarget;
	// c:xMode, c:yMode, c:wMode, c:hMode (edge / factor)
	internal string XMode;
	internal string YMode;
	internal string WidthMode;
	internal string HeightMode;
	// c:x, c:y, c:w, c:h: fractions of the chart's size
	internal string Left;
	internal string Top;
	internal string Width;
	internal string Height;

	public virtual object Clone()
	{
		return MemberwiseClone();
	}
}

namespace MellaRio.Core.Spreadsheet.Shapes
{
	using System.Collections.Generic;
	using System.Drawing;

	// Written from its callers (ShapeXmlReader.ReadRunProperties/.ReadGradientFill/.ReadShadowElement/.ResolveStyle, GradientFillWriter, GradientStopsSerializer, ChartTextAreaWriter.WriteLineJoin, ChartParser.ReadSerieReference):
	// the stops of a DrawingML gradient fill (ECMA-376 a:gradFill: a:gsLst, a:lin ang, a:path path with a:fillToRect).
	// Positions are in 1/1000 percent (0..100000), the angle in 1/60000 degree.
	public class GradientStops
	{
		private const int MaxPosition = 100000;

		private List<XlsGradientStop> m_stops = new List<XlsGradientStop>();
		private GradientType m_type;
		private int m_angle;
		private Rectangle m_fillToRect;

		public int Count
		{
			get { return m_stops.Count; }
		}

		public XlsGradientStop this[int index]
		{
			get { return m_stops[index]; }
		}

		public GradientType GradientType
		{
			get { return m_type; }
			set { m_type = value; }
		}

		public int Angle
		{
			get { return m_angle; }
			set { m_angle = value; }
		}

		public Rectangle FillToRect
		{
			get { return m_fillToRect; }
			set { m_fillToRect = value; }
		}

		// a mirrored gradient: an odd number of stops whose second half repeats the first in reverse order
		public bool IsDoubled
		{
			get
			{
				int count = m_stops.Count;
				if (count < 3 || count % 2 == 0)
					return false;
				for (int i = 0; i < count / 2; i++)
				{
					XlsGradientStop first = m_stops[i];
					XlsGradientStop last = m_stops[count - 1 - i];
					if (!first.HasSameColor(last) || first.Position + last.Position != MaxPosition)
						return false;
				}
				return true;
			}
		}

		public void Add(XlsGradientStop stop)
		{
			m_stops.Add(stop);
		}

		// the first half of a mirrored gradient, stretched over the whole length
		public GradientStops ShrinkGradientStops()
		{
			GradientStops result = CloneSettings();
			for (int i = 0; i <= m_stops.Count / 2; i++)
			{
				XlsGradientStop stop = m_stops[i].Clone();
				stop.Position = stop.Position * 2;
				result.Add(stop);
			}
			return result;
		}

		// reverses the gradient: the stops in reverse order, each at the mirrored position
		public void InvertGradientStops()
		{
			m_stops.Reverse();
			for (int i = 0; i < m_stops.Count; i++)
				m_stops[i].Position = MaxPosition - m_stops[i].Position;
		}

		public GradientStops Clone()
		{
			GradientStops result = CloneSettings();
			for (int i = 0; i < m_stops.Count; i++)
				result.Add(m_stops[i].Clone());
			return result;
		}

		private GradientStops CloneSettings()
		{
			GradientStops result = new GradientStops();
			result.m_type = m_type;
			result.m_angle = m_angle;
			result.m_fillToRect = m_fillToRect;
			return result;
		}

		// the same stops in the same order
		public override bool Equals(object obj)
		{
			GradientStops other = obj as GradientStops;
			if (other == null || other.Count != Count)
				return false;
			for (int i = 0; i < m_stops.Count; i++)
			{
				if (!m_stops[i].Equals(other.m_stops[i]))
					return false;
			}
			return true;
		}

		public override int GetHashCode()
		{
			return m_stops.Count;
		}
	}

	// one stop of a gradient (a:gs): its color with the color's transparency, tint and shade (1/1000 percent, -1: none) and its position
	public class XlsGradientStop
	{
		private MellaRio.OColor m_color;
		private int m_position;
		private int m_transparency;
		private int m_tint;
		private int m_shade;

		public XlsGradientStop(MellaRio.OColor color, int position, int transparency, int tint, int shade)
		{
			m_color = color;
			m_position = position;
			m_transparency = transparency;
			m_tint = tint;
			m_shade = shade;
		}

		public MellaRio.OColor OColor
		{
			get { return m_color; }
		}

		public int Position
		{
			get { return m_position; }
			set { m_position = value; }
		}

		public int Transparency
		{
			get { return m_transparency; }
		}

		public int Tint
		{
			get { return m_tint; }
		}

		public int Shade
		{
			get { return m_shade; }
		}

		internal bool HasSameColor(XlsGradientStop other)
		{
			return m_color == other.m_color && m_transparency == other.m_transparency && m_tint == other.m_tint && m_shade == other.m_shade;
		}

		public XlsGradientStop Clone()
		{
			XlsGradientStop result = (XlsGradientStop)MemberwiseClone();
			result.m_color = m_color.Clone();
			return result;
		}

		public override bool Equals(object obj)
		{
			XlsGradientStop other = obj as XlsGradientStop;
			return other != null && m_position == other.m_position && HasSameColor(other);
		}

		public override int GetHashCode()
		{
			return m_position ^ m_color.GetHashCode();
		}
	}
}
