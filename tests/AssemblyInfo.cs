using Xunit;

// WinForms e o estado global (GBL) do programa nao aceitam testes em paralelo.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
