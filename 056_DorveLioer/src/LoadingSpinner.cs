/*
 * Draws a rotating busy indicator made of SpokeCount marks spaced evenly around the control's
 * center. Style chooses whether the marks are short round-capped lines or dots that grow in size.
 * A timer, created on first use, advances currentIndex once per Interval milliseconds and
 * invalidates the control. OnPaint then redraws every mark starting from that index, so the most
 * opaque mark appears to travel clockwise. Property setters validate, store and repaint. Start2
 * and Stop2 own the spinning flag and the timer, and Dispose stops and releases the timer.
 */
using Spire.DorveLioer;
using Spire.DorveLioer.Drawing;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

[ToolboxItem(false)]
internal class LoadingSpinner : Control
{

		/// <summary>
		/// Position where the faintest mark is drawn; the tick handler wraps it by spokeCount and
		/// Stop2 resets it to 0.
		/// </summary>
		private int currentIndex;
		private int interval = 60;
		private int spokeCount = 15;
		private int lineWidth = 4;
		private int dotSize = 4;
		private Color color = Color.DodgerBlue;
		/// <summary>
		/// Created only through SpinTimer, so a spinner that never spins and never sets Interval
		/// allocates no timer.
		/// </summary>
		private Timer timer;
		private bool spinning;
		private LoadingProgressStyle style;
		public LoadingSpinner()
		{
			// These 60 by 60 sizes replace the 100 by 100 DefaultSize that the base constructor
			// applied.
			InitializeStyles();
			Width = 60;
			Height = 60;
		}
		
		public LoadingProgressStyle Style
		{
			get
			{
				return style;
			}
			set
			{
				if (value == style)
				{
					return;
				}
				style = value;
				Invalidate();
			}
		}
		
