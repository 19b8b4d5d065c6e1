using Xunit;

// Services share static callbacks, the serial connections and the rules in force: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
