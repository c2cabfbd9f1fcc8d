/*
 * Code-behind for a Blazor contact form that either links an existing contact picked from a search
 * or submits a new one, passing the model to parent callbacks in both cases. The parent-supplied
 * OnSearchContact delegate runs the search through SearchContact. The picked result is held in
 * SearchResult, and its setter clears the warning that SaveOldContact raises when nothing is
 * picked. Setting Show to false resets the model and the pick. Both save methods use IsBusy to
 * return at once while an earlier save is still awaiting its callback.
 */
using Blazored.FluentValidation;

using FluentValidation;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Valratra.Meldavo.CRM.Shared.Components;
using Valratra.Meldavo.CRM.Shared.Models;
using Valratra.Meldavo.CRM.Shared.Resources;
using Valratra.Meldavo.CRM.Shared.Validations;
using Valratra.Meldavo.SharedModel.Models.MortgageBroker;

namespace Valratra.Meldavo.CRM.Shared.Components.Contact
{
    public partial class ContactForm
    {
        private ContactFormModel Contact { get; set; } = new ContactFormModel(); 

        private ContactFormValidator Validator;

        [Inject] private IStringLocalizer<SharedString> Loc { get; set; }

        [Inject] private NavigationManager NavigationManager { get; set; }

        [Parameter] public EventCallback<ContactFormModel> OnSaveOldContact { get; set; }

        [Parameter] public EventCallback<ContactFormModel> OnSaveNewContact { get; set; }

        [Parameter] public Func<string, Task<IEnumerable<ProspectMortgageBrokersContactSearchResult>>> OnSearchContact { get; set; }

        [Parameter] public EventCallback OnBack { get; set; }

        
        private bool _show = false;
        [Parameter]
        public bool Show {
            get => _show;
            // Setting Show to false throws away the entered model and the picked result, so the
            // form starts empty when shown again. Setting it to true keeps the current data.
            set {
                if (!value)
                {
                    Contact = new ContactFormModel();
                    SearchResult = null;
                }
                _show = value;
            }
        }

        [Parameter] public EventCallback<bool> ShowChanged { get; set; }

        private ProspectMortgageBrokersContactSearchResult _searchResult;
        private ProspectMortgageBrokersContactSearchResult SearchResult
        {
            get { return _searchResult; }
            set
            {
                // Only a non-null pick clears the warning; assigning null leaves it unchanged.
                if (value != null)
                {
                    ShowNoResultSelectedWarning = false;
                }
                _searchResult = value;
            }
        }

        private bool IsAlreadyClient { get; set; } = false;
        private bool ShowNoResultSelectedWarning { get; set; } = false;

        public bool IsBusy { get; set; }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // The validator is built here because it needs the injected Loc, which is only set
            // after construction.
            Validator = new ContactFormValidator(Loc);
            SearchResult = null;
            Show = true;
        }
        public void SetIsAlreadyClient(bool isAlreadyClient)
        {
            IsAlreadyClient = isAlreadyClient;
        }

        public async Task SaveOldContact()
        {
            if (IsBusy) { return; }
            IsBusy = true;
            // This forces a render so the busy state shows while the callback is awaited.
            StateHasChanged();

            ShowNoResultSelectedWarning = false;

            if(SearchResult!= null)
            {
                // The picked result's Id becomes the model's ContactId before the parent saves it.
                // With no pick, the callback is skipped and the warning is shown.
                Contact.ContactId = SearchResult.Id;
                await OnSaveOldContact.InvokeAsync(Contact);
            }
            else
            {
                ShowNoResultSelectedWarning = true;
            }

            IsBusy = false;
        }

        public async Task SaveNewContact()
        {
            if (IsBusy) { return; }

            IsBusy = true;
            StateHasChanged();
            await OnSaveNewContact.InvokeAsync(Contact);
            IsBusy = false;
        }

        private async Task<IEnumerable<ProspectMortgageBrokersContactSearchResult>> SearchContact(string searchText)
        {
            // The parent does the actual search; this method only forwards the text.
            return await OnSearchContact.Invoke(searchText);
        }
    }
}
