using Xunit;

// The game and its engine stand-in keep static state (singletons, PlayerData, the scene): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
