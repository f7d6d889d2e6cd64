using System;
using System.Drawing;
using System.IO;

namespace Spire
{
	/// <summary>
	/// An object that a frame shows: it defines itself in the movie once (Initialize), then is
	/// placed at a depth of the frame.
	/// </summary>
	public abstract class ValbemexComponent
	{
		internal ushort frameDepth;
		internal double positionX;
		internal double positionY;
		internal double scaleXPercent = 100;
		internal double scaleYPercent = 100;
		internal string instanceName = "";
		internal ushort characterId;

		/// <summary>
		/// Gets or sets the transparency in percent: 0 is opaque, 100 invisible.
		/// </summary>
		public double Transparency { get; set; }

		internal abstract void Initialize(FlashFrame frame);

		internal void AddToFrame(FlashFrame frame, ushort depth)
		{
			frameDepth = depth;
			Initialize(frame);
			FrameRecord place = new FrameRecord(characterId, frameDepth);
			place.Caption = instanceName;
			place.Fill = new ChannelState { TranslateX = positionX, TranslateY = positionY, ScaleX = scaleXPercent / 100.0, ScaleY = scaleYPercent / 100.0 };
			place.Border = new ColorTransform { Alpha = 1.0 - Transparency / 100.0 };
			frame.placeObject(place);
		}

		internal void RemoveFromFrame(FlashFrame frame)
		{
			frame.placeObject(new IdRecord(frameDepth));
		}
	}

	/// <summary>
	/// The outline of a shape: width in pixels and colour.
	/// </summary>
	public class ValbemexLineStyle
	{
		public ValbemexLineStyle() : this(1, Color.Black)
		{
		}

		public ValbemexLineStyle(double width, Color color)
		{
			Width = width;
			Color = color;
		}

		public double Width { get; set; }

		public Color Color { get; set; }
	}

	/// <summary>
	/// The solid fill colour of a shape.
	/// </summary>
	public class ValbemexFillStyle
	{
		public ValbemexFillStyle(Color color)
		{
			Color = color;
		}

		public Color Color { get; set; }
	}

	/// <summary>
	/// A shape drawn in movie coordinates with an optional outline and fill.
	/// </summary>
	internal abstract class ValbemexShape : ValbemexComponent
	{
		protected ValbemexLineStyle lineStyle;
		protected ValbemexFillStyle fillStyle;

		protected abstract RectangleF Bounds();

		protected abstract void Path(Endpoints path);

		internal override void Initialize(FlashFrame frame)
		{
			if (characterId != 0)
			{
				return;
			}
			characterId = frame.movie.NextCharacterId();
			LineRecord shape = new LineRecord(characterId);
			RectangleF bounds = Bounds();
			float margin = lineStyle == null ? 0 : (float)lineStyle.Width / 2;
			shape.SetBounds(bounds.Left - margin, bounds.Right + margin, bounds.Top - margin, bounds.Bottom + margin);
			if (fillStyle != null)
			{
				shape.Fill.AddColor(fillStyle.Color);
				shape.Endpoints.SetFill(1u);
			}
			if (lineStyle != null)
			{
				shape.Outline.AddLine(lineStyle.Width, lineStyle.Color);
				shape.Endpoints.SetLine(1u);
			}
			Path(shape.Endpoints);
			frame.placeObject(shape);
		}

		protected static void Lines(Endpoints path, PointF[] points, bool close)
		{
			path.MoveTo(points[0].X, points[0].Y);
			for (int i = 1; i < points.Length; i++)
			{
				path.LineBy(points[i].X - points[i - 1].X, points[i].Y - points[i - 1].Y);
			}
			if (close)
			{
				path.LineBy(points[0].X - points[points.Length - 1].X, points[0].Y - points[points.Length - 1].Y);
			}
		}

		protected static RectangleF Enclose(PointF[] points)
		{
			float left = points[0].X, right = left, top = points[0].Y, bottom = top;
			foreach (PointF point in points)
			{
				left = Math.Min(left, point.X);
				right = Math.Max(right, point.X);
				top = Math.Min(top, point.Y);
				bottom = Math.Max(bottom, point.Y);
			}
			return RectangleF.FromLTRB(left, top, right, bottom);
		}
	}

	internal class ValbemexLine : ValbemexShape
	{
		private PointF start, end;

		public ValbemexLine(double x1, double y1, double x2, double y2) : this(x1, y1, x2, y2, new ValbemexLineStyle())
		{
		}

		public ValbemexLine(double x1, double y1, double x2, double y2, ValbemexLineStyle lineStyle)
			: this(new PointF((float)x1, (float)y1), new PointF((float)x2, (float)y2), lineStyle)
		{
		}

		public ValbemexLine(PointF point1, PointF point2) : this(point1, point2, new ValbemexLineStyle())
		{
		}

