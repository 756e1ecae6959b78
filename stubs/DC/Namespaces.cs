// Stand-in for the DC library's namespaces DC.Sys and DC.Pb, which CodeScreen imports and uses nothing from.
namespace DC.Sys { }
namespace DC.Pb { }
