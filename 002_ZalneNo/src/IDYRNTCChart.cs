/*
 * Declares the chart operations a host calls, each returning an int status; CreateChart has to
 * come first, because the implementation builds its control there.
 */
using System;

namespace ZalneNo
{
    public interface IDYRNTCChart
    {
        /*
        nLeft, nTop, nRight, nBotton 表示图表的坐标，     hwndParent 父窗口Handle
        */
        int CreateChart(int nLeft, int nTop, int nRight, int nBottom,int hwndParent);

        /*
        设置出图的标题
        */
        int SetChartTitle(String strChartTitle);

        /*
        设置坐标轴标题
        */
        int SetAxisTitle(String strXTitle, String strYTitle);

        /*
        增加图形
        */
        int AddCurve(String strCurveName, int nRColor, int nGColor, int nBColor, int nPointNum);

        /*
        开始绘图
        */
        int Begin();

        /// <summary>
        /// Like Begin, but also sets the visible X width in seconds that Invalidate keeps when
        /// scrolling.
        /// </summary>
        int Begin(int nVisualTime);

        /*
        更新数据
        */
        int UpdateCurveData(int nCurveIndex, double fXPos, double fYPos);

        /*
        窗口绘制
        */
        int Invalidate();

        /*
        调整大小
        */
        int ReSize(int nLeft, int nTop, int nRight, int nBottom);

        /*
        清除所有曲线
        */
        int ClearCurve();

        /*
        删除曲线
        */
        int DelCurve(int nCurveIndex);
    }
}
