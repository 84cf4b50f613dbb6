// Stand-in for the company's ElysiumMobileServices web service (ASMX, document/literal), started with
// --urls on loopback. Its data is loaded from seed.json beside it and kept in memory while it runs.
using Elysium;
using SoapCore;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSingleton(Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"), DateTime.Today));
builder.Services.AddSingleton<IElysiumMobileServices, ElysiumMobileServices>();
builder.Services.AddSoapCore();
var app = builder.Build();
((IApplicationBuilder)app).UseSoapEndpoint<IElysiumMobileServices>("/ElysiumMobileServices.asmx", new SoapEncoderOptions(), SoapSerializer.XmlSerializer);
app.Run();
