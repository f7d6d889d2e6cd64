/*
 * Turns the container's child elements into a tree of LayoutBox and LayoutNode objects, laid out
 * along one axis: left to right when flow is enabled, otherwise top to bottom. BuildLayout first
 * merges aligned neighbours, then sorts entries along the axis. It walks them in order, inserting
 * spacer nodes into gaps and wrapping or nesting each entry. ProcessEntry keeps the last box it
 * built in PreviousBox, so later overlapping sections can be folded into it. Every flow or stack
 * decision reads the same isFlowEnabled flag.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ColumnFlowLayout : ElementContainer
{
   private bool isFlowEnabled;

   private ElementCollection2 elements;

   /// <summary>
   /// The flag is fixed here and picks the axis for every later step. The elements field is not set
   /// here and stays null until ReplaceElements is called.
   /// </summary>
   internal ColumnFlowLayout(bool isFlowEnabled)
   {
      this.isFlowEnabled = isFlowEnabled;
   }

   internal LayoutBox BuildLayout()
   {
      Prepare();
      // The root node gets the opposite flag from the child nodes built by CreateNode further
      // down.
      LayoutNode root = CreateNode(Bounds(), !IsFlowEnabled());
      LayoutBox layoutBox = new LayoutBox(root);
      // Merging must come before sorting, so that merged neighbours are already folded into their
      // container before the walk.
      MergeAlignedEntries();
      RectangleF previousBounds = RectangleF.Empty;
      ElementCollection entries;
      if (IsFlowEnabled())
      {
         entries = SortEntries(PageElementSortDimensionEnum.Left, false);
      }
      else
      {
         entries = SortEntries(PageElementSortDimensionEnum.Top, false);
      }
      foreach (ElementEntry entry in entries)
      {
         // Example in flow mode: if the previous element ends at Right=100 and this one starts at
         // Left=120, then gap is 20. A spacer 20 wide is added at X=100, spanning the container's
         // full height.
         if (previousBounds != RectangleF.Empty)
         {
            float gap;
            if (IsFlowEnabled())
            {
               gap = entry.Element().Bounds().Left - previousBounds.Right;
            }
            else
            {
               gap = entry.Element().Bounds().Top - previousBounds.Bottom;
            }
            if (gap > 0f)
            {
               RectangleF gapBounds;
               if (IsFlowEnabled())
               {
                  gapBounds = new RectangleF(previousBounds.Right, Bounds().Top, gap, Bounds().Height);
               }
               else
               {
                  gapBounds = new RectangleF(Bounds().Left, previousBounds.Bottom, Bounds().Width, gap);
               }
               LayoutNode gapNode = CreateNode(gapBounds, IsFlowEnabled());
               gapNode.SetIsSpacer(true);
               gapNode.SetHasBorder(false);
               LayoutBox gapBox = new LayoutBox(gapNode);
               root.AddChild(gapNode);
               layoutBox.Add(gapBox);
            }
         }
         previousBounds = entry.Element().Bounds();
         if (entry.Element() is LayoutBox)
         {
            LayoutBox box = (LayoutBox)entry.Element();
            // A box at the same depth as root is first given a wrapper node, which attaches it one
            // level below root. Otherwise its own node is attached to root directly.
            if (root.Depth() == box.Node().Depth())
            {
               layoutBox.Add(WrapBox(box, root));
            }
            else
            {
               layoutBox.Add(box);
               root.AddChild(box.Node());
            }
         }
         else
         {
            ProcessEntry(entry, layoutBox, root);
         }
      }
      layoutBox.SetMargins(Margins());
      return layoutBox;
   }

   /// <summary>
   /// Builds a borderless node with the inner box's bounds and attaches it under the parent. The
   /// inner box's node goes under that new node, so the result is parent, then wrapper, then inner.
   /// </summary>
   private LayoutBox WrapBox(LayoutBox inner, LayoutNode parent)
   {
      LayoutNode node = CreateNode(inner.Bounds(), IsFlowEnabled());
      node.SetHasBorder(false);
      LayoutBox wrapper = new LayoutBox(node);
      parent.AddChild(node);
      wrapper.Add(inner);
      node.AddChild(inner.Node());
      return wrapper;
   }

   /// <summary>
   /// For each entry that is not already a LayoutBox, finds neighbours along the flow axis and
   /// keeps only those SelectAligned accepts. If the entry is an ElementContainer, it takes in
   /// their elements and marks them as merged. Entries that are not containers are left alone, even
   /// when aligned neighbours exist.
   /// </summary>
   private void MergeAlignedEntries()
   {
      foreach (ElementEntry entry in this)
      {
         if (entry.Element() is LayoutBox)
         {
            continue;
         }
         ElementCollection neighbours;
         if (IsFlowEnabled())
         {
            neighbours = CollectHorizontalNeighbours(entry, 0.5f, 0f);
         }
         else
         {
            neighbours = CollectVerticalNeighbours(entry, 0f, 0.5f);
         }
         neighbours.Retain(SelectAligned(entry, IsFlowEnabled(), neighbours));
         if (neighbours.IsEmpty())
         {
            continue;
         }
         ElementContainer container = entry.Element() as ElementContainer;
         if (container == null)
         {
            continue;
         }
         foreach (ElementEntry neighbour in neighbours)
         {
            container.Add(neighbour.Element());
            neighbour.MarkMerged();
         }
      }
   }

   /// <summary>
   /// Returns a new collection holding only the candidates that LayoutMetrics finds aligned with
   /// the entry on the given axis. It may be empty.
   /// </summary>
   private static ElementCollection SelectAligned(ElementEntry entry, bool horizontal, ElementCollection candidates)
   {
      ElementCollection aligned = new ElementCollection();
      foreach (ElementEntry candidate in candidates)
      {
         bool isAligned;
         if (horizontal)
         {
            isAligned = LayoutMetrics.IsAlignedHorizontally(candidate.Element(), entry.Element());
         }
         else
         {
            isAligned = LayoutMetrics.IsAlignedVertically(candidate.Element(), entry.Element());
         }
         if (isAligned)
         {
            aligned.Add(candidate);
         }
      }
      return aligned;
   }

   /// <summary>
   /// RectangleF is a value type, so only this copy changes. Example in flow mode: a container of
   /// (0,0,500,800) and bounds of (50,100,200,30) give (50,0,200,800). In stack mode, width and X
   /// are taken from the container instead.
   /// </summary>
   private RectangleF StretchToContainer(RectangleF bounds)
   {
      if (IsFlowEnabled())
      {
         bounds.Height = Bounds().Height;
         bounds.Location = new PointF(bounds.Location.X, Bounds().Location.Y);
      }
      else
      {
         bounds.Width = Bounds().Width;
         bounds.Location = new PointF(Bounds().Location.X, bounds.Location.Y);
      }
      return bounds;
   }

   private void ProcessSection(ContainerSection section, ElementContainer target)
   {
      // Splits the section, builds columns over the pieces, and arranges them before moving each
      // resulting element into the target.
      ArrayList sections = ItemFactory.CreateSections(section, false);
      ElementCollection2 items = new ElementCollection2();
      foreach (ContainerSection item in sections)
      {
         ((ElementContainer)items).Add(item);
      }
      ColumnBuilder builder = new ColumnBuilder(items);
      items.SetColumns(builder.Build());
      FlowHelper.Arrange(items);
      foreach (ElementEntry entry in items)
      {
         target.Add(entry.Element());
      }
   }

   private static float HorizontalOverlap(RectangleF first, RectangleF second)
   {
      // Moves the second rectangle onto the first's vertical range, so that only horizontal
      // overlap counts. For example, x ranges 0–100 and 80–200 give 20. Disjoint ranges give an
      // empty intersection with Width 0.
      return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
   }

   private void ProcessEntry(ElementEntry entry, LayoutBox parentBox, LayoutNode parentNode)
   {
      // A section that overlaps the previously built box by more than 1 unit horizontally has its
      // children added to that box. No new node is created for it.
      if (PreviousBox != null && entry.Element() is ContainerSection)
      {
         float overlap = HorizontalOverlap(PreviousBox.Bounds(), entry.Element().Bounds());
         if (overlap > 1f)
         {
            foreach (ElementEntry child in entry.Element())
            {
               PreviousBox.Add(child.Element());
            }
            return;
         }
      }
      RectangleF bounds = StretchToContainer(entry.Element().Bounds());
      LayoutNode node = CreateNode(bounds, IsFlowEnabled());
      node.SetHasBorder(false);
      LayoutBox box = new LayoutBox(node);
      parentNode.AddChild(node);
      if (entry.Element() is ContainerSection)
      {
         ProcessSection((ContainerSection)entry.Element(), box);
      }
      else if (entry.Element() is ColumnFlowLayout)
      {
         // A nested ColumnFlowLayout is rebuilt as a flow-enabled layout with the same margins.
         // Its section children are split into columns, and its other children are copied over as
         // they are.
         ColumnFlowLayout nested = new ColumnFlowLayout(true);
         nested.SetMargins(entry.Element().Margins());
         foreach (ElementEntry child in entry.Element())
         {
            ContainerSection section = child.Element() as ContainerSection;
            if (section != null)
            {
               ProcessSection(section, nested);
            }
            else
            {
               nested.Add(child.Element());
            }
            box.Add(nested);
         }
      }
      else
      {
         box.Add(entry.Element());
      }
      parentBox.Add(box);
      // Remembering this box lets the overlap check above merge later sections into it.
      PreviousBox = box;
   }

   private static LayoutNode CreateNode(RectangleF bounds, bool flag)
   {
      // The four sides from RectangleSplitter are passed to LayoutNode in index order 3, 0, 1, 2.
      Segment[] sides = new RectangleSplitter(bounds).Sides();
      return new LayoutNode(sides[3], sides[0], sides[1], sides[2], flag);
   }

   internal bool IsFlowEnabled()
   {
      return isFlowEnabled;
   }

   internal override void Render(RenderContext context)
   {
      base.Render(context);
      RenderHelper.DrawOutline(context, Bounds(), RenderHelper.ColumnPen);
   }

   /// <summary>
   /// Always false when flow is off. Otherwise true as soon as any element has an aspect ratio
   /// below 1.3. An empty container gives false.
   /// </summary>
   internal bool HasWideItems()
   {
      bool result = false;
      if (!IsFlowEnabled())
      {
         return result;
      }
      foreach (ElementEntry entry in this)
      {
         if (LayoutMetrics.AspectRatio(entry.Element()) < 1.3f)
         {
            result = true;
            break;
         }
      }
      return result;
   }

   /// <summary>
   /// Always false when flow is off. Otherwise true unless some element's aspect ratio is above
   /// 1.3, so an empty container gives true. A ratio of exactly 1.3 counts as narrow here and also
   /// passes HasWideItems.
   /// </summary>
   internal bool AllNarrow()
   {
      if (!IsFlowEnabled())
      {
         return false;
      }
      bool result = true;
      foreach (ElementEntry entry in this)
      {
         if (LayoutMetrics.AspectRatio(entry.Element()) > 1.3f)
         {
            result = false;
            break;
         }
      }
      return result;
   }

   internal ElementCollection2 Elements()
   {
      return elements;
   }

   internal void ReplaceElements(ElementCollection2 value)
   {
      elements = value;
   }
}
