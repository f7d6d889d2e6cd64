  /*
   * Groups text elements into one run with main children plus two optional side collections,
   * leading and trailing, which CollectFragments tags as superscript and subscript fragments.
   * Elements come in through the constructors, the bool add override and
   * AddLeadingChildren/AddTrailingChildren. Each path flattens nested MergedTextRun instances and
   * then calls UpdateBounds, so the cached rectangle covers the main and side children. Style is
   * computed lazily from character shares and reset after adds. BuildFragments turns the sorted
   * fragments and line breaks into output fragments, joining neighbours with spacing strings and
   * padding before line breaks.
   */
  using System;using System.Windows.Forms;using System.Drawing.Drawing2D;using System.Collections.Generic;using System.ComponentModel;using System.IO;
 using System.Collections;using System.Text;using System.Drawing;
  using System.Runtime.CompilerServices;
  using LanvoDex.Actions;
  using LanvoDex.General.Paper.Word.ToFlowDoucment;
  using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
  using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

  /// <summary>
  /// Main children live in the base collection, while leading and trailing are created on first
  /// use; every reader checks hasLeading or hasTrailing before touching them.
  /// </summary>
  internal class MergedTextRun : ElementCollection
  {

    /// <summary>
    /// Copies each element of source by index and refreshes bounds after every add, so bounds
    /// always match the elements copied so far.
    /// </summary>
    internal MergedTextRun( ElementCollection source)
    {
      int index = 0;
      while (index < source.oob())
      {
        (( IElementWriter )this).__n5feceb66ffc86f38d952786c( source.__n5feceb66ffc86f38d952786c( index));
        this.UpdateBounds();
        index = index + 1;
      }
      this.style =  FontStyle.Undefined;
    }

    /// <summary>
    /// Adds the element each item wraps, calls hxu on the item, then refreshes bounds, once per
    /// item.
    /// </summary>
    internal MergedTextRun( ItemCollection items)
    {
      foreach ( FlowItem item in items)
      {
        (( IElementWriter )this).__n5feceb66ffc86f38d952786c( item.hxy());
        item.hxu();
        this.UpdateBounds();
      }
      this.style =  FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the elements and bounds are computed once afterwards; the
    /// TextNode constructor below works the same way.
    /// </summary>
    internal MergedTextRun(ArrayList elements)
      : base( elements)
    {
      this.UpdateBounds();
      this.style =  FontStyle.Undefined;
    }

    internal MergedTextRun(TextNode node)
      : base( (TextElement) node)
    {
      this.UpdateBounds();
      this.style =  FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main children through the base, then outlines the whole run's bounds, then each
    /// present side collection with its own DrawHelper value, trailing before leading.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(FlowRenderTarget target)
    {
      base.__n5feceb66ffc86f38d952786c( target);
      DrawHelper.yxd( target, this.Bounds(), DrawHelper.ywx);
      if (this.hasTrailing)
      {
        (( TextElement )this.trailing).__n5feceb66ffc86f38d952786c( target);
        DrawHelper.yxd( target, this.trailing.Bounds(), DrawHelper.ywy);
      }
      if (this.hasLeading)
      {
        (( TextElement )this.leading).__n5feceb66ffc86f38d952786c( target);
        DrawHelper.yxd( target, this.leading.Bounds(), DrawHelper.ywz);
      }
    }

    /// <summary>
    /// Returns false and changes nothing when element is none of the accepted kinds. Otherwise
    /// bounds are rebuilt and style is reset, so the next Style() call can recompute it.
    /// </summary>
    internal override bool __n5feceb66ffc86f38d952786c( TextElement element)
    {
      bool flag;
      MergedTextRun other;
      ElementCollection collection;
      ChildList childList;

      flag = true;
      // Plain text nodes and line breaks go straight into the main children.
      if (element is TextNode || element is LineBreak)
      {
        base.__n5feceb66ffc86f38d952786c( element);
      }
      else
      {
        // A nested run is flattened: its main children join this run's main children, and each of
        // its side collections joins the matching side here, keeping superscript and subscript
        // parts apart.
        other = element as MergedTextRun;
        if (other != null)
        {
          int index = 0;
          while (index < other.oob())
          {
            (( IElementWriter )this).__n5feceb66ffc86f38d952786c((( ElementCollection )other).__n5feceb66ffc86f38d952786c( index));
            index = index + 1;
          }
          if (other.hasTrailing)
          {
            int trailingIndex = 0;
            while (trailingIndex < other.trailing.oob())
            {
              this.AddTrailingChildren( other.trailing.__n5feceb66ffc86f38d952786c( trailingIndex));
              trailingIndex = trailingIndex + 1;
            }
          }
          if (other.hasLeading)
          {
            int leadingIndex = 0;
            while (leadingIndex < other.leading.oob())
            {
              this.AddLeadingChildren( other.leading.__n5feceb66ffc86f38d952786c( leadingIndex));
              leadingIndex = leadingIndex + 1;
            }
          }
        }
        else
        {
          // This test must follow the MergedTextRun test, because a MergedTextRun is also an
          // ElementCollection and would otherwise take this branch instead of the one that copies
          // its side collections.
          collection = element as ElementCollection;
          if (collection != null)
          {
            foreach ( FlowItem item in collection)
            {
              (( IElementWriter )this).__n5feceb66ffc86f38d952786c( item.hxy());
            }
          }
          else
          {
            childList = element as ChildList;
            if (childList != null)
            {
              foreach ( FlowItem item in childList)
              {
                (( IElementWriter )this).__n5feceb66ffc86f38d952786c( item.hxy());
              }
            }
            else
            {
              flag = false;
            }
          }
        }
      }
      if (flag)
      {
        this.UpdateBounds();
        this.style =  FontStyle.Undefined;
      }
      return flag;
    }

    /// <summary>
    /// Sets hasLeading and creates leading before the type check, so both stay set even when the
    /// element is rejected and the method throws. A nested run is flattened entirely into leading:
    /// its main, trailing and leading children all become leading children here.
    /// </summary>
    internal void AddLeadingChildren( TextElement element)
    {
      this.hasLeading = true;
      if (this.leading == null)
      {
        this.leading = new ElementCollection();
      }
      if (element is TextNode)
      {
        (( IElementWriter )this.leading).__n5feceb66ffc86f38d952786c( element);
      }
      else if (element is MergedTextRun)
      {
        MergedTextRun other = (MergedTextRun) element;
        for (int index = 0; index < other.oob(); index = index + 1)
        {
          (( IElementWriter )this.leading).__n5feceb66ffc86f38d952786c( (( ElementCollection )other).__n5feceb66ffc86f38d952786c( index));
        }
        if (other.hasTrailing)
        {
          for (int index = 0; index < other.trailing.oob(); index = index + 1)
          {
            (( IElementWriter )this.leading).__n5feceb66ffc86f38d952786c( other.trailing.__n5feceb66ffc86f38d952786c( index));
          }
        }
        if (other.hasLeading)
        {
          for (int index = 0; index < other.leading.oob(); index = index + 1)
          {
            (( IElementWriter )this.leading).__n5feceb66ffc86f38d952786c( other.leading.__n5feceb66ffc86f38d952786c( index));
          }
        }
      }
      else
      {
        throw new InvalidOperationException(PdfNamedAction.b("", 5));
      }
      this.UpdateBounds();
    }

    /// <summary>
    /// Mirrors AddLeadingChildren for the trailing side: the flag and collection are set up before
    /// the type check, and a nested run's main, trailing and leading children all land in trailing.
    /// </summary>
    internal void AddTrailingChildren( TextElement element)
    {
      this.hasTrailing = true;
      if (this.trailing == null)
      {
        this.trailing = new ElementCollection();
      }
      if (element is TextNode)
      {
        (( IElementWriter )this.trailing).__n5feceb66ffc86f38d952786c( element);
      }
      else if (element is MergedTextRun)
      {
        MergedTextRun other = (MergedTextRun) element;
        for (int index = 0; index < other.oob(); index = index + 1)
        {
          (( IElementWriter )this.trailing).__n5feceb66ffc86f38d952786c( (( ElementCollection )other).__n5feceb66ffc86f38d952786c( index));
        }
        if (other.hasTrailing)
        {
          for (int index = 0; index < other.trailing.oob(); index = index + 1)
          {
            (( IElementWriter )this.trailing).__n5feceb66ffc86f38d952786c( other.trailing.__n5feceb66ffc86f38d952786c( index));
          }
        }
        if (other.hasLeading)
        {
          for (int index = 0; index < other.leading.oob(); index = index + 1)
          {
            (( IElementWriter )this.trailing).__n5feceb66ffc86f38d952786c( other.leading.__n5feceb66ffc86f38d952786c( index));
          }
        }
      }
      else
      {
        throw new InvalidOperationException(PdfNamedAction.b("", 14));
      }
      this.UpdateBounds();
    }

    /// <summary>
    /// Starts from the rectangle gua.adkv() returns after the base call, then widens it to cover
    /// side children. Leading parts may move the top up and push the sides out; trailing parts may
    /// move the bottom down and push the sides out. Neither side moves the opposite edge.
    /// </summary>
    private void UpdateBounds()
    {
      RectangleF part;

      base.__n6f4b6612125fb3a0daecd279();
      this.bounds = gua.adkv();
      if (this.hasLeading)
      {
        for (int index = 0; index < this.leading.oob(); index++)
        {
          part = this.leading.__n5feceb66ffc86f38d952786c( index).Bounds();
          if (this.bounds.Top > part.Top)
          {
            // Example: bounds with Y 10 and Height 20, plus a part with Top 4, give Height 26 and
            // Y 4, so the bottom stays at 30.
            this.bounds.Height = this.bounds.Height + (this.bounds.Top - part.Top);
            this.bounds.Y = part.Y;
          }
          if (this.bounds.Left > part.Left)
          {
            this.bounds.Width = this.bounds.Width + (this.bounds.Left - part.Left);
            this.bounds.X = part.X;
          }
          if (this.bounds.Right < part.Right)
          {
            // Left is adjusted first, so Right here already reflects any leftward growth of the
            // same part.
            this.bounds.Width = this.bounds.Width + (part.Right - this.bounds.Right);
          }
        }
      }
      if (this.hasTrailing)
      {
        for (int index = 0; index < this.trailing.oob(); index++)
        {
          part = this.trailing.__n5feceb66ffc86f38d952786c( index).Bounds();
          if (this.bounds.Bottom < part.Bottom)
          {
            // Example: a bottom of 30 and a part bottom of 36 add 6 to Height and leave Top
            // untouched.
            this.bounds.Height = this.bounds.Height + (part.Bottom - this.bounds.Bottom);
          }
          if (this.bounds.Left > part.Left)
          {
            this.bounds.Width = this.bounds.Width + (this.bounds.Left - part.Left);
            this.bounds.X = part.X;
          }
          if (this.bounds.Right < part.Right)
          {
            this.bounds.Width = this.bounds.Width + (part.Right - this.bounds.Right);
          }
        }
      }
    }

    private void ComputeStyle()
    {
      // Slots 0, 1 and 2 count characters of Regular, Bold and Italic main children. An element
      // carrying several flags counts in each slot, so the shares can sum to more than one.
      float[] shares = new float[3];
      int totalLength = 0;
      int index = 0;
      while (index < this.oob())
      {
        FontStyle elementStyle = base.__n5feceb66ffc86f38d952786c( index).Style();
        int length = base.__n5feceb66ffc86f38d952786c( index).Text().Length;
        if ((elementStyle & FontStyle.Regular) == FontStyle.Regular)
        {
          shares[0] = shares[0] + length;
        }
        if ((elementStyle & FontStyle.Bold) == FontStyle.Bold)
        {
          shares[1] = shares[1] + length;
        }
        if ((elementStyle & FontStyle.Italic) == FontStyle.Italic)
        {
          shares[2] = shares[2] + length;
        }
        totalLength = totalLength + length;
        index++;
      }
      int num = 0;
      while (num < 3)
      {
        // This is float division by the total. With no text the total is zero, every share becomes
        // NaN, no comparison below passes and the run ends up Mixed.
        shares[num] = shares[num] / totalLength;
        num++;
      }
      bool flag = false;
      num = 0;
      while (num < 3)
      {
        // Each flag whose share exceeds styleThreshold (0.7) is OR-ed onto the current style.
        // Example: 10 characters, 8 bold and 2 regular give shares 0.2 and 0.8, so only Bold is
        // set.
        if (shares[num] > styleThreshold)
        {
          if (num == 0)
          {
            this.style = this.style |  FontStyle.Regular;
            flag = true;
          }
          else if (num == 1)
          {
            this.style = this.style |  FontStyle.Bold;
            flag = true;
          }
          else if (num == 2)
          {
            this.style = this.style |  FontStyle.Italic;
            flag = true;
          }
        }
        num++;
      }
      // When no single flag covers more than 70 percent of the characters, the run is Mixed.
      if (!flag)
      {
        this.style =  FontStyle.Mixed;
      }
    }

    /// <summary>
    /// Returns the rectangle cached by UpdateBounds and shifted by the location setter; nothing is
    /// recomputed here.
    /// </summary>
    internal override RectangleF Bounds()
    {
      return this.bounds;
    }

    /// <summary>
    /// Walks the sorted fragments. current holds the last RunFragment seen, and pending holds the
    /// text gathered for the output fragment being built. added counts inserted gap characters,
    /// which are then added to that fragment's keo value. Returns an empty list when gup() is true.
    /// </summary>
    internal ArrayList BuildFragments(bool flag, RecognitionMode mode, float firstOffset, float spacing)
    {
      ArrayList result;
      ArrayList fragments;
      StringBuilder pending;
      RunFragment current;
      RunFragment previous;
      RunFragment fragment;
      LineBreak lineBreak;
      int added;
      float state;
      int index;

      result = new ArrayList();
      if (this.gup())
      {
        return result;
      }
      fragments = this.CollectFragments( flag);
      pending = new StringBuilder( this.oob());
      current = null;
      previous = null;
      added = 0;
      state = 0f;
      index = 0;
      while (index < fragments.Count)
      {
        fragment = fragments[index] as RunFragment;
        if (fragment != null)
        {
          // Only the very first item, when it is a fragment, gets a lead string computed from
          // firstOffset, prefixed to its text.
          if (index == 0)
          {
            string lead = fragment.kem(firstOffset, spacing, ref state);
            if (lead.Length > 0)
            {
              fragment.kem( string.Concat( lead, fragment.kep()));
            }
          }
          if (current != null)
          {
            pending.Append( current.kep());
            // The gap string depends on where current ends (keq plus the width of kex). It is
            // appended before the join decision, so a fragment that is closed out keeps the
            // spacing toward its successor.
            string gap = fragment.kem(current.keq() + current.kex().Width, spacing, ref state);
            added = added + gap.Length;
            if (gap.Length > 0)
            {
              pending.Append( gap);
            }
            // When fragment.kem(current) is false, current is closed out with the gathered text
            // and added to the result. When it is true, nothing is emitted and pending keeps
            // growing, so the chain is emitted later through its last member.
            if (!fragment.kem( (object) current))
            {
              current.kem( pending.ToString());
              current.kem( current.keo() + added);
              pending.Length = 0;
              added = 0;
              if (current.ker() != SuperscriptStateEnum.Regular)
              {
                current.kem( fragment.ken());
              }
              result.Add( current);
            }
          }
        }
        else
        {
          lineBreak = fragments[index] as LineBreak;
          if (lineBreak != null)
          {
            if (current != null)
            {
              pending.Append( current.kep());
              // Padding is added only in the default recognition mode. It fills the horizontal
              // space between the right edge of current's kev() and the line break's right edge
              // with spaces.
              if (mode == default(RecognitionMode))
              {
                StringBuilder padding = new StringBuilder();
                float width = lineBreak.Bounds().Right - current.kev().Right;
                float charWidth = current.kez();
                double columns = width / charWidth;
                // Example: a gap of 27 over a character width of 10 gives 2.7 columns, floor 2,
                // and since 0.7 exceeds 0.6 the count rises to 3. A gap of 25 gives 2 spaces, and
                // a gap of 5 gives 0.5 columns, below 0.6, so none.
                if (columns > 0.6f)
                {
                  int count = (int) Math.Floor(columns);
                  if (columns - count > 0.6f)
                  {
                    count = count + 1;
                  }
                  for (int i = 0; i < count; i++)
                  {
                    padding.Append(' ');
                  }
                }
                pending.Append( padding.ToString());
              }
              current.kem( pending.ToString());
              current.kem( current.keo() + added);
              if (current.ker() != SuperscriptStateEnum.Regular)
              {
                current.kem( fragment.ken());
              }
              result.Add( current);
            }
            // A line break ends the run: the trackers and buffer are cleared and the break is
            // copied to the output as is. The assignment below then leaves current null, because
            // fragment is null in this branch.
            previous = null;
            current = null;
            result.Add( lineBreak);
            pending.Length = 0;
            added = 0;
          }
        }
        // previous keeps the fragment before current so the final join after the loop can compute
        // a gap from it.
        if (current != null)
        {
          previous = current;
        }
        current = fragment;
        index++;
      }
      // The last fragment is never emitted inside the loop. If text was gathered for it, it
      // receives pending, a gap from previous and its own text, and the gap adds one to added when
      // it equals the string from PdfNamedAction.b.
      if (current != null)
      {
        if (pending.Length != 0 && previous != null)
        {
          string gap = previous.kem(current.keq() + current.kex().Width, spacing, ref state);
          if (gap == PdfNamedAction.b("", 10))
          {
            added = added + 1;
          }
          current.kem( current.keo() + added);
          current.kem( string.Concat( pending.ToString(), gap, current.kep()));
        }
        result.Add( current);
      }
      return result;
    }

    /// <summary>
    /// Builds one RunFragment per text node, tagging leading nodes Superscript, trailing nodes
    /// Subscript and main nodes Regular, and keeps main line breaks as they are; other items are
    /// skipped. The final order comes from fragmentComparer, not from the order of adding.
    /// </summary>
    private ArrayList CollectFragments(bool flag)
    {
      TextNode node;
      LineBreak lineBreak;

      ArrayList arrayList = new ArrayList();
      if (this.hasLeading)
      {
        foreach (FlowItem item in this.leading)
        {
          node = item.hxy() as TextNode;
          if (node != null)
          {
            arrayList.Add(new RunFragment( node, flag, SuperscriptStateEnum.Superscript));
          }
        }
      }
      if (this.hasTrailing)
      {
        foreach (FlowItem item in this.trailing)
        {
          node = item.hxy() as TextNode;
          if (node != null)
          {
            arrayList.Add(new RunFragment( node, flag, SuperscriptStateEnum.Subscript));
          }
        }
      }
      foreach (FlowItem item in this)
      {
        node = item.hxy() as TextNode;
        if (node != null)
        {
          arrayList.Add(new RunFragment( node, flag, SuperscriptStateEnum.Regular));
        }
        else
        {
          lineBreak = item.hxy() as LineBreak;
          if (lineBreak != null)
          {
            arrayList.Add( lineBreak);
          }
        }
      }
      arrayList.Sort( fragmentComparer);
      return arrayList;
    }

    /// <summary>
    /// Returns only side children, trailing first and then leading; main children are not included.
    /// </summary>
    internal ItemCollection Children()
    {
      ItemCollection children = new ItemCollection();
      if (this.hasTrailing)
      {
        foreach (FlowItem item in this.trailing)
        {
          children.xct( item);
        }
      }
      if (this.hasLeading)
      {
        foreach (FlowItem item in this.leading)
        {
          children.xct( item);
        }
      }
      return children;
    }

    /// <summary>
    /// Without side children the base text is returned. With them, main, trailing and leading
    /// elements are gathered and passed through ListUtil.ujc, their texts are joined in the
    /// resulting order, and Environment.NewLine is appended.
    /// </summary>
    internal override string Text()
    {
      string str;
      ArrayList arrayList;
      StringBuilder stringBuilder;
      int num;

      if (this.hasTrailing || this.hasLeading)
      {
        arrayList = new ArrayList();
        num = 0;
        while (num < this.oob())
        {
          arrayList.Add(base.__n5feceb66ffc86f38d952786c( num));
          num++;
        }
        if (this.hasTrailing)
        {
          for (num = 0; num < this.trailing.oob(); num++)
          {
            arrayList.Add(this.trailing.__n5feceb66ffc86f38d952786c( num));
          }
        }
        if (this.hasLeading)
        {
          for (num = 0; num < this.leading.oob(); num++)
          {
            arrayList.Add(this.leading.__n5feceb66ffc86f38d952786c( num));
          }
        }
        ListUtil.ujc(arrayList);
        stringBuilder = new StringBuilder();
        num = 0;
        while (num < arrayList.Count)
        {
          stringBuilder.Append((( TextElement) arrayList[num]).Text());
          num++;
        }
        stringBuilder.Append(Environment.NewLine);
        str = stringBuilder.ToString();
      }
      else
      {
        str = base.Text();
      }
      return str;
    }

    /// <summary>
    /// ComputeStyle runs only when style holds the enum's default value, and its result is kept
    /// until an add through the bool override resets it.
    /// </summary>
    internal override  FontStyle Style()
    {
      if (this.style == default(FontStyle))
      {
        this.ComputeStyle();
      }
      return this.style;
    }

    /// <summary>
    /// Prefers the base location when there are main children, then the first trailing element,
    /// then the first leading one; a run with none of these throws InvalidOperationException.
    /// </summary>
    internal override PointF Location()
    {
      if (this.oob() != 0)
      {
        return base.__nd4735e3a265e16eee03f5971();
      }
      if (this.hasTrailing)
      {
        return this.trailing.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
      }
      if (this.hasLeading)
      {
        return this.leading.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
      }
      throw new InvalidOperationException(PdfNamedAction.b("", 13));
    }

    /// <summary>
    /// Moves the run so the base location lands on location. The offset is applied through onz to
    /// the main children and each present side, and the cached bounds are shifted by the same
    /// amount instead of rebuilt. Example: a base location of (5, 8) moved to (12, 8) shifts
    /// everything by (7, 0).
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c( PointF location)
    {
      PointF pointF;
      PointF pointF1;
      PointF offset;

      float x = location.X;
      pointF = base.__nd4735e3a265e16eee03f5971();
      float x1 = x - pointF.X;
      float y = location.Y;
      pointF1 = base.__nd4735e3a265e16eee03f5971();
      offset = new PointF(x1, y - pointF1.Y);
      this.onz( offset);
      if (this.hasTrailing)
      {
        this.trailing.onz( offset);
      }
      if (this.hasLeading)
      {
        this.leading.onz( offset);
      }
      this.bounds.X = this.bounds.X + offset.X;
      this.bounds.Y = this.bounds.Y + offset.Y;
    }

    internal bool HasTrailing()
    {
      return this.hasTrailing;
    }

    internal bool HasLeading()
    {
      return this.hasLeading;
    }

    /// <summary>
    /// Sets the 70 percent threshold used by ComputeStyle and the comparer that orders fragments in
    /// CollectFragments.
    /// </summary>
    static MergedTextRun()
    {
      styleThreshold = 0.7f;
      fragmentComparer = RunFragment.kem();
    }

    private static float styleThreshold;
    private static IComparer fragmentComparer;
    /// <summary>
    /// Base rectangle widened by side children, kept by UpdateBounds and shifted by the location
    /// setter.
    /// </summary>
    private RectangleF bounds;
    private ElementCollection trailing;
    private ElementCollection leading;
    private FontStyle style;
    /// <summary>
    /// Set to true when a side collection is first used; no method here clears it.
    /// </summary>
    private bool hasTrailing;
    private bool hasLeading;
  }
