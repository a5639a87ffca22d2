using Xunit;

// The program's Settings and Subtitles are singletons: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
