/*
 * Checks the static trend builder of the point analysis on its own. One point goes in with three
 * dated readings, a minimum and two monthly rates. The test reads back the graph rows by year: one
 * row for each real measurement and one where each rate line reaches the minimum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.View3d;
using Xunit;

namespace Selnerex.Mobile.Tests
{
    /// <summary>
    /// Rules of the 3D and analysis view models: the trend projected to the minimum.
    /// </summary>
    [Collection("Server stand-in")]
    public class View3dAndAnalysisRulesTests
    {
        [Fact]
        public void TrendIsProjectedFromTheLastMeasurementToTheMinimumAtEachRate()
        {
            var point = new RemainingLifeTmlPointModel
            {
                Min = 5,
                MinWithFs = 6,
                TCC = new TCModel { Value = 0.5 / 12 },
                TCL = new TCModel { Value = 0.25 / 12 },
                Real = new List<RemainingLifePointValueModel>
                {
                    new RemainingLifePointValueModel { Date = new DateTime(2022, 1, 1), Value = 9 },
                    new RemainingLifePointValueModel { Date = new DateTime(2021, 1, 1), Value = null },
                    new RemainingLifePointValueModel { Date = new DateTime(2020, 1, 1), Value = 10 }
                }
            };

            var graph = PointAnalysisViewModel.BuildTrendGraph(point);

            // The 2021 reading has no value and gets no row, and readings come out oldest first.
            // From 9 in 2022, the rate of 0.5/12 a month is 0.5 a year, which reaches 5 after (9 −
            // 5) / 0.5 = 8 years, in 2030. The 0.25/12 rate needs 16 years and reaches 5 in 2038.
            Assert.Equal(new double[] { 2020, 2022, 2030, 2038 }, graph.Select(g => g.Year));
            Assert.Equal(new double?[] { 10, 9, null, null }, graph.Select(g => g.Real));
            Assert.Equal(new double?[] { null, 9, 5, null }, graph.Select(g => g.Yellow));
            // Blue falls 0.25 a year, so in 2030 it is 9 − 8 × 0.25 = 7. Both lines are null
            // before the last measurement and after they reach Min, which is the target here
            // rather than MinWithFs.
            Assert.Equal(new double?[] { null, 9, 7, 5 }, graph.Select(g => g.Blue));
            Assert.All(graph, g => Assert.Equal((5d, 6d), (g.MinAsme, g.MinAsmeWithFs)));
        }
    }
}
