/*
 * Shows a Stripe card field and charges it. Only an empty div with a fixed id is rendered, and a
 * JavaScript helper mounts the card element into it. Setup runs in three gated steps: load the
 * script, initialise Stripe with PublicKey and MasterId, then create the card input once the first
 * render has put the div in the DOM. Because the flags block any step whose inputs are not ready
 * yet, the steps are retried from OnParametersSetAsync, OnAfterRenderAsync and after the script
 * loads. Submit creates a PaymentIntent on the .NET side and then confirms it in the browser
 * against the mounted card.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Valratra.Meldavo.CRM.Shared.Helpers;
using Stripe;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valratra.Meldavo.CRM.Shared.Components.Inputs
{

    public class StripeCCInput : ComponentBase
    {
        #region Parameters
        [Parameter]
        public string PublicKey { get; set; }

        [Parameter]
        public string PrivateKey { get; set; }

        [Parameter]
        public decimal TotalValue { get; set; }

        [Parameter]
        public string UserName { get; set; }

        [Parameter]
        public int MasterId { get; set; }

        #endregion Parameters

        #region Properties

        /// <summary>
        /// Used both as the rendered div id and, with a leading '#', as the selector that the card
        /// element is mounted into.
        /// </summary>
        private const string StripeCCInputId = "stripe-cc-input";

        /// <summary>
        /// Set only when InitStripeScript succeeds. Submit and CreateInput pass it to the helper.
        /// </summary>
        private IJSObjectReference _stripeReference;

        private IJSObjectReference _ccCardReference;

        // Injected Components
        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        private bool InputHtmlCreated { get; set; }

        private bool StripeScriptLoaded { get; set; }

        private bool StripeInit { get; set; }

        /// <summary>
        /// Stays false until the first OnAfterRenderAsync, so CreateInput cannot run before the
        /// target div exists.
        /// </summary>
        private bool FirstRender { get; set; }

        #endregion Properties

        #region Rendering

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", StripeCCInputId);
            builder.CloseElement();
        }

        #endregion Rendering

        #region Methods

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // This is important to initialize the object reloading
            await InitStripeScript();
            // Both calls do nothing while their guards are unmet. A later parameter set, such as
            // PublicKey or MasterId arriving, completes the setup.
            await CreateInput();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            base.OnAfterRender(firstRender);
            if (firstRender)
            {
                FirstRender = firstRender;

                // Loading the script calls init and create itself on success. The init that
                // follows returns early if that already worked, and retries if it did not.
                await this.LoadStripeScript();
                await this.InitStripeScript();
            }
        }

        private async Task LoadStripeScript()
        {
            if (StripeScriptLoaded)
            {
                return;
            }

            var success = await StripeInputHelper.LoadStripeScript(JSRuntime);
            // A failed load leaves the flag false, so a later call tries again.
            StripeScriptLoaded = success;

            if (StripeScriptLoaded)
            {
                System.Console.WriteLine("Stripe script loaded successfully");
                await InitStripeScript(); // Trigger again
                await CreateInput(); // Attempt to create input since component will be rendering very first time
            }
        }

        private async Task InitStripeScript()
        {
            // Initialisation needs a public key, a loaded script and a MasterId above zero, and it
            // runs at most once after it succeeds.
            if (string.IsNullOrEmpty(PublicKey) || !StripeScriptLoaded || StripeInit || MasterId <= 0)
            {
                return;
            }

            this._stripeReference = await StripeInputHelper.InitStripe(JSRuntime, PublicKey, MasterId);
            // A null reference leaves StripeInit false, so a later call can retry.
            StripeInit = _stripeReference != null;
        }

        private async Task CreateInput()
        {
            // Mounting happens once, only after the first render and a successful init.
            if (InputHtmlCreated || !FirstRender || !StripeInit)
            {
                return;
            }

            this._ccCardReference = await StripeInputHelper.CreateCardInput(JSRuntime, this._stripeReference, $"#{StripeCCInputId}");
            // The flag is set as soon as the helper call returns, so later calls never mount a
            // second card element.
            InputHtmlCreated = true;
        }

        // Publicly exposed methods
        public async Task<ConfirmCardPaymentResponse> Submit()
        {
            // StripeConfiguration.ApiKey is static, so this key is set for all Stripe.net calls in
            // the process.
            StripeConfiguration.ApiKey = PrivateKey;
            // Stripe takes the amount in the smallest currency unit: 12.50 becomes 1250.
            // Convert.ToInt64 rounds halves to even, so 12.345 becomes 1234.
            var amount = Convert.ToInt64(TotalValue * 100);
            var options = new PaymentIntentCreateOptions
            {
                Amount = amount,
                Currency = "eur",
                Metadata = new Dictionary<string, string> {
                { "integration_check", "accept_a_payment" }
            }
            };
            var service = new PaymentIntentService();
            var paymentIntent = await service.CreateAsync(options);

            string clientSecret = paymentIntent.ClientSecret; // C# -> .NET Backend -> C# SDK/Frontend
            // Needs the card element from CreateInput, so Submit only works after setup has
            // finished.
            var response = await StripeInputHelper.ConfirmCardPayment(JSRuntime, _stripeReference, _ccCardReference, clientSecret, UserName);
            // The helper's response is given the id of the intent created here, so callers can
            // refer to it.
            response.PaymentIntentId = paymentIntent.Id; // IMPORTANT: In case you need this
            return response;
        }

        public async Task ClearForm()
        {
            // Empties the mounted card element through the helper, using the reference stored by
            // CreateInput.
            await StripeInputHelper.ClearCardInput(JSRuntime, _ccCardReference);
        }

        #endregion Methods

         #region models
        /// <summary>
        /// Result that Submit returns. PaymentIntentId is filled in by Submit after the helper
        /// answers.
        /// </summary>
        public class ConfirmCardPaymentResponse
        {
            public bool Success { get; set; }

            public string PaymentIntentId { get; set; } // It could be null

            public string ErrorMessage { get; set; } // It could be null
        }
        #endregion models
    }

}
