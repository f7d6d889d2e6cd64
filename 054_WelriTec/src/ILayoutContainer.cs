/*
 * Adds flag getters and setter overloads to the two spacing values inherited from IDualEndpoint.
 * IsFixed and IsCollapsed can only be read, and ChildrenDirection is read as a
 * ChildrenLayoutDirection but set with a bool.
 */
using Spire.Layouting.Shapes;
using Spire.Layouting;
using Spire.Layouting.Layout;
using Spire.Layouting.Intefaces;
using Spire.Layouting.Blocks;

internal interface ILayoutContainer : IDualEndpoint
{
    #region Methods

    bool IsActive();

    void IsActive(bool value);

    bool IsVisible();

    void IsVisible(bool value);

    bool IsLocked();

    void IsLocked(bool value);

    bool IsExpanded();

    Spire.Layouting.ChildrenLayoutDirection ChildrenDirection();

    bool IsWrapped();

    void IsExpanded(bool value);

    bool IsAutoSized();

    void ChildrenDirection(bool value);

    bool IsFixed();

    void IsWrapped(bool value);

    bool IsCollapsed();

    void IsAutoSized(bool value);

    #endregion
}
