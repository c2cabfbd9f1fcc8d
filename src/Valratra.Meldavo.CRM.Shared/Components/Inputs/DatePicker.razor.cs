/*
 * Splits a nullable date into three dropdowns for day, month and year and rebuilds the date
 * whenever one of them changes. The year range comes from YearMin and YearMax in OnParametersSet,
 * and the day list follows the month and year of the current Value. Each Set method shifts the
 * current date by the difference between the picked part and the current one, so the time of day
 * carries over. Every write through Value raises ValueChanged, which keeps two-way binding in
 * step.
 */
using Valratra.Meldavo.CRM.Shared.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.DropDowns;
using System;
using System.Linq;


namespace Valratra.Meldavo.CRM.Shared.Components.Inputs
{

    public class DatePicker : ComponentBase
    {

        [Parameter]
        public DateTime? Value
        {
            get
            {
                return _value;
            }
            set
            {
                // ValueChanged fires only on a real change, so setting the same date again, or a
                // parent echoing the bound value back, raises nothing.
                if (_value != value)
                {
                    _value = value;
                  ValueChanged.InvokeAsync(_value);
                }
            }
        }

        [Parameter]
        public EventCallback<DateTime?> ValueChanged { get; set; }
        [Parameter]
        public EventCallback OnValueChanged { get; set; }

        [Parameter]
        public string Width { get; set; }

        [Parameter]
        public DateTime? YearMin { get; set; }

        [Parameter]
        public DateTime? YearMax { get; set; }


        /// <summary>
        /// Starts at the current moment, so an unbound picker already shows today's day, month and
        /// year.
        /// </summary>
        private DateTime? _value = DateTime.Now;
        protected override void OnParametersSet()
        {
            // Missing bounds are written back into the parameters: the year list ends at the
            // current year and starts 100 years earlier.
            YearMax ??= DateTime.Now;
            YearMin ??= DateTime.Now.AddYears(-100);



            var minYear = YearMin.Value.Year;
            var maxYear = YearMax.Value.Year;
            // The year of YearMin must not be later than that of YearMax, or the count passed to
            // Enumerable.Range is negative and it throws.
            var yearDifference = maxYear - minYear;
            // Example: YearMin in 1925 and YearMax in 2025 give 101 entries, listed from 2025 down
            // to 1925 so recent years come first.
            Years = Enumerable.Range(minYear, yearDifference + 1).Select(x => (int?)x).Reverse().ToArray();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");

            // Day column
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-sm d-flex flex-column");
            builder.OpenElement(4, "label");
            builder.AddAttribute(5, "class", "text-black-50");
            // Label texts come from the injected localizer under the keys Day, Month and Year.
            builder.AddContent(6, Loc["Day"].Value);
            builder.CloseElement();
            builder.OpenComponent<SfDropDownList<int?, int?>>(7);
            builder.AddAttribute(8, "Value", Value?.Day);
            builder.AddAttribute(9, "PopupHeight", "230px");
            builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<int?>(this, SetDay));
            // Rebuilt on every render from the current Value, so after picking February 2024 the
            // list holds 1 to 29.
            builder.AddAttribute(11, "DataSource", GetDaysInMonth(Value));
            builder.CloseComponent();
            builder.CloseElement();

            // Month column
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "col-sm  d-flex flex-column");
            builder.OpenElement(14, "label");
            builder.AddAttribute(15, "class", "text-black-50");
            builder.AddContent(16, Loc["Month"].Value);
            builder.CloseElement();
            builder.OpenComponent<SfDropDownList<int?, int?>>(17);
            builder.AddAttribute(18, "Value", Value?.Month);
            builder.AddAttribute(19, "ValueChanged", EventCallback.Factory.Create<int?>(this, SetMonth));
            builder.AddAttribute(20, "PopupHeight", "230px");
            builder.AddAttribute(21, "DataSource", GetMonths());
            builder.CloseComponent();
            builder.CloseElement();

            // Year column
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "col-sm  d-flex flex-column");
            builder.OpenElement(24, "label");
            builder.AddAttribute(25, "class", "text-black-50");
            builder.AddContent(26, Loc["Year"].Value);
            builder.CloseElement();
            builder.OpenComponent<SfDropDownList<int?, int?>>(27);
            builder.AddAttribute(28, "Value", Value?.Year);
            builder.AddAttribute(29, "ValueChanged", EventCallback.Factory.Create<int?>(this, SetYear));
            builder.AddAttribute(30, "PopupHeight", "230px");
            builder.AddAttribute(31, "DataSource", Years);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }




        [Inject]
        private IStringLocalizer<SharedString> Loc { get; set; }

        public int?[] Years;



        /// <summary>
        /// With no date, the current month decides how many days are listed.
        /// </summary>
        private int?[] GetDaysInMonth(DateTime? date)
        {
            date ??= DateTime.Now;
            // Find number of days in a Month
            var daysInMonth = DateTime.DaysInMonth(date.Value.Year, date.Value.Month);

            // Return a Array
            return Enumerable.Range(1, daysInMonth).Select(x => (int?)x).ToArray();
        }

        private int?[] GetMonths()
        {
            return Enumerable.Range(1, 12).Select(x => (int?)x).ToArray();
        }

        public void SetDay(int? day)
        {

            // A null or zero pick, such as a cleared dropdown, leaves the date as it is.
            if (day is >0)
            {
                // With no date yet, the change is applied to the current moment, and that
                // assignment alone already raises ValueChanged.
                Value ??= DateTime.Now;
                var difference = day.Value - Value?.Day;
                // Example: on 10 March, picking 25 gives a difference of 15, and AddDays lands on
                // 25 March. The listed days belong to the current month, so the month stays the
                // same.
                Value = Value?.AddDays((double)difference);
            }
        }
        public void SetMonth(int? month)
        {
            if (month is > 0)
            {
                Value ??= DateTime.Now;
                var difference = month.Value - Value?.Month;
                // AddMonths clamps the day to the target month: from 31 January, picking 2 adds
                // one month and gives 28 or 29 February.
                Value = Value?.AddMonths((int)difference);
            }

        }
        public void SetYear(int? year)
        {
            if (year is > 0)
            {
                Value ??= DateTime.Now;
                var difference = year.Value - Value?.Year;
                // AddYears also clamps, so 29 February 2024 moved to 2023 becomes 28 February
                // 2023.
                Value = Value?.AddYears((int)difference);
            }
        }
    }

}
