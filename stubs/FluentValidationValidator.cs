// Stand-in for Blazored.FluentValidation's FluentValidationValidator (Blazored.* is not served):
// when the EditForm asks for validation, runs Validator on the model and puts each error on its field.
using FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace Blazored.FluentValidation
{
    public class FluentValidationValidator : ComponentBase
    {
        [CascadingParameter] private EditContext EditContext { get; set; }

        [Parameter] public IValidator Validator { get; set; }

        protected override void OnInitialized()
        {
            var messages = new ValidationMessageStore(EditContext);
            // Validates only when the form asks for it; Blazored also validates each field as it
            // changes.
            EditContext.OnValidationRequested += (sender, args) =>
            {
                messages.Clear();
                foreach (var error in Validator.Validate(new ValidationContext<object>(EditContext.Model)).Errors)
                {
                    messages.Add(EditContext.Field(error.PropertyName), error.ErrorMessage);
                }
                EditContext.NotifyValidationStateChanged();
            };
        }
    }
}
