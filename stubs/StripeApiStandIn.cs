// Stand-in for Stripe's REST API (a billing service that can't be reached here), as the HttpMessageHandler
// of Stripe.net's StripeClient: POST /v1/payment_intents makes a payment intent that is never paid;
// any other request gets Stripe's error JSON with 404.
using System.Net;
using System.Net.Http.Json;
using Microsoft.AspNetCore.WebUtilities;

namespace Stripe.StandIn
{
    public class StripeApiStandIn : HttpMessageHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Ignores the API key; Stripe answers 401 to an invalid one.
            if (request.Method != HttpMethod.Post || request.RequestUri.AbsolutePath != "/v1/payment_intents")
            {
                var error = new { type = "invalid_request_error", message = $"Unrecognized request URL ({request.Method}: {request.RequestUri.AbsolutePath})" };
                return new HttpResponseMessage(HttpStatusCode.NotFound) { Content = JsonContent.Create(new { error }) };
            }

            var form = QueryHelpers.ParseQuery(await request.Content.ReadAsStringAsync(cancellationToken));
            var id = "pi_" + Guid.NewGuid().ToString("N");
            // A missing amount throws here; Stripe answers 400.
            var amount = long.Parse(form["amount"]);
            var currency = form["currency"].ToString();
            Console.WriteLine($"Stripe stand-in: payment intent {id} for {amount} {currency}");
            var intent = new
            {
                id,
                @object = "payment_intent",
                amount,
                currency,
                metadata = form.Where(p => p.Key.StartsWith("metadata[")).ToDictionary(p => p.Key[9..^1], p => p.Value.ToString()),
                client_secret = $"{id}_secret_{Guid.NewGuid():N}",
                status = "requires_payment_method",
            };
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = JsonContent.Create(intent) };
        }
    }
}
