/*
 * bUnit tests of the DatePicker and Dropdown components and of the CalculateAge extension on
 * DateTime?. DatePicker's three selects are found by index: day, month, year.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Valratra.Meldavo.CRM.Shared.Components.Inputs;
using Valratra.Meldavo.CRM.Shared.Validations;
using Xunit;

namespace Valratra.Meldavo.CRM.Shared.Tests
{
    public class InputTests : BunitContext
    {
        public InputTests()
        {
            Services.AddLocalization();
        }

        [Fact]
        public void DatePicker_lists_years_down_from_YearMax_and_sets_the_chosen_date()
        {
            DateTime? value = null;
            var cut = Render<DatePicker>(p => p
                .Add(x => x.Value, new DateTime(2000, 1, 31))
                .Add(x => x.ValueChanged, date => value = date)
                .Add(x => x.YearMin, new DateTime(1990, 1, 1))
                .Add(x => x.YearMax, new DateTime(2024, 1, 1)));
            // Choose sets a select to the index of the option's text, so the option values are
            // positions in the list.
            string[] Options(int list) => cut.FindAll("select")[list].Children.Select(o => o.TextContent).ToArray();
            void Choose(int list, string text) => cut.FindAll("select")[list].Change(Array.IndexOf(Options(list), text).ToString());

            // The years from 1990 to 2024 make 35 entries, listed newest first.
            Assert.Equal(Enumerable.Range(1990, 35).Reverse().Select(y => y.ToString()), Options(2));
            Choose(2, "2024");
            // Choosing a year keeps the day (31) and month (1) of Value.
            Assert.Equal(new DateTime(2024, 1, 31), value);
            Choose(1, "2");
            // 2024 is a leap year, so February turns day 31 into 29, and the day list shrinks to
            // 29 entries.
            Assert.Equal(new DateTime(2024, 2, 29), value);
            Assert.Equal(29, Options(0).Length);
            Choose(0, "15");
            Assert.Equal(new DateTime(2024, 2, 15), value);
        }

        [Fact]
        public async Task Dropdown_toggles_on_click_closes_when_focus_leaves_and_on_select()
        {
            var events = new List<string>();
            var cut = Render<Dropdown<string>>(p => p
                .Add(x => x.OnOpen, () => events.Add("open"))
                .Add(x => x.OnClose, () => events.Add("close")));
            bool Shown() => cut.Find(".dropdown-menu").ClassList.Contains("show");

            cut.Find("a").Click();
            Assert.True(Shown());
            cut.Find("a").Click();
            Assert.False(Shown());
            Assert.Equal(["open", "close"], events);

            cut.Find("a").Click();
            // Focus leaving the dropdown closes it just as a second click does.
            cut.Find(".dropdown").FocusOut();
            Assert.False(Shown());

            cut.Find("a").Click();
            // InvokeAsync runs HandleSelect on the renderer's dispatcher.
            await cut.InvokeAsync(cut.Instance.HandleSelect);
            Assert.False(Shown());
        }

        [Fact]
        public void CalculateAge_counts_whole_years_at_the_reference_date()
        {
            DateTime? birth = new DateTime(1990, 5, 17);
            // 2024 − 1990 is 34, but a day before the birthday one year is taken off, giving 33.
            Assert.Equal(33, birth.CalculateAge(new DateTime(2024, 5, 16)));
            Assert.Equal(34, birth.CalculateAge(new DateTime(2024, 5, 17)));
            // Without a reference date, the age is counted at today's date.
            Assert.Equal(20, ((DateTime?)DateTime.Today.AddYears(-20)).CalculateAge());
            Assert.Null(((DateTime?)null).CalculateAge());
        }
    }
}
