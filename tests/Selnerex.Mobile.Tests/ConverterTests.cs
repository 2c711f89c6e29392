/*
 * Checks the resource strings and the converters on their own, without running the app. Every
 * converter is called through one helper with the invariant culture. Its result is compared with a
 * fixed expectation per input, given inline or, where converter instances are needed, as
 * MemberData rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using Selnerex.Mobile.Converters;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Resources;
using Xamarin.Forms;
using Xunit;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// The UI strings and the converters' branches the pages rest on.
    /// </summary>
    public class ConverterTests
    {
        private static object Convert(IValueConverter converter, object value, object parameter = null)
        {
            // targetType is always object, so only the value each converter returns is checked.
            return converter.Convert(value, typeof(object), parameter, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void Every_ui_string_resolves_under_the_name_ResourceContainerService_reads()
        {
            // The base name given here must resolve every key; a wrong name would make every
            // lookup return null and fail the check below.
            var manager = new ResourceManager("Selnerex.Mobile.Resources.AppResources", typeof(AppResources).Assembly);
            // Keys are taken from the public static string properties of AppResources.
            var keys = typeof(AppResources).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(string)).Select(p => p.Name).ToList();

            // The lower bound makes sure reflection found the full key set, since Assert.All over
            // an almost empty list would pass.
            Assert.True(keys.Count > 290);
            // The key is passed as the failure message, so a failing run names the missing string.
            Assert.All(keys, key => Assert.False(string.IsNullOrEmpty(manager.GetString(key, CultureInfo.InvariantCulture)), key));
        }

        /// <summary>
        /// Each row holds the converter, the bound value and the expected visibility.
        /// ZeroToBoolConverter is fed both a double and an int, and PickerClearableConverter is fed
        /// both null and a selected Status.
        /// </summary>
        public static IEnumerable<object[]> VisibilityCases => new[]
        {
            new object[] { new ZeroToBoolConverter(), 0d, false },
            new object[] { new ZeroToBoolConverter(), 2d, true },
            new object[] { new ZeroToBoolConverter(), 3, true },
            new object[] { new BoolToYesNoConverter(), true, false },
            new object[] { new BoolListEmptyYesNoConverter(), new List<int>(), false },
            new object[] { new BoolListEmptyYesNoConverter(), new List<int> { 1 }, true },
            new object[] { new PickerNonSelectedConverter(), null, true },
            new object[] { new PickerClearableConverter(), null, false },
            new object[] { new PickerClearableConverter(), new Status(), true },
        };

        [Theory]
        [MemberData(nameof(VisibilityCases))]
        public void Visibility_converters_show_what_the_bound_value_calls_for(IValueConverter converter, object value, bool visible)
        {
            Assert.Equal(visible, Convert(converter, value));
        }

        [Theory]
        [InlineData("b", "2")]
        [InlineData("z", "")]
        public void Rows_are_numbered_by_their_place_in_the_list(string item, string number)
        {
            var list = new CollectionView { ItemsSource = new[] { "a", "b", "c" } };

            // The list is passed as the parameter and the item's one-based position comes back as
            // text: "b" at index 1 gives "2", while an item missing from ItemsSource gives an
            // empty string.
            Assert.Equal(number, Convert(new CollectionViewToIndex(), item, list));
        }

        [Theory]
        [InlineData(null, "#F3F3F3")]
        [InlineData(-2, "#64F473")]
        [InlineData(0, "#6CEAF0")]
        [InlineData(3, "#FF9840")]
        public void Real_start_cells_show_ahead_on_time_or_delayed(int? daysLate, string hex)
        {
            var planned = new DateTime(2024, 3, 10, 8, 0, 0);
            // The real start is shifted daysLate days from the plan: negative is ahead, zero is on
            // time and positive is delayed.
            var activity = new Activity { PlannedStartDateTime = planned, RealStartDateTime = planned.AddDays(daysLate ?? 0) };
            if (daysLate == null)
                activity.RealStartDateTime = null;

            Assert.Equal(Color.FromHex(hex), Convert(new ActivityRealStartColorConverter(), activity));
        }

        [Theory]
        [InlineData("Finalizado", "#00FF98", "#FFFFFF")]
        [InlineData("En progreso", "#FFFFFF", "#FFFFFF")]
        [InlineData("No iniciado", "#F3F3F3", "#000000")]
        public void Gantt_rows_are_coloured_by_status(string status, string rowHex, string statusTextHex)
        {
            // Only the status name feeds both converters.
            var activity = new Activity { Status = new Status { Name = status } };

            Assert.Equal(Color.FromHex(rowHex), Convert(new RowStatusStyleConverter(), activity));
            Assert.Equal(Color.FromHex(statusTextHex), Convert(new CellTextStatusStyleConverter(), activity));
        }

        [Theory]
        [InlineData(false, 0, "Pending", "#ED7D31")]
        [InlineData(false, 40, "In process 40%", "#FFFF00")]
        [InlineData(false, 100, "Finished", "#00B0F1")]
        [InlineData(true, 100, "Released", "#00FF99")]
        public void Repairs_show_their_state(bool released, double progress, string text, string hex)
        {
            // Release outranks progress: at 100 an unreleased repair shows Finished and a released
            // one Released, while progress between 0 and 100 shows its percent.
            var rer = new RERFlightInformationModel { IsReleased = released, Progress = progress };

            Assert.Equal(text, Convert(new RepairControlRerStatusConverter(), rer));
            Assert.Equal(Color.FromHex(hex), Convert(new CellStatusRepairControlConverter(), rer));
        }
    }
}
