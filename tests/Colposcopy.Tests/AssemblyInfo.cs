// Windows Forms under Mono keeps one X connection for the process: forms of two tests running at
// once on different threads can crash the test host.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
