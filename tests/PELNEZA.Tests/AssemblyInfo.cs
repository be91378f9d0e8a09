using Xunit;

// The engine stand-in keeps its scene, clock and log in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
