/*
 * Computes a person's age in whole years at a reference date, which defaults to today, and returns
 * null when no birth date after DateTime.MinValue is given.
 */
using System;

namespace Valratra.Meldavo.CRM.Shared.Validations
{
    public static class DateTimeExtension
    {
        public static int? CalculateAge(this DateTime? birthDate, DateTime? refDate = null)
        {
            int? age = null;
            if (birthDate.HasValue && birthDate.Value > DateTime.MinValue)
            {
                var d = refDate ?? DateTime.Today;
                age = d.Year - birthDate.Value.Year;
                // If the birthday has not yet come in the reference year (for example, born in
                // June and measured in March), the year difference is one too high, so it is
                // reduced by one.
                if (birthDate.Value.Date > d.AddYears(-(int)age))
                    age--;
            }
            return age;
        }
    }
}
