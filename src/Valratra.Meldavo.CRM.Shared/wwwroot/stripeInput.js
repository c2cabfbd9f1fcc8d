// The browser side of Helpers/StripeInputHelper.cs.
window.stripeInput = {
    loadStripeScript: () => window.Stripe ? true : new Promise(resolve => {
        const script = document.createElement('script');
        script.src = 'https://js.stripe.com/v3/';
        script.onload = () => resolve(true);
        script.onerror = () => resolve(false);
        document.head.appendChild(script);
    }),
    initStripe: publicKey => Stripe(publicKey),
    createCardInput: (stripe, selector) => {
        const card = stripe.elements().create('card');
        card.mount(selector);
        return card;
    },
    confirmCardPayment: async (stripe, card, clientSecret, userName) => {
        const result = await stripe.confirmCardPayment(clientSecret, { payment_method: { card: card, billing_details: { name: userName } } });
        return { success: !result.error, errorMessage: result.error?.message };
    },
    clearCardInput: card => card.clear()
};
