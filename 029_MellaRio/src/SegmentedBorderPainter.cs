/// <summary>
/// Fills and outlines each path a formula engine builds over the frame, with antialiasing turned on
/// and the previous smoothing mode restored at the end.
/// </summary>
class SegmentedBorderPainter:ShapeBase
	{
	internal SegmentedBorderPainter(Canvas context,float left,float top,ShapeStyle style):base(context,left,top,style)
		{
		}

	internal override void Draw()
		{
		FormulaEngine2 engine=new FormulaEngine2();

		engine.Source(ColorFlag.SegmentedBorder);

		float left=Left;

		float top=Top;

		float width=ShapeContext.GetFrame().Width;

		float height=ShapeContext.GetFrame().Height;

		System.Drawing.RectangleF bounds=new System.Drawing.RectangleF(left,top,width,height);

		System.Drawing.Drawing2D.SmoothingMode smoothing=Canvas.GetSmoothingMode();

		Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);

		System.Drawing.Pen pen=BrushFactory2.CreatePen(ShapeContext.GetLine());

		System.Drawing.Drawing2D.GraphicsPath[] paths=engine.BuildShapePaths(bounds.X,bounds.Y,bounds.Width,bounds.Height);

		int count=paths.Length;

		// With no pieces this restores the smoothing mode and returns before the text is drawn.
		if(count==0)
			{
			pen.Dispose();

			Canvas.SetSmoothingMode(smoothing);

			return;
			}

		int index=0;

		while(index<count)
			{
			if(!ShapeContext.GetFill().IsNone())
				{
				System.Drawing.Brush brush=BrushFactory2.CreateBrush(ShapeContext.GetFill(),paths[index]);

				Canvas.FillPath(brush,paths[index]);

				// Hatch and texture brushes are not disposed here. Every other brush made for a
				// piece is disposed right after filling.
				if(!(brush is System.Drawing.Drawing2D.HatchBrush)&&!(brush is System.Drawing.TextureBrush))
					{
					brush.Dispose();
					}
				}

			if(!ShapeContext.GetLine().IsNone())
				{
				Canvas.DrawPath(pen,paths[index]);
				}

			index++;
			}

		// One pen serves every piece; it and all the paths are disposed once drawing ends.
		pen.Dispose();

		foreach(System.Drawing.Drawing2D.GraphicsPath path in paths)
			{
			path.Dispose();
			}

		// base.Render runs before the smoothing mode is restored, so it also draws with
		// antialiasing.
		base.Render();

		Canvas.SetSmoothingMode(smoothing);
		}
	}