		public ValbemexLine(PointF point1, PointF point2, ValbemexLineStyle lineStyle)
		{
			start = point1;
			end = point2;
			this.lineStyle = lineStyle;
		}

		protected override RectangleF Bounds() { return Enclose(new[] { start, end }); }

		protected override void Path(Endpoints path) { Lines(path, new[] { start, end }, false); }
	}

	internal class ValbemexPolyline : ValbemexShape
	{
		protected PointF[] points;

		public ValbemexPolyline(PointF[] points) : this(points, new ValbemexLineStyle())
		{
		}

		public ValbemexPolyline(PointF[] points, ValbemexLineStyle lineStyle)
		{
			this.points = points;
			this.lineStyle = lineStyle;
		}

		protected override RectangleF Bounds() { return Enclose(points); }

		protected override void Path(Endpoints path) { Lines(path, points, false); }
	}

	internal class ValbemexPolygon : ValbemexShape
	{
		private PointF[] points;

		public ValbemexPolygon(PointF[] points) : this(points, new ValbemexLineStyle())
		{
		}

		public ValbemexPolygon(PointF[] points, ValbemexLineStyle lineStyle) : this(points, lineStyle, null)
		{
		}

		public ValbemexPolygon(PointF[] points, ValbemexFillStyle fillStyle) : this(points, null, fillStyle)
		{
		}

		public ValbemexPolygon(PointF[] points, ValbemexLineStyle lineStyle, ValbemexFillStyle fillStyle)
		{
			this.points = points;
			this.lineStyle = lineStyle;
			this.fillStyle = fillStyle;
		}

		protected override RectangleF Bounds() { return Enclose(points); }

		protected override void Path(Endpoints path) { Lines(path, points, true); }
	}

	internal class ValbemexRectangle : ValbemexShape
	{
		protected RectangleF rect;

		public ValbemexRectangle(RectangleF rect, ValbemexLineStyle lineStyle) : this(rect, lineStyle, null)
		{
		}

		public ValbemexRectangle(RectangleF rect, ValbemexFillStyle fillStyle) : this(rect, null, fillStyle)
		{
		}

		public ValbemexRectangle(RectangleF rect, ValbemexLineStyle lineStyle, ValbemexFillStyle fillStyle)
		{
			this.rect = rect;
			this.lineStyle = lineStyle;
			this.fillStyle = fillStyle;
		}

		public ValbemexRectangle(double x1, double y1, double x2, double y2, ValbemexLineStyle lineStyle) : this(Corners(x1, y1, x2, y2), lineStyle, null)
		{
		}

		public ValbemexRectangle(double x1, double y1, double x2, double y2, ValbemexFillStyle fillStyle) : this(Corners(x1, y1, x2, y2), null, fillStyle)
		{
		}

		public ValbemexRectangle(double x1, double y1, double x2, double y2, ValbemexLineStyle lineStyle, ValbemexFillStyle fillStyle)
			: this(Corners(x1, y1, x2, y2), lineStyle, fillStyle)
		{
		}

		internal static RectangleF Corners(double x1, double y1, double x2, double y2)
		{
			return RectangleF.FromLTRB((float)Math.Min(x1, x2), (float)Math.Min(y1, y2), (float)Math.Max(x1, x2), (float)Math.Max(y1, y2));
		}

		protected override RectangleF Bounds() { return rect; }

