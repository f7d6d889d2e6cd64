internal partial class ContentStreamOperators : ContentOperatorBase, System.IDisposable {

    /// <summary>
    /// Runs one page pass in a fixed order. First it processes the node array stored under the
    /// Resources key with beforeContent true, then each content operation in sequence, then the
    /// same key again with beforeContent false. The thread culture is changed for the duration and
    /// put back at the end.
    /// </summary>
    internal void ProcessPages(bool printing) {
        PdfArray leadingNodes = default, trailingNodes = default;
        System.Collections.IEnumerator enumerator = default;
        System.Globalization.CultureInfo culture;
        ContentOperation operation;

        // The caller's culture is saved here and switched to the invariant culture.
        // Culture-sensitive number conversions done while processing then behave the same on every
        // machine. The saved value is restored as the last step of the method.
        culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        // The flag is stored in the field before any processing, so every call below reads the
        // value for this pass.
        this.isPrinting = printing;

        // This is the leading pass. If anet reports the key, the value from aneu is used only when
        // it casts to PdfArray, and ProcessNode is told it runs before the content.
        if (Resources != null) {
            if (Resources.anet(LanvoDex.Actions.PdfNamedAction.b("", 16))) {
                leadingNodes = Resources.aneu(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfArray;
                if (leadingNodes != null) {
                    this.ProcessNode(leadingNodes, true);
                }
            }
        }

        // Operations are processed in enumeration order. The cast throws if an element is not a
        // ContentOperation.
        if (contentElements != null) {
            enumerator = contentElements.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    operation = (ContentOperation)enumerator.Current;
                    this.ProcessOperation(operation);
                }
            } finally {
                // This mirrors what foreach does: the enumerator is disposed even if
                // ProcessOperation throws.
                System.IDisposable disposable = enumerator as System.IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
        }

        // This is the trailing pass over the same key. The array is captured into trailingNodes
        // before anes is called with that key, so ProcessNode still gets the array.
        if (Resources != null) {
            if (Resources.anet(LanvoDex.Actions.PdfNamedAction.b("", 16))) {
                trailingNodes = Resources.aneu(LanvoDex.Actions.PdfNamedAction.b("", 16)) as PdfArray;
                Resources.anes(LanvoDex.Actions.PdfNamedAction.b("", 16));
                if (trailingNodes != null) {
                    this.ProcessNode(trailingNodes, false);
                }
            }
        }

        System.Threading.Thread.CurrentThread.CurrentCulture = culture;
    }

    /// <summary>
    /// Dispose3 runs with disposing true, and SuppressFinalize then keeps the finalizer from
    /// running a second time.
    /// </summary>
    public void Dispose() {
        Dispose3(true);
        System.GC.SuppressFinalize((object)this);
    }

    /// <summary>
    /// isDisposed makes repeated calls do nothing. With disposing false, as from the finalizer, no
    /// members are touched and only the flag is set. Otherwise the order is: Resources is cleared,
    /// each operation is disposed, contentElements is released through xhq, and then clipMatrix and
    /// BaseTransform are disposed. Each member is nulled once released.
    /// </summary>
    protected void Dispose3(bool disposing) {
        System.Collections.IEnumerator enumerator = default;
        ContentOperation operation;
        if (!isDisposed) {
            if (disposing) {
                if (Resources != null) {
                    Resources.anes().Clear();
                    Resources = null;
                }
                if (contentElements != null) {
                    enumerator = contentElements.GetEnumerator();
                    try {
                        while (enumerator.MoveNext()) {
                            operation = (ContentOperation)enumerator.Current;
                            operation.Dispose();
                        }
                    } finally {
                        System.IDisposable disposable = enumerator as System.IDisposable;
                        if (disposable != null) {
                            disposable.Dispose();
                        }
                    }
                    contentElements.xhq();
                    contentElements = null;
                }
                if (clipMatrix != null) {
                    clipMatrix.Dispose();
                    clipMatrix = null;
                }
                if (BaseTransform != null) {
                    BaseTransform.Dispose();
                    BaseTransform = null;
                }
            }
            isDisposed = true;
        }
    }

    /// <summary>
    /// Only the flag-setting path of Dispose3 runs here. No other managed object is touched from
    /// the finalizer.
    /// </summary>
    ~ContentStreamOperators() {
        Dispose3(false);
    }

    /// <summary>
    /// This releases Resources and contentElements the way Dispose3 does. It does not dispose the
    /// individual operations, clipMatrix or BaseTransform, and it leaves isDisposed unchanged.
    /// </summary>
    internal void ReleaseResources() {
        if (Resources != null) {
            Resources.anes().Clear();
            Resources = null;
        }

        if (contentElements != null) {
            contentElements.xhq();
            contentElements = null;
        }
    }

    /// <summary>
    /// The method maps the rotation enum of Context to degrees. A null Context, or any value other
    /// than the three matched ones, gives 0.
    /// </summary>
    private int GetPageRotation() {
        if (this.Context != null) {
            if(this.Context.Rotation() == LanvoDex.PdfPageRotateAngle.RotateAngle270)
            {
                return 270;
            }
            if(this.Context.Rotation() == LanvoDex.PdfPageRotateAngle.RotateAngle180)
            {
                return 180;
            }
            if(this.Context.Rotation() == LanvoDex.PdfPageRotateAngle.RotateAngle90)
            {
                return 90;
            }
        }

        return 0;

    }

    /// <summary>
    /// The method walks each entry of the array and reads its names, bounds and flags. An entry is
    /// drawn only when its type matches the current pass and it is not hidden. Entries with an
    /// appearance dictionary are drawn from their streams. One type-and-state combination is drawn
    /// with no streams, and entries having two other keys go to DrawTextBlock.
    /// </summary>
    private void ProcessNode(PdfArray nodes, bool beforeContent) {
        PdfDictionary annotation;
        string typeName, stateName;
        PdfName stateEntry, typeEntry;
        PdfDictionary childDictionary;
        PdfArray rectArray;
        IEnabledCheck entry;
        PdfDictionary entryDictionary;
        bool visible;
        int flags;
        PdfDictionary appearance, primaryStream, secondaryStream;
        int rotation;
        PdfDictionary characteristics;
        PdfNumber rotationNumber;
        System.Drawing.RectangleF bounds;
        PdfArray borderArray;
        int index;

        // bounds starts as default, which equals RectangleF.Empty. Drawing is skipped later while
        // it still holds that value.
        bounds = default(System.Drawing.RectangleF);
        borderArray = new PdfArray();

        for (index = 0; index < nodes.ItemCount(); index++) {
            // An array item may be a direct dictionary or a PdfReference. A reference is resolved
            // through alhl before the cast.
            if (nodes.GetItemAt(index) is PdfReference) {
                annotation = (nodes.GetItemAt(index) as PdfReference).alhl() as PdfDictionary;
            }
            else {
                annotation = nodes.GetItemAt(index) as PdfDictionary;
            }

            // Both names are reset for every entry, so a name from the previous entry cannot
            // affect the type checks below.
            typeName = string.Empty;
            stateName = "";

            if (annotation.jro(LanvoDex.Actions.PdfNamedAction.b("", 17))) {
                stateEntry = annotation.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfName;
                if (stateEntry != null) {
                    stateName = stateEntry.adly();
                }
            }

            // The type name is taken from a direct PdfName. If the value is not one, it is read
            // through a PdfReference instead.
            if (annotation.jro(LanvoDex.Actions.PdfNamedAction.b("", 17))) {
                typeEntry = annotation.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfName;
                if (typeEntry == null) {
                    typeEntry = (annotation.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfReference).alhl() as PdfName;
                }
                typeName = typeEntry.adly();
            }

            if (annotation.jro(LanvoDex.Actions.PdfNamedAction.b("", 17))) {
                childDictionary = annotation.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfDictionary;
                if (childDictionary == null) {
                    childDictionary = (annotation.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfReference).alhl() as PdfDictionary;
                }
                if (childDictionary.jro(LanvoDex.Actions.PdfNamedAction.b("", 17))) {
                    if (childDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) is PdfString) {
                        (childDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfString).lyt();
                    }
                    else if (childDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) is PdfReference) {
                        ((childDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfReference).alhl() as PdfString).lyt();
                    }
                }
            }

            // The bounds come from GetBounds on the rectangle array. The array may be stored
            // directly or behind a reference.
            if (annotation.jro(LanvoDex.Actions.PdfNamedAction.b("", 17))) {
                rectArray = annotation.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfArray;
                if (rectArray == null) {
                    rectArray = (annotation.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfReference).alhl() as PdfArray;
                }
                bounds = rectArray.GetBounds();
            }

            if (annotation.jro(LanvoDex.Actions.PdfNamedAction.b("", 17))) {
                borderArray = annotation.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfArray;
                if (borderArray == null && annotation.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) is PdfReference) {
                    borderArray = (annotation.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfReference).alhl() as PdfArray;
                }
            }

            if (annotation.jro(LanvoDex.Actions.PdfNamedAction.b("", 17))) {
                entry = annotation.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17));
                if (entry is PdfReference) {
                    entry = (entry as PdfReference).alhl();
                }
                if (entry is PdfDictionary) {
                    entryDictionary = entry as PdfDictionary;
                    if (entryDictionary.jro(LanvoDex.Actions.PdfNamedAction.b("", 17))) {
                        (entryDictionary.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfNumber).FloatValue();
                    }
                }
            }

            // Entries count as visible unless the flags number read below has the bit with value 2
            // set. For example, flags 6 has that bit set and hides the entry, while flags 4 does
            // not.
            visible = true;
            if (annotation.jro(LanvoDex.Actions.PdfNamedAction.b("", 17))) {
                flags = (annotation.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfNumber).IntValue();
                if ((flags & 2) > 0) {
                    visible = false;
                }
            }

            // The entry is kept only if one of two cases holds. In the first, typeName equals one
            // of the first pair of names and this is the trailing pass. In the second, it equals
            // one of the second pair and this is the leading pass. Every other combination is
            // skipped, so each entry is drawn in at most one of the two passes.
            if (!(((typeName == LanvoDex.Actions.PdfNamedAction.b("", 17) || typeName == LanvoDex.Actions.PdfNamedAction.b("", 17)) && !beforeContent)
                || ((typeName == LanvoDex.Actions.PdfNamedAction.b("", 17) || typeName == LanvoDex.Actions.PdfNamedAction.b("", 17)) && beforeContent))) {
                continue;
            }

            if (!visible) {
                continue;
            }

            // In this branch, an entry whose value is not a dictionary, or whose dictionary lacks
            // the tested key, is skipped with continue. It does not fall through to the other
            // drawing branches.
            if (annotation.jro(LanvoDex.Actions.PdfNamedAction.b("", 17))) {
                if (annotation.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) is PdfReference) {
                    appearance = (annotation.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfReference).alhl() as PdfDictionary;
                }
                else {
                    appearance = annotation.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfDictionary;
                }

                if (appearance == null) {
                    continue;
                }
                if (!appearance.jro(LanvoDex.Actions.PdfNamedAction.b("", 17))) {
                    continue;
                }

                // Each stream is looked up under its own key and may be stored directly or behind
                // a reference. Either one can stay null, and both are passed on as they are.
                primaryStream = null;
                if (appearance.jro(LanvoDex.Actions.PdfNamedAction.b("", 17))) {
                    if (appearance.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) is PdfReference) {
                        primaryStream = (appearance.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfReference).alhl() as PdfDictionary;
                    }
                    else {
                        primaryStream = appearance.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfDictionary;
                    }
                }

                secondaryStream = null;
                if (appearance.jro(LanvoDex.Actions.PdfNamedAction.b("", 17))) {
                    if (appearance.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) is PdfReference) {
                        secondaryStream = (appearance.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfReference).alhl() as PdfDictionary;
                    }
                    else {
                        secondaryStream = appearance.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfDictionary;
                    }
                }

                // CommitFillState is called before drawing and CommitPendingPaths after it, which
                // brackets the output of each drawn entry.
                CommitFillState();
                rotation = 0;

                // Rotation is only taken for the one type name tested here. It is the page
                // rotation plus the entry's own number, and the sum is not reduced. For example, a
                // page rotation of 270 plus an entry value of 180 gives 450.
                if (typeName == LanvoDex.Actions.PdfNamedAction.b("", 17) && annotation.jro(LanvoDex.Actions.PdfNamedAction.b("", 17))) {
                    if (annotation.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) is PdfReference) {
                        characteristics = (annotation.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfReference).alhl() as PdfDictionary;
                    }
                    else {
                        characteristics = annotation.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfDictionary;
                    }
                    if (characteristics.jro(LanvoDex.Actions.PdfNamedAction.b("", 17))) {
                        rotationNumber = characteristics.jrd(LanvoDex.Actions.PdfNamedAction.b("", 17)) as PdfNumber;
                        if (rotationNumber != null) {
                            rotation = GetPageRotation() + rotationNumber.IntValue();
                        }
                    }
                }

                // If the primary stream lacks the key, a PdfName built from typeName is added to
                // that dictionary in place before drawing.
                if (primaryStream != null && !primaryStream.jro(LanvoDex.Actions.PdfNamedAction.b("", 17))) {
                    primaryStream.jrc(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 17)), (IEnabledCheck)new PdfName(typeName));
                }

                if (bounds != System.Drawing.RectangleF.Empty) {
                    this.DrawTemplateObject(primaryStream, secondaryStream, bounds, rotation);
                }
                CommitPendingPaths();
            }
            else if (typeName == LanvoDex.Actions.PdfNamedAction.b("", 17) && stateName == LanvoDex.Actions.PdfNamedAction.b("", 17)) {
                CommitFillState();
                this.DrawTemplateObject((PdfDictionary)null, (PdfDictionary)null, bounds, 0);
                CommitPendingPaths();
            }
            else if (annotation.jro(LanvoDex.Actions.PdfNamedAction.b("", 17)) && annotation.jro(LanvoDex.Actions.PdfNamedAction.b("", 17))) {
                this.DrawTextBlock(annotation, bounds);
            }
        }
    }
}
