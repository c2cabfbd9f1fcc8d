// Stand-in for Stripe.js (a billing service that can't be reached here): a card input of three plain
// fields, and a confirmCardPayment that never takes a payment.
window.Stripe = publishableKey => ({
    elements: () => ({
        create: type => {
            let element;
            return {
                mount: selector => {
                    element = document.querySelector(selector);
                    element.innerHTML = '<input placeholder="Card number" /> <input placeholder="MM / YY" /> <input placeholder="CVC" />';
                },
                clear: () => element.querySelectorAll('input').forEach(input => input.value = '')
            };
        }
    }),
    confirmCardPayment: async (clientSecret, data) => ({
        error: { message: 'Stripe.js stand-in: no payment was taken for ' + clientSecret.split('_secret_')[0] }
    })
});
