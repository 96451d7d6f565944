/*
 * Hosts a ZedGraph line chart inside a window owned by another program and feeds it scrolling
 * time-series data, with every method returning an integer status. CreateChart must run first,
 * because it builds the control and the curve table that every other method dereferences. Callers
 * then set titles and add curves, each backed by a fixed-size rolling buffer and identified by a
 * returned index. Next they call one Begin overload to fix the visible X range and start the
 * clock, push points with UpdateCurveData, and call Invalidate to scroll the X axis to elapsed
 * seconds and repaint. Zero means success, and 1 reports a curve entry that could not be used.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using ZedGraph;

namespace ZalneNo
{
    public class CDYRNTCChart:IDYRNTCChart
    {
        /// <summary>
        /// Win32 SetParent moves a window under a new parent; here both window handles are passed
        /// as int.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SetParent(int hWndChild, int hWndNewParent);

        /// <summary>
        /// The rectangle is given as corner coordinates, so the width is nRight - nLeft and the
        /// height is nBottom - nTop. Panning stays on, while zoom, editing, scroll bars, menus and
        /// point tooltips are off. Reading Handle creates the control's window so it can be
        /// reparented under hwndParent.
        /// </summary>
        public int CreateChart(int nLeft, int nTop, int nRight, int nBottom, int hwndParent)
        {
            zedGraphDraw = new ZedGraphControl();

            this.zedGraphDraw.Location = new System.Drawing.Point(nLeft, nTop);
            this.zedGraphDraw.Name = "zg1";
            this.zedGraphDraw.ScrollGrace = 0D;
            this.zedGraphDraw.ScrollMaxX = 0D;
            this.zedGraphDraw.ScrollMaxY = 0D;
            this.zedGraphDraw.ScrollMaxY2 = 0D;
            this.zedGraphDraw.ScrollMinX = 0D;
            this.zedGraphDraw.ScrollMinY = 0D;
            this.zedGraphDraw.ScrollMinY2 = 0D;
            this.zedGraphDraw.Size = new System.Drawing.Size(nRight- nLeft, nBottom- nTop);
            this.zedGraphDraw.TabIndex = 0;
            this.zedGraphDraw.IsAutoScrollRange = false;
            this.zedGraphDraw.IsEnableHEdit = false;
            this.zedGraphDraw.IsEnableHPan = true;
            this.zedGraphDraw.IsEnableHZoom = false;
            this.zedGraphDraw.IsEnableVEdit = false;
            this.zedGraphDraw.IsEnableVPan = true;
            this.zedGraphDraw.IsEnableVZoom = false;
            this.zedGraphDraw.IsEnableZoom = false;
            this.zedGraphDraw.IsPrintFillPage = true;
            this.zedGraphDraw.IsPrintKeepAspectRatio = true;
            this.zedGraphDraw.IsScrollY2 = false;
            this.zedGraphDraw.IsShowContextMenu = false;
            this.zedGraphDraw.IsShowCopyMessage = false;
            this.zedGraphDraw.IsShowCursorValues = false;
            this.zedGraphDraw.IsShowHScrollBar = false;
            this.zedGraphDraw.IsShowPointValues = false;
            this.zedGraphDraw.IsShowVScrollBar = false;
            this.zedGraphDraw.IsSynchronizeXAxes = false;
            this.zedGraphDraw.IsSynchronizeYAxes = false;
            this.zedGraphDraw.IsZoomOnMouseCenter = false;

            this.lineCurves = new System.Collections.Hashtable();
            SetParent(this.zedGraphDraw.Handle.ToInt32(), hwndParent);
            return 0;
        }
        public int SetChartTitle(String strChartTitle)
        {
            GraphPane pane = this.zedGraphDraw.GraphPane;
            pane.Title.Text = strChartTitle;
            return 0;
        }

        public int SetAxisTitle(String strXTitle, String strYTitle)
        {
            GraphPane pane = this.zedGraphDraw.GraphPane;
            pane.XAxis.Title.Text = strXTitle;
            pane.YAxis.Title.Text = strYTitle;
            return 0;
        }

        /// <summary>
        /// The curve holds at most nPointNum points, and the rolling list drops the oldest point
        /// once it is full. Both the line and its fill use alpha 122. The returned index is what
        /// UpdateCurveData and DelCurve expect. Indices keep rising and are never reused, even
        /// after ClearCurve.
        /// </summary>
        public int AddCurve(String strCurveName, int nRColor, int nGColor, int nBColor, int nPointNum)
        {
            GraphPane pane = this.zedGraphDraw.GraphPane;
            RollingPointPairList list = new RollingPointPairList(nPointNum);
            System.Drawing.Color col = System.Drawing.Color.FromArgb(122, nRColor, nGColor, nBColor);
            LineItem curve = pane.AddCurve(strCurveName, list, col, SymbolType.None);

            curve.Line.Fill = new Fill(Color.White, Color.FromArgb(122, nRColor, nGColor, nBColor), 45.0f);

            this.lineCurves.Add(this.nGlobalIndex, curve);
            return this.nGlobalIndex++;
        }

        /// <summary>
        /// Shows the X range 0..nVisualTime and stores that width for the scrolling done in
        /// Invalidate. It also resets the clock, so elapsed time counts from this call.
        /// </summary>
        public int Begin(int nVisualTime)
        {
            GraphPane pane = this.zedGraphDraw.GraphPane;
            this.mnVisualTime = nVisualTime;
            pane.XAxis.Scale.Min = 0;
            pane.XAxis.Scale.Max = nVisualTime;
            pane.XAxis.MajorGrid.IsVisible = true;
            pane.YAxis.MajorGrid.IsVisible = true;
            pane.XAxis.MajorGrid.Color = Color.LightGray;
            pane.YAxis.MajorGrid.Color = Color.LightGray;
            pane.Chart.Fill = new Fill(Color.White, Color.FromArgb(102, 102, 102), 0.0f);
            pane.Fill = new Fill(Color.White, Color.FromArgb(102, 102, 102), 45.0f);
            this.tickStart = Environment.TickCount;
            this.zedGraphDraw.AxisChange();
            return 0;
        }
        /// <summary>
        /// Same as Begin(int) with a fixed 0..100 range, but it leaves mnVisualTime as it was: 100
        /// unless an earlier Begin(int) changed it.
        /// </summary>
        public int Begin()
        {
            GraphPane pane = this.zedGraphDraw.GraphPane;
            pane.XAxis.Scale.Min = 0;
            pane.XAxis.Scale.Max = 100;
            pane.XAxis.MajorGrid.IsVisible = true;
            pane.YAxis.MajorGrid.IsVisible = true;
            pane.XAxis.MajorGrid.Color = Color.LightGray;
            pane.YAxis.MajorGrid.Color = Color.LightGray;
            pane.Chart.Fill = new Fill(Color.White, Color.FromArgb(102, 102, 102), 0.0f);
            pane.Fill = new Fill(Color.White, Color.FromArgb(102, 102, 102), 45.0f);
            this.tickStart = Environment.TickCount;
            this.zedGraphDraw.AxisChange();
            return 0;
        }

        /// <summary>
        /// An index that was never added, or was deleted, is ignored and still returns 0. The point
        /// is only stored, and nothing is drawn until Invalidate runs.
        /// </summary>
        public int UpdateCurveData(int nCurveIndex, double fXPos, double fYPos)
        {
            if (this.lineCurves.Contains(nCurveIndex))
            {
                LineItem curve = this.lineCurves[nCurveIndex] as LineItem;
                if (curve == null)
                {
                    return 1;
                }

                IPointListEdit list = curve.Points as IPointListEdit;
                if (list == null)
                {
                    return 1;
                }

                list.Add(fXPos, fYPos);
            }
            return 0;
        }

        public int ClearCurve()
        {
            GraphPane pane = this.zedGraphDraw.GraphPane;
            pane.CurveList.Clear();
            // The index counter is not reset, so later AddCurve calls continue the old numbering.
            this.lineCurves.Clear();
            Invalidate();
            return 0;
        }
        /// <summary>
        /// An unknown index is not an error: the method returns 0 and still repaints.
        /// </summary>
        public int DelCurve(int nCurveIndex)
        {
            if (this.lineCurves.Contains(nCurveIndex))
            {
                LineItem curve = this.lineCurves[nCurveIndex] as LineItem;
                if (curve == null)
                {
                    return 1;
                }
                this.lineCurves.Remove(nCurveIndex);
                this.zedGraphDraw.GraphPane.CurveList.Remove(curve);
            }
            Invalidate();
            return 0;
        }
        public int Invalidate()
        {
            // Seconds since the last Begin call, computed from millisecond tick counts.
            double time = (Environment.TickCount - tickStart) / 1000.0;

            // Make sure the X axis scrolls to keep the elapsed time visible
            Scale xScale = this.zedGraphDraw.GraphPane.XAxis.Scale;
            // Scrolls once the elapsed time enters the last major step of the axis. For example,
            // with a width of 100, a MajorStep of 10 and Max at 100, at 95 s Max becomes 105 and
            // Min becomes 5.
            if (time > xScale.Max - xScale.MajorStep)
            {
                xScale.Max = time + xScale.MajorStep;
                xScale.Min = xScale.Max - mnVisualTime;
            }
            this.zedGraphDraw.AxisChange();

            // force a redraw
            this.zedGraphDraw.Invalidate();
            return 0;
        }


        public int ReSize(int nLeft, int nTop, int nRight, int nBottom)
        {
            this.zedGraphDraw.Location = new System.Drawing.Point(nLeft, nTop);
            this.zedGraphDraw.Size = new System.Drawing.Size(nRight - nLeft, nBottom - nTop);
            return 0;
        }

        private ZedGraphControl zedGraphDraw;
        /// <summary>
        /// Value of Environment.TickCount at the last Begin call, in milliseconds.
        /// </summary>
        private double tickStart;
        /// <summary>
        /// Maps each index returned by AddCurve to its LineItem.
        /// </summary>
        private System.Collections.Hashtable lineCurves;
        private int nGlobalIndex;
        /// <summary>
        /// Visible X width in seconds, kept when the axis scrolls.
        /// </summary>
        private int mnVisualTime =100;
    }
}