		protected override void Path(Endpoints path)
		{
			Lines(path, new[] { new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top), new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom) }, true);
		}
	}

	/// <summary>
	/// An ellipse in its bounding rectangle, drawn as eight quadratic curves.
	/// </summary>
	internal class ValbemexEllipse : ValbemexRectangle
	{
		public ValbemexEllipse(RectangleF rect, ValbemexLineStyle lineStyle) : base(rect, lineStyle)
		{
		}

		public ValbemexEllipse(RectangleF rect, ValbemexFillStyle fillStyle) : base(rect, fillStyle)
		{
		}

		public ValbemexEllipse(RectangleF rect, ValbemexLineStyle lineStyle, ValbemexFillStyle fillStyle) : base(rect, lineStyle, fillStyle)
		{
		}

		public ValbemexEllipse(double x1, double y1, double x2, double y2, ValbemexLineStyle lineStyle) : base(x1, y1, x2, y2, lineStyle)
		{
		}

		public ValbemexEllipse(double x1, double y1, double x2, double y2, ValbemexFillStyle fillStyle) : base(x1, y1, x2, y2, fillStyle)
		{
		}

		public ValbemexEllipse(double x1, double y1, double x2, double y2, ValbemexLineStyle lineStyle, ValbemexFillStyle fillStyle)
			: base(x1, y1, x2, y2, lineStyle, fillStyle)
		{
		}

		protected override void Path(Endpoints path)
		{
			double cx = rect.Left + rect.Width / 2.0, cy = rect.Top + rect.Height / 2.0;
			double rx = rect.Width / 2.0, ry = rect.Height / 2.0;
			double control = 1.0 / Math.Cos(Math.PI / 8);
			path.MoveTo(cx + rx, cy);
			for (int i = 1; i <= 8; i++)
			{
				double middle = (i - 0.5) * Math.PI / 4, angle = i * Math.PI / 4;
				path.Curve(cx + rx * control * Math.Cos(middle), cy + ry * control * Math.Sin(middle), cx + rx * Math.Cos(angle), cy + ry * Math.Sin(angle));
			}
		}
	}

	/// <summary>
	/// A circle by its centre and radius; a Point gives the centre as (XMin, YMin).
	/// </summary>
	internal class ValbemexCircle : ValbemexEllipse
	{
		public ValbemexCircle(int centerX, int centerY, int radius, ValbemexLineStyle lineStyle)
			: base(centerX - radius, centerY - radius, centerX + radius, centerY + radius, lineStyle)
		{
		}

		public ValbemexCircle(Point center, int radius, ValbemexLineStyle lineStyle) : this((int)center.XMin, (int)center.YMin, radius, lineStyle)
		{
		}

		public ValbemexCircle(int centerX, int centerY, int radius, ValbemexFillStyle fillStyle)
			: base(centerX - radius, centerY - radius, centerX + radius, centerY + radius, fillStyle)
		{
		}

		public ValbemexCircle(Point center, int radius, ValbemexFillStyle fillStyle) : this((int)center.XMin, (int)center.YMin, radius, fillStyle)
		{
		}

		public ValbemexCircle(int centerX, int centerY, int radius, ValbemexLineStyle lineStyle, ValbemexFillStyle fillStyle)
			: base(centerX - radius, centerY - radius, centerX + radius, centerY + radius, lineStyle, fillStyle)
		{
		}
	}

	/// <summary>
	/// A bitmap shown in a rectangle: the pixels, scaled to the rectangle, go into a lossless
	/// bitmap that fills a rectangle shape. The quality is kept for callers; lossless data has no
	/// quality setting.
	/// </summary>
	internal class ValbemexImage : ValbemexComponent
	{
		private Bitmap bitmap;
		private RectangleF rect;
		internal short Quality = 100;

		public ValbemexImage(PointF point, Bitmap bitmap) : this(point.X, point.Y, bitmap) { }

		public ValbemexImage(PointF point, Bitmap bitmap, short quality) : this(point.X, point.Y, bitmap, quality) { }

		public ValbemexImage(PointF point, string fileName) : this(point.X, point.Y, new Bitmap(fileName)) { }

		public ValbemexImage(PointF point, string fileName, short quality) : this(point.X, point.Y, new Bitmap(fileName), quality) { }

		public ValbemexImage(double x1, double y1, Bitmap bitmap) : this(x1, y1, x1 + bitmap.Width, y1 + bitmap.Height, bitmap) { }

		public ValbemexImage(double x1, double y1, Bitmap bitmap, short quality) : this(x1, y1, x1 + bitmap.Width, y1 + bitmap.Height, bitmap, quality) { }

		public ValbemexImage(double x1, double y1, string fileName) : this(x1, y1, new Bitmap(fileName)) { }

		public ValbemexImage(RectangleF rect, Bitmap bitmap) : this(rect.Left, rect.Top, rect.Right, rect.Bottom, bitmap) { }

		public ValbemexImage(RectangleF rect, Bitmap bitmap, short quality) : this(rect.Left, rect.Top, rect.Right, rect.Bottom, bitmap, quality) { }

		public ValbemexImage(RectangleF rect, string fileName) : this(rect, new Bitmap(fileName)) { }

		public ValbemexImage(RectangleF rect, string fileName, short quality) : this(rect, new Bitmap(fileName), quality) { }

		public ValbemexImage(double x1, double y1, double x2, double y2, string fileName) : this(x1, y1, x2, y2, new Bitmap(fileName)) { }

		public ValbemexImage(double x1, double y1, double x2, double y2, string fileName, short quality) : this(x1, y1, x2, y2, new Bitmap(fileName), quality) { }

		public ValbemexImage(double x1, double y1, double x2, double y2, Bitmap bitmap, short quality) : this(x1, y1, x2, y2, bitmap)
		{
			Quality = quality;
		}

		public ValbemexImage(double x1, double y1, double x2, double y2, Bitmap bitmap)
		{
			this.bitmap = bitmap;
			rect = ValbemexRectangle.Corners(x1, y1, x2, y2);
		}

		internal override void Initialize(FlashFrame frame)
		{
			if (characterId != 0)
			{
				return;
			}
			ushort width = (ushort)Math.Max(1, Math.Round(rect.Width)), height = (ushort)Math.Max(1, Math.Round(rect.Height));
			ushort bitmapId = frame.movie.NextCharacterId();
			ExportTag pixels = new ExportTag(bitmapId, width, height);
			using (Bitmap scaled = new Bitmap(bitmap, width, height))
			{
				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						pixels.Pixels[x, y] = scaled.GetPixel(x, y);
					}
				}
			}
			frame.placeObject(pixels);
			characterId = frame.movie.NextCharacterId();
			LineRecord shape = new LineRecord(characterId);
			shape.SetBounds(rect.Left, rect.Right, rect.Top, rect.Bottom);
			// Bitmap fills measure the bitmap in twips, so a scale of 20 shows one pixel per pixel.
			shape.Fill.AddBitmapFill(bitmapId, new ChannelState { ScaleX = 20, ScaleY = 20, TranslateX = rect.Left, TranslateY = rect.Top }, FillMode.Solid);
			shape.Endpoints.SetFill(1u);
			shape.Endpoints.MoveTo(rect.Left, rect.Top);
			shape.Endpoints.LineBy(0, rect.Height);
			shape.Endpoints.LineBy(rect.Width, 0);
			shape.Endpoints.LineBy(0, -rect.Height);
			shape.Endpoints.LineBy(-rect.Width, 0);
			frame.placeObject(shape);
		}
	}

	/// <summary>
	/// A group of components shown as one movie clip.
	/// </summary>
	internal class ValbemexSprite : ComponentGroup
	{
	}

	/// <summary>
	/// A text field that the viewer can edit, with a border.
	/// </summary>
	public class ValbemexEditBox : ValbemexComponent
	{
		public ValbemexEditBox(string variableName, string text, double x, double y, double width, double height)
		{
			VariableName = variableName;
			Text = text;
			positionX = x;
			positionY = y;
			Width = width;
			Height = height;
		}

		public string VariableName { get; set; }

		public string Text { get; set; }

		public double Width { get; set; }

		public double Height { get; set; }

		public Font Font { get; set; } = new Font("Arial", 8f);

		public Color Color { get; set; } = Color.Black;

		public bool Multiline { get; set; }

		public bool Password { get; set; }

		internal override void Initialize(FlashFrame frame)
		{
			if (characterId != 0)
			{
				return;
			}
			characterId = frame.movie.NextCharacterId();
			ushort fontId = frame.movie.NextCharacterId();
			TextRecord font = new TextRecord(fontId, Font.Name);
			font.IsLocked = Font.Bold;
			font.IsVisible = Font.Italic;
			TextStyleRecord field = new TextStyleRecord(characterId, fontId);
			field.FontName = VariableName;
			field.Text = Text;
			field.Color = Color;
			field.FontHeight = Font.Height * 72.0 / 96.0;
			field.ReadOnly = false;
			field.NoSelect = false;
			field.HasBorder = true;
			field.Multiline = Multiline;
			field.WordWrap = Multiline;
			field.Password = Password;
			field.Margin.XMax = Width;
			field.Margin.YMax = Height;
			frame.placeObject(font);
			frame.placeObject(field);
		}
	}

	/// <summary>
	/// An MP3 sound read from a file: AddSound defines it in the movie, PlaySound starts it.
	/// </summary>
	public class ValbemexSound
	{
		private string fileName;
		private ushort id;

		public ValbemexSound(string fileName)
		{
			this.fileName = fileName;
		}

		internal void AddToFrame(FlashFrame frame)
		{
			if (id != 0)
			{
				return;
			}
			AudioReader reader = new AudioReader();
			if (!reader.Open(fileName))
			{
				throw new InvalidDataException("No MPEG audio frames in " + fileName);
			}
			ObjectRecord sound = new ObjectRecord(frame.movie.NextCharacterId());
			sound.Children.Add((byte)0);
			sound.Children.Add((byte)0);
			int frames = 0;
			byte[] data;
			while ((data = reader.ReadFrame()) != null)
			{
				sound.Children.AddRange(data);
				frames++;
			}
			sound.Kind = (Orientation)2;
			int rate = reader.SampleRate;
			sound.Align = (Style)(rate >= 44100 ? 3 : rate >= 22050 ? 2 : rate >= 11025 ? 1 : 0);
			sound.Valign = Weight.Bold;
			sound.Border = reader.Channels2 == 2 ? Unit.Twip : Unit.Pixel;
			sound.Revision = (uint)(frames * (rate >= 32000 ? 1152 : 576));
			reader.Close2();
			id = sound.Id;
			frame.placeObject(sound);
		}

		internal void Play(FlashFrame frame)
		{
			AddToFrame(frame);
			frame.placeObject(new FlagsRecord(id));
		}
	}
}
