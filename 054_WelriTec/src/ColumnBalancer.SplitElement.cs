using System;
using System.Collections.Generic;
using System.Text;

internal partial class ColumnBalancer : LayoutBase
{
  protected virtual void SplitElement(LayoutBase element)
  {
    if (element.CurrentBlock().IsMarked)
    {
      this.eip = global::LayoutState.Breaked;
      return;
    }
    this.RelayoutSections(element);
    bool movedToNextFrame = this.MoveNextFrame();
#if WELRITEC_UNSETTLED_PARAGRAPH_LAYOUT_FLAG // the paragraph flag ParagraphLayoutInfo.IsSuppressed reads (Paragraph.IsContextualSpacing, ParagraphLayoutInfo.2:75) is held nowhere (twins of this statement ColumnBalancer.8:42 pau(), DocumentLayouter2.7:36 ipk(); no body); the two-column line move is not done
    if (this.eje().GetLayoutItems().Count > 1 && this.eje().GetSection().Columns.Count == 2 && element.GetOwner() is ChildWindow && (element.GetOwner() as ChildWindow).Parent is WelriTec.Documents.Paragraph && (((LayoutElement2) element.GetOwner()).GetLayoutInfo() as ParagraphLayoutInfo).IsSuppressed)
    {
      LayoutBlock previousBlock = this.eje().GetLayoutItems()[this.eje().GetLayoutItems().Count - 2].FindEnclosingSection();
      if (previousBlock != null)
      {
        int count = previousBlock.Children().Count;
        LayoutBlock lastBlock = previousBlock.Children()[count - 1];
        WelriTec.Documents.Paragraph paragraph = (element.GetOwner() as ChildWindow).Parent as WelriTec.Documents.Paragraph;
        WelriTec.Documents.Paragraph lastParagraph = null;
        if (lastBlock.Owner() is WelriTec.Documents.Paragraph)
          lastParagraph = lastBlock.Owner() as WelriTec.Documents.Paragraph;
        else if (lastBlock.Owner() is ChildWindow)
          lastParagraph = (lastBlock.Owner() as ChildWindow).Parent as WelriTec.Documents.Paragraph;
        if (lastParagraph != null && lastParagraph == paragraph && lastBlock.Bounds().Width > 1f && lastBlock.Bounds().Height > 1f && !lastBlock.EndsWithBreak())
        {
          WelriTec.Section section = null;
          if (previousBlock.Owner() is WelriTec.Section)
            section = previousBlock.Owner() as WelriTec.Section;
          else if (previousBlock.Owner() is ChildWindow)
            section = (previousBlock.Owner() as ChildWindow).Parent as WelriTec.Section;
          int currentCount = element.CurrentBlock().Children().Count;
          int lastCount = lastBlock.Children().Count;
          if (currentCount == 1 || lastCount == 1)
          {
            LayoutElement2 movedItem = lastBlock.Owner();
            if (lastBlock.Children().Count >= 3)
            {
              movedItem = lastBlock.Children()[lastBlock.Children().Count - 1].Owner();
              lastBlock.Children().RemoveAt(lastBlock.Children().Count - 1);
              ChildWindow window = new ChildWindow((IIndexedCollection) section, movedItem, section.LayoutItems.IndexOf(lastParagraph));
              System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(this.PageBounds.Bounds().Location, element.Area().GetClientArea().Size);
              this.eir = window;
              this.childArea = window;
              this.SetCurrentIndex(0);
              this.eip = global::LayoutState.Unknown;
              this.PageBounds = null;
              this.Relayout(bounds);
              return;
            }
            float height = element.CurrentBlock().Bounds().Height + lastBlock.Bounds().Height;
            if (height < element.Area().GetClientArea().Height)
            {
              previousBlock.Children().RemoveAt(count - 1);
              this.AttachFloatingObjects(lastBlock, false);
              count = previousBlock.Children().Count;
              List<LayoutBlock> keptBlocks = new List<LayoutBlock>();
              float keptHeight = 0.0f;
              for (int index = count - 1; index >= 0; --index)
              {
                LayoutBlock candidate = previousBlock.Children()[index];
                ParagraphLayoutInfo info = candidate.Owner().GetLayoutInfo() as ParagraphLayoutInfo;
                if (info == null || !info.IsKeepWithNext())
                  break;
                keptBlocks.Add(candidate);
                keptHeight += candidate.Bounds().Height;
              }
              if (keptBlocks.Count > 0 && height + keptHeight < element.Area().GetClientArea().Height)
              {
                LayoutBlock firstKept = keptBlocks[keptBlocks.Count - 1];
                if (firstKept.Owner() is WelriTec.Documents.Paragraph)
                  lastParagraph = firstKept.Owner() as WelriTec.Documents.Paragraph;
                else if (firstKept.Owner() is ChildWindow)
                  lastParagraph = (firstKept.Owner() as ChildWindow).Parent as WelriTec.Documents.Paragraph;
                else
                  lastParagraph = null;
                movedItem = firstKept.Owner();
                foreach (LayoutBlock keptBlock in keptBlocks)
                {
                  previousBlock.Children().Remove(keptBlock);
                  this.AttachFloatingObjects(keptBlock, false);
                }
                height += keptHeight;
              }
              keptBlocks.Clear();
              if (height < element.Area().GetClientArea().Height)
              {
                ChildWindow window = new ChildWindow((IIndexedCollection) section, movedItem, section.LayoutItems.IndexOf(lastParagraph));
                (movedItem.GetLayoutInfo() as ParagraphLayoutInfo).SetSplit(true);
                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(this.PageBounds.Bounds().Location, element.Area().GetClientArea().Size);
                this.eir = window;
                this.childArea = window;
                this.SetCurrentIndex(0);
                this.eip = global::LayoutState.Unknown;
                this.PageBounds = null;
                this.Relayout(bounds);
                return;
              }
            }
          }
        }
      }
    }
#endif
    if (this.Document is ChildWindow && (this.Document as ChildWindow).Parent is WelriTec.TableCell && !movedToNextFrame)
      this.childArea = null;
#if WELRITEC_UNSETTLED_LAYOUTDATA_BREAK_FLAGS // the first of the two layout-data flags is held nowhere (twins ColumnBalancer.5.2:139 k5, BodyLayouter.5:30 k7, FrameLayoutEngine.5:166 k5, BodyLayoutPass.9:194 CanBreakField, DocumentLayouter2.7:127, ColumnBalancer.8:152; no body, no built setter): taken as not set
    if (element.ejc().IsBreakable() && this.BuildFieldTextRange != null)
    {
      this.PageBounds.Label = Spire.CompoundFile.Doc.ClipboardData.GetString("", 18);
      this.CreateLayoutArea(this.BuildFieldTextRange);
      this.eip = global::LayoutState.Splitted;
      return;
    }
#endif
    if (element.ejc().IsSplittable() && !this.IsBreakInCell((LayoutElement2) element.GetOwner()) && (element.GetOwner() is WelriTec.Break || element.GetOwner() is WelriTec.Table))
    {
      if (this.BuildFieldTextRange == null)
        this.childArea = new ChildWindow(this.Document, (LayoutElement2) element.GetOwner(), this.Document.Count - 1);
      else
        this.CreateLayoutArea(this.BuildFieldTextRange);
      if (this.BuildFieldTextRange != null && (this.BuildFieldTextRange as WelriTec.DocumentObject).PreviousSibling is WelriTec.Table)
      {
        this.eip = global::LayoutState.Splitted;
        return;
      }
      this.eip = global::LayoutState.Breaked;
      return;
    }
    if (this.BuildFieldTextRange is WelriTec.Documents.Paragraph && this.IsFloatingFrameParagraph(this.BuildFieldTextRange as WelriTec.Documents.Paragraph))
    {
      System.Drawing.RectangleF frameBounds = this.CalculateBounds((this.BuildFieldTextRange as WelriTec.Documents.Paragraph), this.LayoutMetrics.GetClientBounds());
      if (this.ExceedsPageBounds(frameBounds) && !this.eje().IsRunning)
      {
        (this.LayoutContext as SectionLayouter).ClipBounds = new System.Drawing.RectangleF();
        this.CreateLayoutArea(this.BuildFieldTextRange);
        this.eip = global::LayoutState.Splitted;
      }
      return;
    }
    if (!this.hub)
      this.hub = true;
  }

