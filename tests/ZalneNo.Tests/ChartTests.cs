/*
 * Tests the chart as a host program uses it. Each test gets a newly shown form with the chart
 * created in it. The constructor reads the private zedGraphDraw field by reflection, so tests can
 * inspect the ZedGraph control and its pane directly, and Dispose frees both. The tests cover
 * placement and resizing, titles, the point limit and unknown indices, the visible time span and
 * scrolling, and curve removal and index numbering.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZedGraph;

namespace ZalneNo.Tests
{
    /// <summary>
    /// The chart embedded in a real, shown host window, as a host program drives it.
    /// </summary>
    public class ChartTests : IDisposable
    {
        readonly Form host = new Form { ClientSize = new Size(500, 400) };
        readonly IDYRNTCChart chart = new CDYRNTCChart();
        readonly ZedGraphControl control;

        public ChartTests()
        {
            host.Show();
            Assert.Equal(0, chart.CreateChart(10, 20, 410, 320, host.Handle.ToInt32()));
            // The field is found by name, so renaming zedGraphDraw breaks every test in this
            // class.
            control = (ZedGraphControl)typeof(CDYRNTCChart)
                .GetField("zedGraphDraw", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(chart);
        }

        public void Dispose()
        {
            control.Dispose();
            host.Dispose();
        }

        GraphPane Pane => control.GraphPane;

        string[] Labels => Pane.CurveList.Select(curve => curve.Label.Text).ToArray();

        [Fact]
        public void ChartTakesTheRectangleInTheHostAndReSizeMovesIt()
        {
            // The arguments are left, top, right and bottom: 410−10 and 320−20 give the 400 by 300
            // size.
            Assert.Equal(new Rectangle(10, 20, 400, 300), control.Bounds);
            Assert.Equal(0, chart.ReSize(30, 40, 230, 140));
            Assert.Equal(new Rectangle(30, 40, 200, 100), control.Bounds);
        }

        [Fact]
        public void TitlesLandOnThePane()
        {
            chart.SetChartTitle("Signal");
            chart.SetAxisTitle("Time", "Volts");
            Assert.Equal("Signal", Pane.Title.Text);
            Assert.Equal("Time", Pane.XAxis.Title.Text);
            Assert.Equal("Volts", Pane.YAxis.Title.Text);
        }

        [Fact]
        public void CurvesKeepTheirLatestPointsAndAnUnknownIndexIsIgnored()
        {
            int first = chart.AddCurve("a", 255, 0, 0, 3);
            int second = chart.AddCurve("b", 0, 0, 255, 3);
            Assert.True(second > first);

            // Four points with a limit of 3: the point at X 0 is dropped, leaving X values 1, 2,
            // 3. The middle point's Y is 2×10 = 20.
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(0, chart.UpdateCurveData(first, i, i * 10));
            }
            IPointList points = Pane.CurveList[0].Points;
            Assert.Equal(new double[] { 1, 2, 3 }, Enumerable.Range(0, points.Count).Select(i => points[i].X));
            Assert.Equal(20, points[1].Y);
            Assert.Equal(0, Pane.CurveList[1].Points.Count);

            // second + 1 was never returned by AddCurve, so the call still returns 0 and changes
            // no curve.
            Assert.Equal(0, chart.UpdateCurveData(second + 1, 5, 5));
            Assert.Equal(3, points.Count);
            Assert.Equal(0, Pane.CurveList[1].Points.Count);
        }

        [Fact]
        public void BeginSetsTheVisibleTimeAndInvalidateScrollsNearTheRightEdge()
        {
            // With no argument, Begin sets a span of 100.
            chart.Begin();
            Assert.Equal(0, Pane.XAxis.Scale.Min);
            Assert.Equal(100, Pane.XAxis.Scale.Max);

            chart.Begin(10);
            Assert.Equal(0, chart.Invalidate());
            Assert.Equal(0, Pane.XAxis.Scale.Min);
            Assert.Equal(10, Pane.XAxis.Scale.Max);

            // After one second with a span of 1, Invalidate moves the axis forward. The window
            // keeps a width of 1, checked to 6 decimals.
            chart.Begin(1);
            Thread.Sleep(1000);
            chart.Invalidate();
            Assert.True(Pane.XAxis.Scale.Max > 1);
            Assert.Equal(1, Pane.XAxis.Scale.Max - Pane.XAxis.Scale.Min, 6);
        }

        [Fact]
        public void DelCurveRemovesOneCurveClearCurveAllAndIndicesAreNotReused()
        {
            int a = chart.AddCurve("a", 255, 0, 0, 10);
            int b = chart.AddCurve("b", 0, 255, 0, 10);
            int c = chart.AddCurve("c", 0, 0, 255, 10);

            Assert.Equal(0, chart.DelCurve(b));
            Assert.Equal(new[] { "a", "c" }, Labels);
            // Deleting an index that was already removed returns 0 and changes nothing.
            Assert.Equal(0, chart.DelCurve(b));
            Assert.Equal(new[] { "a", "c" }, Labels);

            Assert.Equal(0, chart.ClearCurve());
            Assert.Empty(Labels);
            // Updating a curve removed by ClearCurve returns 0.
            Assert.Equal(0, chart.UpdateCurveData(a, 1, 1));

            int d = chart.AddCurve("d", 0, 0, 0, 10);
            // Indices keep rising after ClearCurve instead of starting over.
            Assert.True(d > c);
            Assert.Equal(new[] { "d" }, Labels);
        }
    }
}
