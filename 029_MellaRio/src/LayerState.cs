#region Using directives

using System;
using System.Runtime.CompilerServices;

#endregion

internal class LayerState
{
#if MELLARIO_LAYOUTWRITER_UNUSED // never set or read by any file; LayoutWriter.cs (its type, built by nothing) is out
    internal LayoutWriter ParentLayer;
#endif

    private byte flags;

    private bool dirty;

    private bool cached;

    private bool ready;

    private int cachedIndex;

    private int cachedOffset;

    private int cachedScale;

    private int cachedDepth;

    private int left;

    private int top;

    private int right;

    private int bottom;

    private int offsetX;

    private int offsetY;

    private int width;

    private int height;

    protected internal bool Primary = true;

    protected internal bool Secondary = true;

    private ConstructMode linkTarget;

    private Worksheet2 context;

    private StyleSource2 bindingTracker;

    private Animator animator;

    protected int Index = -1;

    protected bool Enabled = true;

    protected FontFormat Content;

    protected CellStyle3 Handler;

    protected internal bool Queued = true;

    internal bool Visible;

    private bool updated = true;

    private Insets style;

    private StyleFormat subscription;

    internal void ResetLoaded(object A_0)
    {
        updated = false;
    }

    [SpecialName]
    public bool IsFrozen()
    {
        return (flags & 16) != 0;
    }

    [SpecialName]
    public void IsFrozen(bool A_0)
    {
        if (A_0)
        {
            flags |= 16;
            return;
        }
        flags &= 239;
    }

    [SpecialName]
    public bool IsLocked()
    {
        return IsLockedFlag();
    }

    [SpecialName]
    public void IsLocked(bool A_0)
    {
        SetLockedFlag(A_0);
    }

    [SpecialName]
    public bool IsHidden()
    {
        return IsHiddenFlag();
    }

    [SpecialName]
    public void IsHidden(bool A_0)
    {
        SetHiddenFlag(A_0);
    }

    [SpecialName]
    internal bool IsLockedFlag()
    {
        return (flags & 1) != 0;
    }

    [SpecialName]
    internal void SetLockedFlag(bool A_0)
    {
        if (A_0)
        {
            flags |= 1;
            return;
        }
        flags &= 254;
    }

    [SpecialName]
    internal bool IsHiddenFlag()
    {
        return (flags & 2) != 0;
    }

    [SpecialName]
    internal void SetHiddenFlag(bool A_0)
    {
        if (A_0)
        {
            flags |= 2;
            return;
        }
        flags &= 253;
    }

    [SpecialName]
    internal bool IsSelected()
    {
        return (flags & 4) != 0;
    }

    [SpecialName]
    internal void SetSelected(bool A_0)
    {
        if (A_0)
        {
            flags |= 4;
            return;
        }
        flags &= 251;
    }

    [SpecialName]
    internal bool IsExpanded()
    {
        return (flags & 8) != 0;
    }

    [SpecialName]
    internal void SetExpanded(bool A_0)
    {
        if (A_0)
        {
            flags |= 8;
            return;
        }
        flags &= 247;
    }

    [SpecialName]
    internal Worksheet2 GetContext()
    {
        return context;
    }

    internal LayerState(Worksheet2 A_0)
      : base()
    {
        context = A_0;
    }

    [SpecialName]
    internal ConstructMode GetLinkTarget()
    {
        return linkTarget;
    }

    [SpecialName]
    internal void SetLinkTarget(ConstructMode A_0)
    {
        linkTarget = A_0;
    }

    /// <summary>
    /// Restores the default offsets and size without touching the updated, dirty or lock state.
    /// </summary>
    internal void ResetLayout()
    {
        offsetX = 365;
        offsetY = 213;
        width = 3270;
        height = 3574;
    }

    [SpecialName]
    public StyleSource2 GetBindingTracker()
    {
        if (bindingTracker == null)
        {
            // Building the tracker can clear the updated flag as a side effect, so the flag is
            // saved here and restored afterwards; creating a helper on demand must not count as a
            // change.
            bool wasUpdated = updated;
            bindingTracker = new StyleSource2(context, this);
            if (this is AttributeSet)
            {
                bindingTracker.Visible = false;
            }
            updated = wasUpdated;
        }
        return bindingTracker;
    }

    internal StyleSource2 PeekBindingTracker()
    {
        return bindingTracker;
    }

    /// <summary>
    /// The new tracker is bound back to this object, and the object is marked not updated even when
    /// the tracker is null.
    /// </summary>
    internal void SetBindingTracker(StyleSource2 A_0)
    {
        bindingTracker = A_0;
        if (A_0 != null)
        {
            A_0.CurrValue = this;
        }
        updated = false;
    }