  private bool ExceedsPageBounds(System.Drawing.RectangleF bounds)
  {
    if (System.Math.Round((double) bounds.Height, 2) > System.Math.Round((double) this.LayoutMetrics.GetClientBounds().Height, 2))
      return System.Math.Round((double) bounds.Bottom, 2) > System.Math.Round((double) this.LayoutMetrics.GetClientBounds().Bottom, 2);
    return false;
  }

  private void UpdateBreakState(LayoutBase element, ParagraphLayoutInfo info)
  {
    if (info == null || !info.IsSplit())
      return;
    info.SetSplit(false);
    if (element.CurrentBlock() != null)
      element.CurrentBlock().IsVisible = true;
  }

  protected virtual void LayoutRemainder(LayoutBase element)
  {
    this.IsOverflowing = element.eiv();
    ParagraphLayoutInfo info = this.eio() as ParagraphLayoutInfo;
    if (info != null)
    {
      if (info.IndentOffset > 0f)
        info.ResetSplitOffset();
      if (info.IsSplit() && element.CurrentBlock().Bounds().Width > 0f)
        this.UpdateBreakState(element, info);
    }
    if (element.CurrentBlock().Owner() is WelriTec.Documents.Paragraph && element.CurrentBlock().Bounds().Height == 0f && this.PageBounds.Children().Count > 0)
    {
      System.Drawing.RectangleF currentBounds = element.CurrentBlock().Bounds();
      LayoutBlock lastChild = this.PageBounds.Children()[this.PageBounds.Children().Count - 1];
      if (currentBounds.Top > lastChild.Bounds().Bottom)
      {
        LayoutBlock currentBlock = element.CurrentBlock();
        currentBlock.Bounds(new System.Drawing.RectangleF(new System.Drawing.PointF(element.CurrentBlock().Bounds().X, lastChild.Bounds().Bottom), new System.Drawing.SizeF()));
      }
    }
    this.RelayoutSections(element);
    this.CreateLayoutArea((LayoutElement2) element.eja());
    this.eip = global::LayoutState.Splitted;
  }