		public int SpokeCount
		{
			get
			{
				return spokeCount;
			}
			set
			{
				// Zero or negative counts are rejected because the count divides angles and alpha
				// steps and wraps the index.
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException(ZoomChangedEventHandler.b("", 15), ZoomChangedEventHandler.b("", 15));
				}
				if (spokeCount == value)
				{
					return;
				}
				spokeCount = value;
				Invalidate();
			}
		}
		public int LineWidth
		{
			get
			{
				return lineWidth;
			}
			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException(ZoomChangedEventHandler.b("", 0), ZoomChangedEventHandler.b("", 0));
				}
				if (lineWidth == value)
				{
					return;
				}
				lineWidth = value;
				Invalidate();
			}
		}
		public int DotSize
		{
			get
			{
				return dotSize;
			}
			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException(ZoomChangedEventHandler.b("", 4), ZoomChangedEventHandler.b("", 4));
				}
				if (value == dotSize)
				{
					return;
				}
				dotSize = value;
				Invalidate();
			}
		}
		public int Interval
		{
			get
			{
				return interval;
			}
			set
			{
				if (value == interval)
				{
					return;
				}
				// Values of 10 or less become 10, so setting 5 gives a 10 ms tick; touching
				// SpinTimer here creates the timer if it does not exist yet.
				interval = ((value > 10) ? value : 10);
				SpinTimer.Interval = interval;
			}
		}
		public bool Spinning
		{
			get
			{
				return spinning;
			}
			set
			{
				if (spinning != value)
				{
					if (value)
					{
						// Start2 does nothing in design mode, so Spinning can still read false
						// right after being set to true there.
						Start2();
					}
					else
					{
						Stop2();
					}
				}
			}
		}
		public Color Color
		{
			get
			{
				return color;
			}
			set
			{
				// There is no equality check, so every assignment repaints.
				color = value;
				Invalidate();
			}
		}
		internal PointF Center
		{
			get
			{
				// Float halves keep odd sizes exact; for example, a width of 61 gives an X of
				// 30.5.
				return new PointF(Width / 2f, Height / 2f);
			}
		}
		protected override System.Drawing.Size DefaultSize
		{
			get
			{
				return new Size(100, 100);
			}
		}
		
		private Timer SpinTimer
		{
			get
			{
				if (timer == null)
				{
					timer = new Timer();
					timer.Interval = interval;
					timer.Tick += OnTimerTick;
				}
				return timer;
			}
		}
	
		public void Start2()
		{
			// Keeps the designer surface still and makes a second call a no-op.
			if (!this.DesignMode && !spinning)
			{
				spinning = true;
				SpinTimer.Start();
			}
		}
		public void Stop2()
		{
			if (spinning)
			{
				SpinTimer.Stop();
				// Resetting the index before repainting makes the next start begin from the same
				// frame.
				currentIndex = 0;
				spinning = false;
				Invalidate();
			}
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			System.Drawing.Graphics graphics = e.Graphics;
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			int index = currentIndex;
			switch (style)
			{
			case LoadingProgressStyle.Line:
				DrawLines(graphics, index);
				return;
			case LoadingProgressStyle.Circle:
				DrawDots(graphics, index);
				return;
			// Any other Style value draws no marks.
			default:
				return;
			}
		}
	
		private void InitializeStyles()
		{
			// UserPaint with AllPaintingInWmPaint and OptimizedDoubleBuffer sends all drawing
			// through OnPaint into a back buffer on each tick. ResizeRedraw repaints after size
			// changes, so the radii follow the new size.
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.CacheText | ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.Opaque, false);
			UpdateStyles();
		}
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// The timer exists only if SpinTimer was touched, and it is released only on an
			// explicit dispose.
			if (!disposing || timer == null)
			{
				return;
			}
			Stop2();
			timer.Dispose();
			timer = null;
		}
		private void DrawLines(System.Drawing.Graphics graphics, int startIndex)
		{
			for (int i = 0; i < SpokeCount; i++)
			{
				// Wrapping inside the loop keeps positions valid even when currentIndex is above a
				// newly reduced SpokeCount. For example, with 15 spokes and a start of 10, i 0..4
				// draws at positions 10..14 and i 5..14 draws at 0..9.
				startIndex %= SpokeCount;
				// Opacity depends on i, not on position, so it rises around the ring and the fully
				// opaque mark sits one step before currentIndex.
				Pen pen = new Pen(GetSpokeColor(i), lineWidth);
				try
				{
					pen.StartCap = LineCap.Round;
					pen.EndCap = LineCap.Round;
					PointF[] array = GetLinePoints(startIndex);
					graphics.DrawLine(pen, array[0], array[1]);
				}
				finally
				{
					if (pen != null)
					{
						// Each mark gets a new pen, which is disposed in finally even if drawing
						// throws.
						pen.Dispose();
					}
				}
				startIndex++;
			}
		}
		private void DrawDots(System.Drawing.Graphics graphics, int startIndex)
		{
			for (int i = 0; i < SpokeCount; i++)
			{
				startIndex %= SpokeCount;
				// Dots grow linearly with i; with DotSize 4 and 15 spokes, the faintest is about
				// 0.27 across and the last is 4.
				float size = (float)DotSize * (i + 1) / SpokeCount;
				SolidBrush solidBrush = new SolidBrush(GetSpokeColor(i));
				try
				{
					// The ring point is used as the rectangle's top-left corner, so each dot
					// extends right and down from it.
					graphics.FillEllipse(solidBrush, new RectangleF(GetDotLocation(startIndex), new SizeF(size, size)));
				}
				finally
				{
					if (solidBrush != null)
					{
						solidBrush.Dispose();
					}
				}
				startIndex++;
			}
		}
		private PointF GetDotLocation(int index)
		{
			PointF center = Center;
			// The ring radius leaves a 1 pixel margin and is pulled in by DotSize; a 60 by 60
			// control gives 29 minus 4, or 25.
			double outerRadius = Math.Min(Width - 2, Height - 2) / 2f;
			double radius = outerRadius - DotSize;
			double angle = GetAngle(index);
			return new PointF(center.X + (float)radius * (float)Math.Cos(angle), center.Y + (float)radius * (float)Math.Sin(angle));
		}
		private Color GetSpokeColor(int index)
		{
			// Alpha steps by 255/SpokeCount; with 15 spokes, index 0 gets 17 and index 14 gets
			// 255, and the clamp catches float rounding past 255.
			int alpha = (int)Math.Ceiling((index + 1) * (255f / SpokeCount));
			if (alpha > 255)
			{
				alpha = 255;
			}
			return Color.FromArgb(alpha, color);
		}
		private System.Drawing.PointF[] GetLinePoints(int index)
		{
			PointF center = Center;
			// Lines run from outer minus DotSize to outer, so their length is DotSize rather than
			// LineWidth. A 60 by 60 control with defaults gives 22 to 26. The 4 pixel margin
			// covers the 2 pixel overhang of a round cap at the default width.
			double outerRadius = Math.Min(Width - 8, Height - 8) / 2f;
			double innerRadius = outerRadius - DotSize;
			PointF[] array = new PointF[2];
			double angle = GetAngle(index);
			array[0] = new PointF((float)center.X + (float)innerRadius * (float)Math.Cos(angle), (float)center.Y + (float)innerRadius * (float)Math.Sin(angle));
			array[1] = new PointF((float)center.X + (float)outerRadius * (float)Math.Cos(angle), (float)center.Y + (float)outerRadius * (float)Math.Sin(angle));
			return array;
		}
		private double GetAngle(int index)
		{
			// Equals 2π·index/SpokeCount radians, which is 24 degrees per step with 15 spokes.
			// Index 0 points right, and because screen y grows downward, rising indices move
			// clockwise.
			return 3.1415926535897931 * (360d / SpokeCount * index / 180d);
		}
		private void OnTimerTick(object sender, EventArgs e)
		{
			// Increments and wraps; for example, 14 becomes 0 with 15 spokes.
			currentIndex = ((currentIndex = currentIndex + 1) % spokeCount);
			Invalidate();
		}
}
