/*
 * Chooses the processing steps a command list runs from the request's encoding mode, and prepares
 * the request before they run. Configure maps mode flags to steps and appends them; PrepareAsync,
 * which the base Invoke calls first, sets a resolved node as the binarizer's observer.
 */
using System;

class ActionList : CommandList {
    internal ActionList() {
    }

    /// <summary>
    /// The cast throws InvalidCastException for any request that is not an ImageBinarizer2.
    /// </summary>
    internal override void PrepareAsync(ProcessingContext request, AsyncCallback callback, object state) {
        ImageBinarizer2 binarizer = (ImageBinarizer2)request;
        ElementNode node = TypeRegistry.GetInstance().Resolve(binarizer.Metrics(), binarizer);
        binarizer.SetObserver(node);
    }

    // The supplement, verify and terminator steps stand in no folder, so no step is added for them.
    internal void Configure(ProcessingContext request) {
        EncodingMode mode = request.Metrics();
        // All, or a mode with none of the checked flags set, falls back to the default steps.
        if (mode == EncodingMode.All) {
            AddDefaults();
            return;
        }

        bool layout;
        bool builder;
        bool gamma;
        bool beta;
        bool either;
        bool delta;
        bool terminator;

        // Layout and terminator are off for the two exact types; a further subclass of either
        // fails the equality test and keeps them.
        if (IsBinarizerPipeline() || IsComponentSetup()) {
            layout = false;
        }
        else {
            layout = StyleFlagChecks.ValidateFlagCombination(mode);
        }
        builder = StyleFlagChecks.HasAnyLowFlag(mode);
        gamma = StyleFlagChecks.HasFlagGamma(mode);
        beta = StyleFlagChecks.HasFlagBeta(mode);
        either = StyleFlagChecks.HasEitherFlag(mode);
        delta = StyleFlagChecks.HasFlagDelta(mode);
        if (IsBinarizerPipeline() || IsComponentSetup()) {
            terminator = false;
        }
        else {
            terminator = StyleFlagChecks.HasFlagAlpha(mode);
        }

        if (!(layout || builder || gamma || beta || either || terminator || delta)) {
            AddDefaults();
            return;
        }

        // Steps are appended as layout, builder, page cache, segment provider; the defaults put
        // the page cache before the builder.
        if (layout) {
            Add(new ShapeLayoutProcessor());
        }
        if (builder) {
            Add(new ComponentBuilder());
        }
        if (gamma) {
            Add(new PageCache());
        }
        if (beta) {
        }
        if (either) {
        }
        if (delta) {
            Add(new SegmentProvider());
        }
        if (terminator) {
        }
    }

    private bool IsBinarizerPipeline() {
        return GetType() == typeof(BinarizerPipeline);
    }

    private bool IsComponentSetup() {
        return GetType() == typeof(ComponentSetup);
    }

    private void AddDefaults() {
        if (!IsBinarizerPipeline() && !IsComponentSetup()) {
            Add(new ShapeLayoutProcessor());
        }
        Add(new PageCache());
        Add(new ComponentBuilder());
        Add(new SegmentProvider());
        if (!IsBinarizerPipeline() && !IsComponentSetup()) {
        }
    }
}
