internal partial struct CellPainter {
   internal static void DrawTextCell(Canvas canvas, Shape shape) {
      DrawBackground(canvas, shape);
      System.Drawing.RectangleF bounds = shape.GetBounds();
      if (!shape.arxi().avic()) {
         bounds.Inflate(-(shape.arxi().avij() / 2f), -(shape.arxi().avij() / 2f));
      }

      float fontScale = GraphicsHelper.GetFontScale(shape.getFont());
      if (shape.getStartCap() == (ShapeStyleKind)7 || shape.getStartCap() == (ShapeStyleKind)9) {
         bounds.X += fontScale;
      } else if (shape.getStartCap() == 0 || shape.getStartCap() == (ShapeStyleKind)8) {
         bounds.Width -= fontScale;
      }

      bounds.X += (float)shape.getShadow().GetLeft();
      bounds.Y += (float)shape.getShadow().GetTop();
      if (bounds.Height < shape.getFont().Height) {
         float shift = (shape.getFont().Height - bounds.Height) / 2f;
         bounds = new System.Drawing.RectangleF(bounds.X, bounds.Y - shift, bounds.Width, shape.getFont().Height);
      }

      GraphicsHelper.DrawTextInBounds(canvas, shape, bounds, shape.getLabel(), shape.getAlignment(), shape.getFont(), shape.getColor(), shape.getStartCap(), shape.getEndCap());
   }
   internal static void DrawConnector(Canvas canvas, Shape shape) {
      if (shape.arxi().avic()) {
         return;
      }

      System.Drawing.Pen pen = GraphicsHelper.CreatePen(shape.arxi());
      double lineWidth = shape.arxi().avij();
      double startInset = shape.arxi().avik() == (ArrowHead)5 ? lineWidth * 0.6000000238418579 : 0d;
      double endInset = shape.arxi().avin() == (ArrowHead)5 ? lineWidth * 0.6000000238418579 : 0d;

      if (shape.getWidth() == 0f) {
         System.Drawing.PointF top = new System.Drawing.PointF(shape.GetBounds().X, shape.GetBounds().Y);
         System.Drawing.PointF bottom = new System.Drawing.PointF(shape.GetBounds().X, shape.getBoundsRect().Bottom);
         if (shape.level == 1 || shape.level == 4) {
            top.Y += (float)startInset;
            bottom.Y -= (float)endInset;
            canvas.DrawLine(pen, top, bottom);
         } else {
            bottom.Y -= (float)startInset;
            top.Y += (float)endInset;
            canvas.DrawLine(pen, bottom, top);
         }

         return;
      }

      if (shape.getHeight() == 0f) {
         System.Drawing.PointF left = new System.Drawing.PointF(shape.arxk(), shape.getY());
         System.Drawing.PointF right = new System.Drawing.PointF(shape.arxk() + shape.getWidth(), shape.getY());
         if (shape.level == 1 || shape.level == 2) {
            left.X += (float)startInset;
            right.X -= (float)endInset;
            canvas.DrawLine(pen, left, right);
         } else {
            right.X -= (float)startInset;
            left.X += (float)endInset;
            canvas.DrawLine(pen, right, left);
         }

         return;
      }

      double length = System.Math.Sqrt(System.Math.Pow((double)shape.getWidth(), 2.0) + System.Math.Pow((double)shape.getHeight(), 2.0));
      double startDx = shape.getWidth() * startInset / length;
      double startDy = shape.getHeight() * startInset / length;
      double endDx = shape.getWidth() * endInset / length;
      double endDy = shape.getHeight() * endInset / length;
      System.Drawing.RectangleF bounds = shape.GetBounds();
      System.Drawing.PointF topLeft = new System.Drawing.PointF(bounds.X, bounds.Y);
      System.Drawing.PointF bottomLeft = new System.Drawing.PointF(bounds.X, bounds.Y + shape.getHeight());
      System.Drawing.PointF bottomRight = new System.Drawing.PointF(bounds.X + shape.getWidth(), bounds.Y + shape.getHeight());
      System.Drawing.PointF topRight = new System.Drawing.PointF(bounds.X + shape.getWidth(), bounds.Y);
      switch (shape.level) {
         case 1:
            topLeft.X += (float)startDx;
            topLeft.Y += (float)startDy;
            bottomRight.X -= (float)endDx;
            bottomRight.Y -= (float)endDy;
            canvas.DrawLine(pen, topLeft, bottomRight);
            shape.pivot = topLeft;
            shape.pivot = bottomRight;
            break;
         case 2:
            bottomLeft.X += (float)startDx;
            bottomLeft.Y -= (float)startDy;
            topRight.X -= (float)endDx;
            topRight.Y += (float)endDy;
            canvas.DrawLine(pen, bottomLeft, topRight);
            shape.pivot = bottomLeft;
            shape.pivot = topRight;
            break;
         case 3:
            bottomRight.X -= (float)startDx;
            bottomRight.Y -= (float)startDy;
            topLeft.X += (float)endDx;
            topLeft.Y += (float)endDy;
            canvas.DrawLine(pen, bottomRight, topLeft);
            shape.pivot = bottomRight;
            shape.pivot = topLeft;
            break;
         default:
            topRight.X -= (float)startDx;
            topRight.Y += (float)startDy;
            bottomLeft.X += (float)endDx;
            bottomLeft.Y -= (float)endDy;
            canvas.DrawLine(pen, topRight, bottomLeft);
            shape.pivot = topRight;
            shape.pivot = bottomLeft;
            break;
      }
   }
   internal static void DrawPaddedTextCell(Canvas canvas, Shape shape) {
      DrawBackground(canvas, shape);
      System.Drawing.RectangleF bounds = shape.getBoundsRect();
      if (!shape.arxi().avic()) {
         bounds.Inflate(-(shape.arxi().avij() / 2f), -(shape.arxi().avij() / 2f));
      }

      float fontScale = GraphicsHelper.GetFontScale(shape.getFont());
      if (shape.getStartCap() == (ShapeStyleKind)7 || shape.getStartCap() == (ShapeStyleKind)9) {
         bounds.X += fontScale;
      } else if (shape.getStartCap() == 0 || shape.getStartCap() == (ShapeStyleKind)8) {
         bounds.Width -= fontScale + 5f;
      }

      bounds.X += (float)shape.getShadow().GetLeft();
      bounds.Y += (float)shape.getShadow().GetTop();
      if (bounds.Height < shape.getFont().Height) {
         float shift = (shape.getFont().Height - bounds.Height) / 2f;
         bounds = new System.Drawing.RectangleF(bounds.X, bounds.Y - shift, bounds.Width, shape.getFont().Height);
      }

      GraphicsHelper.DrawTextInBounds(canvas, shape, bounds, shape.getLabel(), shape.getAlignment(), shape.getFont(), shape.getColor(), shape.getStartCap(), shape.getEndCap());
   }
   internal static void DrawFilledCell(Canvas canvas, Shape shape) {
      System.Drawing.RectangleF bounds = shape.getBoundsRect();
      if (!shape.getSelectionHandler().IsVisible) {
         System.Drawing.Brush brush = GraphicsHelper.CreateFillBrushForRect(shape.getSelectionHandler(), shape.getBoundsRect());
         canvas.FillEllipse(brush, bounds.X, bounds.Y, bounds.Width, bounds.Height);
      }

      if (!shape.arxi().avic()) {
         shape.arxi().avid(0);
         shape.arxi().avig(0);
         System.Drawing.Pen pen = GraphicsHelper.CreatePen(shape.arxi());
         canvas.DrawEllipse(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
      }

      System.Drawing.RectangleF textBounds = shape.getBoundsRect();
      if (!shape.arxi().avic()) {
         textBounds.Inflate(-(shape.arxi().avij() / 2f), -(shape.arxi().avij() / 2f));
      }

      textBounds = GetInscribedBounds(textBounds, shape.getFont().Height);
      float fontScale = GraphicsHelper.GetFontScale(shape.getFont());
      if (shape.getStartCap() == (ShapeStyleKind)7 || shape.getStartCap() == (ShapeStyleKind)9) {
         textBounds.X += fontScale;
      } else if (shape.getStartCap() == 0 || shape.getStartCap() == (ShapeStyleKind)8) {
         textBounds.Width -= fontScale;
      }

      if (textBounds.Height < shape.getFont().Height) {
         float shift = (shape.getFont().Height - textBounds.Height) / 2f;
         textBounds = new System.Drawing.RectangleF(textBounds.X, textBounds.Y - shift, textBounds.Width, shape.getFont().Height);
      }

      GraphicsHelper.DrawTextInBounds(canvas, shape, textBounds, shape.getLabel(), shape.getAlignment(), shape.getFont(), shape.getColor(), shape.getStartCap(), shape.getEndCap());
   }
   internal static void DrawCenteredText(Canvas canvas, Shape shape) {
      System.Drawing.RectangleF bounds = shape.getBoundsRect();
      if (bounds.Height < shape.getFont().Height) {
         float shift = (shape.getFont().Height - bounds.Height) / 2f;
         bounds = new System.Drawing.RectangleF(bounds.X, bounds.Y - shift, bounds.Width, shape.getFont().Height);
      }

      GraphicsHelper.DrawTextInBounds(canvas, shape, bounds, shape.getLabel(), (ValueKind7)2, shape.getFont(), System.Drawing.Color.Black, (ShapeStyleKind)7, (ShapeStyleKind)9);
   }
   internal static void DrawBorderedLabel(Canvas canvas, Shape shape) {
      float leftGap = 8f;
      float rightGap = 8f;
      System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black);
      System.Drawing.SizeF labelSize = canvas.MeasureString(shape.getLabel(), shape.getFont());
      System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(shape.arxk(), shape.getY(), shape.getWidth(), shape.getHeight());
      if (labelSize.Width + leftGap + rightGap > shape.getWidth()) {
         labelSize.Width = shape.getWidth() - leftGap - rightGap;
      } else {
         rightGap = shape.getWidth() - leftGap - labelSize.Width;
      }

      System.Drawing.Drawing2D.GraphicsPath frame = new System.Drawing.Drawing2D.GraphicsPath();
      frame.AddLine(bounds.X, bounds.Y, bounds.X + leftGap, bounds.Y);
      frame.AddLine(bounds.X, bounds.Y, bounds.X, bounds.Bottom - 1f);
      frame.AddLine(bounds.X, bounds.Bottom - 1f, bounds.Right, bounds.Bottom - 1f);
      frame.AddLine(bounds.Right, bounds.Bottom - 1f, bounds.Right, bounds.Y);
      frame.AddLine(bounds.Right, bounds.Y, bounds.Right - rightGap, bounds.Y);
      canvas.DrawPath(pen, frame);
      System.Drawing.RectangleF labelBounds = new System.Drawing.RectangleF(bounds.X + leftGap, bounds.Y - labelSize.Height / 2f, labelSize.Width, labelSize.Height);
      canvas.DrawString(shape.getLabel(), shape.getFont(), new System.Drawing.SolidBrush(System.Drawing.Color.Black), labelBounds);
   }
   internal static void DrawRaisedBorder(Canvas canvas, Shape shape) {
      System.Drawing.Color faceColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
      System.Drawing.Color shadowColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark);
      System.Drawing.Color highlightColor = System.Drawing.Color.White;
      System.Drawing.Color darkColor = System.Drawing.Color.Black;
      System.Drawing.RectangleF bounds = shape.getBoundsRect();
      canvas.FillRectangle(new System.Drawing.SolidBrush(faceColor), bounds.X, bounds.Y, bounds.Width, bounds.Height);
      System.Drawing.Drawing2D.GraphicsPath shadow = new System.Drawing.Drawing2D.GraphicsPath();
      shadow.AddLine(bounds.X + 1f, bounds.Bottom - 1f, bounds.Right - 1f, bounds.Bottom - 1f);
      shadow.AddLine(bounds.Right - 1f, bounds.Y + 1f, bounds.Right - 1f, bounds.Bottom - 1f);
      canvas.DrawPath(new System.Drawing.Pen(shadowColor), shadow);
      System.Drawing.Drawing2D.GraphicsPath highlight = new System.Drawing.Drawing2D.GraphicsPath();
      highlight.AddLine(bounds.X, bounds.Y, bounds.Right, bounds.Y);
      highlight.AddLine(bounds.X, bounds.Y, bounds.X, bounds.Bottom);
      canvas.DrawPath(new System.Drawing.Pen(highlightColor), highlight);
      System.Drawing.Drawing2D.GraphicsPath outline = new System.Drawing.Drawing2D.GraphicsPath();
      outline.AddLine(bounds.X, bounds.Bottom, bounds.Right, bounds.Bottom);
      outline.AddLine(bounds.Right, bounds.Y, bounds.Right, bounds.Bottom);
      canvas.DrawPath(new System.Drawing.Pen(darkColor), outline);
      System.Drawing.RectangleF clip = canvas.ClipBounds();
      canvas.SetClip(shape.getBoundsRect());
      GraphicsHelper.DrawTextInBounds(canvas, shape, shape.getBoundsRect(), shape.getLabel(), shape.getAlignment(), shape.getFont(), shape.getColor(), shape.getStartCap(), shape.getEndCap());
      canvas.SetClip(clip);
   }
   internal static void DrawCheckBox(Canvas canvas, Shape shape) {
      System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(shape.arxk(), shape.getY(), shape.getWidth(), shape.getHeight());
      DrawBackground(canvas, shape);
      float margin = 5f;
      float boxSize = 10f;
      System.Drawing.RectangleF box = new System.Drawing.RectangleF(bounds.X + margin, bounds.Y + (bounds.Height - boxSize) / 2f, boxSize, boxSize);
      if (shape.getTextStyle() == (SheetState2)1) {
         System.Drawing.Drawing2D.GraphicsPath check = new System.Drawing.Drawing2D.GraphicsPath();
         check.AddLine(box.X + 3f, box.Y + 6f, box.X + 5f, box.Y + 8f);
         check.AddLine(box.X + 5f, box.Y + 8f, box.X + 7f, box.Y + 4f);
         canvas.DrawPath(new System.Drawing.Pen(System.Drawing.Color.Black), check);
      } else if (shape.getTextStyle() == (SheetState2)2) {
         System.Drawing.Brush hatch = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent50, System.Drawing.Color.Black, System.Drawing.Color.White);
         canvas.FillRectangle(hatch, box.X, box.Y, box.Width, box.Height);
      }

      canvas.DrawRectangle(new System.Drawing.Pen(System.Drawing.Color.Black), box.X, box.Y, box.Width, box.Height);
      System.Drawing.SizeF textSize = canvas.MeasureString(shape.getLabel(), shape.getFont());
      System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(box.Right + 1f, bounds.Y + (bounds.Height - textSize.Height) / 2f, bounds.Right - box.Right - 1f, textSize.Height);
      System.Drawing.RectangleF clip = canvas.ClipBounds();
      canvas.SetClip(textBounds);
      canvas.DrawString(shape.getLabel(), shape.getFont(), new System.Drawing.SolidBrush(shape.getColor()), textBounds.Location);
      canvas.SetClip(clip);
   }
   internal static void DrawRadioButton(Canvas canvas, Shape shape) {
      System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(shape.arxk(), shape.getY(), shape.getWidth(), shape.getHeight());
      DrawBackground(canvas, shape);
      float margin = 5f;
      float boxSize = 10f;
      System.Drawing.RectangleF box = new System.Drawing.RectangleF(bounds.X + margin, bounds.Y + (bounds.Height - boxSize) / 2f, boxSize, boxSize);
      canvas.DrawArc(new System.Drawing.Pen(System.Drawing.Color.Black), box.X, box.Y, box.Width, box.Height, 0f, 360f);
      System.Drawing.Brush background = new System.Drawing.SolidBrush(System.Drawing.Color.White);
      canvas.FillPie(background, box.X + 1f, box.Y + 1f, box.Width - 2f, box.Height - 2f, -90f, 450f);
      if (shape.getTextStyle() == (SheetState2)1) {
         canvas.FillPie(new System.Drawing.SolidBrush(System.Drawing.Color.Black), box.X + 2.5f, box.Y + 2.5f, boxSize / 2f, boxSize / 2f, 0f, 360f);
      }

      System.Drawing.SizeF textSize = canvas.MeasureString(shape.getLabel(), shape.getFont());
      System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(box.Right + 1f, bounds.Y + (bounds.Height - textSize.Height) / 2f, bounds.Right - box.Right - 1f, textSize.Height);
      System.Drawing.RectangleF clip = canvas.ClipBounds();
      canvas.SetClip(textBounds);
      canvas.DrawString(shape.getLabel(), shape.getFont(), new System.Drawing.SolidBrush(shape.getColor()), textBounds.Location);
      canvas.SetClip(clip);
   }
   internal static void DrawScrollableList(Canvas canvas, Shape shape) {
      System.Drawing.RectangleF bounds = shape.getBoundsRect();
      float scrollBarWidth = 14f;
      System.Drawing.RectangleF listBounds = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width - scrollBarWidth, bounds.Height);
      canvas.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.White), listBounds.X, listBounds.Y, listBounds.Width, listBounds.Height);
      System.Drawing.Drawing2D.GraphicsPath frame = new System.Drawing.Drawing2D.GraphicsPath();
      frame.AddLine(listBounds.X, listBounds.Y, listBounds.Right, listBounds.Y);
      frame.AddLine(listBounds.X, listBounds.Y, listBounds.X, listBounds.Bottom);
      frame.AddLine(listBounds.X, listBounds.Bottom, listBounds.Right, listBounds.Bottom);
      canvas.DrawPath(new System.Drawing.Pen(System.Drawing.Color.Black), frame);
      float rowHeight = canvas.MeasureString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), shape.getFont()).Height;
      float rowTop = bounds.Y + 1f;
      int index = shape.getIndex();
      while (shape.getChildren() != null && index < shape.getChildren().Count && rowTop < bounds.Bottom - 1f) {
         string item = System.Convert.ToString(shape.getChildren()[index]);
         System.Drawing.RectangleF rowBounds = new System.Drawing.RectangleF(bounds.X + 1f, rowTop, listBounds.Width - 2f, rowHeight);
         canvas.DrawString(item, shape.getFont(), new System.Drawing.SolidBrush(shape.getColor()), rowBounds);
         if (shape.getLinks() != null) {
            foreach (object selected in shape.getLinks()) {
               if (System.Convert.ToInt16(selected) == index) {
                  canvas.DrawRectangle(new System.Drawing.Pen(System.Drawing.Color.Black), rowBounds.X, rowBounds.Y, rowBounds.Width, rowBounds.Height);
               }
            }
         }

         rowTop += rowHeight;
         index++;
      }

      int lastVisible = index - 1;
      System.Drawing.RectangleF scrollBar = new System.Drawing.RectangleF(listBounds.Right + 1f, listBounds.Y, scrollBarWidth, bounds.Height);
      canvas.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(212, 208, 200)), scrollBar.X, scrollBar.Y, scrollBar.Width, scrollBar.Height + 1f);
      System.Drawing.RectangleF upButton = new System.Drawing.RectangleF(scrollBar.X, scrollBar.Y, scrollBarWidth, 11f);
      canvas.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control)), upButton.X, upButton.Y, upButton.Width, upButton.Height);
      canvas.DrawLine(new System.Drawing.Pen(System.Drawing.Color.White), upButton.X + 1f, upButton.Y + 1f, upButton.X + 1f, upButton.Bottom - 1f);
      canvas.DrawLine(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), upButton.X + 1f, upButton.Bottom, upButton.Right - 2f, upButton.Bottom);
      canvas.DrawLine(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), upButton.Right - 1f, upButton.Y + 1f, upButton.Right - 1f, upButton.Bottom - 1f);
      System.Drawing.Drawing2D.GraphicsPath upEdge = new System.Drawing.Drawing2D.GraphicsPath();
      upEdge.AddLine(upButton.Right, upButton.Y, upButton.Right, upButton.Bottom);
      upEdge.AddLine(upButton.Right - 1f, upButton.Bottom, upButton.Right, upButton.Bottom);
      canvas.DrawPath(new System.Drawing.Pen(System.Drawing.Color.Black), upEdge);
      canvas.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.Black), upButton.X + 5f, upButton.Y + 5f, 2f, 2f);
      System.Drawing.RectangleF downButton = new System.Drawing.RectangleF(scrollBar.X, scrollBar.Bottom - 11f, scrollBarWidth, 11f);
      DrawScrollButton(canvas, downButton);
      canvas.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.Black), downButton.X + 5f, downButton.Y + 5f, 2f, 2f);
      if (shape.getChildren() != null && lastVisible - shape.getIndex() < shape.getChildren().Count - 1) {
         float thumbHeight = (lastVisible + 1) / shape.getChildren().Count * (bounds.Height - upButton.Height - downButton.Height);
         float thumbOffset = (shape.getIndex() + 1) / shape.getChildren().Count * (bounds.Height - upButton.Height - downButton.Height);
         System.Drawing.RectangleF thumb = new System.Drawing.RectangleF(scrollBar.X, scrollBar.Y + upButton.Height + thumbOffset, scrollBarWidth, thumbHeight);
         DrawScrollButton(canvas, thumb);
      }
   }
   private static void DrawScrollButton(Canvas canvas, System.Drawing.RectangleF button) {
      canvas.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control)), button.X, button.Y, button.Width, button.Height);
      canvas.DrawLine(new System.Drawing.Pen(System.Drawing.Color.White), button.X + 1f, button.Y + 1f, button.X + 1f, button.Bottom - 1f);
      canvas.DrawLine(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), button.X + 1f, button.Bottom, button.Right - 2f, button.Bottom);
      canvas.DrawLine(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), button.Right - 1f, button.Y + 1f, button.Right - 1f, button.Bottom - 1f);
      System.Drawing.Drawing2D.GraphicsPath edge = new System.Drawing.Drawing2D.GraphicsPath();
      edge.AddLine(button.Right, button.Y, button.Right, button.Bottom);
      edge.AddLine(button.Right - 1f, button.Bottom, button.Right, button.Bottom);
      edge.AddLine(button.Right - 1f, button.Bottom, button.Right - 1f, button.Bottom + 1f);
      edge.AddLine(button.X, button.Bottom + 1f, button.Right - 1f, button.Bottom + 1f);
      canvas.DrawPath(new System.Drawing.Pen(System.Drawing.Color.Black), edge);
   }
   internal static void DrawComboBox(Canvas canvas, Shape shape) {
      System.Drawing.RectangleF bounds = shape.getBoundsRect();
      canvas.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.White), bounds.X, bounds.Y, bounds.Width, bounds.Height);
      float buttonWidth = bounds.Width > bounds.Height ? bounds.Height : bounds.Width;

      if (bounds.Width > bounds.Height) {
         System.Drawing.RectangleF textArea = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width - buttonWidth, bounds.Height);
         System.Drawing.Drawing2D.GraphicsPath frame = new System.Drawing.Drawing2D.GraphicsPath();
         frame.AddLine(textArea.X, textArea.Y, textArea.Right, textArea.Y);
         frame.AddLine(textArea.X, textArea.Y, textArea.X, textArea.Bottom);
         frame.AddLine(textArea.X, textArea.Bottom, textArea.Right, textArea.Bottom);
         canvas.DrawPath(new System.Drawing.Pen(System.Drawing.Color.Black), frame);
         if (shape.getText() != null && shape.getText() != "") {
            System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(shape.arxk(), shape.getY(), shape.getWidth(), shape.getHeight());
            textBounds.X += 5f;
            GraphicsHelper.DrawTextInBounds(canvas, shape, textBounds, shape.getText(), shape.getAlignment(), shape.getFont(), shape.getColor(), (ShapeStyleKind)7, (ShapeStyleKind)1);
         }
      }

      System.Drawing.RectangleF button = new System.Drawing.RectangleF(bounds.Right - buttonWidth, bounds.Y, buttonWidth, bounds.Height);
      canvas.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control)), button.X, button.Y, button.Width, button.Height);
      canvas.DrawLine(new System.Drawing.Pen(System.Drawing.Color.White), button.X + 1f, button.Y + 1f, button.X + 1f, button.Bottom - 2f);
      canvas.DrawLine(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), button.X + 1f, button.Bottom - 1f, button.Right - 1f, button.Bottom - 1f);
      canvas.DrawLine(new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDark)), button.Right - 1f, button.Y + 1f, button.Right - 1f, button.Bottom - 2f);
      System.Drawing.Drawing2D.GraphicsPath edge = new System.Drawing.Drawing2D.GraphicsPath();
      edge.AddLine(button.Right, button.Y, button.Right, button.Bottom);
      edge.AddLine(button.Right, button.Bottom, button.X, button.Bottom);
      canvas.DrawPath(new System.Drawing.Pen(System.Drawing.Color.Black), edge);
      System.Drawing.PointF arrowOrigin = new System.Drawing.PointF(button.X + 7f * button.Width / 25f, bounds.Y + 10f * button.Height / 25f);
      float arrowSize = 6f * buttonWidth / 25f;
      System.Drawing.Drawing2D.GraphicsPath arrow = new System.Drawing.Drawing2D.GraphicsPath();
      arrow.AddLine(arrowOrigin, new System.Drawing.PointF(arrowOrigin.X + 2f * arrowSize, arrowOrigin.Y));
      arrow.AddLine(new System.Drawing.PointF(arrowOrigin.X + 2f * arrowSize, arrowOrigin.Y), new System.Drawing.PointF(arrowOrigin.X + arrowSize, arrowOrigin.Y + arrowSize));
      arrow.AddLine(new System.Drawing.PointF(arrowOrigin.X + arrowSize, arrowOrigin.Y + arrowSize), arrowOrigin);
      canvas.FillPath(new System.Drawing.SolidBrush(System.Drawing.Color.Black), arrow);
   }
   internal static void DrawArrowLine(Canvas canvas, Shape shape) {
      DrawBackground(canvas, shape);
      System.Drawing.RectangleF textBounds = shape.getBoundsRect();
      textBounds.Inflate(-3f, -1f);
      GraphicsHelper.DrawTextInBounds(canvas, shape, textBounds, shape.getLabel(), (ValueKind7)2, shape.getFont(), System.Drawing.Color.Black, (ShapeStyleKind)7, (ShapeStyleKind)9);
      if (shape.pivot != System.Drawing.PointF.Empty) {
         System.Drawing.RectangleF bounds = shape.getBoundsRect();
         System.Drawing.PointF topLeft = new System.Drawing.PointF(bounds.X, bounds.Y);
         System.Drawing.PointF topRight = new System.Drawing.PointF(bounds.Right, bounds.Y);
         System.Drawing.PointF bottomRight = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
         System.Drawing.Pen pen = GraphicsHelper.CreatePen(shape.arxi());
         pen.StartCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
         System.Drawing.PointF end;
         if (topLeft.X > shape.pivot.X) {
            end = topLeft;
         } else if (bottomRight.Y < shape.pivot.Y) {
            end = bottomRight;
         } else {
            end = topRight;
         }

         canvas.DrawLine(pen, shape.pivot, end);
      }
   }
   internal static void DrawPictureCell(Canvas canvas, Shape shape) {
      System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(shape.arxk(), shape.getY(), shape.getWidth(), shape.getHeight());
      if (!shape.getSelectionHandler().IsVisible) {
         System.Drawing.Brush brush = GraphicsHelper.CreateFillBrushForRect(shape.getSelectionHandler(), bounds);
         canvas.FillRectangle(brush, bounds);
      }

      PictureShape picture = (PictureShape)(object)shape.drawingObject;
      System.Drawing.Image image = LoadPictureImage(picture);
      if (image == null) {
         return;
      }

      CellStyle7 crop = picture.Handle();
      double cropLeft = crop.Bottom();
      double cropRight = crop.Hanging();
      double cropTop = crop.Leading();
      double cropBottom = crop.Trailing();
      float sourceX = (float)(image.Size.Width * cropLeft);
      float sourceY = (float)(image.Size.Height * cropTop);
      float sourceWidth = (float)(image.Size.Width * (1d - cropLeft - cropRight));
      float sourceHeight = (float)(image.Size.Height * (1d - cropTop - cropBottom));
      if (cropLeft + cropRight + cropTop + cropBottom == 0d) {
         if (crop.Hidden() || crop.Locked()) {
            image = ToGrayscale(image, shape);
         }

         canvas.DrawImage(image, shape.arxk(), shape.getY(), shape.getWidth(), shape.getHeight());
      } else {
         canvas.DrawImage(image, new System.Drawing.Rectangle((int)shape.arxk(), (int)shape.getY(), (int)shape.getWidth(), (int)shape.getHeight()), sourceX, sourceY, sourceWidth, sourceHeight, System.Drawing.GraphicsUnit.Pixel);
      }

      image.Dispose();
      if (!shape.arxi().avic()) {
         ArrowHead startArrow = shape.arxi().avik();
         ArrowHead endArrow = shape.arxi().avin();
         shape.arxi().avid(0);
         shape.arxi().avig(0);
         System.Drawing.Pen pen = GraphicsHelper.CreatePen(shape.arxi());
         bounds.Inflate(shape.arxi().avij() / 2f, shape.arxi().avij() / 2f);
         canvas.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
         shape.arxi().avid(startArrow);
         shape.arxi().avig(endArrow);
      }
   }
   private static System.Drawing.Bitmap ToGrayscale(System.Drawing.Image image, Shape shape) {
      System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image, (int)shape.getWidth(), (int)shape.getHeight());
      float factor = 0.8f;
      for (int x = bitmap.Width - 1; x >= 0; x--) {
         for (int y = bitmap.Height - 1; y >= 0; y--) {
            System.Drawing.Color color = bitmap.GetPixel(x, y);
            if (color.A == 0) {
               continue;
            }

            int red = color.R;
            int green = color.G;
            int blue = color.B;
            if (red + blue + green == 0) {
               red = 255;
               green = 255;
               blue = 255;
            }

            int gray = ((int)(red * factor) + (int)(blue * factor) + (int)(green * factor)) / 3;
            bitmap.SetPixel(x, y, System.Drawing.Color.FromArgb(255, gray, gray, gray));
         }
      }

      return bitmap;
   }
   internal static void DrawBinaryImage(Canvas canvas, Shape shape) {
      System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(shape.arxk(), shape.getY(), shape.getWidth(), shape.getHeight());
      byte[] data = ((EmbeddedObject)(object)shape.drawingObject).GetEntryBytes();
      if (data != null) {
         System.IO.Stream stream = new System.IO.MemoryStream(data);
         if (stream.Length != 0L) {
            System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
            canvas.DrawImage(image, shape.arxk(), shape.getY(), shape.getWidth(), shape.getHeight());
            image.Dispose();
         }

         stream.Close();
      }

      if (!shape.arxi().avic()) {
         ArrowHead startArrow = shape.arxi().avik();
         ArrowHead endArrow = shape.arxi().avin();
         shape.arxi().avid(0);
         shape.arxi().avig(0);
         System.Drawing.Pen pen = GraphicsHelper.CreatePen(shape.arxi());
         bounds.Inflate(shape.arxi().avij() / 2f, shape.arxi().avij() / 2f);
         canvas.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
         shape.arxi().avid(startArrow);
         shape.arxi().avig(endArrow);
      }
   }
   internal static System.Drawing.Image LoadPictureImage(PictureShape picture) {
      if (picture == null) {
         return null;
      }

      byte[] data = picture.ImageData();
      if (data != null && data.Length > 0) {
         System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
         return System.Drawing.Image.FromStream(stream);
      }

      if (!picture.IsHidden4()) {
         return null;
      }

      string source = picture.AlternativeText2();
      if (source.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) >= 0) {
         try {
            System.IO.Stream stream = ResourceLoader.DownloadStream(source);
            if (stream != null) {
               return System.Drawing.Image.FromStream(stream);
            }

            return null;
         } catch {
            return null;
         }
      }

      if (!System.IO.File.Exists(source)) {
         return null;
      }

      return System.Drawing.Image.FromFile(source);
   }
   private static System.Drawing.RectangleF GetInscribedBounds(System.Drawing.RectangleF bounds, int fontHeight) {
      bool isWide;
      float firstRadius;
      float secondRadius;
      if (bounds.Width > bounds.Height) {
         isWide = true;
         firstRadius = bounds.Height / 2f;
         secondRadius = bounds.Width / 2f;
      } else {
         isWide = false;
         firstRadius = bounds.Width / 2f;
         secondRadius = bounds.Height / 2f;
      }

      System.Drawing.RectangleF first = GetInscribedSquare(firstRadius, bounds.Location);
      System.Drawing.RectangleF second = GetInscribedSquare(secondRadius, bounds.Location);
      System.Drawing.PointF location;
      System.Drawing.SizeF size;
      if (isWide) {
         location = new System.Drawing.PointF(second.Left, first.Top);
         size = new System.Drawing.SizeF(second.Width, first.Height);
      } else {
         location = new System.Drawing.PointF(first.Left, second.Top);
         size = new System.Drawing.SizeF(first.Width, second.Height);
      }

      return new System.Drawing.RectangleF(location, size);
   }
   private static System.Drawing.RectangleF GetInscribedSquare(float radius, System.Drawing.PointF origin) {
      float centerX = origin.X + radius;
      float centerY = origin.Y + radius;
      double angle = 0.7853981633974483;
      float left = (float)(centerX - radius * System.Math.Cos(angle));
      float top = (float)(centerY - radius * System.Math.Sin(angle));
      float side = (float)(2f * radius * System.Math.Cos(angle));
      return new System.Drawing.RectangleF(left, top, side, side);
   }
   private static void DrawBackground(Canvas canvas, Shape shape) {
      if (!shape.getSelectionHandler().IsVisible) {
         System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
         path.AddRectangle(shape.getBoundsRect());
         System.Drawing.Brush brush = GraphicsHelper.CreateFillBrushForPath(shape.getSelectionHandler(), path);
         canvas.FillRectangle(brush, shape.getBoundsRect());
         if (!(brush is System.Drawing.TextureBrush) && !(brush is System.Drawing.Drawing2D.HatchBrush)) {
            brush.Dispose();
         }
         path.Dispose();
      }

      if (!shape.arxi().avic()) {
         ArrowHead startArrow = shape.arxi().avik();
         ArrowHead endArrow = shape.arxi().avin();
         shape.arxi().avid(0);
         shape.arxi().avig(0);
         System.Drawing.Pen pen = GraphicsHelper.CreatePen(shape.arxi());
         canvas.DrawRectangle(pen, shape.arxk(), shape.getY(), shape.getWidth(), shape.getHeight());
         pen.Dispose();
         shape.arxi().avid(startArrow);
         shape.arxi().avig(endArrow);
      }
   }
   internal static void DrawArrowShape2(Canvas canvas, Shape shape) {
      ArrowShape2 renderer = new ArrowShape2(canvas, shape.arxk(), shape.getY(), shape);
      if (shape.arxi().avij() <= 1f) {
         renderer.Render();
      } else {
         DrawConnector(canvas, shape);
      }
   }
   internal static void DrawArcShape2(Canvas canvas, Shape shape) {
      ArcShape2 renderer = new ArcShape2(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawMultiPathShape(Canvas canvas, Shape shape) {
      MultiPathShape renderer = new MultiPathShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawShapeDrawer3(Canvas canvas, Shape shape) {
      ShapeDrawer3 renderer = new ShapeDrawer3(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawRightArrowShape(Canvas canvas, Shape shape) {
      RightArrowShape renderer = new RightArrowShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawRightTriangleShape(Canvas canvas, Shape shape) {
      RightTriangleShape renderer = new RightTriangleShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawPresetGeometryShape(Canvas canvas, Shape shape) {
      PresetGeometryShape renderer = new PresetGeometryShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawGuidedShape(Canvas canvas, Shape shape) {
      GuidedShape renderer = new GuidedShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawCalloutLayout(Canvas canvas, Shape shape) {
      CalloutLayout renderer = new CalloutLayout(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawSweepShape(Canvas canvas, Shape shape) {
      SweepShape renderer = new SweepShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawArrowShape8(Canvas canvas, Shape shape) {
      ArrowShape8 renderer = new ArrowShape8(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawShapeOutline(Canvas canvas, Shape shape) {
      ShapeOutline renderer = new ShapeOutline(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawArrowShapeGeometry(Canvas canvas, Shape shape) {
      ArrowShapeGeometry renderer = new ArrowShapeGeometry(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawHeptagonShape(Canvas canvas, Shape shape) {
      HeptagonShape renderer = new HeptagonShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawChevronPathBuilder(Canvas canvas, Shape shape) {
      ChevronPathBuilder renderer = new ChevronPathBuilder(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawDecagonShape(Canvas canvas, Shape shape) {
      DecagonShape renderer = new DecagonShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawCrossShape(Canvas canvas, Shape shape) {
      CrossShape renderer = new CrossShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawDualAdjustShape(Canvas canvas, Shape shape) {
      DualAdjustShape renderer = new DualAdjustShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawFlippedShape(Canvas canvas, Shape shape) {
      FlippedShape renderer = new FlippedShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawMultiAdjustPath(Canvas canvas, Shape shape) {
      MultiAdjustPath renderer = new MultiAdjustPath(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawArrowPathShape(Canvas canvas, Shape shape) {
      ArrowPathShape renderer = new ArrowPathShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawChevronShape(Canvas canvas, Shape shape) {
      ChevronShape renderer = new ChevronShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawHexagonArrowShape(Canvas canvas, Shape shape) {
      HexagonArrowShape renderer = new HexagonArrowShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawDualBarIndicator(Canvas canvas, Shape shape) {
      DualBarIndicator renderer = new DualBarIndicator(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawParametricPolygonShape(Canvas canvas, Shape shape) {
      ParametricPolygonShape renderer = new ParametricPolygonShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawPolygonShapeGeometry(Canvas canvas, Shape shape) {
      PolygonShapeGeometry renderer = new PolygonShapeGeometry(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawNotchedRectangleShape(Canvas canvas, Shape shape) {
      NotchedRectangleShape renderer = new NotchedRectangleShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawAdjustablePolygonShape(Canvas canvas, Shape shape) {
      AdjustablePolygonShape renderer = new AdjustablePolygonShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawCompositeArrowShape(Canvas canvas, Shape shape) {
      CompositeArrowShape renderer = new CompositeArrowShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawArrowCalloutShape(Canvas canvas, Shape shape) {
      ArrowCalloutShape renderer = new ArrowCalloutShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawOctagonPathShape(Canvas canvas, Shape shape) {
      OctagonPathShape renderer = new OctagonPathShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawComplexCrossShape(Canvas canvas, Shape shape) {
      ComplexCrossShape renderer = new ComplexCrossShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawRectangleShape2(Canvas canvas, Shape shape) {
      RectangleShape2 renderer = new RectangleShape2(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawPolygonShape2(Canvas canvas, Shape shape) {
      PolygonShape2 renderer = new PolygonShape2(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawRectanglePolygonShape(Canvas canvas, Shape shape) {
      RectanglePolygonShape renderer = new RectanglePolygonShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawParallelogramShape(Canvas canvas, Shape shape) {
      ParallelogramShape renderer = new ParallelogramShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawBracketShape2(Canvas canvas, Shape shape) {
      BracketShape2 renderer = new BracketShape2(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawArcFrameShape(Canvas canvas, Shape shape) {
      ArcFrameShape renderer = new ArcFrameShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawSplitArrowShape(Canvas canvas, Shape shape) {
      SplitArrowShape renderer = new SplitArrowShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawCurvedTabShape2(Canvas canvas, Shape shape) {
      CurvedTabShape2 renderer = new CurvedTabShape2(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawGridFrameShape2(Canvas canvas, Shape shape) {
      GridFrameShape2 renderer = new GridFrameShape2(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawCylinderShape3(Canvas canvas, Shape shape) {
      CylinderShape3 renderer = new CylinderShape3(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawChamferedPathBuilder(Canvas canvas, Shape shape) {
      ChamferedPathBuilder renderer = new ChamferedPathBuilder(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawTrapezoidShape3(Canvas canvas, Shape shape) {
      TrapezoidShape3 renderer = new TrapezoidShape3(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawTrianglePathBuilder(Canvas canvas, Shape shape) {
      TrianglePathBuilder renderer = new TrianglePathBuilder(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawCalloutShape3(Canvas canvas, Shape shape) {
      CalloutShape3 renderer = new CalloutShape3(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawPentagonShape3(Canvas canvas, Shape shape) {
      PentagonShape3 renderer = new PentagonShape3(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawGridCellPainter(Canvas canvas, Shape shape) {
      GridCellPainter renderer = new GridCellPainter(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawOutlineShape(Canvas canvas, Shape shape) {
      OutlineShape renderer = new OutlineShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawArcCornerShape(Canvas canvas, Shape shape) {
      ArcCornerShape renderer = new ArcCornerShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawDiamondShape5(Canvas canvas, Shape shape) {
      DiamondShape5 renderer = new DiamondShape5(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawScrollPathShape(Canvas canvas, Shape shape) {
      ScrollPathShape renderer = new ScrollPathShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawScrollShape2(Canvas canvas, Shape shape) {
      ScrollShape2 renderer = new ScrollShape2(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawShapePainter(Canvas canvas, Shape shape) {
      ShapePainter renderer = new ShapePainter(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawClockFaceElement(Canvas canvas, Shape shape) {
      ClockFaceElement renderer = new ClockFaceElement(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawDiamondShape6(Canvas canvas, Shape shape) {
      DiamondShape6 renderer = new DiamondShape6(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawRoundedRectangleShape3(Canvas canvas, Shape shape) {
      RoundedRectangleShape3 renderer = new RoundedRectangleShape3(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawTriangleShape(Canvas canvas, Shape shape) {
      TriangleShape renderer = new TriangleShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawHexagonShape3(Canvas canvas, Shape shape) {
      HexagonShape3 renderer = new HexagonShape3(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawEllipsePathShape(Canvas canvas, Shape shape) {
      EllipsePathShape renderer = new EllipsePathShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawShapeItemPainter(Canvas canvas, Shape shape) {
      ShapeItemPainter renderer = new ShapeItemPainter(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawTrapezoidShape4(Canvas canvas, Shape shape) {
      TrapezoidShape4 renderer = new TrapezoidShape4(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawTrapezoidPath(Canvas canvas, Shape shape) {
      TrapezoidPath renderer = new TrapezoidPath(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
#if MELLARIO_UNSETTLED_DIAMONDSHAPE4 // called by nothing (Shape.cs's kind switch names no DrawDiamondShape4); DiamondShape4 is declared nowhere
   internal static void DrawDiamondShape4(Canvas canvas, Shape shape) {
      DiamondShape4 renderer = new DiamondShape4(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
#endif
   internal static void DrawRoundedRectangleRenderer(Canvas canvas, Shape shape) {
      RoundedRectangleRenderer renderer = new RoundedRectangleRenderer(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawBeveledRectangleShape(Canvas canvas, Shape shape) {
      BeveledRectangleShape renderer = new BeveledRectangleShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawTrianglePathBuilder2(Canvas canvas, Shape shape) {
      TrianglePathBuilder2 renderer = new TrianglePathBuilder2(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawTriangleShapeGeometry(Canvas canvas, Shape shape) {
      TriangleShapeGeometry renderer = new TriangleShapeGeometry(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawEllipseShape2(Canvas canvas, Shape shape) {
      EllipseShape2 renderer = new EllipseShape2(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawHexagonShape4(Canvas canvas, Shape shape) {
      HexagonShape4 renderer = new HexagonShape4(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawFoldedCornerShape(Canvas canvas, Shape shape) {
      FoldedCornerShape renderer = new FoldedCornerShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawFivePointPathShape(Canvas canvas, Shape shape) {
      FivePointPathShape renderer = new FivePointPathShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawCapsuleBorderPainter(Canvas canvas, Shape shape) {
      CapsuleBorderPainter renderer = new CapsuleBorderPainter(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawPresetShapeRenderer(Canvas canvas, Shape shape) {
      PresetShapeRenderer renderer = new PresetShapeRenderer(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawQuadrilateralRenderer(Canvas canvas, Shape shape) {
      QuadrilateralRenderer renderer = new QuadrilateralRenderer(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
#if MELLARIO_UNSETTLED_ARROWSHAPE9 // called by nothing (Shape.cs's kind switch names no DrawArrowShape9); ArrowShape9 is declared nowhere
   internal static void DrawArrowShape9(Canvas canvas, Shape shape) {
      ArrowShape9 renderer = new ArrowShape9(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
#endif
   internal static void DrawArcShapeRenderer(Canvas canvas, Shape shape) {
      ArcShapeRenderer renderer = new ArcShapeRenderer(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawEllipseRingGeometry(Canvas canvas, Shape shape) {
      EllipseRingGeometry renderer = new EllipseRingGeometry(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawStarShape3(Canvas canvas, Shape shape) {
      StarShape3 renderer = new StarShape3(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawWaveShape2(Canvas canvas, Shape shape) {
      WaveShape2 renderer = new WaveShape2(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawRoundedRectangleShape2(Canvas canvas, Shape shape) {
      RoundedRectangleShape2 renderer = new RoundedRectangleShape2(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawCanShape(Canvas canvas, Shape shape) {
      CanShape renderer = new CanShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawScrollShape(Canvas canvas, Shape shape) {
      ScrollShape renderer = new ScrollShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawRadialGauge2(Canvas canvas, Shape shape) {
      RadialGauge2 renderer = new RadialGauge2(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawShapeTypeRenderer(Canvas canvas, Shape shape) {
      ShapeTypeRenderer renderer = new ShapeTypeRenderer(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawPresetShape2(Canvas canvas, Shape shape) {
      PresetShape2 renderer = new PresetShape2(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawRoundedTabShape(Canvas canvas, Shape shape) {
      RoundedTabShape renderer = new RoundedTabShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawShapeCompositeElement(Canvas canvas, Shape shape) {
      ShapeCompositeElement renderer = new ShapeCompositeElement(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawShapeRenderer3(Canvas canvas, Shape shape) {
      ShapeRenderer3 renderer = new ShapeRenderer3(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawShapeRenderer11(Canvas canvas, Shape shape) {
      ShapeRenderer11 renderer = new ShapeRenderer11(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
#if MELLARIO_UNSETTLED_CURVEDSHAPE // called by nothing (Shape.cs's kind switch names no DrawCurvedShape); CurvedShape is declared nowhere
   internal static void DrawCurvedShape(Canvas canvas, Shape shape) {
      CurvedShape renderer = new CurvedShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
#endif
   internal static void DrawTripleAdjustShape(Canvas canvas, Shape shape) {
      TripleAdjustShape renderer = new TripleAdjustShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawShapeRenderer6(Canvas canvas, Shape shape) {
      ShapeRenderer6 renderer = new ShapeRenderer6(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawShapeEight(Canvas canvas, Shape shape) {
      ShapeEight renderer = new ShapeEight(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawShapeSeven(Canvas canvas, Shape shape) {
      ShapeSeven renderer = new ShapeSeven(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawShapeRenderer10(Canvas canvas, Shape shape) {
      ShapeRenderer10 renderer = new ShapeRenderer10(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawPresetShape3(Canvas canvas, Shape shape) {
      PresetShape3 renderer = new PresetShape3(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawShapeRenderer12(Canvas canvas, Shape shape) {
      ShapeRenderer12 renderer = new ShapeRenderer12(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawShapeDrawer2(Canvas canvas, Shape shape) {
      ShapeDrawer2 renderer = new ShapeDrawer2(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawStarShape5(Canvas canvas, Shape shape) {
      StarShape5 renderer = new StarShape5(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawStarShapeElement(Canvas canvas, Shape shape) {
      StarShapeElement renderer = new StarShapeElement(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawZigzagRingShape(Canvas canvas, Shape shape) {
      ZigzagRingShape renderer = new ZigzagRingShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawPentagonRenderer(Canvas canvas, Shape shape) {
      PentagonRenderer renderer = new PentagonRenderer(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawRayDialElement(Canvas canvas, Shape shape) {
      RayDialElement renderer = new RayDialElement(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawRadialGauge(Canvas canvas, Shape shape) {
      RadialGauge renderer = new RadialGauge(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawFineDialElement(Canvas canvas, Shape shape) {
      FineDialElement renderer = new FineDialElement(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawTickRingShape(Canvas canvas, Shape shape) {
      TickRingShape renderer = new TickRingShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawShapeRenderer8(Canvas canvas, Shape shape) {
      ShapeRenderer8 renderer = new ShapeRenderer8(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawCornerFrameElement(Canvas canvas, Shape shape) {
      CornerFrameElement renderer = new CornerFrameElement(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawWaveShape(Canvas canvas, Shape shape) {
      WaveShape renderer = new WaveShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawWavyRibbonElement(Canvas canvas, Shape shape) {
      WavyRibbonElement renderer = new WavyRibbonElement(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawMirroredShape(Canvas canvas, Shape shape) {
      MirroredShape renderer = new MirroredShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawGeometryShape(Canvas canvas, Shape shape) {
      GeometryShape renderer = new GeometryShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawArcShape4(Canvas canvas, Shape shape) {
      ArcShape4 renderer = new ArcShape4(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawShapePainter4(Canvas canvas, Shape shape) {
      ShapePainter4 renderer = new ShapePainter4(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawShapeGeometry(Canvas canvas, Shape shape) {
      ShapeGeometry renderer = new ShapeGeometry(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawRoundedCalloutShape(Canvas canvas, Shape shape) {
      RoundedCalloutShape renderer = new RoundedCalloutShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawArcShape3(Canvas canvas, Shape shape) {
      ArcShape3 renderer = new ArcShape3(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawPresetShape(Canvas canvas, Shape shape) {
      PresetShape renderer = new PresetShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawBlockArrowShape2(Canvas canvas, Shape shape) {
      BlockArrowShape2 renderer = new BlockArrowShape2(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawAdjustablePathShape(Canvas canvas, Shape shape) {
      AdjustablePathShape renderer = new AdjustablePathShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawPresetShapeOne(Canvas canvas, Shape shape) {
      PresetShapeOne renderer = new PresetShapeOne(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawArrowShape5(Canvas canvas, Shape shape) {
      ArrowShape5 renderer = new ArrowShape5(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawCalloutShape(Canvas canvas, Shape shape) {
      CalloutShape renderer = new CalloutShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawFrameShape2(Canvas canvas, Shape shape) {
      FrameShape2 renderer = new FrameShape2(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawWaveRibbonShape(Canvas canvas, Shape shape) {
      WaveRibbonShape renderer = new WaveRibbonShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawBlockArrowVariantShape(Canvas canvas, Shape shape) {
      BlockArrowVariantShape renderer = new BlockArrowVariantShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawSimplePathShape(Canvas canvas, Shape shape) {
      SimplePathShape renderer = new SimplePathShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawFrameShape(Canvas canvas, Shape shape) {
      FrameShape renderer = new FrameShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawPresetShapeTwo(Canvas canvas, Shape shape) {
      PresetShapeTwo renderer = new PresetShapeTwo(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawComplexPathShape(Canvas canvas, Shape shape) {
      ComplexPathShape renderer = new ComplexPathShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawAdjustableShape(Canvas canvas, Shape shape) {
      AdjustableShape renderer = new AdjustableShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawRibbonShapeCompact(Canvas canvas, Shape shape) {
      RibbonShapeCompact renderer = new RibbonShapeCompact(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawRibbonShape(Canvas canvas, Shape shape) {
      RibbonShape renderer = new RibbonShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
   internal static void DrawTextLabelShape(Canvas canvas, Shape shape) {
      TextLabelShape renderer = new TextLabelShape(canvas, shape.arxk(), shape.getY(), shape);
      renderer.Render();
   }
}
