// The tests share one started site and its database (site settings, templates in use): one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
