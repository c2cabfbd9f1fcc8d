using Bunit;
using Stripe;
using Stripe.StandIn;
using Valratra.Meldavo.CRM.Shared.Components.Inputs;
using Xunit;
using static Valratra.Meldavo.CRM.Shared.Components.Inputs.StripeCCInput;

namespace Valratra.Meldavo.CRM.Shared.Tests
{
    public class StripeCCInputTests : BunitContext
    {
        private const string PrivateKey = "sk_test_tests";

        public StripeCCInputTests()
        {
            // In loose mode, JS calls without a setup return defaults instead of throwing, yet
            // they are still recorded in Invocations.
            JSInterop.Mode = JSRuntimeMode.Loose;
            StripeConfiguration.ApiKey = PrivateKey;
            // Set after ApiKey, for the same reason as in the example host.
            StripeConfiguration.StripeClient = new StripeClient(PrivateKey, httpClient: new SystemNetHttpClient(new HttpClient(new StripeApiStandIn())));
        }

        [Theory]
        [InlineData(false, 1, 0)]
        [InlineData(true, 0, 0)]
        [InlineData(true, 1, 1)]
        public void Card_input_is_created_only_after_the_script_loaded_and_with_a_MasterId(bool loaded, int masterId, int created)
        {
            JSInterop.Setup<bool>("stripeInput.loadStripeScript").SetResult(loaded);
            Render<StripeCCInput>(p => p.Add(x => x.PublicKey, "pk_test_tests").Add(x => x.MasterId, masterId));

            // With created at 0, both expected sequences are empty, so the assertions check that
            // no call was made.
            Assert.Equal(Enumerable.Repeat("pk_test_tests", created), JSInterop.Invocations["stripeInput.initStripe"].Select(i => i.Arguments[0]));
            Assert.Equal(Enumerable.Repeat("#stripe-cc-input", created), JSInterop.Invocations["stripeInput.createCardInput"].Select(i => i.Arguments[1]));
        }

        [Theory]
        [InlineData(true, null)]
        [InlineData(false, "Your card was declined.")]
        public async Task Submit_creates_an_intent_and_confirms_it_in_the_browser(bool success, string errorMessage)
        {
            JSInterop.Setup<bool>("stripeInput.loadStripeScript").SetResult(true);
            // The matcher accepts any arguments, so every confirmCardPayment call gets this
            // result.
            var confirmation = JSInterop.Setup<ConfirmCardPaymentResponse>("stripeInput.confirmCardPayment", _ => true);
            confirmation.SetResult(new ConfirmCardPaymentResponse { Success = success, ErrorMessage = errorMessage });
            var cut = Render<StripeCCInput>(p => p
                .Add(x => x.PublicKey, "pk_test_tests").Add(x => x.PrivateKey, PrivateKey).Add(x => x.MasterId, 1)
                .Add(x => x.TotalValue, 12.34m).Add(x => x.UserName, "Ana Silva"));
            var console = new StringWriter();
            Console.SetOut(console);

            var response = await cut.InvokeAsync(cut.Instance.Submit);

            Assert.Contains($"payment intent {response.PaymentIntentId} for 1234 eur", console.ToString());
            var arguments = confirmation.Invocations.Single().Arguments;
            Assert.StartsWith(response.PaymentIntentId + "_secret_", (string)arguments[2]);
            Assert.Equal("Ana Silva", arguments[3]);
            // Success and ErrorMessage come straight from the browser's confirmation.
            Assert.Equal((success, errorMessage), (response.Success, response.ErrorMessage));
        }
    }
}
