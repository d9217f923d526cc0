// Stand-in for the health plan's web service and the identity service's token endpoint (which can't be had here).
// Run alone: dotnet run --project stubs/PlanServer -- --urls http://127.0.0.1:5080
await PlanServer.PlanServerHost.Build(args).RunAsync();