  protected virtual void FindSplitPosition(LayoutBase element)
  {
    this.RelayoutSections(element);
    LayoutBlock lastPage = this.PageBounds.Children()[this.PageBounds.Children().Count - 1];
    if (lastPage != null && lastPage.Children().Count > 0)
    {
      LayoutBlock lastBlock = lastPage.Children()[lastPage.Children().Count - 1];
      if (lastBlock != null)
      {
        LayoutElement2 item = lastBlock.Owner();
        if (item is WelriTec.Fields.DocPicture && (item as WelriTec.Fields.DocPicture).ShapeInfo != null && (item as WelriTec.Fields.DocPicture).ShapeInfo.ParentContainer != null)
          item = (item as WelriTec.Fields.DocPicture).ShapeInfo.ParentContainer as LayoutElement2;
        else if (item is WelriTec.Table && (item as WelriTec.Table).IsTextBox && (item as WelriTec.Table).TextBox != null)
          item = (item as WelriTec.Table).TextBox as LayoutElement2;
        for (int index = 0; index < this.Document.Count; ++index)
        {
          if (this.Document[index] == item)
          {
            this.hty = index;
            break;
          }
        }
      }
    }
    this.MoveNextFrame();
    if (this.BuildFieldTextRange != null)
    {
      this.CreateLayoutArea(this.BuildFieldTextRange);
      this.eip = global::LayoutState.Splitted;
      return;
    }
    this.eip = global::LayoutState.Breaked;
  }
}
