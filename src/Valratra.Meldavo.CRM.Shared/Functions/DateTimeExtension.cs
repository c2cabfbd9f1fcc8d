using System;

namespace Valratra.Meldavo.CRM.Shared.Validations
{
    public static class DateTimeExtension
    {
        public static int? CalculateAge(this DateTime? _this, DateTime? refDate = null)
        {
            int? age = null;
            if (_this.HasValue && _this.Value > DateTime.MinValue)
            {
                var d = refDate ?? DateTime.Today;
                age = d.Year - _this.Value.Year;
                if (_this.Value.Date > d.AddYears(-(int)age))
                    age--;
            }
            return age;
        }
    }
}
