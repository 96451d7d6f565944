// Example host for the chart library: a window that hands its handle to CDYRNTCChart, feeds two
// curves on a timer and removes them with two buttons.
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalneNo;

namespace ChartHost
{
    class HostForm : Form
    {
        readonly IDYRNTCChart chart = new CDYRNTCChart();
        readonly Timer timer = new Timer();
        int sine, cosine, start;

        HostForm()
        {
            Text = "ChartHost";
            ClientSize = new Size(640, 480);
            Button delete = new Button { Text = "Delete sin", Location = new Point(10, 10), Width = 120 };
            Button clear = new Button { Text = "Clear all", Location = new Point(140, 10), Width = 120 };
            delete.Click += (s, e) => chart.DelCurve(sine);
            clear.Click += (s, e) => chart.ClearCurve();
            Controls.Add(delete);
            Controls.Add(clear);
            Load += OnLoad;
        }

        void OnLoad(object sender, EventArgs e)
        {
            // CreateChart runs in Load rather than the constructor, once the form has a window
            // handle to pass. The arguments are left, top, right and bottom, so 45 keeps the chart
            // below the buttons and a 10-pixel margin stays on the other sides.
            chart.CreateChart(10, 45, ClientSize.Width - 10, ClientSize.Height - 10, Handle.ToInt32());
            chart.SetChartTitle("Real-time chart");
            chart.SetAxisTitle("Time (s)", "Value");
            // AddCurve returns the index used later by UpdateCurveData and DelCurve. The last
            // argument is how many latest points the curve keeps, so at one point per 100 ms tick,
            // 300 points hold about 30 seconds.
            sine = chart.AddCurve("sin", 255, 0, 0, 300);
            cosine = chart.AddCurve("cos", 0, 0, 255, 300);
            // The visible time span is 20, in the same seconds OnTick sends as X.
            chart.Begin(20);
            start = Environment.TickCount;
            // Resize is subscribed only after CreateChart, so ReSize never runs before the chart
            // exists.
            Resize += (s, a) => chart.ReSize(10, 45, ClientSize.Width - 10, ClientSize.Height - 10);

            timer.Interval = 100;
            timer.Tick += OnTick;
            timer.Start();
        }

        void OnTick(object sender, EventArgs e)
        {
            double time = (Environment.TickCount - start) / 1000.0;
            chart.UpdateCurveData(sine, time, Math.Sin(time));
            chart.UpdateCurveData(cosine, time, Math.Cos(time));
            chart.Invalidate();
        }

        [STAThread]
        static void Main()
        {
            Application.Run(new HostForm());
        }
    }
}
