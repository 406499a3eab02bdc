// One stand-in engine a process: the tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
