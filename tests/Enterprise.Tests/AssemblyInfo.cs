using Xunit;

// the parts share process-wide state (user-data folders, the registry, config files beside the assemblies)
[assembly: CollectionBehavior(DisableTestParallelization = true)]
