namespace Valratra.Meldavo.CRM.Shared.Resources
{
    // Marker type of Resources/SharedString.resx for IStringLocalizer<SharedString>.
    public class SharedString
    {
    }
}
