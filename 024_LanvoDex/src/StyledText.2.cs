/*
 * Groups text and spacing layout elements together with optional subscript and superscript groups,
 * keeping one merged bounding rectangle that also covers both script groups. Elements arrive
 * through the constructors, TryAddElement or the AddSubscripts and AddSuperscripts methods, and
 * each of these recalculates the bounds afterwards. A dominant font style is worked out lazily on
 * first read of Style and cached until the next successful TryAddElement call, or a constructor,
 * sets it back to Undefined. BuildLines turns the contents into an ordered list of text segments
 * and spacing elements, inserting space characters according to the horizontal gaps between
 * elements.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class StyledText : ElementGroup
{
   internal StyledText(ElementGroup source)
   {
      // Bounds are recomputed after every copied item, so when the source group is empty the
      // cached bounds keep the field's default value.
      for (int index = 0; index < source.ItemCount(); ++index)
      {
         this.AddElement(source.ItemAt(index));
         this.RecalculateBounds();
      }
      // Undefined tells the Style getter to run ComputeStyle on its first read.
      this.fontStyle = FontStyle.Undefined;
   }

   internal StyledText(ElementCollection items)
   {
      foreach (IContentItem item in items)
      {
         this.AddElement(item.GetElement());
         this.RecalculateBounds();
      }
      this.fontStyle = FontStyle.Undefined;
   }

   internal StyledText(ArrayList elements)
      : base(elements)
   {
      // The base constructor has already taken the elements, so only the merged bounds still need
      // to be built here.
      this.RecalculateBounds();
      this.fontStyle = FontStyle.Undefined;
   }

   internal StyledText(TextElement element)
      : base((LayoutElement) element)
   {
      this.RecalculateBounds();
      this.fontStyle = FontStyle.Undefined;
   }

   internal override void Draw(RenderContext context)
   {
      base.Draw(context);
      RenderHelper.DrawOutline(context, this.Bounds, RenderHelper.TextOutlineColor);
      // The script groups are drawn after the main text, each with its own outline color, so their
      // rectangles can be told apart from the overall outline.
      if (this.hasSubscript)
      {
         ((LayoutElement) this.subscripts).Draw(context);
         RenderHelper.DrawOutline(context, this.subscripts.Bounds, RenderHelper.SubscriptOutlineColor);
      }
      if (!this.hasSuperscript)
         return;
      ((LayoutElement) this.superscripts).Draw(context);
      RenderHelper.DrawOutline(context, this.superscripts.Bounds, RenderHelper.SuperscriptOutlineColor);
   }

   internal override bool TryAddElement(LayoutElement element)
   {
      bool added = true;
      // Plain text and spacing go straight into the main group, and the base method's result is
      // not used here.
      if (element is TextElement || element is SpacingElement)
      {
         base.TryAddElement(element);
      }
      else
      {
         // StyledText is itself an ElementGroup, so it must be tested before the generic
         // ElementGroup branch below; otherwise its subscripts and superscripts would be dropped.
         StyledText styledText = element as StyledText;
         if (styledText != null)
         {
            for (int index = 0; index < styledText.ItemCount(); ++index)
               this.AddElement(styledText.ItemAt(index));
            // The incoming element's script items keep their role and go through AddSubscripts and
            // AddSuperscripts, which also set this instance's flags.
            if (styledText.hasSubscript)
            {
               for (int index = 0; index < styledText.subscripts.ItemCount(); ++index)
                  this.AddSubscripts(styledText.subscripts.ItemAt(index));
            }
            if (styledText.hasSuperscript)
            {
               for (int index = 0; index < styledText.superscripts.ItemCount(); ++index)
                  this.AddSuperscripts(styledText.superscripts.ItemAt(index));
            }
         }
         else
         {
            // Any other group is flattened: only its direct items are added, each to the main
            // group.
            ElementGroup group = element as ElementGroup;
            if (group != null)
            {
               foreach (IContentItem item in group)
                  this.AddElement(item.GetElement());
            }
            else
            {
               ObjectCollection objects = element as ObjectCollection;
               if (objects != null)
               {
                  foreach (IContentItem item in objects)
                     this.AddElement(item.GetElement());
               }
               else
               {
                  // Unsupported element kinds are rejected, and the bounds and cached style are
                  // left untouched.
                  added = false;
               }
            }
         }
      }
      if (added)
      {
         this.RecalculateBounds();
         // The content has changed, so the cached style is cleared and recomputed on the next
         // read.
         this.fontStyle = FontStyle.Undefined;
      }
      return added;
   }

   internal void AddSuperscripts(LayoutElement element)
   {
      // The flag is set before the group exists; RecalculateBounds reads the group whenever the
      // flag is true, so both must be in place before it runs.
      this.hasSuperscript = true;
      if (this.superscripts == null)
         this.superscripts = new ElementGroup();
      if (element is TextElement)
      {
         this.superscripts.AddElement(element);
      }
      else
      {
         // A nested StyledText is flattened completely: its main, subscript and superscript items
         // all end up in this superscript group. Any element that is neither a TextElement nor a
         // StyledText throws.
         StyledText styledText = element as StyledText;
         if (styledText == null)
            throw new InvalidOperationException("Right Column Empty");
         for (int index = 0; index < styledText.ItemCount(); ++index)
            this.superscripts.AddElement(styledText.ItemAt(index));
         if (styledText.hasSubscript)
         {
            for (int index = 0; index < styledText.subscripts.ItemCount(); ++index)
               this.superscripts.AddElement(styledText.subscripts.ItemAt(index));
         }
         if (styledText.hasSuperscript)
         {
            for (int index = 0; index < styledText.superscripts.ItemCount(); ++index)
               this.superscripts.AddElement(styledText.superscripts.ItemAt(index));
         }
      }
      this.RecalculateBounds();
   }

   internal void AddSubscripts(LayoutElement element)
   {
      // Mirrors AddSuperscripts: a nested StyledText has all three of its groups flattened into
      // this subscript group.
      this.hasSubscript = true;
      if (this.subscripts == null)
         this.subscripts = new ElementGroup();
      if (element is TextElement)
      {
         this.subscripts.AddElement(element);
      }
      else
      {
         StyledText styledText = element as StyledText;
         if (styledText == null)
            throw new InvalidOperationException("Right Column Empty");
         for (int index = 0; index < styledText.ItemCount(); ++index)
            this.subscripts.AddElement(styledText.ItemAt(index));
         if (styledText.hasSubscript)
         {
            for (int index = 0; index < styledText.subscripts.ItemCount(); ++index)
               this.subscripts.AddElement(styledText.subscripts.ItemAt(index));
         }
         if (styledText.hasSuperscript)
         {
            for (int index = 0; index < styledText.superscripts.ItemCount(); ++index)
               this.subscripts.AddElement(styledText.superscripts.ItemAt(index));
         }
      }
      this.RecalculateBounds();
   }

   /// <summary>
   /// Starts from the merged rectangle of the main items, then grows it to cover the script items.
   /// Superscripts can extend it upward, left and right, and subscripts downward, left and right.
   /// For example, with a top of 10 and a height of 20, a superscript whose top is 6 gives a height
   /// of 24 and a Y of 6.
   /// </summary>
   private void RecalculateBounds()
   {
      base.MergeRectangle();
      this.bounds = RectFactory.GetMergedRectangle();
      if (this.hasSuperscript)
      {
         for (int index = 0; index < this.superscripts.ItemCount(); ++index)
         {
            RectangleF itemBounds = this.superscripts.ItemAt(index).Bounds;
            if (this.bounds.Top > itemBounds.Top)
            {
               // The height grows before Y moves, because the bottom edge must stay where it was.
               this.bounds.Height += this.bounds.Top - itemBounds.Top;
               this.bounds.Y = itemBounds.Y;
            }
            if (this.bounds.Left > itemBounds.Left)
            {
               this.bounds.Width += this.bounds.Left - itemBounds.Left;
               this.bounds.X = itemBounds.X;
            }
            if (this.bounds.Right < itemBounds.Right)
               this.bounds.Width += itemBounds.Right - this.bounds.Right;
         }
      }
      if (!this.hasSubscript)
         return;
      for (int index = 0; index < this.subscripts.ItemCount(); ++index)
      {
         RectangleF itemBounds = this.subscripts.ItemAt(index).Bounds;
         if (this.bounds.Bottom < itemBounds.Bottom)
            this.bounds.Height += itemBounds.Bottom - this.bounds.Bottom;
         if (this.bounds.Left > itemBounds.Left)
         {
            this.bounds.Width += this.bounds.Left - itemBounds.Left;
            this.bounds.X = itemBounds.X;
         }
         if (this.bounds.Right < itemBounds.Right)
            this.bounds.Width += itemBounds.Right - this.bounds.Right;
      }
   }

   /// <summary>
   /// Counts the characters under each of the Regular, Bold and Italic flags, divides each count by
   /// the total length, and sets every flag whose share exceeds SplitRatio. For example, 8 bold and
   /// 2 regular characters give shares of 0.8 and 0.2, so only Bold is set. When no share passes
   /// the threshold, the style becomes Mixed.
   /// </summary>
   private void ComputeStyle()
   {
      float[] numArray = new float[3];
      int totalLength = 0;
      for (int index = 0; index < this.ItemCount(); ++index)
      {
         LayoutElement element = this.ItemAt(index);
         if ((element.Style & FontStyle.Regular) == FontStyle.Regular)
            numArray[0] += element.Text.Length;
         if ((element.Style & FontStyle.Bold) == FontStyle.Bold)
            numArray[1] += element.Text.Length;
         if ((element.Style & FontStyle.Italic) == FontStyle.Italic)
            numArray[2] += element.Text.Length;
         totalLength += element.Text.Length;
      }
      for (int index = 0; index < 3; ++index)
         numArray[index] /= totalLength;
      bool flag = false;
      for (int index = 0; index < 3; ++index)
      {
         if (numArray[index] > StyledText.SplitRatio)
         {
            switch (index)
            {
               case 0:
                  this.fontStyle |= FontStyle.Regular;
                  break;
               case 1:
                  this.fontStyle |= FontStyle.Bold;
                  break;
               case 2:
                  this.fontStyle |= FontStyle.Italic;
                  break;
            }
            flag = true;
         }
      }
      if (flag)
         return;
      this.fontStyle = FontStyle.Mixed;
   }

   /// <summary>
   /// Returns the cached rectangle, which is why the Location setter has to shift it by hand.
   /// </summary>
   internal override RectangleF Bounds => this.bounds;

   /// <summary>
   /// Returns TextSegment and SpacingElement entries in sorted order. Text from consecutive
   /// segments is gathered in stringBuilder1, with spaces inserted for each gap by BuildSpacing,
   /// whose fractional remainder carries across calls by reference. The pending segment in current
   /// is written out as soon as the next segment does not continue it.
   /// </summary>
   internal ArrayList BuildLines(bool adjust, RecognitionMode mode, float lineStart, float spaceWidth)
   {
      ArrayList lines = new ArrayList();
      if (this.IsBlank())
         return lines;
      ArrayList segments = this.BuildSegments(adjust);
      StringBuilder stringBuilder1 = new StringBuilder(this.ItemCount());
      TextSegment current = null;
      TextSegment previous = null;
      int paddingLength = 0;
      float remainder = 0.0f;
      for (int index1 = 0; index1 < segments.Count; ++index1)
      {
         TextSegment segment = segments[index1] as TextSegment;
         if (segment != null)
         {
            // Only the first segment gets leading spaces, measured from lineStart.
            if (index1 == 0)
            {
               string leading = segment.BuildSpacing(lineStart, spaceWidth, ref remainder);
               if (leading.Length > 0)
                  segment.SetText(leading + segment.GetText());
            }
            if (current != null)
            {
               stringBuilder1.Append(current.GetText());
               // The gap is measured from the pending segment's right edge, its left position plus
               // its width.
               string spacing = segment.BuildSpacing(current.GetLeft() + current.GetSize().Width, spaceWidth, ref remainder);
               paddingLength += spacing.Length;
               if (spacing.Length > 0)
                  stringBuilder1.Append(spacing);
               if (!segment.IsContinuationOf(current))
               {
                  current.SetText(stringBuilder1.ToString());
                  current.SetPaddingLength(current.GetPaddingLength() + paddingLength);
                  stringBuilder1.Length = 0;
                  paddingLength = 0;
                  // A subscript or superscript segment takes the line offset of the segment that
                  // follows it.
                  if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular)
                     current.SetLineOffset(segment.GetLineOffset());
                  lines.Add(current);
               }
            }
         }
         else
         {
            SpacingElement spacingElement = segments[index1] as SpacingElement;
            if (spacingElement != null)
            {
               if (current != null)
               {
                  stringBuilder1.Append(current.GetText());
                  // In Layout mode the gap up to the spacing element is converted into spaces at
                  // the segment's character width. With a gap of 27 and a width of 10, the ratio
                  // is 2.7, whole is 2, and the fraction 0.7 exceeds 0.6, so 3 spaces are added. A
                  // ratio of 0.5 adds none.
                  if (mode == RecognitionMode.Layout)
                  {
                     StringBuilder stringBuilder2 = new StringBuilder();
                     double ratio = (spacingElement.Bounds.Right - current.GetBounds().Right) / current.GetCharWidth();
                     if (ratio > 0.6f)
                     {
                        int whole = (int) Math.Floor(ratio);
                        int spaceCount = ratio - whole > 0.6f ? whole + 1 : whole;
                        for (int index2 = 0; index2 < spaceCount; ++index2)
                           stringBuilder2.Append(' ');
                     }
                     stringBuilder1.Append(stringBuilder2.ToString());
                  }
                  current.SetText(stringBuilder1.ToString());
                  current.SetPaddingLength(current.GetPaddingLength() + paddingLength);
                  if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular)
                     current.SetLineOffset(segment.GetLineOffset());
                  lines.Add(current);
               }
               // A spacing element ends the run, so all running state is reset and the element is
               // emitted on its own.
               previous = null;
               current = null;
               lines.Add(spacingElement);
               stringBuilder1.Length = 0;
               paddingLength = 0;
            }
         }
         // For a spacing element, segment is null, so current becomes null and the next text
         // segment starts a fresh run.
         if (current != null)
            previous = current;
         current = segment;
      }
      if (current == null)
         return lines;
      // Whatever text is still buffered is joined in front of the last segment, together with the
      // spacing from the preceding segment.
      if (stringBuilder1.Length != 0 && previous != null)
      {
         string spacing = previous.BuildSpacing(current.GetLeft() + current.GetSize().Width, spaceWidth, ref remainder);
         // When BuildSpacing yields no characters, the padding length is still raised by one.
         if (spacing == "")
            ++paddingLength;
         current.SetPaddingLength(current.GetPaddingLength() + paddingLength);
         current.SetText(stringBuilder1.ToString() + spacing + current.GetText());
      }
      lines.Add(current);
      return lines;
   }

   /// <summary>
   /// Wraps every text element, including those in both script groups, as a TextSegment tagged with
   /// its script state, and keeps spacing elements as they are. Other element kinds are dropped.
   /// The final order comes from the shared segment comparer, not from the order in which items
   /// were added.
   /// </summary>
   private ArrayList BuildSegments(bool adjust)
   {
      ArrayList arrayList1 = new ArrayList();
      if (this.hasSuperscript)
      {
         foreach (IContentItem item in this.superscripts)
         {
            TextElement textElement = item.GetElement() as TextElement;
            if (textElement != null)
               arrayList1.Add((object) new TextSegment(textElement, adjust, SuperscriptStateEnum.Superscript));
         }
      }
      if (this.hasSubscript)
      {
         foreach (IContentItem item in this.subscripts)
         {
            TextElement textElement = item.GetElement() as TextElement;
            if (textElement != null)
               arrayList1.Add((object) new TextSegment(textElement, adjust, SuperscriptStateEnum.Subscript));
         }
      }
      foreach (IContentItem item in this)
      {
         TextElement textElement = item.GetElement() as TextElement;
         if (textElement != null)
         {
            arrayList1.Add((object) new TextSegment(textElement, adjust, SuperscriptStateEnum.Regular));
         }
         else
         {
            SpacingElement spacingElement = item.GetElement() as SpacingElement;
            if (spacingElement != null)
               arrayList1.Add((object) spacingElement);
         }
      }
      arrayList1.Sort(StyledText.segmentComparer);
      return arrayList1;
   }

   /// <summary>
   /// Contains only the subscript items followed by the superscript items; the main items are not
   /// included.
   /// </summary>
   internal ElementCollection Elements
   {
      get
      {
         ElementCollection elements = new ElementCollection();
         if (this.hasSubscript)
         {
            foreach (IContentItem item in this.subscripts)
               elements.AddItem(item);
         }
         if (this.hasSuperscript)
         {
            foreach (IContentItem item in this.superscripts)
               elements.AddItem(item);
         }
         return elements;
      }
   }

   internal override string Text
   {
      get
      {
         string str = "";
         // With any script present, items from all three groups are sorted by position before
         // their text is joined, and a carriage return ends the result. Without scripts, the base
         // text is returned unchanged.
         if (this.hasSubscript || this.hasSuperscript)
         {
            ArrayList elements = new ArrayList();
            for (int index = 0; index < this.ItemCount(); ++index)
               elements.Add((object) this.ItemAt(index));
            if (this.hasSubscript)
            {
               for (int index = 0; index < this.subscripts.ItemCount(); ++index)
                  elements.Add((object) this.subscripts.ItemAt(index));
            }
            if (this.hasSuperscript)
            {
               for (int index = 0; index < this.superscripts.ItemCount(); ++index)
                  elements.Add((object) this.superscripts.ItemAt(index));
            }
            ElementSorter.SortByPosition(elements);
            StringBuilder stringBuilder = new StringBuilder();
            for (int index = 0; index < elements.Count; ++index)
               stringBuilder.Append(((LayoutElement) elements[index]).Text);
            stringBuilder.Append("\r");
            str = stringBuilder.ToString();
         }
         else
         {
            str = base.Text;
         }
         return str;
      }
   }

   internal override FontStyle Style
   {
      get
      {
         if (this.fontStyle == FontStyle.Undefined)
            this.ComputeStyle();
         return this.fontStyle;
      }
   }

   internal override PointF Location
   {
      get
      {
         // When the main group is empty, the location falls back to the first subscript item, then
         // the first superscript item, and throws if neither group is flagged.
         if (this.ItemCount() != 0)
            return base.Location;
         if (this.hasSubscript)
            return this.subscripts.ItemAt(0).Location;
         if (this.hasSuperscript)
            return this.superscripts.ItemAt(0).Location;
         throw new InvalidOperationException("This TextElement Have no text.");
      }
      set
      {
         // The offset is taken from the main group's location and applied to every group and to
         // the cached bounds, so everything keeps its relative position.
         PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
         this.Offset(offset);
         if (this.hasSubscript)
            this.subscripts.Offset(offset);
         if (this.hasSuperscript)
            this.superscripts.Offset(offset);
         this.bounds.X += offset.X;
         this.bounds.Y += offset.Y;
      }
   }

   internal bool HasSubscript => this.hasSubscript;

   internal bool HasSuperscript => this.hasSuperscript;

   static StyledText()
   {
      // SplitRatio is the share that a style must exceed in ComputeStyle, and one comparer
      // instance is shared by every BuildSegments sort.
      StyledText.SplitRatio = 0.7f;
      StyledText.segmentComparer = TextSegment.CreateComparer();
   }
}
