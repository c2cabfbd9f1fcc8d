/*
 * A contact search hit. The contact form lists its name, its email text and its fiscal id.
 */
namespace Valratra.Meldavo.SharedModel.Models.MortgageBroker
{
    public class ProspectMortgageBrokersContactSearchResult
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string EmailPrincipal { get; set; }

        public string FiscalIdNumber { get; set; }
    }
}
