/*
 * Defines FluentValidation rules for the contact form model, with messages taken from the
 * localizer by key when the validator is built. Name and telephone must not be empty, and email
 * must not be empty and must pass the ASP.NET Core-compatible address check.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using Valratra.Meldavo.CRM.Shared.Models;
using Valratra.Meldavo.CRM.Shared.Resources;

namespace Valratra.Meldavo.CRM.Shared.Validations
{
    public class ContactFormValidator : AbstractValidator<ContactFormModel>
    {
        public ContactFormValidator(IStringLocalizer<SharedString> localization)
        {
            RuleFor(p => p.ContactName)
                .NotEmpty()
                .WithMessage(localization["ContactFormNameNotNull"]);

            // Each WithMessage applies to the check just before it, so an empty email shows the
            // not-null text and a malformed one shows the not-valid text.
            RuleFor(p => p.ContactEmail)
                .NotEmpty()
                .WithMessage(localization["ContactFormEmailNotNull"])
                .EmailAddress(FluentValidation.Validators.EmailValidationMode.AspNetCoreCompatible)
                .WithMessage(localization["ContactFormEmailNotValid"]);

            RuleFor(p => p.ContactTelephone)
                .NotEmpty()
                .WithMessage(localization["ContactFormTelephoneNotNull"]);
        }
    }
}
