using Xunit;

// The document jobs run one at a time: under Mono, libgdiplus measures text through pango, which is not safe to call from
// two threads at once (concurrent layouts crash or hang the test host), and the layouter keeps its floating-object state in
// static fields.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