    [SpecialName]
    public Animator GetAnimator()
    {
        if (animator == null)
        {
            // The updated flag is saved and restored around creation for the same reason as in
            // GetBindingTracker: lazy creation alone must not mark the object changed.
            bool wasUpdated = updated;
            animator = new Animator(context, this);
            if (this is AttributeSet)
            {
                animator.muq(LockState.Locked);
            }
            updated = wasUpdated;
        }
        return animator;
    }

    internal Animator PeekAnimator()
    {
        return animator;
    }

    /// <summary>
    /// The animator's owner is set to this object, and the object is marked not updated.
    /// </summary>
    internal void SetAnimator(Animator A_0)
    {
        animator = A_0;
        if (A_0 != null)
        {
            animator.mug = this;
        }
        updated = false;
    }

    [SpecialName]
    public virtual FontFormat GetContent()
    {
        return BuildContent();
    }

    [SpecialName]
    public virtual FontFormat BuildContent()
    {
        // Content is created once. Its size is set to 10 first and then overwritten by whichever
        // source applies below.
        if (Content == null)
        {
            Content = new FontFormat(context.Document().Sheets(), null, true);
            Content.SetSize(10.0);
            // With an index, font and column bounds come from the workbook entry for that index;
            // the bounds are cloned so this object never shares the workbook's instance.
            if (Index != -1)
            {
                FontFormat source = GetContext().Document().FontAtRecordIndex(Index);
                Content.CopyFrom(source);
                Content.formatData.IsThemeBased = true;
                ColumnBounds bounds = GetContext().FindBounds(Index);
                if (bounds != null)
                {
                    ColumnBounds copy = new ColumnBounds(bounds.host, 0, false);
                    copy.CopyFrom(bounds);
                    Content.Tag(copy);
                }
            }
            else if (context.Document().rdq().aczl() && this is TextBoxFormat)
            {
                TextBoxFormat.ApplyDefaultFormat(context, Content, ((TextBoxFormat)this).abgn == null);
            }
            else
            {
                // Without an index, settings come from the filter's content, and a default 10-wide
                // bounds tag is added only while enabled.
                FontFormat source = context.Filter().BuildContent();
                Content.CopyFrom(source);
                if (IsEnabled())
                {
                    Content.Tag(new ColumnBounds(GetContext(), 10, true));
                }
            }
        }
        return Content;
    }

    internal FontFormat ResolveContent()
    {
        // Unlike BuildContent this never creates or caches anything; with an index it returns the
        // workbook entry itself, so changes made to the result reach that shared entry.
        if (Content == null)
        {
            if (Index != -1)
            {
                return context.Document().FontAtRecordIndex(Index);
            }
        }
        return Content;
    }

    [SpecialName]
    internal int GetIndex()
    {
        return Index;
    }

    [SpecialName]
    internal void SetIndex(int A_0)
    {
        Index = A_0;
    }

    [SpecialName]
    public virtual bool IsEnabled()
    {
        return Enabled;
    }

    [SpecialName]
    public virtual void SetEnabled(bool A_0)
    {
        // The tag is changed only on a real change of state. Enabling rebuilds the bounds from the
        // current font size; disabling forces Content to exist so the tag can be cleared.
        if (Enabled != A_0)
        {
            if (A_0)
            {
                if (Content != null)
                {
                    ColumnBounds A_1 = new ColumnBounds(context, Content.IntegerSize(), true);
                    Content.Tag(A_1);
                }
            }
            else
            {
                BuildContent().Tag(null);
            }
        }
        Enabled = A_0;
    }

    /// <summary>
    /// Unlike SetEnabled this does not create Content; when Content is null only the flag changes
    /// and the bounds argument is dropped.
    /// </summary>
    internal void SetContent(bool A_0, ColumnBounds A_1)
    {
        Enabled = A_0;
        if (Content != null)
        {
            if (A_0)
            {
                Content.Tag(A_1);
            }
            else
            {
                Content.Tag(null);
            }
        }
    }

    [SpecialName]
    public CellStyle3 GetHandler()
    {
        return Handler;
    }

    [SpecialName]
    public void SetHandler(CellStyle3 A_0)
    {
        Handler = A_0;
    }

    [SpecialName]
    public CellStyle3 PeekHandler()
    {
        return Handler;
    }

    [SpecialName]
    public void AssignHandler(CellStyle3 A_0)
    {
        Handler = A_0;
    }

    internal void SetHandlerOnce(CellStyle3 A_0)
    {
        Handler = A_0;
    }

    /// <summary>
    /// True when either Primary or Secondary is still set.
    /// </summary>
    [SpecialName]
    internal bool CanPresent()
    {
        if (!IsPrimary())
        {
            return IsSecondary();
        }
        return true;
    }

    [SpecialName]
    internal bool IsPrimary()
    {
        return Primary;
    }

    [SpecialName]
    internal void SetPrimary(bool A_0)
    {
        Primary = A_0;
    }

