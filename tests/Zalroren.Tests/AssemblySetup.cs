// The program keeps its state in statics (settings, the current project service): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
