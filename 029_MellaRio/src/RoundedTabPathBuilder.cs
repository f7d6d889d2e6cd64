/// <summary>
/// Builds an outline with straight sides and wavy top and bottom edges. Each wave is made of two
/// half-ellipse arcs, each half the width wide and 20% of the height tall. RenderItem places the
/// text below the top wave.
/// </summary>
class RoundedTabPathBuilder:ShapeRenderer2
	{
	internal RoundedTabPathBuilder(Canvas context,float left,float top,ShapeNode node):base(context,left,top,node)
		{
		}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
		{
		float left=bounds.X;

		float top=bounds.Y;

		float width=bounds.Width;

		float height=bounds.Height;

		System.Drawing.Drawing2D.GraphicsPath path=new System.Drawing.Drawing2D.GraphicsPath();

		int orientation=Item.Level;

		// Levels 2 and 4 make the top edge bulge up then down, and levels 1 and 3 the reverse. The
		// bottom arcs run right to left, so arcs and side lines chain into one outline. Any other
		// level returns an empty path.
		switch(orientation)
			{
			case 2:
			case 4:
				path.AddArc(left,top,0.5f*width,0.2f*height,180,180);

				path.AddArc(left+bounds.Width*0.5f,top,0.5f*width,0.2f*height,180,-180);

				path.AddLine(left+width,top+0.1f*height,left+width,top+0.9f*height);

				path.AddArc(left+bounds.Width*0.5f,top+0.8f*height,0.5f*width,0.2f*height,0,180);

				path.AddArc(left,top+0.8f*height,0.5f*width,0.2f*height,0,-180);

				path.AddLine(left,top+0.9f*height,left,top+0.1f*height);
				break;
			case 1:
			case 3:
				path.AddArc(left,top,0.5f*width,0.2f*height,180,-180);

				path.AddArc(left+0.5f*width,top,0.5f*width,0.2f*height,180,180);

				path.AddLine(left+width,top+0.1f*height,left+width,top+0.9f*height);

				path.AddArc(left+0.5f*width,top+0.8f*height,0.5f*width,0.2f*height,0,-180);

				path.AddArc(left,top+0.8f*height,0.5f*width,0.2f*height,0,180);

				path.AddLine(left,top+0.9f*height,left,top+0.1f*height);
				break;
			}

		return path;
		}

	internal override void RenderItem()
		{
		// Resetting the transform means the text box is measured in plain canvas coordinates from
		// the item bounds and the marker position.
		Canvas.ResetTransform();

		System.Drawing.RectangleF textBounds=Item.GetBounds();

		if(!Item.GetLine().IsNone())
			{
			textBounds.Inflate(-(Item.GetLine().GetWeight()/2f),-(Item.GetLine().GetWeight()/2f));
			}

		float indent=PaintFactory.GetTextIndent(Item.GetFont());

		if(Item.GetTextPosition()==ShapeKind2.Left||Item.GetTextPosition()==ShapeKind2.LeftCenter)
				textBounds.X+=indent;
			else if(Item.GetTextPosition()==ShapeKind2.Right||Item.GetTextPosition()==ShapeKind2.RightCenter)
				textBounds.Width-=indent;

		textBounds.X+=(float)Item.Marker.GetLeft();

		// Moving down by 20% of the height clears the top wave. A box shorter than the font is
		// grown to the font height around its old center: box height 10 and font height 16 give a
		// shift of 3, so Y moves up by 3.
		textBounds.Y+=(float)Item.Marker.GetTop()+0.2f*Item.GetHeight();

		if(textBounds.Height<Item.GetFont().Height)
			{
			float shift=(Item.GetFont().Height-textBounds.Height)/2f;

			textBounds=new System.Drawing.RectangleF(textBounds.X,textBounds.Y-shift,textBounds.Width,Item.GetFont().Height);
			}

		PaintFactory.DrawText(Canvas,Item,textBounds,Item.Text,Item.ForeColor,Item.GetFont(),Item.StartKind,Item.GetTextPosition(),Item.GetLineAlignment());
		}
	}
