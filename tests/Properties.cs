using Xunit;

// WinForms tests share one UI thread and static state: run them one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
