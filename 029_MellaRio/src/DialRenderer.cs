/// <summary>
/// Draws a face inside the item's bounds: an anti-aliased filled ellipse, two small eyes at 30% and
/// 60% of the width, and a mouth that is either a straight line or a circular arc bending up or
/// down. The bend comes from the first token in Item.Cursor.Items, or is half the mouth height when
/// there is none. The arc's radius and sweep are derived from that bend and the mouth width. The
/// base RenderItem runs before the saved smoothing mode is restored.
/// </summary>
internal class DialRenderer : ShapeRenderer2
{
    internal DialRenderer(Canvas context, float x, float y, ShapeNode node)
        : base(context, x, y, node)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        // Saved so that it can be restored after all drawing, the base call included.
        System.Drawing.Drawing2D.SmoothingMode oldMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);

        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(OriginX, OriginY, Item.Bounds.Width, Item.Bounds.Height);
        System.Drawing.Drawing2D.GraphicsPath facePath = new System.Drawing.Drawing2D.GraphicsPath();
        facePath.AddEllipse(bounds);
        System.Drawing.Brush faceBrush = PaintFactory.auev(Item.Fill, facePath);
        System.Drawing.Pen pen = PaintFactory.auev(Item.apvf());
        Canvas.FillEllipse(faceBrush, bounds);
        Canvas.FillEllipse(PaintFactory.auev(Item.apvf()), bounds);
        Item.Fill.GetTint();

        System.Drawing.Drawing2D.GraphicsPath leftEyePath = new System.Drawing.Drawing2D.GraphicsPath();
        // Each eye is a tenth of the width and height, offset from apvh()/apvj() plus img; the
        // same expression is repeated for the path, the fill and the outline, so all three must
        // change together.
        leftEyePath.AddEllipse(Item.apvh() + Item.Bounds.Width * 0.3f + img, Item.apvj() + Item.Bounds.Height * 0.3f + img, Item.Bounds.Width * 0.1f, Item.Bounds.Height * 0.1f);
        System.Drawing.Brush leftEyeBrush;
        // When Fill.HasBorder() holds, the eye brush is fitted to the eye's own path. Otherwise it is fitted
        // to the whole face bounds, which spreads the gradient across the face.
        if (Item.Fill.HasBorder()) {
            leftEyeBrush = PaintFactory.auev(Item.Fill, leftEyePath, 0.8f, 0f);
        }
        else {
            leftEyeBrush = PaintFactory.auev(Item.Fill, bounds, 0.8f, 0f);
        }
        Canvas.FillEllipse(leftEyeBrush, Item.apvh() + Item.Bounds.Width * 0.3f + img, Item.apvj() + Item.Bounds.Height * 0.3f + img, Item.Bounds.Width * 0.1f, Item.Bounds.Height * 0.1f);
        Canvas.DrawEllipse(pen, Item.apvh() + Item.Bounds.Width * 0.3f + img, Item.apvj() + Item.Bounds.Height * 0.3f + img, Item.Bounds.Width * 0.1f, Item.Bounds.Height * 0.1f);

        System.Drawing.Drawing2D.GraphicsPath rightEyePath = new System.Drawing.Drawing2D.GraphicsPath();
        rightEyePath.AddEllipse(Item.apvh() + Item.Bounds.Width * 0.6f + img, Item.apvj() + Item.Bounds.Height * 0.3f + img, Item.Bounds.Width * 0.1f, Item.Bounds.Height * 0.1f);
        System.Drawing.Brush rightEyeBrush;
        if (Item.Fill.HasBorder()) {
            rightEyeBrush = PaintFactory.auev(Item.Fill, rightEyePath, 0.8f, 0f);
        }
        else {
            rightEyeBrush = PaintFactory.auev(Item.Fill, bounds, 0.8f, 0f);
        }
        Canvas.FillEllipse(rightEyeBrush, Item.apvh() + Item.Bounds.Width * 0.6f + img, Item.apvj() + Item.Bounds.Height * 0.3f + img, Item.Bounds.Width * 0.1f, Item.Bounds.Height * 0.1f);
        Canvas.DrawEllipse(pen, Item.apvh() + Item.Bounds.Width * 0.6f + img, Item.apvj() + Item.Bounds.Height * 0.3f + img, Item.Bounds.Width * 0.1f, Item.Bounds.Height * 0.1f);

        // Mouth box: 2/9 to 7/9 across and 7/10 to 8/10 down; a 90 by 100 item gives a box 50 wide
        // and 10 high at (20, 70).
        float mouthLeft = 2f * Item.Bounds.Width / 9f;
        float mouthTop = 7f * Item.Bounds.Height / 10f;
        float mouthWidth = 5f * Item.Bounds.Width / 9f;
        float mouthHeight = 1f * Item.Bounds.Height / 10f;
        float bend = 0f;
        float radius = 0f;
        float sweep = 0f;

        if (Item.Cursor.Items.Count > 0) {
            // The value is measured from 16473 in steps of 1888 per mouth height: 16473 + 1888
            // gives bend = mouthHeight, and 16473 - 944 gives -mouthHeight/2. Items[0] must be a
            // PathToken whose Value converts to a float.
            float adjust = System.Convert.ToSingle(((PathToken)Item.Cursor.Items[0]).Value);
            if (adjust < 16473f) {
                bend = -((16473f - adjust) / 1888f) * mouthHeight;
            }
            else if (adjust != 16473f) {
                bend = (adjust - 16473f) / 1888f * mouthHeight;
            }
            else {
                bend = 0f;
            }
        }
        else {
            bend = 0.5f * mouthHeight;
        }

        float depth = System.Math.Abs(bend);
        if (depth != 0f) {
            // radius = depth + mouthWidth²/(16·depth), the circle on which a chord of mouthWidth
            // has a sagitta of 2·depth; sweep is the half-angle in degrees. With width 50 and
            // depth 5: radius = 2900/80 = 36.25, sweep = asin(25/36.25) ≈ 43.6°.
            radius = (16f * depth * depth + mouthWidth * mouthWidth) / 16f / depth;
            sweep = System.Convert.ToSingle(180d * System.Math.Asin((double)(mouthWidth / 2f / radius)) / System.Math.PI);
        }

        // A negative bend centres the arc on 270°, the top of the circle, with its apex depth
        // above the mouth's centre line; a positive bend centres it on 90° with its low point
        // depth below.
        if (bend < 0f) {
            Canvas.DrawArc(pen, mouthLeft + mouthWidth / 2f - radius + img + Item.apvh(), mouthTop + mouthHeight / 2f - depth + img + Item.apvj(), 2f * radius, 2f * radius, 270f - sweep, 2f * sweep);
        }
        else if (bend > 0f) {
            Canvas.DrawArc(pen, mouthLeft + mouthWidth / 2f - radius + img + Item.apvh(), mouthTop + mouthHeight / 2f + depth - 2f * radius + img + Item.apvj(), 2f * radius, 2f * radius, 90f - sweep, 2f * sweep);
        }
        else {
            Canvas.DrawLine(pen, mouthLeft + img + Item.apvh(), mouthTop + mouthHeight / 2f + img + Item.apvj(), mouthLeft + mouthWidth + img + Item.apvh(), mouthTop + mouthHeight / 2f + img + Item.apvj());
        }

        base.RenderItem();
        Canvas.SetSmoothingMode(oldMode);
    }
}
