/*
 * Draws a laid-out picture into its block and holds the bitmap helpers it relies on.
 * ComputeRotation works out an outer rectangle and an image rectangle from the block and trims
 * them by the picture's effect extents. It then saves the drawing state, applies table-cell or
 * section text-direction offsets and any rotation about the picture's centre, clips, and insets
 * for borders. It draws the image, restores state, then draws borders and registers a hyperlink.
 * Each drawing step branches on byx(): one path calls Graphics-style methods on ᜐ(), the other
 * calls ᜍ() and passes an explicit TransformMatrix. CreateScaledBitmap, NormalizeResolution,
 * CropImage and ScaleImage each build and return a new bitmap from a source image.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Rendering;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
  /// <summary>
  /// Returns without drawing when the picture is null, has no image, or the block has zero width or
  /// height. When applyEffects is false, the effect image is simply resized and drawn into the
  /// bounds, skipping the rotated draw branches.
  /// </summary>
  internal void ComputeRotation(DocPicture picture, LayoutBlock block, bool applyEffects)
  {
    if (picture == null)
      return;
    if (!picture.HasImage)
      return;
    RectangleF blockBounds = block.Bounds();
    if (blockBounds.Width == 0f)
      return;
    blockBounds = block.Bounds();
    if (blockBounds.Height == 0f)
      return;

    SizeF pictureSize = GetPictureSize(picture);
    RectangleF bounds = block.Bounds();
    RectangleF imageBounds = bounds;
    // With a rotation and a non-empty layout rectangle, an inline picture keeps its size but moves
    // to the layout location, while imageBounds keeps the block location with the layout size;
    // other wrapping styles take the whole layout rectangle as imageBounds.
    if (picture.Rotation != 0f && !block.LayoutBounds().IsEmpty)
    {
      if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
      {
        bounds = new RectangleF(block.LayoutBounds().Location, bounds.Size);
        imageBounds = new RectangleF(block.Bounds().Location, block.LayoutBounds().Size);
      }
      else
      {
        imageBounds = block.LayoutBounds();
      }
    }
    // Only square-wrapped pictures shift by the left and top effect extents, e.g. a left extent of
    // 5 moves X from 100 to 105 and shrinks width by 5; the right and bottom extents below are
    // subtracted for every wrapping style.
    if (picture.TextWrappingStyle == TextWrappingStyle.Square)
    {
      bounds.X += picture.EffectExtentLeft;
      bounds.Y += picture.EffectExtentTop;
      bounds.Width -= picture.EffectExtentLeft;
      bounds.Height -= picture.EffectExtentTop;
      imageBounds.X += picture.EffectExtentLeft;
      imageBounds.Y += picture.EffectExtentTop;
      imageBounds.Width -= picture.EffectExtentLeft;
      imageBounds.Height -= picture.EffectExtentTop;
    }
    bounds.Width -= picture.EffectExtentRight;
    bounds.Height -= picture.EffectExtentBottom;
    imageBounds.Width -= picture.EffectExtentRight;
    imageBounds.Height -= picture.EffectExtentBottom;
    // NaN coordinates fall back to zero and NaN sizes to the picture's own size from
    // GetPictureSize; an inline picture narrower than that size is also widened unless ᜟ() on the
    // owner's layout info is true.
    if (float.IsNaN(imageBounds.X))
    {
      bounds.X = 0f;
      imageBounds.X = 0f;
    }
    if (float.IsNaN(imageBounds.Width) || (picture.TextWrappingStyle == TextWrappingStyle.Inline && imageBounds.Width < pictureSize.Width && !block.Owner().GetLayoutInfo().ᜟ()))
    {
      bounds.Width = pictureSize.Width;
      imageBounds.Width = pictureSize.Width;
    }
    if (float.IsNaN(imageBounds.Height))
    {
      bounds.Height = pictureSize.Height;
      imageBounds.Height = pictureSize.Height;
    }

    // The state saved here is restored near the end of the method, so each Save or ᜍ().ᜀ() call
    // must stay paired with the restore branch taken for the same byx() result.
    GraphicsState graphicsState = null;
    TransformMatrix transform = null;
    if (!this.byx())
      graphicsState = this.ᜐ().Save();
    else
      this.ᜍ().ᜀ();

    float firstAngle = 0f;
    float secondAngle = 0f;
    sprᯯ direction = new sprᯯ();
    // For a picture in a table cell, offsetY combines the cell's content top and left with the
    // picture position and a cell offset; top-to-bottom cells also shift X by the remaining cell
    // content width, other cells by the distance from the cell top.
    if (block.Owner().GetLayoutInfo().__n01485efd6a05ab365aec7ee8())
    {
      TableCell cell = (block.Owner() as DocPicture).OwnerParagraph.OwnerTextBody as TableCell;
      CellBorderState borderState = (object)((WelriTec.DocumentObject)cell).ᜀ as CellBorderState;
      float cellLeft = borderState.GetContentLeft();
      float cellTop = borderState.GetContentTop();
      borderState.gcd();
      float cellOffset = (float)((WelriTec.DocumentObject)cell).ᜀ.ᜠ().ᜅ();
      float offsetY = cellTop - bounds.Y + (bounds.X - cellLeft) + cellOffset;
      if (cell.CellFormat.TextDirection == TextDirection.TopToBottom)
      {
        float offsetX = GetCellContentWidth(picture) + cellLeft - bounds.Y - bounds.Width - cellOffset;
        if (!this.byx())
          this.ᜐ().TranslateTransform(offsetX, offsetY);
      }
      else if (!this.byx())
        this.ᜐ().TranslateTransform(bounds.Y - cellTop, offsetY);
    }
    else
    {
      // Outside a table, the section's text direction is mapped to a drawing direction and
      // GetRotationAngles fills firstAngle and secondAngle, which choose the rotated draw branches
      // further down; a missing section leaves both at 0.
      Section section = picture.GetOwnerSection();
      if (section != null)
      {
        switch (section.TextDirection)
        {
          case TextDirection.RightToLeft:
            direction.ᜀ = DrawingTextDirection.Vertical;
            break;
          case TextDirection.LeftToRight:
            direction.ᜀ = DrawingTextDirection.BottomToTop;
            break;
          case TextDirection.TopToBottomRotated:
            direction.ᜀ = DrawingTextDirection.HorizontalEastAsiaRotation;
            break;
          case TextDirection.RightToLeftRotated:
            direction.ᜀ = DrawingTextDirection.TopToBottom;
            break;
        }
        GetRotationAngles(direction, ref firstAngle, ref secondAngle);
      }
    }

    // clipBounds re-adds the left and top effect extents trimmed from bounds, so the clip also
    // covers that margin.
    RectangleF clipBounds = bounds;
    clipBounds.X -= picture.EffectExtentLeft;
    clipBounds.Width += picture.EffectExtentLeft;
    clipBounds.Y -= picture.EffectExtentTop;
    clipBounds.Height += picture.EffectExtentTop;
    // Rotation is applied about the centre of rotationBounds by translating there, rotating and
    // translating back; e.g. X 100 and width 40 give centerX 120. The byx() path records the same
    // steps in a TransformMatrix for later draw calls instead of changing the current state.
    if (picture.Rotation != 0f)
    {
      RectangleF rotationBounds = new RectangleF(block.Bounds().Location, block.LayoutBounds().Size);
      if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
        rotationBounds = block.LayoutBounds();
      clipBounds = new RectangleF(clipBounds.X, clipBounds.Y, imageBounds.Width + picture.EffectExtentLeft, imageBounds.Height + picture.EffectExtentTop);
      float centerX = rotationBounds.X + rotationBounds.Width / 2f;
      float centerY = rotationBounds.Y + rotationBounds.Height / 2f;
      if (!this.byx())
      {
        this.ᜐ().TranslateTransform(centerX, centerY);
        this.ᜐ().RotateTransform(picture.Rotation);
        this.ᜐ().TranslateTransform(-centerX, -centerY);
      }
      else
      {
        transform = new TransformMatrix();
        transform.Translate(centerX, centerY);
        transform.Rotate(picture.Rotation);
        transform.Translate(-centerX, -centerY);
      }
    }

    // When ᜟ() is true on the Graphics path, no clip is set here; with applyEffects, that case
    // sets the clip just before drawing unrotated. Non-inline pictures first drop any existing
    // clip, so only clipBounds applies.
    if (this.byx())
    {
      this.ᜍ().ᜀ(clipBounds);
    }
    else if (!block.Owner().GetLayoutInfo().ᜟ())
    {
      if (picture.TextWrappingStyle != TextWrappingStyle.Inline)
        this.ᜐ().ResetClip();
      this.ᜐ().SetClip(clipBounds, CombineMode.Intersect);
    }

    // Widths and heights under 1 are raised to 1, so the sizes passed to ApplyPictureEffects and
    // ResizeImage are at least 1.
    bounds.Width = bounds.Width < 1f ? 1f : bounds.Width;
    bounds.Height = bounds.Height < 1f ? 1f : bounds.Height;
    RectangleF borderBounds = bounds;
    // borderBounds keeps the rectangle before the inset for DrawRectangleBorders, while the image
    // shrinks by each side's line width plus spacing; e.g. a 1-point line with 4 points of space
    // moves the left edge in by 5.
    if (!picture.Borders.NoBorder)
    {
      if (picture.Rotation != 0f)
        borderBounds = new RectangleF(imageBounds.Location, bounds.Size);
      Borders borders = picture.Borders;
      float left = borders.Left.LineWidth + borders.Left.Space;
      float right = borders.Right.LineWidth + borders.Right.Space;
      float top = borders.Top.LineWidth + borders.Top.Space;
      float bottom = borders.Bottom.LineWidth + borders.Bottom.Space;
      bounds = new RectangleF(bounds.X + left, bounds.Y + top, bounds.Width - left - right, bounds.Height - top - bottom);
      imageBounds = new RectangleF(imageBounds.X + left, imageBounds.Y + top, imageBounds.Width - left - right, imageBounds.Height - top - bottom);
      bounds.Width = bounds.Width < 1f ? 1f : bounds.Width;
      bounds.Height = bounds.Height < 1f ? 1f : bounds.Height;
    }

    if (applyEffects)
    {
      Image image = ApplyPictureEffects(picture, bounds.Width, bounds.Height);
      if (this.byx())
      {
        if (block.Owner().GetLayoutInfo().ᜟ())
        {
          this.ᜍ().ᜀ();
          // Here the image is drawn with height and width swapped in the destination, placed by
          // the transform that ComputeRunPosition derives from the direction and secondAngle.
          PointF origin = RotatePointByRightAngle(new PointF(bounds.X, bounds.Y), 0f, 0);
          transform = ComputeRunPosition(direction, bounds.X, bounds.Y, ref origin, secondAngle, true, bounds.Height);
          this.ᜍ().ᜀ(image, new RectangleF(0f, 0f, bounds.Height, bounds.Width), transform);
          this.ᜍ().ᜃ();
        }
        else if (transform != null)
        {
          this.ᜍ().ᜀ();
          this.ᜍ().ᜀ(image, new RectangleF(bounds.Location, imageBounds.Size), transform);
          this.ᜍ().ᜃ();
        }
        else
        {
          this.ᜍ().ᜀ(image, bounds);
        }
      }
      else
      {
        // rotatedClip swaps the width and height of clipBounds because it is applied after a 90 or
        // 270 degree rotation, where the axes are exchanged.
        RectangleF rotatedClip = new RectangleF(-picture.EffectExtentLeft, -picture.EffectExtentTop, clipBounds.Height, clipBounds.Width);
        GraphicsState outerState = this.ᜐ().Save();
        // A secondAngle of 90 or 270 rotates the whole drawing surface and then translates by the
        // negative page width or height; outerState undoes this after drawing.
        if (secondAngle == 90f)
        {
          this.ᜐ().TranslateTransform(0f, 0f);
          this.ᜐ().RotateTransform(secondAngle);
          this.ᜐ().TranslateTransform(0f, -this.PageSize.Width);
        }
        else if (secondAngle == 270f)
        {
          this.ᜐ().TranslateTransform(0f, 0f);
          this.ᜐ().RotateTransform(secondAngle);
          this.ᜐ().TranslateTransform(-this.PageSize.Height, 0f);
        }
        GraphicsState innerState = this.ᜐ().Save();
        // Only these two angle pairs draw the image rotated at bounds; any other pair draws it
        // unrotated into bounds with the size of imageBounds.
        if (firstAngle == 270f && secondAngle == 0f)
        {
          this.ᜐ().TranslateTransform(bounds.X, bounds.Y);
          this.ᜐ().RotateTransform(firstAngle);
          this.ᜐ().TranslateTransform(-bounds.Height, 0f);
          this.ᜐ().SetClip(rotatedClip, CombineMode.Intersect);
          this.ᜐ().DrawImage(image, 0, 0);
        }
        else if (firstAngle == 0f && secondAngle == 90f)
        {
          this.ᜐ().TranslateTransform(bounds.X, bounds.Y);
          this.ᜐ().RotateTransform(-secondAngle);
          this.ᜐ().TranslateTransform(-bounds.Height, 0f);
          this.ᜐ().SetClip(rotatedClip, CombineMode.Intersect);
          this.ᜐ().DrawImage(image, 0, 0);
        }
        else
        {
          if (block.Owner().GetLayoutInfo().ᜟ())
            this.ᜐ().SetClip(clipBounds, CombineMode.Intersect);
          this.ᜐ().DrawImage(image, new RectangleF(bounds.Location, imageBounds.Size));
        }
        // The inner and outer states are restored in reverse order of saving, as nested Graphics
        // states require.
        this.ᜐ().Restore(innerState);
        this.ᜐ().Restore(outerState);
      }
      image.Dispose();
    }
    else
    {
      // effectImage goes to the byx() path and resizedImage to the Graphics path; both are
      // disposed after drawing.
      Image effectImage = ApplyPictureEffects(picture, bounds.Width, bounds.Height);
      Image resizedImage = ResizeImage(effectImage, bounds.Width, bounds.Height);
      using (resizedImage)
      {
        if (this.byx())
          this.ᜍ().ᜀ(effectImage, bounds);
        else
          this.ᜐ().DrawImage(resizedImage, bounds);
      }
      effectImage.Dispose();
    }

    // The clip is reset before the saved state is restored, and borders and the hyperlink are
    // drawn afterwards, outside the rotation and clip.
    if (!this.byx())
      this.ᜐ().ResetClip();
    else
      this.ᜍ().ᜄ();
    if (!this.byx())
      this.ᜐ().Restore(graphicsState);
    else
      this.ᜍ().ᜃ();

    if (!picture.Borders.NoBorder)
      DrawRectangleBorders(picture.Borders, borderBounds);
    // The hyperlink area is the block's full bounds, not the border or image rectangle.
    if (picture.OwnerHyperlinkField != null)
    {
      Hyperlink hyperlink = new Hyperlink(picture.OwnerHyperlinkField);
      AddHyperlinkEntry(hyperlink, block.Bounds());
    }
  }

  /// <summary>
  /// Redraws the image into a new bitmap at a chosen DPI and disposes the source image. Scale is
  /// dpi divided by each axis resolution, so when both resolutions are the same whole number, the
  /// first pass keeps the pixel size.
  /// </summary>
  private Bitmap CreateScaledBitmap(Image image, SizeF resolution)
  {
    int dpi = (int)resolution.Width;
    float scaleY = dpi / resolution.Height;
    float scaleX = dpi / resolution.Width;
    int width = (int)(image.Size.Width * scaleX);
    int height = (int)(image.Size.Height * scaleY);
    // Below 150 DPI the resolution is multiplied up. 96 gives factor 1, and since 150 is not a
    // multiple of 96 and 1 is odd, factor becomes 2 and dpi 192. 72 gives factor 2, which stays
    // because it is even, so dpi is 144. 50 divides 150 exactly, so factor is 3 and dpi 150.
    if (dpi < 150)
    {
      int factor = 150 / dpi;
      if (150 % dpi != 0 && factor % 2 != 0)
        factor = factor + 1;
      dpi *= factor;
      scaleY = dpi / resolution.Height;
      scaleX = dpi / resolution.Width;
      width = (int)(image.Size.Width * scaleX);
      height = (int)(image.Size.Height * scaleY);
    }
    // If IsAreaTooLarge rejects the size, dpi restarts at 300 and halves (150, 75, 37 by integer
    // division) until the size is accepted.
    if (base.IsAreaTooLarge(width, height))
    {
      dpi = 300;
      scaleY = dpi / resolution.Height;
      scaleX = dpi / resolution.Width;
      width = (int)(image.Size.Width * scaleX);
      height = (int)(image.Size.Height * scaleY);
      while (base.IsAreaTooLarge(width, height))
      {
        dpi /= 2;
        scaleY = dpi / resolution.Height;
        scaleX = dpi / resolution.Width;
        width = (int)(image.Size.Width * scaleX);
        height = (int)(image.Size.Height * scaleY);
      }
    }
    Bitmap result = new Bitmap(width, height);
    result.SetResolution((float)dpi, (float)dpi);
    using (Graphics graphics = this.GetGraphics((Image)result))
    {
      graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
      graphics.DrawImage(image, 0, 0);
      image.Dispose();
    }
    return result;
  }

  public Graphics GetGraphics(Image image)
  {
    return Graphics.FromImage(image);
  }

  /// <summary>
  /// Returns the image unchanged when byx() is true and null for null input; otherwise it returns a
  /// rescaled copy from CreateScaledBitmap, which disposes the input.
  /// </summary>
  private Image NormalizeResolution(Image image)
  {
    if (this.byx())
      return image;
    if (image == null)
      return (Image)null;
    return this.CreateScaledBitmap(image, new SizeF(image.HorizontalResolution, image.VerticalResolution));
  }

  /// <summary>
  /// Coordinates are truncated to integers before cropping, so fractional positions and sizes round
  /// toward zero.
  /// </summary>
  private Image CropToRectangle(Image image, RectangleF rect)
  {
    return this.CropImage(image, (int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
  }

  /// <summary>
  /// Copies the width-by-height pixel region at x, y into the origin of a new bitmap of that size.
  /// </summary>
  private Image CropImage(Image image, int x, int y, int width, int height)
  {
    Bitmap bitmap = new Bitmap(width, height);
    using (Graphics graphics = Graphics.FromImage((Image)bitmap))
    {
      Rectangle destRect = new Rectangle(new Point(0, 0), new Size(width, height));
      Rectangle srcRect = new Rectangle(new Point(x, y), new Size(width, height));
      graphics.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
    }
    return (Image)bitmap;
  }

  /// <summary>
  /// Returns null for an empty rectangle; otherwise it stretches the whole image to fill a new
  /// bitmap of the rectangle's truncated size, ignoring the rectangle's position.
  /// </summary>
  private Image ScaleImage(Image image, RectangleF rect)
  {
    if (rect == RectangleF.Empty)
      return (Image)null;
    Bitmap bitmap = new Bitmap((int)rect.Width, (int)rect.Height);
    using (Graphics graphics = Graphics.FromImage((Image)bitmap))
    {
      graphics.DrawImage(image, new RectangleF(new PointF(0.0f, 0.0f), rect.Size));
    }
    return (Image)bitmap;
  }
}
