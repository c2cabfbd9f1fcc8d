/*
 * Wraps each stripeInput function in the browser in a static async call on IJSRuntime. These calls
 * load the Stripe script, create a Stripe object from a public key, mount a card input at a CSS
 * selector, confirm a card payment with a client secret and clear the input. InitStripe and
 * CreateCardInput return object references, and the later calls pass those references back to the
 * browser.
 */
using Microsoft.JSInterop;
using static Valratra.Meldavo.CRM.Shared.Components.Inputs.StripeCCInput;

namespace Valratra.Meldavo.CRM.Shared.Helpers
{
    // Calls the functions of wwwroot/stripeInput.js, which the host page includes.
    public static class StripeInputHelper
    {
        /// <summary>
        /// The result is the bool the script reports. The tests show that the card input is created
        /// only when this is true.
        /// </summary>
        public static async Task<bool> LoadStripeScript(IJSRuntime jsRuntime)
        {
            return await jsRuntime.InvokeAsync<bool>("stripeInput.loadStripeScript");
        }

        public static async Task<IJSObjectReference> InitStripe(IJSRuntime jsRuntime, string publicKey, int masterId)
        {
            return await jsRuntime.InvokeAsync<IJSObjectReference>("stripeInput.initStripe", publicKey);
        }

        public static async Task<IJSObjectReference> CreateCardInput(IJSRuntime jsRuntime, IJSObjectReference stripe, string selector)
        {
            return await jsRuntime.InvokeAsync<IJSObjectReference>("stripeInput.createCardInput", stripe, selector);
        }

        /// <summary>
        /// The browser's reply is deserialized into StripeCCInput's ConfirmCardPaymentResponse,
        /// whose Success and ErrorMessage the tests read.
        /// </summary>
        public static async Task<ConfirmCardPaymentResponse> ConfirmCardPayment(IJSRuntime jsRuntime, IJSObjectReference stripe, IJSObjectReference card, string clientSecret, string userName)
        {
            return await jsRuntime.InvokeAsync<ConfirmCardPaymentResponse>("stripeInput.confirmCardPayment", stripe, card, clientSecret, userName);
        }

        public static async Task ClearCardInput(IJSRuntime jsRuntime, IJSObjectReference card)
        {
            await jsRuntime.InvokeVoidAsync("stripeInput.clearCardInput", card);
        }
    }
}
