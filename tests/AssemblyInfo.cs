// Движок-заглушка один на процесс: тесты идут по очереди.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
