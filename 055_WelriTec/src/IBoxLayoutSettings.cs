/*
 * Box layout options as getter and setter method pairs for sizing, wrapping, collapsing,
 * visibility, enabled, resizable and locked state; Clipped and LayoutDirection are read-only.
 */
using Spire.Layouting;

internal interface IBoxLayoutSettings : BoxLayout
{
    bool AutoWidth();
    void AutoWidth(bool value);
    bool AutoHeight();
    void AutoHeight(bool value);
    bool Wrap();
    void Wrap(bool value);
    bool Clipped();
    ChildrenLayoutDirection LayoutDirection();
    bool Collapsed();
    void Collapsed(bool value);
    bool Visible();
    void Visible(bool value);
    bool Enabled();
    void Enabled(bool value);
    bool Resizable();
    void Resizable(bool value);
    bool Locked();
    void Locked(bool value);
}