    [SpecialName]
    internal bool IsSecondary()
    {
        return Secondary;
    }

    [SpecialName]
    internal void SetSecondary(bool A_0)
    {
        Secondary = A_0;
    }

    [SpecialName]
    internal bool IsQueuedFlag()
    {
        return Queued;
    }

    /// <summary>
    /// Clearing Queued also clears updated; setting it leaves updated as it is.
    /// </summary>
    [SpecialName]
    internal void SetQueuedFlag(bool A_0)
    {
        if (!A_0)
        {
            SetUpdated(A_0: false);
        }
        Queued = A_0;
    }

    [SpecialName]
    public bool IsQueued()
    {
        return Queued;
    }

    [SpecialName]
    public void SetQueued(bool A_0)
    {
        SetQueuedFlag(A_0);
    }

    [SpecialName]
    public virtual int GetOffsetX()
    {
        return offsetX;
    }

    /// <summary>
    /// A public set of X marks the object changed, clears Primary, sets the locked flag and marks
    /// it dirty. The raw setter below only stores the value.
    /// </summary>
    [SpecialName]
    public virtual void SetOffsetX(int A_0)
    {
        offsetX = A_0;
        SetUpdated(A_0: false);
        Primary = false;
        SetLockedFlag(A_0: true);
        dirty = true;
    }

    internal void SetOffsetXRaw(int A_0)
    {
        offsetX = A_0;
    }

    internal int GetOffsetXRaw()
    {
        return offsetX;
    }

    [SpecialName]
    public virtual int GetOffsetY()
    {
        return offsetY;
    }

    /// <summary>
    /// Setting Y clears both Primary and Secondary, so CanPresent becomes false; setting X clears
    /// only Primary.
    /// </summary>
    [SpecialName]
    public virtual void SetOffsetY(int A_0)
    {
        offsetY = A_0;
        SetUpdated(A_0: false);
        Secondary = (Primary = false);
        SetLockedFlag(A_0: true);
        dirty = true;
    }

    internal void SetOffsetYRaw(int A_0)
    {
        offsetY = A_0;
    }

    internal int GetOffsetYRaw()
    {
        return offsetY;
    }

    [SpecialName]
    public virtual int GetWidth()
    {
        return width;
    }

    /// <summary>
    /// Width and height changes clear Queued directly instead of through SetQueuedFlag; both paths
    /// also clear updated.
    /// </summary>
    [SpecialName]
    public virtual void SetWidth(int A_0)
    {
        width = A_0;
        SetUpdated(A_0: false);
        Queued = false;
        dirty = true;
    }

    internal int GetWidthRaw()
    {
        return width;
    }

    internal void SetWidthRaw(int A_0)
    {
        width = A_0;
    }

    [SpecialName]
    public virtual int GetHeight()
    {
        return height;
    }

    [SpecialName]
    public virtual void SetHeight(int A_0)
    {
        height = A_0;
        SetUpdated(A_0: false);
        Queued = false;
        dirty = true;
    }

    internal void SetHeightRaw(int A_0)
    {
        height = A_0;
    }

    internal int GetHeightRaw()
    {
        return height;
    }

    /// <summary>
    /// The third argument is the height and the fourth the width. No flags are touched, unlike the
    /// public setters.
    /// </summary>
    internal void SetBounds(int A_0, int A_1, int A_2, int A_3)
    {
        offsetX = A_0;
        offsetY = A_1;
        height = A_2;
        width = A_3;
    }

    [SpecialName]
    public bool IsVisible()
    {
        return Visible;
    }

    [SpecialName]
    public void SetVisible(bool A_0)
    {
        if (Visible != A_0)
        {
            SetUpdated(A_0: false);
        }
        Visible = A_0;
    }

    [SpecialName]
    internal bool IsUpdated()
    {
        return updated;
    }

    internal void SetUpdated(bool A_0)
    {
        updated = A_0;
    }

