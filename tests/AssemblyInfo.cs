using Xunit;

// The factory's instances, the stand-in servers and GuiAuthenticationConnector are shared by the whole test run.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
