/*
 * Holds what the contact form edits. ContactId carries the picked contact's id when an existing
 * contact is saved.
 */
namespace Valratra.Meldavo.CRM.Shared.Models
{
    public class ContactFormModel
    {
        public int ContactId { get; set; }

        public string ContactName { get; set; }

        public string FiscalIdNumber { get; set; }

        public string ContactTelephone { get; set; }

        public string ContactEmail { get; set; }
    }
}
