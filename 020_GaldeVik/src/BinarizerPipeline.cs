class BinarizerPipeline : ActionList {
    internal BinarizerPipeline(ImageBinarizer2 binarizer) {
        Add(new LoadStep());
        Add(new NormalizeStep());
        Configure((ProcessingContext)binarizer);
        Add(new FinishStep());
    }
}
