/*
 * bUnit tests of ContactForm and ContactFormValidator. They check that each rule's message comes
 * from the resx, that the save callbacks fire only for valid input, that an existing contact is
 * picked through the typeahead search, and that cancelling and hiding the form behave as expected.
 * Each test renders its own form and passes lambdas as callbacks, which record what the form sends
 * out.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using Valratra.Meldavo.CRM.Shared.Components.Contact;
using Valratra.Meldavo.CRM.Shared.Models;
using Valratra.Meldavo.CRM.Shared.Resources;
using Valratra.Meldavo.CRM.Shared.Validations;
using Valratra.Meldavo.SharedModel.Models.MortgageBroker;
using Xunit;

namespace Valratra.Meldavo.CRM.Shared.Tests
{
    public class ContactFormTests : BunitContext
    {
        public ContactFormTests()
        {
            // The validator and the form take IStringLocalizer<SharedString>, which this
            // registration lets the container resolve.
            Services.AddLocalization();
        }

        private void Click(IRenderedComponent<ContactForm> cut, string text)
        {
            // Matches the trimmed button text exactly. First throws when no button matches, which
            // fails the test.
            cut.FindAll("button").First(b => b.TextContent.Trim() == text).Click();
        }

        private static string[] Messages(IRenderedComponent<ContactForm> cut)
        {
            // Texts come in document order, so the assertions also fix the order of the fields.
            return cut.FindAll(".validation-message").Select(m => m.TextContent).ToArray();
        }

        [Fact]
        public void Validator_reports_each_rule_with_its_resx_text()
        {
            var validator = new ContactFormValidator(Services.GetRequiredService<IStringLocalizer<SharedString>>());
            string[] Errors(ContactFormModel model) => validator.Validate(model).Errors.Select(e => e.ErrorMessage).ToArray();

            // The validator reports errors in rule order: name, email, telephone.
            Assert.Equal(["The name is required", "The email is required", "The telephone is required"], Errors(new ContactFormModel()));
            // The address has no @, so it is the only failure.
            Assert.Equal(["The email is not valid"], Errors(new ContactFormModel { ContactName = "Ana", ContactEmail = "ana.example.com", ContactTelephone = "912345678" }));
            Assert.Empty(Errors(new ContactFormModel { ContactName = "Ana", ContactEmail = "ana@example.com", ContactTelephone = "912345678" }));
        }

        [Fact]
        public void New_contact_is_saved_only_when_valid()
        {
            ContactFormModel saved = null;
            // saved stays null unless the form calls OnSaveNewContact.
            var cut = Render<ContactForm>(p => p.Add(x => x.OnSaveNewContact, contact => saved = contact));

            cut.Find("form").Submit();
            // Here the order is name, telephone, email, which is the order of the form's fields
            // and not the validator's rule order.
            Assert.Equal(["The name is required", "The telephone is required", "The email is required"], Messages(cut));
            Assert.Null(saved);

            // Values follow the order of the form's e-input fields: name, fiscal id, telephone,
            // email.
            string[] values = ["Ana Silva", "123456789", "912345678", "ana@example.com"];
            for (var i = 0; i < values.Length; i++)
            {
                cut.FindAll("input.e-input")[i].Change(values[i]);
            }
            cut.Find("form").Submit();
            Assert.Empty(Messages(cut));
            Assert.Equal(values, new[] { saved.ContactName, saved.FiscalIdNumber, saved.ContactTelephone, saved.ContactEmail });
        }

        [Fact]
        public void Existing_contact_is_picked_from_the_search_and_saved_with_its_id()
        {
            ContactFormModel saved = null;
            string searched = null;
            IEnumerable<ProspectMortgageBrokersContactSearchResult> prospects = [new ProspectMortgageBrokersContactSearchResult { Id = 7, Name = "Ana Silva", FiscalIdNumber = "123456789" }];
            var cut = Render<ContactForm>(p => p
                .Add(x => x.OnSaveOldContact, contact => saved = contact)
                .Add(x => x.OnSearchContact, text => { searched = text; return Task.FromResult(prospects); }));

            // "Yes" switches to picking an existing contact. Saving before picking one gives only
            // "Choose a contact".
            Click(cut, "Yes");
            Click(cut, "Save");
            Assert.Equal(["Choose a contact"], Messages(cut));
            Assert.Null(saved);

            cut.Find(".blazored-typeahead__input").Input("ana");
            // The search runs asynchronously, so WaitForAssertion retries for up to 5 seconds.
            // Whitespace is collapsed because the result text spans several nodes. The prospect
            // has no email, so the form shows its no-email text.
            cut.WaitForAssertion(() => Assert.Equal("Ana Silva Contact without email 123456789", string.Join(" ", cut.Find(".blazored-typeahead__result").TextContent.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))), TimeSpan.FromSeconds(5));
            Assert.Equal("ana", searched);
            cut.Find(".blazored-typeahead__result").Click();
            Click(cut, "Save");
            Assert.Empty(Messages(cut));
            // The picked result's Id of 7 reaches OnSaveOldContact.
            Assert.Equal(7, saved.ContactId);
        }

        [Fact]
        public void Cancel_calls_OnBack_and_hiding_the_form_clears_it()
        {
            var back = false;
            var cut = Render<ContactForm>(p => p.Add(x => x.OnBack, () => back = true));
            cut.Find("input.e-input").Change("Ana Silva");

            Click(cut, "Cancel");
            Assert.True(back);

            // Once hidden, the form is gone from the markup. When it is shown again, the input has
            // no value attribute, so hiding resets the typed name.
            cut.Render(p => p.Add(x => x.Show, false));
            Assert.Empty(cut.FindAll("form"));
            cut.Render(p => p.Add(x => x.Show, true));
            Assert.Null(cut.Find("input.e-input").GetAttribute("value"));
        }
    }
}
