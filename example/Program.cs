using Stripe;
using Stripe.StandIn;
using Valratra.Meldavo.CRM.Example.Components;

var builder = WebApplication.CreateBuilder(args);
// Serves the wwwroot files of referenced projects, such as stripeInput.js, outside the Development
// environment too.
builder.WebHost.UseStaticWebAssets();
builder.Services.AddLocalization();
builder.Services.AddRazorComponents().AddInteractiveServerComponents();

// Stripe's REST API is the stand-in of stubs/: the client is set after the key, as setting ApiKey drops it.
StripeConfiguration.ApiKey = Demo.StripePrivateKey;
StripeConfiguration.StripeClient = new StripeClient(Demo.StripePrivateKey, httpClient: new SystemNetHttpClient(new HttpClient(new StripeApiStandIn())));

var app = builder.Build();
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();
app.Run();
