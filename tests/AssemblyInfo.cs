using Xunit;

// Windows Forms tests share one display and the stand-in LAN: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
