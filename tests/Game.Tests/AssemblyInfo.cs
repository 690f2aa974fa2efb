// The engine stand-in is one world per process: tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
