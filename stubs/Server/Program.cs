// Stand-in for the contractor API that DataLib's ApiService calls; the real server cannot be had
// here. Start: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
Jalnorio.Server.ApiServer.Build(args).Run();
