using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class LayoutContainer2 : IPairAccessor
{
   private bool lineBreaksSuppressed;

   private bool isPinned;

   private bool isWrapping;

   private bool verticalText;

   private bool isCollapsed;

   private bool isFloating;

   private bool isReversed;

   private bool avoidBreakingLines;

   private bool isClipped;

   private bool isStretched;

   private bool isBorderless;

   private bool isSelected;

   private ChildrenLayoutDirection direction;

   private FrameSpacing leadingSpacer;

   private FrameSpacing trailingSpacer;

   private bool isFocused;

   private bool isEnabled;

   internal bool isLocked;

   private bool isBreakBefore;

   private bool isBreakAfter;

   private float padding;

   private bool isKeepTogether;

#if WELRITEC_LAYOUTITEM2_CHILDREN // the child list of the LayoutItem rendering (055 LayoutItem2, out: reached by nothing built); nothing built fills or reads it
   private List<LayoutItem2> children;
#endif

   private bool isInvalidated;

   private bool isMeasured;

   private bool isRecalculated;

   private bool isArranged;

   private bool isAutoSize = true;

   private bool isExpanded = true;

   private double minimumSize = double.MinValue;

   public LayoutContainer2()
   {
      isWrapping = true;
   }

   public LayoutContainer2(ChildrenLayoutDirection A_0)
   {
      direction = A_0;
   }

   public bool IsMeasured
   {
      get
      {
         return isMeasured;
      }

      set
      {
         isMeasured = value;
      }
   }

   public bool IsArranged
   {
      get
      {
         return isArranged;
      }

      set
      {
         isArranged = value;
      }
   }

   public bool IsLocked
   {
      get
      {
         return isLocked;
      }

      set
      {
         isLocked = value;
      }
   }

   public bool noLineBreaks
   {
      get
      {
         return lineBreaksSuppressed;
      }

      set
      {
         lineBreaksSuppressed = value;
      }
   }

   public bool IsWrapping
   {
      get
      {
         return isWrapping;
      }

      set
      {
         isWrapping = value;
      }
   }

   public bool IsCollapsed
   {
      get
      {
         return isCollapsed;
      }

      set
      {
         isCollapsed = value;
      }
   }

   public bool verticalParagraphText
   {
      get
      {
         return verticalText;
      }

      set
      {
         verticalText = value;
      }
   }

   public bool IsFloating
   {
      get
      {
         return isFloating;
      }

      set
      {
         isFloating = value;
      }
   }

   public bool IsReversed
   {
      get
      {
         return isReversed;
      }

      set
      {
         isReversed = value;
      }
   }

   public bool avoidBreakingUnderlineAndStrikethrough
   {
      get
      {
         return avoidBreakingLines;
      }

      set
      {
         avoidBreakingLines = value;
      }
   }

   public bool IsAutoSize
   {
      get
      {
         return isAutoSize;
      }

      set
      {
         isAutoSize = value;
      }
   }

   public bool IsClipped
   {
      get
      {
         return isClipped;
      }

      set
      {
         isClipped = value;
      }
   }

   public bool IsStretched
   {
      get
      {
         return isStretched;
      }

      set
      {
         isStretched = value;
      }
   }

   public bool IsBorderless
   {
      get
      {
         return isBorderless;
      }

      set
      {
         isBorderless = value;
      }
   }

   public bool IsPinned
   {
      get
      {
         return isPinned;
      }

      set
      {
         isPinned = value;
      }
   }

   public bool IsSelected
   {
      get
      {
         return isSelected;
      }

      set
      {
         isSelected = value;
      }
   }

   public ChildrenLayoutDirection Direction
   {
      get
      {
         return direction;
      }
   }

   public bool IsFocused
   {
      get
      {
         return isFocused;
      }

      set
      {
         isFocused = value;
      }
   }

   public bool IsExpanded
   {
      get
      {
         return isExpanded;
      }

      set
      {
         isExpanded = value;
      }
   }

   public bool IsEnabled
   {
      get
      {
         return isEnabled;
      }

      set
      {
         isEnabled = value;
      }
   }

   public double MinimumSize
   {
      get
      {
         return minimumSize;
      }

      set
      {
         minimumSize = value;
      }
   }

   public FrameSpacing LeadingSpacer
   {
      get
      {
         if (leadingSpacer == null)
         {
            leadingSpacer = new FrameSpacing();
         }

         return leadingSpacer;
      }
   }

   public FrameSpacing TrailingSpacer
   {
      get
      {
         if (trailingSpacer == null)
         {
            trailingSpacer = new FrameSpacing();
         }

         return trailingSpacer;
      }
   }

   public bool IsRecalculated
   {
      get
      {
         return isRecalculated;
      }

      set
      {
         isRecalculated = value;
      }
   }

   public bool IsInvalidated
   {
      get
      {
         return isInvalidated;
      }

      set
      {
         isInvalidated = value;
      }
   }

   internal bool IsBreakBefore
   {
      get
      {
         return isBreakBefore;
      }

      set
      {
         isBreakBefore = value;
      }
   }

   internal bool IsBreakAfter
   {
      get
      {
         return isBreakAfter;
      }

      set
      {
         isBreakAfter = value;
      }
   }

   internal float Padding
   {
      get
      {
         return padding;
      }

      set
      {
         padding = value;
      }
   }

   internal bool IsKeepTogether
   {
      get
      {
         return isKeepTogether;
      }

      set
      {
         isKeepTogether = value;
      }
   }

#if WELRITEC_LAYOUTITEM2_CHILDREN
   internal List<LayoutItem2> Children
   {
      get
      {
         if (children == null)
         {
            children = new List<LayoutItem2>();
         }

         return children;
      }
   }

   internal bool HasPositiveFirstChild()
   {
      if (Children.Count > 0)
      {
         return Children[0].zyz() > 0f;
      }

      return false;
   }
#endif
}
