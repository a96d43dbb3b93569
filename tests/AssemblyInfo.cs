// The tests share native memory, the process's time zone and locale: they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
