using Xunit;

// The engine stand-in keeps one static scene, as Unity has one player: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
