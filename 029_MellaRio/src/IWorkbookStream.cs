/*
 * Exposes a disposable workbook stream's state as separate SpecialName get and set methods.
 * Anchor, Index, the two alignments, IsActive and Caption can be both read and written. IsDirty,
 * IsBusy, Mode and Text are write-only here, and IsLocked and IsVisible are read-only. A caller
 * therefore cannot confirm through this interface a dirty, busy, mode or text value it set.
 */
using System;

// Define the interface type named IWorkbookStream
internal partial interface IWorkbookStream : IDisposable
{
    // Property getters and setters for various objects
    [System.Runtime.CompilerServices.SpecialName]
    void SetIsDirty(bool value);

    [System.Runtime.CompilerServices.SpecialName]
    bool GetIsLocked();

    [System.Runtime.CompilerServices.SpecialName]
    bool GetIsVisible();

    [System.Runtime.CompilerServices.SpecialName]
    void SetIsBusy(bool value);

    [System.Runtime.CompilerServices.SpecialName]
    LabelPosition GetAnchor();

    [System.Runtime.CompilerServices.SpecialName]
    void SetAnchor(LabelPosition value);

    [System.Runtime.CompilerServices.SpecialName]
    void SetMode(ModeKind value);

    [System.Runtime.CompilerServices.SpecialName]
    int GetIndex();

    [System.Runtime.CompilerServices.SpecialName]
    void SetIndex(int value);

    /// <summary>
    /// Takes PatternKind alignment codes, for example Left 7, Center 1, Right 8 or General 5.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    PatternKind GetHorizontalAlign();

    [System.Runtime.CompilerServices.SpecialName]
    void SetHorizontalAlign(PatternKind value);

    /// <summary>
    /// Vertical codes use PatternKind's Top 9, Center 1 and Bottom 0.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    PatternKind GetVerticalAlign();

    [System.Runtime.CompilerServices.SpecialName]
    void SetVerticalAlign(PatternKind value);

    [System.Runtime.CompilerServices.SpecialName]
    void SetText(string value);

    [System.Runtime.CompilerServices.SpecialName]
    bool GetIsActive();

    [System.Runtime.CompilerServices.SpecialName]
    void SetIsActive(bool value);

    [System.Runtime.CompilerServices.SpecialName]
    string GetCaption();

    [System.Runtime.CompilerServices.SpecialName]
    void SetCaption(string value);
}
