/*
 * Renders a count table as a shaded grid on a new bitmap and hands it to a Pictrue2 box,
 * optionally with level marks and overlaid curves. The table is read as row labels in column 0,
 * count columns with numeric headers, and a last column of row totals, plus a last row of column
 * totals. ClearNullRows fills those totals before any maximum is taken, and each color helper maps
 * a count against the maximum of its own group. DrawAllChart reads curve points from the
 * Wanyou_curv table through SQLite, while DrawAllChartDuiBi overlays a second table in blue and
 * reads its points from wanyoutxCuv. Both methods share ls_dangwei, the level of the last row
 * examined, and it survives from one call to the next.
 */
using CAN_Center.Class;
using TelsaFen.Nox;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace TelsaFen.ZNXC
{
    /// <summary>
    /// Holds drawing state per instance. Because ls_dangwei lives here, reusing one instance for
    /// two charts lets the last level of one chart suppress the first mark of the next.
    /// </summary>
    class Chart
    {
        /// <summary>
        /// font writes cell counts and totals, fontDW the level number inside each ellipse, GPfont
        /// the axis labels, and Tfont the axis titles.
        /// </summary>
        Font font = new Font("宋体", 7);
        Font fontDW = new Font("黑体", 12);
        Font GPfont = new Font("宋体", 9);
        Font Tfont = new Font("宋体", 10);
        /// <summary>
        /// Dash pattern for the silver grid pen: 4 on and 4 off, repeated, in units of the pen
        /// width.
        /// </summary>
        float[] dashValues = { 4, 4, 4, 4 };

        public DataTable FenShhuDT = new DataTable();

        /// <summary>
        /// Level of the last row examined by either draw method. It is not reset when a call
        /// starts, so the first row of a new chart gets a mark only if its level differs from the
        /// last row of the previous chart.
        /// </summary>
        int ls_dangwei = 0;

        /// <summary>
        /// Only DrawAllChart uses this, to fetch curve points. DrawAllChartDuiBi takes its points
        /// from wanyoutxCuv instead.
        /// </summary>
        SQLite sQLite = new SQLite();
        /// <summary>
        /// FDJ must be non-null before either draw method draws curves. The defaults give GetColor
        /// a fixed threshold of 80 and turn cell numbers on. ShowDangWei and dangweiShow start
        /// false.
        /// </summary>
        public Chart( string fdj)
        {
            FDJ = fdj;
            MColorType = 0;
            MColor = 80;
            ShowNum = true;
        }

        /// <summary>
        /// Level table read by getdangwei and getdangweiSuBi. Each row needs mins, maxs, dangwei
        /// and subi, stored as text that parses as numbers.
        /// </summary>
        public DataTable bsxdt { get; set; }
        
        public string YTitle { get; set; }
        public string XTitle { get; set; }
        public string WTX { get; set; }
        public string FDJ { get; set; }
        /// <summary>
        /// Only DrawAllChartDuiBi reads this. Its length decides whether curves are drawn.
        /// </summary>
        public string Pfileno { get; set; }
        public bool dangweiShow { get; set; }
        public string BianSX { get; set; }
        public bool ShowNum { get; set; }
        public bool ShowDangWei { get; set; }
        /// <summary>
        /// CanKaoNiuju is the niuju value that reaches the top of the data rows. MoCaNiuJu is added
        /// to every curve niuju before it is scaled.
        /// </summary>
        public int CanKaoNiuju { get; set; }
        public int MoCaNiuJu { get; set; }

        /// <summary>
        /// Threshold setting for GetColor. With MColorType 0 it is a count; with any other value it
        /// is a percentage of the maximum count.
        /// </summary>
        public int MColor { get; set; }
        /// <summary>
        /// Curve points for DrawAllChartDuiBi, with the same youliang, zhuansu, niuju and xh
        /// columns as the Wanyou_curv rows.
        /// </summary>
        public DataTable wanyoutxCuv { get; set; }

        public int MColorType { get; set; }

        /// <summary>
        /// Two-band scale. Counts below a threshold i go from white to yellow as blue drops, and
        /// counts from i up to maxcount go from yellow to red as green drops. Example with
        /// MColorType 0, MColor 80 and maxcount 200: count 40 gives ss = 40 * 3.1875 = 127, so the
        /// color is (255, 255, 128). Count 140 gives rr = 255 / 120 = 2.125, ss = 127, so the color
        /// is (255, 128, 0). Count 200 gives pure red. A count above maxcount, or a maxcount of 0
        /// or less, gives white.
        /// </summary>
        Color GetColor(int count, int maxcount)
        {
            Color c = Color.Red;
            if (maxcount > 0 && count <= maxcount)
            {
                int i = 100;
                if (MColorType == 0)
                {
                    i = MColor;
                }
                else
                {
                    i = (int) (maxcount*((decimal) MColor/100)); 
                }
             
                decimal d = 255m / i;
                int ss = 0;
                // This is integer division, so for a non-negative count the quotient is 0 exactly
                // when the count is below i.
                if (count / i == 0)
                {
                    ss = (int)(count * d);
                    c = Color.FromArgb(255, 255, 255 - ss);
                }
                else
                {
                    decimal rr;
                    // When maxcount does not exceed i, the upper band has no width, so a flat
                    // factor of 255 stands in for the ratio.
                    if ((maxcount - i) > 0)
                        rr = 255m / (maxcount - i);
                    else
                        rr=255;

                    ss = (int)((count - i) * rr);

                    c = Color.FromArgb(255, 255 - ss, 0);
                }

            }
            else
                c = Color.FromArgb(255, 255, 255);
            return c;
        }


        /// <summary>
        /// Fixed palette for the values 0 to 5: dark red, red, yellow for both 2 and 3, light
        /// green, then green. Any other value fails every test and keeps the dark red it started
        /// with.
        /// </summary>
        Color GetColorPF(int count)
        {
            Color c = Color.FromArgb(192,0,0);
          
            if (count == 0)
            {
                c = Color.FromArgb(192, 0, 0);
            }
            if (count == 1)
            {
                c = Color.FromArgb(255, 0, 0);
            }
            if (count == 2)
            {
                c = Color.FromArgb(255, 255, 0);
            }
            if (count == 3)
            {
                c = Color.FromArgb(255, 255, 0);
            }
            if (count == 4)
            {
                c = Color.FromArgb(146, 208, 80);
            }
            if (count == 5)
            {
                c = Color.FromArgb(0, 176, 80);
            }
            return c;
        }





        /// <summary>
        /// White-to-blue scale for the totals strips: red and green both drop by count * 255 /
        /// maxcount. Example: maxcount 100 and count 40 give ss = 102, so the color is (153, 153,
        /// 255). Callers pass the maximum taken over the same cells, which keeps count within
        /// 0..maxcount. A maxcount of 0 or less gives white.
        /// </summary>
        Color GetColorXY(int count, int maxcount)
        {
            Color c=Color.Red;
            if (maxcount > 0)
            {
                decimal d = 255m / maxcount;
                int ss = 0;

                ss = (int)(count * d);

                c = Color.FromArgb(255-ss, 255-ss, 255);

            }
            else
                c = Color.FromArgb(255, 255, 255);
            return c;
        }

        /// <summary>
        /// White-to-red scale for data cells: green and blue drop together. Example: maxcount 10
        /// and count 4 give ss = 102, so the color is (255, 153, 153); count 10 gives pure red. A
        /// count above maxcount, or a maxcount of 0 or less, gives white.
        /// </summary>
        Color GetColorRed(int count, int maxcount)
        {
            Color c=Color.Red;
            if (maxcount > 0&&maxcount>=count)
            {
                decimal d = 255m / maxcount;
                int ss = 0;

                ss = (int)(count * d);

                c = Color.FromArgb(255, 255 - ss, 255 - ss);

            }
            else
                c = Color.FromArgb(255, 255, 255);
            return c;
        }

        /// <summary>
        /// Blue scale for the second table in DrawAllChartDuiBi. It works on a 16-bit range and
        /// packs the result into one ARGB integer. A maxcount of 0 or less, or a count above
        /// maxcount, gives white.
        /// </summary>
        Color GetColorblue(int count, int maxcount)
        {
            Color c;
            if (maxcount > 0 && maxcount >= count)
            {
                decimal d = 65535m / maxcount;
                // The count is scaled into 0..65535 and inverted. The high byte of the result
                // becomes both the red and the green channel, with blue fixed at 255. Example:
                // maxcount 4 and count 1 give d = 16383.75 and a = 65535 - 16383 = 49152 (0xC000),
                // so red and green are 192 and blue 255. Count 0 gives white, and count equal to
                // maxcount gives pure blue.
                uint a = 65535 - (uint)(d * count);
                byte b = (byte)(a >> 8);
                // 0xFF000000 exceeds int.MaxValue, so unchecked is needed to set the alpha byte to
                // 255. The two shifts place b in the red and green bytes.
                int rgb = unchecked((int)0xFF000000) | (b << 16) | (b << 8) | 0xFF;
                c = Color.FromArgb(rgb);

            }
            else
                c = Color.FromArgb(255, 255, 255);
            return c;
        }

        /// <summary>
        /// Both level helpers use zhouchang and qiaosibi. getdangwei divides by zhouchang, and
        /// getdangweiSuBi divides by qiaosibi.
        /// </summary>
        public double zhouchang { get; set; }
        public  double  qiaosibi { get; set; }
        /// <summary>
        /// Returns the level whose ratio band contains zhuansu divided by a shaft speed derived
        /// from chesu. Example: chesu 60, zhouchang 3 and qiaosibi 4 give 60 * 1000 / 60 / 3 * 4 =
        /// 1333.3, so zhuansu 1600 gives a ratio of 1.2. The first bsxdt row with mins &lt; 1.2
        /// &lt; maxs supplies the level. Both bounds are exclusive, so a ratio equal to a bound
        /// matches no row. No match, or a shaft speed of 0 or less, returns 0.
        /// </summary>
        int getdangwei(int zhuansu,double  chesu)
        {
            int  dangwei = 0;
            double zhouzhuansu = chesu * 1000 / 60 / zhouchang * qiaosibi;
            if (zhouzhuansu > 0)
            {
                double subi = zhuansu / zhouzhuansu;
                foreach (DataRow r in bsxdt.Rows)
                {
                    if (double.Parse(r["mins"].ToString()) < subi && double.Parse(r["maxs"].ToString()) > subi)
                    {
                        dangwei = int.Parse(r["dangwei"].ToString());
                        break;
                    }
                }
            }
            return dangwei;
        }

        /// <summary>
        /// Reverses getdangwei. It takes the subi of the given level, solves the same formula for
        /// chesu, and truncates to an even number. Example: zhuansu 1600, subi 1.2, qiaosibi 4 and
        /// zhouchang 3 give 1600 * 60 / 1.2 / 4 * 3 / 1000 = 60, which is halved to 30 and doubled
        /// back to 60; a raw 61 would also become 60. The even step matches the divisor y = 2 in
        /// the draw methods' fallback row formula.
        /// </summary>
        int getdangweiSuBi(int zhuansu, int dangwei)
        {
            double subi = 0;
            int chesu = 0;
            foreach (DataRow r in bsxdt.Rows)
            {
                if (dangwei == int.Parse(r["dangwei"].ToString()))
                {
                    subi = double.Parse(r["subi"].ToString());
                    break;
                }
            }

            // zhuansu * 60 is computed in integer math; everything after that runs in double once
            // subi enters.
            chesu = (int)(zhuansu * 60 /subi/qiaosibi*zhouchang/1000/2)*2;

            return chesu;
        }
       

       /// <summary>
       /// Checks the shape of the text only. It may contain only digits, dots and dashes, must not
       /// hold two dots or two dashes separated only by digits, and must match the decimal or
       /// integer pattern. Examples: "2100" and "-1.5" pass, while "1.2.3", "1-2" and "" fail.
       /// </summary>
       public bool IsNum(string strNumber)
        {
            Regex notNumberReg = new Regex("[^0-9.-]");
            Regex twoDotsReg = new Regex(@"[0-9]*[.][0-9]*[.][0-9]*");
            Regex twoDashesReg = new Regex(@"[0-9]*[-][0-9]*[-][0-9]*");
            string pointVailDate = @"^([-]|[.]|[-.]|[0-9])[0-9]*[.]*[0-9]+$";
            string intVailDate = @"^([-]|[0-9])[0-9]*$";
            // The two anchored patterns are joined by alternation, so the text must match one of
            // them in full.
            Regex numberReg = new Regex("(" + pointVailDate + ")|(" + intVailDate + ")");
            return !notNumberReg.IsMatch(strNumber) &&
                !twoDotsReg.IsMatch(strNumber) &&
                !twoDashesReg.IsMatch(strNumber) &&
                numberReg.IsMatch(strNumber);
        }
        /// <summary>
        /// 计算每行合计和每列合计
        /// </summary>
        private void ClearNullRows(DataTable dts,string Niuju)
        {
            // On a non-empty table, the last column and the last row are treated as total slots
            // and overwritten.
            if (dts.Rows.Count == 0) return;
            // Text that does not parse as an int throws. The empty catch then ends the work,
            // leaving the totals filled so far.
            try
            {
                if (dts.Rows.Count > 0)
                {

                    int rcount = 0;

                    // Row totals come first. For every row, including the last, the cells from
                    // column 1 to the second-to-last column are summed into the last column, and
                    // empty text counts as 0. Example: cells "", "3" and "5" give 8.
                    for (int i = 0; i < dts.Rows.Count; i++)
                    {
                        rcount = 0;
                        for (int j = 1; j < dts.Columns.Count - 1; j++)
                        {
                            if (dts.Rows[i][j].ToString() != "")
                            {
                                rcount += int.Parse(dts.Rows[i][j].ToString());

                            }

                        }
                        dts.Rows[i][dts.Columns.Count - 1] = rcount;
                    }


                }

                // Column totals come second. Each count column sums every row except the last into
                // the last row. The corner cell is not touched here, so it keeps the value set in
                // the first pass.
                if (dts.Rows.Count > 0)
                {
                    int rcount = 0;
                    for (int i = 1; i < dts.Columns.Count - 1; i++)
                    {
                        rcount = 0;
                        for (int j = 0; j < dts.Rows.Count - 1; j++)
                        {
                            if (dts.Rows[j][i].ToString() != "")
                            {
                                rcount += int.Parse(dts.Rows[j][i].ToString());
                            }
                        }
                        dts.Rows[dts.Rows.Count - 1][i] = rcount;
                    }


                }
            }
            catch
            {
            }
           

        }
       
        /// <summary>
        /// Draws Data onto a new bitmap the size of pb, assigns it to pb.Image, then calls
        /// pb.OnloadImage. A null table leaves pb unchanged, and an empty table yields a white
        /// image. Data is changed in place, because its totals are recomputed first. Any exception
        /// is caught and dropped, so pb keeps its previous image when drawing fails before the
        /// assignment.
        /// </summary>
        public void DrawAllChart(Pictrue2 pb, DataTable Data)
        {
            try
            {
                if (Data == null) return;
               
                if (Data.Rows.Count == 0)
                {
                    Bitmap b = new Bitmap(pb.Width, pb.Height);
                    Graphics g = Graphics.FromImage(b);
                    g.Clear(Color.White);

                    pb.Image = b;
                    pb.OnloadImage();
                    return;
                }
                // With two columns or fewer, no count column lies between the labels and the
                // totals.
                if (Data.Columns.Count <= 2) return;
                if (pb.Width == 0 || pb.Height == 0) return;
                // y is the row step used when a level's chesu matches no row label. Yi is the
                // margin in pixels before the grid starts, both left and top.
                int y=2;
                int Yi = 40;

                // t counts data rows in the label loop, so that only every other row gets a label.
                int t = 0;
                if (Data.Rows.Count > 0)
                {

                    // The totals must exist before the maxima below are taken, because those read
                    // the last row and the last column.
                    ClearNullRows(Data,WTX);
                    Bitmap img =
                    new Bitmap(pb.Width, pb.Height);

                    int tw = img.Width;
                    int th = img.Height;
                    Graphics gra = Graphics.FromImage(img);
                    gra.Clear(Color.White);
                    Brush brs = new SolidBrush(Color.FromArgb(80,255,80));
                    Brush brsxy = new SolidBrush(Color.FromArgb(220, 230, 240));
                    Brush tb = new SolidBrush(Color.Black);
                    Pen curvePen = new Pen(Color.Blue, 1);
                    Pen JGP = new Pen(Color.Silver, 1);//除基线以外的线
                    Pen JGPHong = new Pen(Color.Red, 2);//基线
                    Pen JGPMoCa = new Pen(Color.Blue, 1);


                    JGP.DashPattern = dashValues; 

                    // Yi is the margin. The usable width is split into Columns.Count - 1 slots of
                    // width cellWidth and the height into Rows.Count slots of height cellHeight, each
                    // rounded to whole pixels. Column i starts at Yi + i * cellWidth, so slot 0 lies
                    // left of the grid and holds the row labels. Example: width 840 with 21
                    // columns gives (840 - 80) / 20 = 38 px.
                    decimal exactCellWidth = (decimal)(tw - Yi * 2) / (Data.Columns.Count - 1);

                    decimal exactCellHeight;
                    exactCellHeight = 0;
                    if (Data.Rows.Count > 0)
                    {
                        exactCellHeight = (decimal)(th - Yi * 2) / Data.Rows.Count;
                    }
                    else
                        return;
                    int cellHeight = (int)Math.Round(exactCellHeight, 0);
                    int cellWidth = (int)Math.Round(exactCellWidth, 0);
                    // max is the largest data cell, leaving out the totals row and column. It
                    // scales GetColorRed.
                    int max = 0;
                    
                    for (int i = 0; i < Data.Rows.Count - 1; i++)
                    {
                        for (int x = 1; x < Data.Columns.Count - 1; x++)
                        {
                            if (Data.Rows[i][x].ToString() != "")
                            {
                                if (int.Parse(Data.Rows[i][x].ToString()) > max) max = int.Parse(Data.Rows[i][x].ToString());
                            }
                            
                        }

                    }
                    // maxh is the largest column total and maxv the largest row total. Each one
                    // scales GetColorXY for its own strip, so every total stays within its scale.
                    int maxh = 0;
                    for (int x = 1; x < Data.Columns.Count - 1; x++)
                    {
                       if (Data.Rows[Data.Rows.Count - 1][x].ToString() != "")
                       {
                           if (int.Parse(Data.Rows[Data.Rows.Count - 1][x].ToString()) > maxh) maxh = int.Parse(Data.Rows[Data.Rows.Count - 1][x].ToString());
                       }

                    }
                    int maxv = 0;
                    for (int i = 0; i < Data.Rows.Count - 1; i++)
                    {
                        if (Data.Rows[i][Data.Columns.Count - 1].ToString() != "")
                        {
                            if (int.Parse(Data.Rows[i][Data.Columns.Count - 1].ToString()) > maxv) maxv = int.Parse(Data.Rows[i][Data.Columns.Count - 1].ToString());
                        }
                    }




                     // One StringFormat is shared by every label below, and its alignment changes
                     // as drawing proceeds. Each string takes whatever alignment was set last.
                     StringFormat formatTop1 = new StringFormat();
                    formatTop1.LineAlignment = StringAlignment.Center;
                    formatTop1.Alignment = StringAlignment.Center;


                    // For each data row j, the loop paints that row's count cells, then the whole
                    // bottom totals row, then the row's total cell on the right. The bottom row is
                    // repainted on every pass with the same values.
                    for (int j = 0; j < Data.Rows.Count - 1; j++)
                    {
                        for (int i = 1; i < Data.Columns.Count - 1; i++)
                        {
                            // A cell with empty text stays white. A 0 is painted, but ShowNum
                            // never writes the text 0.
                            if (Data.Rows[j][i].ToString() != "")
                            {
                                brs = new SolidBrush(GetColorRed(int.Parse(Data.Rows[j][i].ToString()),max));
                                gra.FillRectangle(brs, Yi + i * cellWidth, Yi + j * cellHeight, cellWidth, cellHeight);

                                Rectangle cellRect = new Rectangle(Yi + i * cellWidth, Yi + j * cellHeight, cellWidth, cellHeight);
                                if (ShowNum)
                                {
                                    if (Data.Rows[j][i].ToString() != "0")
                                        gra.DrawString(Data.Rows[j][i].ToString(), font, tb, cellRect, formatTop1);
                                }
                            }
                            formatTop1.Alignment = StringAlignment.Near;

                            // There is no empty-text check before this int.Parse, because
                            // ClearNullRows has already written a number into each total cell.
                            brsxy = new SolidBrush(GetColorXY(int.Parse(Data.Rows[Data.Rows.Count - 1][i].ToString()), maxh));
                            Rectangle R1 = new Rectangle(Yi + i * cellWidth, Yi + (Data.Rows.Count - 1) * cellHeight, cellWidth, cellHeight);
                            gra.FillRectangle(brsxy, R1);
                            gra.DrawString(Data.Rows[Data.Rows.Count - 1][i].ToString(), font, tb, R1, formatTop1);
                        }
                        formatTop1.Alignment = StringAlignment.Near;
                        brsxy = new SolidBrush(GetColorXY(int.Parse(Data.Rows[j][Data.Columns.Count -1].ToString()), maxv));

                        formatTop1.Alignment = StringAlignment.Far;
                        // The row total sits in slot Columns.Count - 1, one cell to the right of
                        // the last count column.
                        Rectangle R2 = new Rectangle(Yi + (Data.Columns.Count - 1) * cellWidth, Yi + j * cellHeight, cellWidth, cellHeight);
                        gra.FillRectangle(brsxy, R2);
                        gra.DrawString(Data.Rows[j][Data.Columns.Count - 1].ToString(), font, tb, R2, formatTop1);
                    }

                    // Level marks. Each data row's level is found with the header of column 7 as
                    // zhuansu and the row label as chesu. A mark is drawn only when the level
                    // differs from the previous row's (ls_dangwei) and is greater than 5.
                    if (ShowDangWei)
                    {
                        for (int i = 0; i < Data.Rows.Count - 1; i++)
                        {
                            int dangwei = getdangwei(int.Parse(Data.Columns[7].ColumnName), double.Parse(Data.Rows[i][0].ToString()));

                            if (ls_dangwei != dangwei)
                            {
                                if (dangwei > 5)
                                {
                                    // The ellipse sits in slot 7 at the row where the new level
                                    // starts, and it is half a row taller than a row.
                                    Rectangle Ray = new Rectangle(Yi + 7 * cellWidth, Yi + i * cellHeight, cellWidth, (int)(cellHeight * 1.5));
                                    gra.DrawEllipse(JGPHong, Ray);
                                    // The line ends at the row whose label equals the chesu that
                                    // the same level gives at the zhuansu in the second-to-last
                                    // column's header.
                                    int chesu = getdangweiSuBi(int.Parse(Data.Columns[Data.Columns.Count - 2].ColumnName), dangwei);
                                    int lineEndRow = 0;
                                    for (int d = 0; d < Data.Rows.Count - 1; d++)
                                    {
                                        if (chesu == int.Parse(Data.Rows[d][0].ToString()))
                                        {
                                            lineEndRow = d;
                                            break;
                                        }
                                    }
                                    // When no label matches exactly, or the match is row 0, the
                                    // row is counted in steps of y from the first label. Example:
                                    // a first label of 100 and chesu 60 give (100 - 60) / 2 = 20,
                                    // which is the right row when labels fall by 2 per row.
                                    if (lineEndRow == 0)
                                    {
                                        lineEndRow = (0 - (chesu - int.Parse(Data.Rows[0][0].ToString()))) / y;

                                    }

                                    // The line runs from the ellipse's left edge, one row below
                                    // its top, to the left edge of the second-to-last column.
                                    gra.DrawLine(JGPMoCa, Ray.X, Ray.Y + cellHeight, Yi + (Data.Columns.Count - 2) * cellWidth, Yi + lineEndRow * cellHeight);
                                    formatTop1.Alignment = StringAlignment.Center;
                                    formatTop1.LineAlignment = StringAlignment.Center;
                                    gra.DrawString(dangwei.ToString(), fontDW, tb, Ray, formatTop1);
                                    

                                }
                                
                            }
                            // This is updated for every row, marked or not, so only the first row
                            // in a run of the same level can get a mark.
                            ls_dangwei = dangwei;

                        }
                    }




                    formatTop1.Alignment = StringAlignment.Center;




                    // Horizontal lines at each row edge, Rows.Count + 1 in all, from the left edge
                    // of slot 1 to the right edge of the totals column.
                    for (int h = 0; h < Data.Rows.Count + 1; h++)
                    {
                        gra.DrawLine(JGP, Yi + cellWidth, Yi + cellHeight * h, Yi + cellWidth * (Data.Columns.Count), Yi + cellHeight * h);
                    }

                    
                    // Red base line along the bottom edge. It runs one slot past the totals
                    // column.
                    gra.DrawLine(JGPHong, Yi + cellWidth, Yi + cellHeight * Data.Rows.Count, Yi + cellWidth * (Data.Columns.Count + 1), Yi + cellHeight * Data.Rows.Count);


                    formatTop1.Alignment = StringAlignment.Center;

                    // Vertical lines at each slot edge, from slot 1 to one slot past the totals
                    // column, skipping the edge at Columns.Count, which is the right side of the
                    // totals column. Headers that pass IsNum are written both under the grid and
                    // at y = 5 above it.
                    for (int h = 1; h < Data.Columns.Count + 2; h++)
                    {
                        if (h != Data.Columns.Count) gra.DrawLine(JGP, Yi + cellWidth * h, Yi, Yi + cellWidth * h, Yi + cellHeight * Data.Rows.Count);
                       
                        if (h < Data.Columns.Count)
                        {
                            
                            if (IsNum(Data.Columns[h].ColumnName.Trim()))
                            {
                                int nz = int.Parse(Data.Columns[h].ColumnName);
                                if (nz > 100 || nz == 0)
                                {
                                    Rectangle labelRect = new Rectangle(Yi + cellWidth * h, Yi + cellHeight * Data.Rows.Count, cellWidth, cellHeight);
                                    gra.DrawString(Data.Columns[h].ColumnName.Trim(), GPfont, tb, labelRect, formatTop1);
                                    labelRect = new Rectangle(Yi + cellWidth * h, 5, cellWidth, cellHeight);
                                    gra.DrawString(Data.Columns[h].ColumnName.Trim(), GPfont, tb, labelRect, formatTop1);
                                }
                                else
                                {
                                    Rectangle labelRect = new Rectangle(Yi + cellWidth * h, Yi + cellHeight * Data.Rows.Count, cellWidth, cellHeight);
                                    gra.DrawString(Data.Columns[h].ColumnName.Trim(), GPfont, tb, labelRect, formatTop1);
                                    labelRect = new Rectangle(Yi + cellWidth * h, 5, cellWidth, cellHeight);
                                    gra.DrawString(Data.Columns[h].ColumnName.Trim(), GPfont, tb, labelRect, formatTop1);
                                }
                            }
                           




                        }

                    }
                    formatTop1.Alignment = StringAlignment.Near;

                    // Red line on the left edge of slot 1, where the count columns begin.
                    gra.DrawLine(JGPHong, Yi + cellWidth, Yi, Yi + cellWidth, Yi + cellHeight * Data.Rows.Count);


                  
                    

                   
                      


                    // Row labels from column 0 go on even rows only, such as rows 0, 2 and 4. Each
                    // label box starts 5 px left of the margin's inner edge and spans two slots.
                    for (int h = 0; h < Data.Rows.Count - 1; h++)
                    {
                        if (t % 2 == 0)
                        {

                            Rectangle labelRect = new Rectangle(Yi - 5 , Yi + h * cellHeight, cellWidth*2, cellHeight);
                            gra.DrawString(Data.Rows[h][0].ToString(), GPfont, tb, labelRect, formatTop1);
                        }
                        t++;
                    }
                    formatTop1.Alignment = StringAlignment.Near;
                    // YTitle goes in the left margin strip, across the height of all rows. XTitle
                    // goes in the bottom 25 px of the image.
                    Rectangle R = new Rectangle(0, Yi, Yi, cellHeight * Data.Rows.Count);
                    gra.DrawString(YTitle, Tfont, tb, R, formatTop1);

                    formatTop1.Alignment = StringAlignment.Near;
                    R = new Rectangle(Yi, pb.Height - 25, cellWidth * Data.Columns.Count, 25);
                    gra.DrawString(XTitle, Tfont, tb, R, formatTop1);

                    


                    // Curves need an engine model (FDJ); without one the grid alone is shown.
                    if (WTX != null && FDJ != null)
                    {

                        int dlz = MoCaNiuJu;
                        DataTable WTXDT = new DataTable();
                        
                        // These values are replaced by the levels found in the query result before
                        // any curve is drawn.
                        int[] ycsz = { 186, 187, 188, 190, 195, 200, 210, 220, 240 };
                        // Rows are selected where fdjxh equals WTX, with each single quote doubled
                        // inside the literal.
                        DataSet wtxds = sQLite.GetData("select * from Wanyou_curv where fdjxh='" + WTX.Replace("'", "''") + "' ");
                        if (wtxds != null)
                        {
                            WTXDT = wtxds.Tables[0];
                            if (WTXDT.Rows.Count > 0)
                            {
                                // Distinct levels are gathered by trimmed youliang text and
                                // rounded to whole levels, as the rows are matched to them below.
                                // Hashtable keys come back in no set order, so neither do the
                                // curves.
                                Hashtable ht = new Hashtable();
                                foreach (DataRow dr in WTXDT.Rows)
                                {
                                    if (!ht.ContainsKey(dr["youliang"].ToString().Trim()))
                                    {

                                        ht.Add(dr["youliang"].ToString().Trim(), "1");
                                    }

                                }
                                // Two texts that round to the same level, such as 200 and 200.0,
                                // become two entries, and the same curve is drawn twice.
                                ArrayList ar = new ArrayList(ht.Keys);
                                ycsz = new int[ar.Count];
                                for (int i = 0; i < ar.Count; i++)
                                {
                                    ycsz[i] = (int)Math.Round(Convert.ToDouble(ar[i]), 0);
                                }



                                // tejZD (500) is the zhuansu placed at the left edge of column 1.
                                int tejz = 0;
                                int tejZD = 500;
                                // tly, set next, is pixels per niuju unit: the data rows' height
                                // divided by CanKaoNiuju. Example: cellHeight 20, 31 rows and
                                // CanKaoNiuju 2000 give 600 / 2000 = 0.3.
                                int mss = int.Parse(Data.Columns[Data.Columns.Count - 2].ToString());
                                //计算最上面速度和 最下面管位区域，
                                double tly = cellHeight * (Data.Rows.Count - 1) / (double)CanKaoNiuju;
                                // pxPerRpm is the number of pixels per unit of zhuansu. It maps tejZD
                                // (500) to the left edge of column 1, and mss, the header of the
                                // second-to-last column, to the left edge of that column, exactCellWidth *
                                // (Columns.Count - 3) pixels further right. Example: exactCellWidth 40, 21
                                // columns and mss 2100 give 720 / 1600 = 0.45 px, so zhuansu 1300
                                // lands 360 px right of column 1.
                                double pxPerRpm = (double)exactCellWidth * (Data.Columns.Count - 3) / (mss - tejZD);

                                Point Tlsd = new Point(0, 0);//循环点，
                                Point Tlsd1 = new Point();
                                double jinzhi = 0;//先计算出来的近似值。
                                double jinzhi1 = 0;
                                double jinzhi2 = 0;
                                List<DataTable> DTL = new List<DataTable>();
                                // For each level, the matching rows are copied into a table of
                                // zhuansu, niuju and xh and sorted by xh. Only xh has a numeric
                                // type, so the sort is numeric while the other two columns stay
                                // text.
                                foreach (int youliang in ycsz)
                                {
                                    Tlsd = new Point(0, 0);
                                    DataTable dt = new DataTable();
                                    DataColumn column = new DataColumn("zhuansu");
                                    dt.Columns.Add(column);
                                    column = new DataColumn("niuju");
                                    dt.Columns.Add(column);
                                    column = new DataColumn("xh",System.Type.GetType("System.Int16"));
                                    dt.Columns.Add(column);

                                    dt.Rows.Clear();
                                    foreach (DataRow dr in WTXDT.Rows)
                                    {

                                        tejz = (int)Math.Round(double.Parse(dr["youliang"].ToString()), 0);
                                        if (tejz == youliang)
                                        {
                                            DataRow newRow = dt.NewRow();
                                            newRow["niuju"] = dr["niuju"];
                                            newRow["zhuansu"] = dr["zhuansu"];
                                            newRow["xh"] = dr["xh"];
                                            dt.Rows.Add(newRow);
                                        }
                                    }
                                    DataView dv = dt.DefaultView;
                                    dv.Sort = "xh";
                                    DataTable dtips = dv.ToTable();
                                    // The table name carries the level, which is drawn later as
                                    // the curve's label.
                                    dtips.TableName = youliang.ToString();
                                    DTL.Add(dtips);
                                }

                                // For each level, the first point, from row 0, gets the level
                                // label. Every row, including row 0, is then added again, so each
                                // list starts with that point twice and holds at least two points
                                // for DrawCurve.
                                foreach (DataTable dtips in DTL)
                                {
                                    Tlsd = new Point(0, 0);
                                    List<Point> Tlst = new List<Point>();
                                    // The base th - Yi - cellHeight is roughly the top of the
                                    // totals row, since Rows.Count * cellHeight is about th - 2 *
                                    // Yi. So a value of 0 sits at the bottom of the data rows, and
                                    // CanKaoNiuju reaches the top of the grid.
                                    jinzhi = Convert.ToDouble(dtips.Rows[0]["niuju"].ToString())+ dlz;
                                    // Y is measured upward from th - Yi - cellHeight, and MoCaNiuJu
                                    // (dlz) is added to every niuju before scaling. Example: th
                                    // 700, tly 0.3 and niuju + dlz = 1000 give 700 - 300 - 20 - 40
                                    // = 340.
                                    jinzhi1 = th - jinzhi * tly - cellHeight - Yi;
                                    jinzhi2 = cellWidth + Yi + pxPerRpm * (Convert.ToDouble(dtips.Rows[0]["zhuansu"].ToString()) - tejZD);
                                    Tlsd1.X = (int)jinzhi2; Tlsd1.Y = (int)jinzhi1;
                                    Tlst.Add(Tlsd1);
                                    gra.DrawString(dtips.TableName, new Font("宋体", 11, FontStyle.Bold), tb, Tlsd1);

                                    foreach (DataRow dr in dtips.Rows)
                                    {

                                        jinzhi = Convert.ToDouble(dr["niuju"].ToString())+ dlz;
                                        jinzhi1 = th - jinzhi * tly - cellHeight - Yi;
                                        jinzhi2 = cellWidth + Yi + pxPerRpm * (Convert.ToDouble(dr["zhuansu"].ToString()) - tejZD);
                                        Tlsd1.X = (int)jinzhi2; Tlsd1.Y = (int)jinzhi1;
                                        Tlst.Add(Tlsd1);

                                        if (Tlsd.X == 0 && Tlsd.Y == 0)
                                        {
                                            Tlsd.X = Tlsd1.X;
                                            Tlsd.Y = Tlsd1.Y;

                                        }
                                    }

                                    // DrawCurve draws a cardinal spline through the points in xh
                                    // order. Points land outside the grid when zhuansu or niuju
                                    // fall outside the mapped ranges.
                                    gra.DrawCurve(curvePen, Tlst.ToArray());
                                }
                            }
                        }

                    }
                    // Only a finished drawing reaches pb, because a failure earlier jumps to the
                    // catch before this assignment.
                    pb.Image = img;
                    pb.OnloadImage();
                }
           
            
            }
            catch (Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Draws Data as DrawAllChart does, then paints Data2's count cells over it in blue, so a
        /// cell with a value in both tables shows only the Data2 color. Both tables get their
        /// totals recomputed in place, but only Data's totals are drawn, and no cell counts are
        /// written as text. Level marks read zhuansu from the header of column 8 and sit in slot 5.
        /// Curves come from wanyoutxCuv rather than from the database.
        /// </summary>
        public void DrawAllChartDuiBi(Pictrue2 pb, DataTable Data, DataTable Data2)
        {
            try
            {
                if (Data == null) return;

                if (Data.Rows.Count == 0)
                {
                    Bitmap b = new Bitmap(pb.Width, pb.Height);
                    Graphics g = Graphics.FromImage(b);
                    g.Clear(Color.White);

                    pb.Image = b;
                    pb.OnloadImage();
                    return;
                }
                if (Data.Columns.Count <= 2) return;
                if (pb.Width == 0 || pb.Height == 0) return;
                int y = 2;
                int Yi = 40;

                int t = 0;
                if (Data.Rows.Count > 0)
                {
                    ClearNullRows(Data, WTX);
                    ClearNullRows(Data2, WTX);
                    Bitmap img =
                    new Bitmap(pb.Width, pb.Height);

                    int tw = img.Width;
                    int th = img.Height;
                    Graphics gra = Graphics.FromImage(img);

                    gra.Clear(Color.White);
                    Brush brs = new SolidBrush(Color.FromArgb(80, 255, 80));
                    Brush brsxy = new SolidBrush(Color.FromArgb(220, 230, 240));
                    Brush tb = new SolidBrush(Color.Black);
                    Pen curvePen = new Pen(Color.Blue, 1);
                    Pen JGP = new Pen(Color.Silver, 1);//除基线以外的线
                    Pen JGPHong = new Pen(Color.Red, 2);//基线
                    Pen JGPMoCa = new Pen(Color.Blue, 1);


                    JGP.DashPattern = dashValues;


                    // This divides the width by Columns.Count instead of Columns.Count - 1, so the
                    // slots are narrower than in DrawAllChart. pxPerRpm below spreads over
                    // Columns.Count - 3 slots to match.
                    decimal exactCellWidth = (decimal)(tw - Yi * 2) / (Data.Columns.Count);

                    decimal exactCellHeight;
                    exactCellHeight = 0;
                    if (Data.Rows.Count > 0)
                    {
                        exactCellHeight = (decimal)(th - Yi * 2) / Data.Rows.Count;
                    }
                    else
                        return;
                    int cellHeight = (int)Math.Round(exactCellHeight, 0);
                    int cellWidth = (int)Math.Round(exactCellWidth, 0);
                    int max = 0;

                    for (int i = 0; i < Data.Rows.Count - 1; i++)
                    {
                        for (int x = 1; x < Data.Columns.Count - 1; x++)
                        {
                            if (Data.Rows[i][x].ToString() != "")
                            {
                                if (int.Parse(Data.Rows[i][x].ToString()) > max) max = int.Parse(Data.Rows[i][x].ToString());
                            }

                        }

                    }
                    // maxd scales GetColorblue and is taken only over Data2's count cells.
                    int maxd = 0;

                    for (int i = 0; i < Data2.Rows.Count - 1; i++)
                    {
                        for (int x = 1; x < Data2.Columns.Count - 1; x++)
                        {
                            if (Data2.Rows[i][x].ToString() != "")
                            {
                                if (int.Parse(Data2.Rows[i][x].ToString()) > maxd) maxd = int.Parse(Data2.Rows[i][x].ToString());
                            }

                        }

                    }




                    int maxh = 0;


                    for (int x = 1; x < Data.Columns.Count - 1; x++)
                    {
                        if (Data.Rows[Data.Rows.Count - 1][x].ToString() != "")
                        {
                            if (int.Parse(Data.Rows[Data.Rows.Count - 1][x].ToString()) > maxh) maxh = int.Parse(Data.Rows[Data.Rows.Count - 1][x].ToString());
                        }

                    }
                    int maxv = 0;
                    for (int i = 0; i < Data.Rows.Count - 1; i++)
                    {
                        if (Data.Rows[i][Data.Columns.Count - 1].ToString() != "")
                        {
                            if (int.Parse(Data.Rows[i][Data.Columns.Count - 1].ToString()) > maxv) maxv = int.Parse(Data.Rows[i][Data.Columns.Count - 1].ToString());
                        }
                    }




                    StringFormat formatTop1 = new StringFormat();
                    formatTop1.LineAlignment = StringAlignment.Center;
                    formatTop1.Alignment = StringAlignment.Center;


                    // This is the same per-row pass as in DrawAllChart, except that no counts are
                    // written in the cells.
                    for (int j = 0; j < Data.Rows.Count - 1; j++)
                    {
                        for (int i = 1; i < Data.Columns.Count - 1; i++)
                        {
                            if (Data.Rows[j][i].ToString() != "")
                            {
                                brs = new SolidBrush(GetColorRed(int.Parse(Data.Rows[j][i].ToString()), max));
                                gra.FillRectangle(brs, Yi + i * cellWidth, Yi + j * cellHeight, cellWidth, cellHeight);
                            }

                            formatTop1.Alignment = StringAlignment.Near;


                            brsxy = new SolidBrush(GetColorXY(int.Parse(Data.Rows[Data.Rows.Count - 1][i].ToString()), maxh));
                            Rectangle R1 = new Rectangle(Yi + i * cellWidth, Yi + (Data.Rows.Count - 1) * cellHeight, cellWidth, cellHeight);
                            gra.FillRectangle(brsxy, R1);
                            gra.DrawString(Data.Rows[Data.Rows.Count - 1][i].ToString(), font, tb, R1, formatTop1);
                        }
                        formatTop1.Alignment = StringAlignment.Near;
                        brsxy = new SolidBrush(GetColorXY(int.Parse(Data.Rows[j][Data.Columns.Count - 1].ToString()), maxv));

                        formatTop1.Alignment = StringAlignment.Far;
                        Rectangle R2 = new Rectangle(Yi + (Data.Columns.Count - 1) * cellWidth, Yi + j * cellHeight, cellWidth, cellHeight);
                        gra.FillRectangle(brsxy, R2);
                        gra.DrawString(Data.Rows[j][Data.Columns.Count - 1].ToString(), font, tb, R2, formatTop1);
                    }

                    // Cell (j, i) of Data2 is painted on the rectangle of cell (j, i) of Data.
                    // Data2's last row and last column are left out.
                    for (int j = 0; j < Data2.Rows.Count - 1; j++)
                    {
                        for (int i = 1; i < Data2.Columns.Count - 1; i++)
                        {
                            // An empty Data2 cell leaves Data's red shading visible. A 0 still
                            // paints white over it, since GetColorblue maps 0 to white.
                            if (Data2.Rows[j][i].ToString() != "")
                            { 
                                brs = new SolidBrush(GetColorblue(int.Parse(Data2.Rows[j][i].ToString()), maxd));
                                gra.FillRectangle(brs, Yi + i * cellWidth, Yi + j * cellHeight, cellWidth, cellHeight);
                            }
                        }
                    }

                        // The steps match DrawAllChart, including the shared ls_dangwei, apart
                        // from column 8 and slot 5.
                        if (ShowDangWei)
                    {
                        for (int i = 0; i < Data.Rows.Count - 1; i++)
                        {
                            int dangwei = getdangwei(int.Parse(Data.Columns[8].ColumnName), double.Parse(Data.Rows[i][0].ToString()));

                            if (ls_dangwei != dangwei)
                            {
                                if (dangwei > 5)
                                {
                                    Rectangle Ray = new Rectangle(Yi + 5 * cellWidth, Yi + i * cellHeight, cellWidth, (int)(cellHeight * 1.5));
                                    gra.DrawEllipse(JGPHong, Ray);

                                    int chesu = getdangweiSuBi(int.Parse(Data.Columns[Data.Columns.Count - 2].ColumnName), dangwei);
                                    int lineEndRow = 0;
                                    for (int d = 0; d < Data.Rows.Count - 1; d++)
                                    {
                                        if (chesu == int.Parse(Data.Rows[d][0].ToString()))
                                        {
                                            lineEndRow = d;
                                            break;
                                        }
                                    }
                                    if (lineEndRow == 0)
                                    {
                                        lineEndRow = (0 - (chesu - int.Parse(Data.Rows[0][0].ToString()))) / y;

                                    }

                                    gra.DrawLine(JGPMoCa, Ray.X, Ray.Y + cellHeight, Yi + (Data.Columns.Count - 2) * cellWidth, Yi + lineEndRow * cellHeight);
                                    formatTop1.Alignment = StringAlignment.Center;
                                    formatTop1.LineAlignment = StringAlignment.Center;
                                    gra.DrawString(dangwei.ToString(), fontDW, tb, Ray, formatTop1);
                                }

                            }
                            ls_dangwei = dangwei;

                        }
                    }




                    formatTop1.Alignment = StringAlignment.Center;



                    for (int h = 0; h < Data.Rows.Count + 1; h++)
                    {
                        gra.DrawLine(JGP, Yi + cellWidth, Yi + cellHeight * h, Yi + cellWidth * (Data.Columns.Count), Yi + cellHeight * h);
                    }


                    gra.DrawLine(JGPHong, Yi + cellWidth, Yi + cellHeight * Data.Rows.Count, Yi + cellWidth * (Data.Columns.Count + 1), Yi + cellHeight * Data.Rows.Count);


                    formatTop1.Alignment = StringAlignment.Center;

                    for (int h = 1; h < Data.Columns.Count + 2; h++)
                    {
                        if (h != Data.Columns.Count) gra.DrawLine(JGP, Yi + cellWidth * h, Yi, Yi + cellWidth * h, Yi + cellHeight * Data.Rows.Count);

                        if (h < Data.Columns.Count)
                        {

                            if (IsNum(Data.Columns[h].ColumnName.Trim()))
                            {
                                int nz = int.Parse(Data.Columns[h].ColumnName);
                                if (nz > 100 || nz == 0)
                                {
                                    Rectangle labelRect = new Rectangle(Yi + cellWidth * h, Yi + cellHeight * Data.Rows.Count, cellWidth, cellHeight);
                                    gra.DrawString(Data.Columns[h].ColumnName.Trim(), GPfont, tb, labelRect, formatTop1);
                                    labelRect = new Rectangle(Yi + cellWidth * h, 5, cellWidth, cellHeight);
                                    gra.DrawString(Data.Columns[h].ColumnName.Trim(), GPfont, tb, labelRect, formatTop1);
                                }
                                else
                                {
                                    Rectangle labelRect = new Rectangle(Yi + cellWidth * h, Yi + cellHeight * Data.Rows.Count, cellWidth, cellHeight);
                                    gra.DrawString(Data.Columns[h].ColumnName.Trim(), GPfont, tb, labelRect, formatTop1);
                                    labelRect = new Rectangle(Yi + cellWidth * h, 5, cellWidth, cellHeight);
                                    gra.DrawString(Data.Columns[h].ColumnName.Trim(), GPfont, tb, labelRect, formatTop1);
                                }
                            }





                        }

                    }
                    formatTop1.Alignment = StringAlignment.Near;

                    gra.DrawLine(JGPHong, Yi + cellWidth, Yi, Yi + cellWidth, Yi + cellHeight * Data.Rows.Count);








                    for (int h = 0; h < Data.Rows.Count - 1; h++)
                    {
                        if (t % 2 == 0)
                        {

                            // Row labels here use a box two rows tall, starting 10 px left of the
                            // margin's inner edge. Only even rows are labeled.
                            Rectangle labelRect = new Rectangle(Yi - 10, Yi + h * cellHeight, cellWidth * 2, cellHeight * 2);
                            gra.DrawString(Data.Rows[h][0].ToString(), GPfont, tb, labelRect, formatTop1);
                        }
                        t++;
                    }
                    formatTop1.Alignment = StringAlignment.Near;
                    Rectangle R = new Rectangle(0, Yi, Yi, cellHeight * Data.Rows.Count);
                    gra.DrawString(YTitle, Tfont, tb, R, formatTop1);

                    formatTop1.Alignment = StringAlignment.Near;
                    R = new Rectangle(Yi, pb.Height - 25, cellWidth * Data.Columns.Count, 25);
                    gra.DrawString(XTitle, Tfont, tb, R, formatTop1);




                    if (WTX != null && FDJ != null)
                    {

                        int dlz = MoCaNiuJu;
                        DataTable WTXDT = new DataTable();
                        
                        int[] ycsz = { 186, 187, 188, 190, 195, 200, 210, 220, 240 };
                        string pfbz = "国五";
                        // Curves are drawn only when Pfileno has more than 8 characters.
                        if (Pfileno.Length > 8)
                        {
                            if (Pfileno.Substring(7, 1) == "6") pfbz = "国六";

                            // Points come from the wanyoutxCuv property and are grouped by rounded
                            // youliang as in DrawAllChart. An empty table gives no levels and so
                            // no curves.
                            WTXDT = wanyoutxCuv;
                            Hashtable ht = new Hashtable();
                            foreach (DataRow dr in WTXDT.Rows)
                            {
                                if (!ht.ContainsKey(dr["youliang"].ToString().Trim()))
                                {

                                    ht.Add(dr["youliang"].ToString().Trim(), "1");
                                }

                            }
                            ArrayList ar = new ArrayList(ht.Keys);
                            ycsz = new int[ar.Count];
                            for (int i = 0; i < ar.Count; i++)
                            {
                                ycsz[i] = (int)Math.Round(Convert.ToDouble(ar[i]), 0);
                            }



                            int tejz = 0;
                            int tejZD = 500;
                            // mss and tly are derived as in DrawAllChart. With the narrower slots,
                            // pxPerRpm still maps 500 to column 1 and mss to column Columns.Count
                            // - 2.
                            int mss = int.Parse(Data.Columns[Data.Columns.Count - 2].ToString());
                            //计算最上面速度和 最下面管位区域，
                            double tly = cellHeight * (Data.Rows.Count - 1) / (double)CanKaoNiuju;
                            double pxPerRpm = (double)exactCellWidth * (Data.Columns.Count-3) / (mss - tejZD);

                            Point Tlsd = new Point(0, 0);//循环点，
                            Point Tlsd1 = new Point();
                            double jinzhi = 0;//先计算出来的近似值。
                            double jinzhi1 = 0;
                            double jinzhi2 = 0;
                            List<DataTable> DTL = new List<DataTable>();
                            foreach (int youliang in ycsz)
                            {
                                Tlsd = new Point(0, 0);
                                DataTable dt = new DataTable();
                                DataColumn column = new DataColumn("zhuansu");
                                dt.Columns.Add(column);
                                column = new DataColumn("niuju");
                                dt.Columns.Add(column);
                                column = new DataColumn("xh", System.Type.GetType("System.Int16"));
                                dt.Columns.Add(column);

                                dt.Rows.Clear();
                                foreach (DataRow dr in WTXDT.Rows)
                                {

                                    tejz = (int)Math.Round(double.Parse(dr["youliang"].ToString()), 0);
                                    if (tejz == youliang)
                                    {
                                        DataRow newRow = dt.NewRow();
                                        newRow["niuju"] = dr["niuju"];
                                        newRow["zhuansu"] = dr["zhuansu"];
                                        newRow["xh"] = dr["xh"];
                                        dt.Rows.Add(newRow);
                                    }
                                }
                                DataView dv = dt.DefaultView;
                                dv.Sort = "xh";
                                DataTable dtips = dv.ToTable();
                                dtips.TableName = youliang.ToString();
                                DTL.Add(dtips);
                            }

                            // Points are placed and drawn as in DrawAllChart, with MoCaNiuJu added
                            // to each niuju.
                            foreach (DataTable dtips in DTL)
                            {
                                Tlsd = new Point(0, 0);
                                List<Point> Tlst = new List<Point>();
                                jinzhi = Convert.ToDouble(dtips.Rows[0]["niuju"].ToString()) + dlz;
                                jinzhi1 = th - jinzhi * tly - cellHeight - Yi;
                                jinzhi2 = cellWidth + Yi + pxPerRpm * (Convert.ToDouble(dtips.Rows[0]["zhuansu"].ToString()) - tejZD);
                                Tlsd1.X = (int)jinzhi2; Tlsd1.Y = (int)jinzhi1;
                                Tlst.Add(Tlsd1);
                                gra.DrawString(dtips.TableName, new Font("宋体",11,FontStyle.Bold), tb, Tlsd1);

                                foreach (DataRow dr in dtips.Rows)
                                {

                                    jinzhi = Convert.ToDouble(dr["niuju"].ToString()) + dlz;
                                    jinzhi1 = th - jinzhi * tly - cellHeight - Yi;
                                    jinzhi2 = cellWidth + Yi + pxPerRpm * (Convert.ToDouble(dr["zhuansu"].ToString()) - tejZD);
                                    Tlsd1.X = (int)jinzhi2; Tlsd1.Y = (int)jinzhi1;
                                    Tlst.Add(Tlsd1);

                                    if (Tlsd.X == 0 && Tlsd.Y == 0)
                                    {
                                        Tlsd.X = Tlsd1.X;
                                        Tlsd.Y = Tlsd1.Y;

                                    }
                                }

                                gra.DrawCurve(curvePen, Tlst.ToArray());
                            }




                        }

                    }
                    // As in DrawAllChart, any exception before this point is dropped, and pb keeps
                    // its previous image.
                    pb.Image = img;
                    pb.OnloadImage();
                }


            }
            catch (Exception ex)
            {

            }
        }
    }
}
