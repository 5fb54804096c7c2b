// The game keeps its services in static state and the engine stand-in has one object tree, so the
// tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
