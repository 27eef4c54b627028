using Xunit;

// The engine stand-in keeps its scene, time and preferences in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
