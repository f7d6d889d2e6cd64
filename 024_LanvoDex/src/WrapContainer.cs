/*
 * Turns this container's children into a tree of regions laid out along one axis: X when
 * IsFirstColumn is true, Y otherwise. BuildLayout is the entry point. It first moves overlapping
 * children into their container children, sorts the rest along the axis, and inserts a gap region
 * wherever two neighbours leave empty space. It then wraps each child in a region through
 * WrapColumn or Add. Every region created is also registered in one top-level oq. lastColumn is
 * shared state between Add calls, so line layouts that overlap the most recent region are merged
 * into it instead of getting their own.
 */
using System;

internal class WrapContainer : ContainerElement {
    /// <summary>
    /// Set once in the constructor, this selects the axis for sorting, gap measurement and Convert,
    /// and it is passed as the flag to every child region.
    /// </summary>
    private bool isFirstColumn;
    private vf items;
    /// <summary>
    /// Region most recently produced by Add; it persists across calls and across BuildLayout runs.
    /// </summary>
    private sprᡭ lastColumn;

    internal WrapContainer(bool isFirstColumn) {
        this.isFirstColumn = isFirstColumn;
    }
    #region Переопределённые методы
    /// <summary>
    /// Создать завершённую страницу
    /// </summary>
    internal sprᡭ BuildLayout() {
        #region Here
        ᜣ();
        // The top region uses the opposite flag to every child region built below and collects all
        // of them through ᜀ.
        oq rightElements = CreateRegion(ᜆ(), !IsFirstColumn);
        sprᡭ result = new sprᡭ(rightElements);
        // Overlapping children are moved into their containers before the children are listed and
        // sorted.
        AttachOverlappingChildren();
        // Empty acts as a "no previous element" marker, so the first element never produces a gap
        // region.
        System.Drawing.RectangleF previousElementBounds = System.Drawing.RectangleF.Empty; // Границы предыдущего элемента
        ElementList children = IsFirstColumn
            ? base.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false)
            : base.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);
        foreach (spr᪲ element in children) {
            if (previousElementBounds != System.Drawing.RectangleF.Empty) {
                System.Drawing.RectangleF elementBounds = element.ᜇ().ᜆ();
                // For example, with IsFirstColumn, a previous Right of 100 and a current Left of
                // 130 give a gap of 30, and the gap region becomes X=100, Width=30 with the
                // container's full Top and Height.
                Single contextWidth = IsFirstColumn
                    ? elementBounds.Left - previousElementBounds.Right
                    : elementBounds.Top - previousElementBounds.Bottom;
                // Touching or overlapping neighbours give zero or a negative value and add no gap
                // region.
                if (contextWidth > 0f) {
                    System.Drawing.RectangleF contextBounds = IsFirstColumn
                        ? new System.Drawing.RectangleF(previousElementBounds.Right, ᜆ().Top, contextWidth, ᜆ().Height)
                        : new System.Drawing.RectangleF(ᜆ().Left, previousElementBounds.Bottom, ᜆ().Width, contextWidth);
                    oq context = CreateRegion(contextBounds, IsFirstColumn);
                    // Unlike content regions, gap regions also get ᜁ(true); both kinds get
                    // ᜀ(false).
                    context.ᜁ(true);
                    context.ᜀ(false);
                    sprᡭ context2 = new sprᡭ(context);
                    rightElements.ᜀ(context);
                    result.ᜀ((Element) context2);
                }
            }
            // Recorded for every element, columns included, so the next gap is measured from
            // whatever came last.
            previousElementBounds = element.ᜇ().ᜆ();
            if (element.ᜇ() is sprᡭ) {
                sprᡭ column = (sprᡭ) element.ᜇ();
                // A column whose region matches the top region's ᜁ() is wrapped in a new region.
                // Otherwise the column is reused as is and its own region is registered.
                if (rightElements.ᜁ() == column.ᜀ().ᜁ()) {
                    result.ᜀ((Element) WrapColumn(column, rightElements));
                } else {
                    result.ᜀ((Element) column);
                    rightElements.ᜀ(column.ᜀ());
                }
                // Columns skip Add, so they never become lastColumn.
                continue;
            }
            Add(element, result, rightElements);
        }
        result.ᜅ(ᜦ());
        return result;
        #endregion
    }
    /// <summary>
    /// Builds a region exactly covering the column's bounds, registers it in the top region and
    /// nests the column inside it. The column's own region is then passed to the new region's ᜀ.
    /// </summary>
    private sprᡭ WrapColumn(sprᡭ column, oq rightElements) {
        #region Here
        oq columnContext = CreateRegion(column.ᜆ(), IsFirstColumn);
        columnContext.ᜀ(false);
        sprᡭ result = new sprᡭ(columnContext);
        rightElements.ᜀ(columnContext);
        result.ᜀ((Element) column);
        columnContext.ᜀ(column.ᜀ());
        return result;
        #endregion
    }
    private void AttachOverlappingChildren() {
        #region Here
        foreach (spr᪲ item in this) {
            if (item.ᜇ() is sprᡭ) continue;
            // Overlap is tested with a 0.5 factor on the layout axis only.
            ElementList overlapping = IsFirstColumn ? ᜅ(item, 0.5f, 0f) : ᜆ(item, 0f, 0.5f);
            overlapping.ᜁ(SelectContained(item, IsFirstColumn, overlapping));
            // Items with nothing overlapping are skipped, and so are items that are not
            // containers.
            if (overlapping.ᜇ()) continue;
            ContainerElement container = item.ᜇ() as ContainerElement;
            if (container == null) continue;
            foreach (spr᪲ subItem in overlapping) {
                container.ᜀ(subItem.ᜇ());
                // Each moved element is added to the owning container first; ᜆ() is then called on
                // its entry.
                subItem.ᜆ();
            }
        }
        #endregion
    }
    /// <summary>
    /// Keeps only the candidates that pass the orientation's sprឺ test against the owner,
    /// preserving their order.
    /// </summary>
    private static ElementList SelectContained(spr᪲ owner, bool isFirstColumn, ElementList candidates) {
        #region Here
        ElementList result = new ElementList();
        foreach (spr᪲ candidate in candidates) {
            bool matches = isFirstColumn
                ? sprឺ.ᜋ(candidate.ᜇ(), owner.ᜇ())
                : sprឺ.ᜊ(candidate.ᜇ(), owner.ᜇ());
            if (matches) result.ᜄ(candidate);
        }
        return result;
        #endregion
    }
    /// <summary>
    /// Преобразовать контекст
    /// </summary>
    /// <param name="bounds">Паттерн новых границ</param>
    /// <returns></returns>
    private System.Drawing.RectangleF Convert(System.Drawing.RectangleF bounds) {
        #region Here
        // The bounds are stretched across the container on the cross axis. For example, bounds
        // (50,20,30,10) in a container at (0,0,200,300) with IsFirstColumn become (50,0,30,300).
        if (IsFirstColumn) {
            System.Drawing.RectangleF bounds2 = ᜆ();
            bounds.Height = bounds2.Height;
            System.Drawing.PointF location = bounds.Location;
            bounds.Location = new System.Drawing.PointF(location.X, ᜆ().Location.Y);
        }else {
            System.Drawing.RectangleF bounds2 = ᜆ();
            bounds.Width = bounds2.Width;
            System.Drawing.PointF location = bounds.Location;
            bounds.Location = new System.Drawing.PointF(ᜆ().Location.X, location.Y);
        }
        return bounds;
        #endregion
    }
    /// <summary>
    /// Splits the paragraph through sprᵫ into line layouts, collects them in a vf, processes them
    /// with sprⅇ and sprᯯ, and then adds each result to parent.
    /// </summary>
    private void Add(LineLayout paragraph, ContainerElement parent) {
        #region Here
        System.Collections.ArrayList childrens = sprᵫ.ᜀ(paragraph, false);
        vf paragraphsNotHighLayer = new vf();
        foreach (LineLayout element in childrens) {
            ((ContainerElement) paragraphsNotHighLayer).ᜀ((Element) element);
        }
        // sprⅇ is built only after the vf has been filled, since it is constructed from that list.
        sprⅇ layers = new sprⅇ(paragraphsNotHighLayer);
        paragraphsNotHighLayer.ᜀ(layers.ᜇ());
        sprᯯ.ᜂ(paragraphsNotHighLayer);
        foreach (spr᪲ element in paragraphsNotHighLayer) {
            parent.ᜀ(element.ᜇ());
        }
        #endregion
    }
    /// <summary>
    /// Horizontal overlap only, on either axis. Bounds spanning X 0–100 against other spanning X
    /// 80–150 give 20; no overlap gives 0 because Intersect returns Empty.
    /// </summary>
    private static float GetContextWidth(System.Drawing.RectangleF bounds, System.Drawing.RectangleF other) {
        return System.Drawing.RectangleF.Intersect(
            bounds, new System.Drawing.RectangleF(other.X, bounds.Y, other.Width, bounds.Height)
        ).Width;
    }
    /// <summary>
    /// Добавить элемент структуры страницы
    /// </summary>
    /// <param name="rPElement">Элемент страницы для добавления</param>
    /// <param name="result">Схема структура для добавления</param>
    /// <param name="rightElements"></param>
    private void Add(spr᪲ rPElement, sprᡭ result, oq rightElements) {
        #region Here
        // A line layout overlapping the last region by more than 1 unit horizontally has its
        // children appended there, and no new region is created.
        if (lastColumn != null && rPElement.ᜇ() is LineLayout
            && GetContextWidth(lastColumn.ᜆ(), rPElement.ᜇ().ᜆ()) > 1f) {
            foreach (spr᪲ child in rPElement.ᜇ()) {
                lastColumn.ᜀ(child.ᜇ());
            }
            return;
        }
        // Each new region spans the container's full cross extent at the element's position on the
        // layout axis.
        System.Drawing.RectangleF newContextBounds = Convert(rPElement.ᜇ().ᜆ());
        oq newContext = CreateRegion(newContextBounds, IsFirstColumn);
        newContext.ᜀ(false);
        sprᡭ newContextHS = new sprᡭ(newContext);
        rightElements.ᜀ(newContext);
        if (rPElement.ᜇ() is LineLayout) {
            Add((LineLayout) rPElement.ᜇ(), (ContainerElement) newContextHS);
        } else if (rPElement.ᜇ() is WrapContainer) {
            // A nested WrapContainer is rebuilt as a first-column container carrying the
            // original's ᜦ() value, with its paragraphs flattened through Add.
            WrapContainer rPage = new WrapContainer(true);
            rPage.ᜅ(rPElement.ᜇ().ᜦ());
            foreach (spr᪲ rElementHS in rPElement.ᜇ()) {
                LineLayout paragraph = rElementHS.ᜇ() as LineLayout;
                if (paragraph != null) {
                    Add(paragraph, (ContainerElement) rPage);
                } else {
                    ((ContainerElement) rPage).ᜀ(rElementHS.ᜇ());
                }
                newContextHS.ᜀ((Element) rPage);
            }
        } else {
            newContextHS.ᜀ(rPElement.ᜇ());
        }
        result.ᜀ((Element) newContextHS);
        // Only regions built here update lastColumn; merges and columns leave it unchanged.
        lastColumn = newContextHS;
        #endregion
    }
    /// <summary>
    /// The four corners from be are passed to oq rotated by one position (3, 0, 1, 2).
    /// </summary>
    private static oq CreateRegion(System.Drawing.RectangleF bounds, bool isFirstColumn) {
        #region Here
        sv[] corners = new be(bounds).ᜋ();
        return new oq(corners[3], corners[0], corners[1], corners[2], isFirstColumn);
        #endregion
    }
    #endregion
    #region Свойства
    internal Boolean IsFirstColumn {
        get { return isFirstColumn; }
    }
    internal override void Render(sprḼ result) {
        base.Render(result);
        sprᯬ.ᜀ(result, ᜆ(), sprᯬ.ᜄ);
    }
    internal Boolean IsCompact() {
        #region Here
        // True only in first-column mode when any child's sprឺ.ᜁ value is below 1.3. An empty
        // container returns false.
        if (!IsFirstColumn) return false;
        foreach (spr᪲ item in this) {
            if (sprឺ.ᜁ(item.ᜇ()) < 1.3f) return true;
        }
        return false;
        #endregion
    }
    internal Boolean IsExpanded() {
        #region Here
        // True in first-column mode when no child exceeds 1.3, including an empty container. A
        // child at exactly 1.3 or lower can make IsExpanded and IsCompact true together.
        if (!IsFirstColumn) return false;
        foreach (spr᪲ item in this) {
            if (sprឺ.ᜁ(item.ᜇ()) > 1.3f) return false;
        }
        return true;
        #endregion
    }
    internal vf Items {
        get { return items; }
    }
    internal void SetItems(vf value) {
        items = value;
    }
    #endregion
}