    internal void CopyFrom(LayerState A_0)
    {
        // The updated flag is copied first, but the lazy getters called below save and restore it,
        // so the copied value survives their helper creation.
        updated = A_0.updated;
        if (A_0.animator != null)
        {
            // The field is cleared before calling GetAnimator so a fresh animator bound to this
            // object is created and then filled from the source; reusing the old one would keep
            // its stale state.
            animator = null;
            GetAnimator().muq(A_0.animator);
        }
        else
        {
            animator = null;
        }
        if (A_0.bindingTracker != null)
        {
            // The tracker is cleared before GetBindingTracker so a new one bound to this object
            // receives the source's state.
            bindingTracker = null;
            GetBindingTracker().CopyFrom(A_0.bindingTracker);
        }
        else
        {
            bindingTracker = null;
        }
        Enabled = A_0.Enabled;
        Handler = A_0.Handler;
        // The index is never copied, so the copy always owns its font through Content rather than
        // sharing the source's index-based font.
        Index = -1;
        // A source with only an index still has font settings, so BuildContent on the source
        // materialises them before copying.
        if (A_0.Content != null || A_0.Index != -1)
        {
            Content = new FontFormat(context.Document().Sheets(), null, true);
            Content.CopyFrom(A_0.BuildContent());
            // The column bounds tag is copied only when the source is enabled, matching
            // SetEnabled, which keeps the tag only while enabled.
            if (A_0.BuildContent().Tag() != null && A_0.Enabled)
            {
                ColumnBounds source = (ColumnBounds)A_0.BuildContent().Tag();
                ColumnBounds copy = new ColumnBounds(context, 0, false);
                copy.CopyFrom(source);
                Content.Tag(copy);
            }
        }
        else
        {
            Content = null;
        }
        width = A_0.width;
        height = A_0.height;
        offsetX = A_0.offsetX;
        offsetY = A_0.offsetY;
        Primary = A_0.Primary;
        Secondary = A_0.Secondary;
        Queued = A_0.Queued;
        Visible = A_0.Visible;
        // All five bits of flags come over as one byte: locked 1, hidden 2, selected 4, expanded
        // 8, frozen 16.
        flags = A_0.flags;
        left = A_0.left;
        top = A_0.top;
        right = A_0.right;
        bottom = A_0.bottom;
        ready = A_0.ready;
        cachedIndex = A_0.cachedIndex;
        cachedOffset = A_0.cachedOffset;
        cachedScale = A_0.cachedScale;
        cachedDepth = A_0.cachedDepth;
        cached = A_0.cached;
        dirty = A_0.dirty;
        // Style and subscription are deep-copied only when the source has them; when it has none,
        // any existing value here is left unchanged.
        if (A_0.style != null)
        {
            style = new Insets();
            style.arol = A_0.style.arol;
            style.arom = A_0.style.arom;
            style.aron = A_0.style.aron;
            style.aroo = A_0.style.aroo;
        }
        if (A_0.subscription != null)
        {
            subscription = new StyleFormat(context, this, ConnectorKind.Layer);
            subscription.CopyAll(A_0.subscription);
        }
    }

    [SpecialName]
    internal Insets GetStyle()
    {
        return style;
    }

    [SpecialName]
    internal void SetStyle(Insets A_0)
    {
        style = A_0;
    }

    [SpecialName]
    public StyleFormat GetSubscription()
    {
        if (subscription == null)
        {
            subscription = new StyleFormat(context, this, ConnectorKind.Layer);
        }
        return subscription;
    }

    [SpecialName]
    internal bool IsDirty()
    {
        return dirty;
    }

    [SpecialName]
    public bool IsReady()
    {
        return ready;
    }

    [SpecialName]
    public int GetLeft()
    {
        return left;
    }

    [SpecialName]
    public int GetTop()
    {
        return top;
    }

    [SpecialName]
    public int GetRight()
    {
        return right;
    }

    [SpecialName]
    public int GetBottom()
    {
        return bottom;
    }

    /// <summary>
    /// Storing edges marks them ready; ready stays set because no code here clears it.
    /// </summary>
    internal void SetEdges(int A_0, int A_1, int A_2, int A_3)
    {
        ready = true;
        left = A_0;
        top = A_1;
        right = A_2;
        bottom = A_3;
    }

    [SpecialName]
    internal bool IsCached()
    {
        return cached;
    }

    [SpecialName]
    internal int GetCachedIndex()
    {
        return cachedIndex;
    }

    /// <summary>
    /// Each single cache setter marks the cache as present.
    /// </summary>
    [SpecialName]
    internal void SetCachedIndex(int A_0)
    {
        cached = true;
        cachedIndex = A_0;
    }

    [SpecialName]
    internal int GetCachedOffset()
    {
        return cachedOffset;
    }

    [SpecialName]
    internal void SetCachedOffset(int A_0)
    {
        cached = true;
        cachedOffset = A_0;
    }

    [SpecialName]
    internal int GetCachedScale()
    {
        return cachedScale;
    }

    [SpecialName]
    internal void SetCachedScale(int A_0)
    {
        cached = true;
        cachedScale = A_0;
    }

    [SpecialName]
    internal int GetCachedDepth()
    {
        return cachedDepth;
    }

    [SpecialName]
    internal void SetCachedDepth(int A_0)
    {
        cached = true;
        cachedDepth = A_0;
    }

    /// <summary>
    /// Unlike the single setters, this does not set cached, so values stored here are reported only
    /// after a single setter has run or a copy has been made.
    /// </summary>
    internal void SetCacheRegion(int A_0, int A_1, int A_2, int A_3)
    {
        cachedIndex = A_0;
        cachedOffset = A_1;
        cachedScale = A_2;
        cachedDepth = A_3;
    }
}
