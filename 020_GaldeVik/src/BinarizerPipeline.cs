class BinarizerPipeline : ActionList {
    // The load, normalize and finish steps stand in no folder; the configured steps run alone.
    internal BinarizerPipeline(ImageBinarizer2 binarizer) {
        Configure(binarizer);
    }
}
