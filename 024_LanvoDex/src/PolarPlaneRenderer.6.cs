using System;
using System.Linq;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using System.Drawing;

/// <summary>
/// Polar plane renderer.
/// </summary>
internal class PolarPlaneRenderer : sprᵩ
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="a_chart">Chart.</param>
    /// <param name="a_radar">Radar.</param>
    /// <param name="a_parent">Parent renderer.</param>
    /// <param name="a_bounds">Bounds to render to.</param>
    /// <param name="a_shouldFlipHorizontally">
    /// <c>True</c> if the polar plane should be flipped horizontally, <c>false</c> otherwise.
    /// </param>
    internal PolarPlaneRenderer
		(
			sprḛ a_chart,
			sprḛ a_radar,
			sprᦘ a_parent,
			RectangleF a_bounds,
			bool a_shouldFlipHorizontally
		) : base(a_chart, a_radar, a_parent, a_bounds)
    {
        ᜂ(a_shouldFlipHorizontally);
    }

	[System.Runtime.CompilerServices.SpecialName]
	public override DmlChartPlaneType ᜉ()
    {
		return DmlChartPlaneType.Polar;
	}


	/// <summary>
	/// Radius.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal float GetRadius()
    {
		// Half the smaller of ᜢ() and ᜤ(): 300 and 200 give a radius of 100.
		if (ᜢ() > (ᜤ()))
			return ᜤ() / 2;
        else
			return ᜢ() / 2;
	}

	/// <summary>
	/// Radius difference between two adjacent tick marks.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    float TickSpacing() 
    {
		// n ticks span centre to edge in n − 1 gaps: radius 100 with 5 ticks gives 25.
		return GetRadius() / ((lcl.heh().Length - 1));
	}

	/// <summary>
	/// Frequency of major tick marks.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	int MajorTickFrequency() 
    {
		return abl.ᜀ(TickSpacing(), lcl.hef(), lcg);
	}

	/// <summary>
	/// Number of pixels per step on the radial axis.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	float PixelsPerRadialStep() 
    {
		// Radius 100 over lcl.hei() of 4 gives 25 pixels per radial step.
		return GetRadius() / (lcl.hei());
	}

	/// <summary>
	/// Number of degrees between two adjacent categories.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	float DegreesPerCategory()
    {
		// Six categories give 60 degrees each.
		return 360.0f / (lce.hei());
	}

    /// <summary>
    /// Chart coordinates to screen coordinates.
    /// </summary>
    /// <param name="a_x">First chart coordinate of the point.</param>
    /// <param name="a_y">Second chart coordinate of the point.</param>
    /// <returns>Screen coordinates.</returns>
    public override PointF ᜇ(float a_x, float a_y)
    {
		float theta;
		float r;

		// lcn decides which argument is the angle; otherwise they are swapped.
		if (lcn)
        {
			theta = a_x;
			r = a_y;
        }
		else
        {
			theta = a_y;
			r = a_x;
        }
		
		return PolarToScreen(theta, r);
	}

	/// <summary>
	/// Polar coordinates to screen coordinates.
	/// </summary>
	/// <returns>Screen coordinates.</returns>
	private PointF PolarToScreen(float a_theta, float a_r)
    {
		// Subtracting each axis's ᜋ() puts that value at angle zero and at the centre.
		a_theta -= lce.ᜋ();
		a_r -= lcl.ᜋ();

		//A zero radius is the center of the polar plane.
		if (sprữ.ᜀ(a_r))
        {
			return ᜈ();
		}

		//Angle as it appears on the graph.
		float angle = a_theta * DegreesPerCategory();

		//Radius
		float radius = a_r * PixelsPerRadialStep();

		//Rectangle surrounding the arc object.
		PointF center = ᜈ();
		// Square of side 2r around the centre, so the arc runs along this radius.
		RectangleF bounds = new RectangleF(center.X - radius, center.Y - radius, radius * 2, radius * 2);

		//Start from the 12 o'clock position.
		sprᵚ arc = new sprᵚ(bounds, -90, angle);

		return arc.ᜀ();
	}

	/// <summary>
	/// Center of the polar plane.
	/// </summary>
	/// <returns></returns>
	public override PointF ᜈ() 
    {
		// lct and lcw come from the padding layout.
		return new PointF(lct + ᜢ() / 2.0f, lcw + ᜤ() / 2.0f);
	}

	/// <summary>
	/// Renders a line from the center to each category and its label.
	/// </summary>
	protected override void ᜀ()
    {
		PointF center = ᜈ();
		pp[] categories = lce.heh();

		for (int i = 0; i < categories.Length; ++i)
        {
			pp category = categories[i];
			// Each spoke ends at the category's angle, at radial value lcl.hej().
			PointF point = PolarToScreen(category.ᜀ(), lcl.hej());
			ᜀ(center, point, lcl.ᜊ());
			ᜁ(category, false);
		}
	}

	/// <summary>
	/// Renders the tick marks of the radial axis at the major tick frequency.
	/// </summary>
	protected override void ᜄ()
    {
		for (int i = 0; i < lcl.heh().Length; ++i)
        {
			// Labels index 0 and every MajorTickFrequency()-th tick after it; the frequency must
			// not be zero.
			if (i % MajorTickFrequency() == 0)
            {
				ᜁ(lcl.heh()[i], true);
			}
        }
	}

	/// <summary>
	/// Renders the label of a tick mark next to its position on the polar plane.
	/// </summary>
	/// <param name="a_tick">
	/// Tick mark to render at.
	/// </param>
	/// <param name="a_isRadialTick">
	/// True for a tick on the radial axis, false for a category.
	/// </param>
	protected override void ᜀ(pp a_tick, bool a_isRadialTick)
    {
		sprḛ axis;
		float angleValue;
		float radialValue;

		// Radial labels sit on the angle lce.hej(); category labels sit at radius lcl.hej().
		if (a_isRadialTick)
			axis = lcl;
		else
			axis = lce;

		if (a_isRadialTick)
			angleValue = lce.hej();
		else
			angleValue = a_tick.ᜀ();

		if (a_isRadialTick)
			radialValue = a_tick.ᜀ();
		else
			radialValue = lcl.hej();

		PointF tickPoint = PolarToScreen(angleValue, radialValue);
		PointF labelPoint = tickPoint;
		sprᶺ label = a_tick.ᜀ(lcg.ᜆ(), axis.hef(), axis.ᜊ(), lcg);

		if (a_isRadialTick)
        {
            //gets the size of present rectangle.
            RectangleF rect = label.ᜁ();

            // Left of the tick with a gap of lci, vertically centred.
            labelPoint = new PointF(tickPoint.X - (rect.Width + lci),
				tickPoint.Y - rect.Height / 2.0f);
        }
		else
        {
			//Angle as it appears on the graph.
			float angle = (a_tick.ᜀ() - lce.ᜋ()) * DegreesPerCategory();

			// Exact comparisons: only exactly 0 or 180 are centred, and an angle outside 0 to 360
			// leaves the label at the tick point.
			if (angle == 0)
            {
                //gets the size of present rectangle.
                RectangleF rect = label.ᜁ();

                labelPoint = new PointF(tickPoint.X - rect.Width / 2.0f,
					tickPoint.Y - (rect.Height + lch));
            }
			else if (angle > 0 && angle < 180)
            {
                //gets the size of present rectangle.
                RectangleF rect = label.ᜁ();

                // Right half of the circle: the label starts right of the tick.
                labelPoint = new PointF(tickPoint.X + lch,
					tickPoint.Y - rect.Height / 2.0f);
            }
			else if (angle == 180)
            {
                //gets the size of present rectangle.
                RectangleF rect = label.ᜁ();

                labelPoint = new PointF(tickPoint.X - rect.Width / 2.0f, tickPoint.Y + lch);
            }
			else if (angle > 180 && angle < 360)
            {
                //gets the size of present rectangle.
                RectangleF rect = label.ᜁ();

                // Left half: the label ends lch left of the tick.
                labelPoint = new PointF(tickPoint.X - rect.Width - lch,
					tickPoint.Y - rect.Height / 2.0f);
            }
        }

		label.ᜀ().ᜀ().ᜀ(labelPoint.X, labelPoint.Y);
		lcg.ᜄ().ᜁ((cd)label.ᜀ());
	}

	protected override void ᜃ()
    {
	}

	/// <summary>
	/// Layout the lines of the radial axis.
	/// </summary>
	protected override void ᜁ()
    {
		// Minor lines are laid out before major ones, each only when its format is non-null.
		if (lcl.ᜩ() != null)
        {
			LayoutAxisLines(false);
        }

		if (lcl.hea() != null)
        {
			LayoutAxisLines(true);
        }
	}

	/// <summary>
	/// Layout the lines through each tick value of the radial axis.
	/// </summary>
	/// <param name="a_major">
	/// True for the major ticks, false for the minor ticks.
	/// </param>
	private void LayoutAxisLines(bool a_major)
    {
		pp[] ticks;
		rq lineFormat;

		if (a_major)
			ticks = lcl.heh();
		else
			ticks = lcl.ᜥ();

		if (a_major)
			lineFormat = lcl.hea();
		else
			lineFormat = lcl.ᜩ();

		for (int i = 0; i < ticks.Length; ++i)
        {
			pp tick = ticks[i];

			//Calculate the x, y position of each 
			//category at the radius of this tick.
			PointF[] points = new PointF[lce.heh().Length];

			// Each ring gets one point per category, all at this tick's radial value.
			for (int j = 0; j < lce.heh().Length; ++j)
            {
				pp category = lce.heh()[j];
				points[j] = PolarToScreen(category.ᜀ(), tick.ᜀ());
			}

			ᜁ(points, lineFormat, a_major);
		}
	}
		
	/// <summary>
	/// Layout the paddings around the polar plane.
	/// </summary>
	protected override void ᜂ()
    {
		float topPadding = lcq + lch;

		// lcw is overwritten, while the other paddings only grow from their current values.
		lcw = topPadding;

        foreach (pp category in lce.heh())
        {
            //Angle in degrees
            float angle = (category.ᜀ() - lce.ᜋ()) * DegreesPerCategory();

            //Angle in radians for Math functions.
            double radians = sprữ.ᜄ(angle);

            // The width includes the gap lch.
            float labelWidth = category.ᜀ(lcg.ᜆ(), lce.hef(),
                lce.ᜊ(), lcg).ᜁ().Width + lch;

            //Left and right.
            if (angle == 0 || angle == 180)
            {
                // At 0 or 180 degrees the label is centred on the spoke, so half its width can
                // overhang the radius.
                lct = System.Math.Max(lct, labelWidth / 2.0f - GetRadius());
                lcv = System.Math.Max(lcv, labelWidth / 2.0f - GetRadius());
            }

            // Room beside the point is R − |sin|·R: with R 100 at 30 degrees the room is 50, so a
            // 70-wide label overhangs by 20.
            float overhang = labelWidth -
                (GetRadius() - (float)System.Math.Abs(System.Math.Sin(radians)) * GetRadius());

            if (angle > 0 && angle < 180)
                lcv = System.Math.Max(lcv, overhang);
            else if (angle > 180 && angle < 360)
                lct = System.Math.Max(lct, overhang);

            // At 180 degrees cos is −1, so this equals topPadding; at 0 degrees it is topPadding −
            // 2R.
            float bottom = topPadding - (GetRadius() + (float)System.Math.Cos(radians) * GetRadius());

            lcr = System.Math.Max(lcr, bottom);
        }

        //Make adjustments.
        ClampPaddings();
	}

    /// <summary>
    /// Centers the polar plane in the content area when both paddings of a direction are too small.
    /// </summary>
    private void ClampPaddings()
    {
        RectangleF tempRect = lcp;
        // Width 500 with radius 100 leaves 150 on each side.
        float radusLength = (tempRect.Width - GetRadius() * 2.0f) / 2.0f;
        tempRect = lcp;
        float radusWidth = (tempRect.Height - GetRadius() * 2.0f) / 2.0f;

        //Left and right
        if (lct < radusLength && lcv < radusLength)
        {
            // Both sides change only when both are below the centred value; one larger padding
            // keeps the pair as computed.
            lct = radusLength;
            lcv = radusLength;
        }

        //Top and bottom
        if (lcw < radusWidth && lcr < radusWidth)
        {
            // Same rule for top and bottom.
            lcw = radusWidth;
            lcr = radusWidth;
        }
    }
}
