/*
 * Renders CAN signal data into bitmaps as line charts. Data holds one row per sample, with 日期 and
 * 时间 columns and one column per signal, where "-" marks a missing sample; Data_MaxMin holds each
 * signal's range, colour, unit and visibility. DrawCharts and DrawChartsV2 overlay all signals in
 * one Width by Height plot: the row at 最后一个点序号 sits on the right edge, and older rows are spaced
 * evenly back over 能够显示的点数 samples, with the grid following the SignalID signal. DrawAllChart
 * instead stacks one DrawChart strip per signal, and DrawChart places samples by their 时间 value.
 * The MaxY and MinY fields carry a signal's range into DrawChart, so callers set them first.
 */
using CAN_Center;
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace CAN_Center
{
    class chartview
    {
        public Color AboveColor;
        public Color UnderColor;
        public Color GridColor;
        public Color ChartBackColor;
        /// <summary>
        /// The same margin is also taken off the bottom: DrawCharts plots between m_py and Height -
        /// m_py.
        /// </summary>
        private int m_py = 0;       //顶部边距
        /// <summary>
        /// In DrawCharts this margin is taken off both the left and right edges. In DrawChart it is
        /// the left offset, and the bitmap is widened by m_xpy + 10.
        /// </summary>
        private int m_xpy=0;        //两侧边距
        /// <summary>
        /// With the defaults of 50 points and 5, DrawCharts marks every 10th segment with a grid
        /// line and labels. DrawChart spans 5 * 50 = 250 time units across its width.
        /// </summary>
        private int X轴网格数 = 5;   //纵向的网格数 每次右移的列数是100/5==20
        private int Y轴网格数 = 10;  //横向的网格数 
        /// <summary>
        /// Set by every drawing loop from the current Data_MaxMin row and read by DrawChart. A
        /// value left here by one call carries into the next.
        /// </summary>
        private int MinY = 0;       //Y轴最小值，单位像素
        public int MaxY = 0;       //Y轴最大值
        /// <summary>
        /// The draw methods reassign this brush: black in DrawCharts and DrawChartsV2, light green
        /// in DrawChart. The date label drawn before that reassignment therefore takes the colour
        /// left by the previous call.
        /// </summary>
        private Brush brush = new SolidBrush(Color.Red);   //文本画笔
        private Brush Rbrush = new SolidBrush(Color.Black);
        private Brush RbrushF = new SolidBrush(Color.White);
        private Font font = new Font("宋体", 9);    //字体
        private Font bigfont = new Font("宋体", 12, FontStyle.Bold);
        private Font bigfont1 = new Font("宋体", 14, FontStyle.Bold);
        private Pen RGpen=new Pen(Color.Yellow,2);   //数据线画笔
        /// <summary>
        /// Grid lines are drawn as 4-pixel dashes with 4-pixel gaps.
        /// </summary>
        private float[] dashValues = { 4, 4, 4, 4 };    //网格线格式
        private Pen Apen = new Pen(Color.Red, 2);         //轴线画笔
        /// <summary>
        /// Looked up by GetSignalNames; filled from a signal file by either constructor.
        /// </summary>
        private DataTable SignalDt = new DataTable();   //单值信号数据表
        /// <summary>
        /// Also loads SignalDt from Canxinhao.dat in the startup folder.
        /// </summary>
        public chartview()
        {
            // Builds an empty Data_MaxMin with the limit-table schema. Its rows come from the
            // caller, or from DrawChartsV2 when it is still empty.
            Data_MaxMin=new DataTable();
            Data_MaxMin = CreateViewMaxDataTables(Data_MaxMin);
            ChartBackColor = Color.White;
            GridColor = Color.Green;
            AboveColor = Color.Chartreuse;
            UnderColor = Color.Red;
            m_xpy = 40;
            m_py = 40;
            // 50 samples fit across the plot width unless the caller changes this property.
            能够显示的点数 = 50;
            X轴网格数 = 5;
            Y轴网格数 = 10;
            SignalDt = Comm.GetSignalsFromFile(Application.StartupPath + "\\Canxinhao.dat");
        }
        /// <summary>
        /// Same defaults as the parameterless constructor, but it reads the signal list from the
        /// given path. It does not create Data_MaxMin, so that must be assigned before any drawing.
        /// </summary>
        public chartview(String filename)
        {
         
            ChartBackColor = Color.White;
            GridColor = Color.Green;
            AboveColor = Color.Chartreuse;
            UnderColor = Color.Red;
            m_xpy = 40;
            m_py = 40;
            能够显示的点数 = 50;
            X轴网格数 = 5;
            Y轴网格数 = 10;
            SignalDt = Comm.GetSignalsFromFile(filename);
        }
        /// <summary>
        /// 通过查询信号列表，返回信号代码
        /// </summary>
        /// <param name="lsstr"></param>
        /// <returns></returns>
        private string GetSignalNames(string lsstr)
        {
            string signal = "";
            foreach (DataRow dr in SignalDt.Rows)
            {
                if (dr["SignalID"].ToString() == lsstr.Trim() | dr["Signal"].ToString().Trim() == lsstr.Trim())
                {
                    signal = dr["Signal"].ToString();
                    break;
                }
            }
            return signal;

        }


        /// <summary>
        /// 从数据表，画图绘制图形
        /// </summary>
        /// <param name="SignalID">选定的绘图数据</param>
        /// <returns></returns>
        public Bitmap DrawCharts(String SignalID)
        {
            // A zero width sets both sizes to 200; a zero height alone sets only the height.
            if (Width==0)
            {
                Width = 200;
                Height = 200;
            }
            if (Height==0)
            {
                Height = 200;
            }
            Bitmap b = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(b);

            if (Data != null)
            {

                // The plot box runs from m_xpy to X and from m_py to Y. Example: 600 by 400 with
                // 40-pixel margins gives x 40..560 and y 40..360.
                int Y = Height - m_py;
                int X = Width - m_xpy;
                
                Pen pengrid=new Pen(Color.FromArgb(50,50,50),1);
                g.Clear(ChartBackColor);        //清空背景

                #region 画刻度


                int k = 8;       //纵向网格数

                int lineN = X;
                g.DrawLine(Apen, m_xpy, Y, m_xpy, m_py);
                g.DrawLine(Apen, lineN, m_py, lineN, Y);

                // Pixels per sample step. Example: (560 - 40) / 50 = 10.4.
                double x间距 = (X - m_xpy) / Convert.ToDouble(能够显示的点数);
                 // 新增，显示数据值
                if (Data.Rows.Count > 0 && Data.Rows.Count > 最后一个点序号)
                {
                    //色标
                    Rectangle rect1 = new Rectangle(m_xpy + 20, Y - 10, 20, 20);
                    // Drawing happens only when 最后一个点序号 is a valid row index. The legend puts each
                    // signal 70 px further right, as a 25 by 10 swatch with its name 30 px after
                    // it.
                    int k0 = 0;
                    foreach (DataRow dr in Data_MaxMin.Rows)
                    {
                        rect1 = new Rectangle(m_xpy + 20 + 70 * k0, 5, 25, 10);
                        // The color column stores Color.ToArgb() as text, so it round-trips
                        // through Convert.ToInt32 and Color.FromArgb.
                        Color c = Color.FromArgb(Convert.ToInt32(dr["color"].ToString().Trim()));
                        Brush b2 = new SolidBrush(c);
                        g.FillRectangle(b2, rect1);
                        g.DrawString(dr["Signal"].ToString(), font, b2, m_xpy + 50 + 70 * k0, 5);
                        k0++;
                    }

           
                    // Drops the first five characters of the newest row's 日期 text, so 日期 needs at
                    // least five characters. The label is placed 100 px left of the right axis,
                    // below the plot.
                    g.DrawString(Data.Rows[最后一个点序号]["日期"].ToString().Substring(5), bigfont, brush, lineN - 100, Y + 7);


                // 与信号数值相关的参数
                    int Y0Data = 0;
                    double Y2Data = 0;
                    double Y1Data = 0;
           


                    brush= new SolidBrush(Color.Black);
                    pengrid.DashPattern = dashValues;
                // 绘制信号数值坐标
                String xinhaotemp = "";
                double Y间距 = 0;
                // Only the first row whose signalID equals SignalID sets the grid and axis labels.
                // With no match, neither is drawn.
                for (int i = 0; i < Data_MaxMin.Rows.Count; i++)
                {
                    xinhaotemp = Data_MaxMin.Rows[i]["signalID"].ToString().Trim();


                    if (SignalID.Trim() == xinhaotemp)
                    {
                        MaxY = Convert.ToInt32(Data_MaxMin.Rows[i]["Max"]);
                        MinY = Convert.ToInt32(Data_MaxMin.Rows[i]["Min"]);
                       

                        //纵轴坐标
                        if (MaxY - MinY > Y轴网格数) k = Y轴网格数;
                        else k = MaxY - MinY;
                        // k is the number of grid bands, the range Max - Min capped at Y轴网格数:
                        // Max 4 with Min 0 gives 4 bands, Max 30 gives 10, and Max -5 with Min -20
                        // gives 10. Max must be above Min for the step to be positive.
                        Y间距 = Convert.ToDouble(Y - m_py) / k;


                        // Stepping runs up to pixel 0, not m_py. Example: Y 360 with a step of 32
                        // draws lines at 360, 328, ... 40 and 8, the last one inside the top
                        // margin.
                        for (double y = Y; y >= 0; y = y - Y间距)
                        {
                            g.DrawLine(pengrid, m_xpy, (float)y, X, (float)y);
                        }



                        //横向数值情况
                        Y2Data = Convert.ToDouble(Y - m_py) / (MaxY - MinY);
                        // Y2Data is pixels per unit of value, and Y1Data is MinY's pixel offset
                        // from Y. Example: Max 30, Min 0 gives 320 / 30 ≈ 10.67.
                        Y1Data = 0 - MinY * Y2Data;

                        // y1 is the pixel of value 0, so value v is drawn at y1 - v * Y2Data. MinY
                        // lands on Y and MaxY lands on m_py.
                        Double y1 = Convert.ToDouble(Y) - Y1Data;


                        // Labels go from MinY to MaxY in k steps and are printed on both sides, at
                        // x 2 and at X + 2. The float accumulation can leave off the MaxY label
                        // when rounding overshoots.
                        float X轴数值间距 = (float)(Convert.ToDouble(MaxY - MinY)/Convert.ToDouble(k));
                        for (float i6 = MinY; i6 <= MaxY; i6=i6+ X轴数值间距)
                        {
                            g.DrawString(i6.ToString("0.0"), font, brush, 2, (float)(y1 - i6 * Y2Data));
                        }

                        for (float i7 = MinY; i7 <= MaxY; i7 = i7+ X轴数值间距)
                        {
                            g.DrawString(i7.ToString("0.0"), font, brush, X + 2, (float)(y1 - i7 * Y2Data));
                        }
                        break;
                    }
                }


                double 前一数据点 = 0;
                double 当前数据点 = 0;
                double 当前y = 0;
                double 当前x = 0;
                double 前y = 0;
                double 前x = 0;


                Color c1 = new Color();
                string xinhao1 = "";
                // Every signal is scaled by its own Max and Min into the same pixel box. Lines
                // share positions, but each keeps its own units, and only the selected signal
                // matches the axis labels.
                for (int k00 = 0; k00 < Data_MaxMin.Rows.Count; k00++)
                {
                    MaxY = Convert.ToInt32(Data_MaxMin.Rows[k00]["Max"]);
                    MinY = Convert.ToInt32(Data_MaxMin.Rows[k00]["Min"]);
                    Y2Data = Convert.ToDouble(Y - m_py) / (MaxY - MinY);
                    xinhao1 = Data_MaxMin.Rows[k00]["signalID"].ToString().Trim();
                    //信号色标
                    c1 = Color.FromArgb(Convert.ToInt32(Data_MaxMin.Rows[k00]["color"].ToString().Trim()));
                    Y1Data = 0 - MinY * Y2Data;

                    Pen RGpen;
                      // The selected signal stands out by pen width only; all signals keep their
                      // legend colour.
                      if (SignalID.Trim() == xinhao1)
                    {
                        RGpen = new Pen(c1, 5);

                    }
                    else
                    {
                        RGpen = new Pen(c1, 2);

                    }
                    double ySZ = 0;
                    // ySZ is the pixel of value 0, -MinY*Y2Data above Y, so MinY sits on Y as on
                    // the axis labels.
                    ySZ = Y - Y1Data;

                    int i = 0;
                    当前x = X;

                    // Walks back from the newest row one segment at a time. It stops once the left
                    // end passes the left margin, or when row 0 is reached.
                    while (当前x >= m_xpy && i < 最后一个点序号)
                    {
                        // A "-" in either row of a segment ends this signal's line, so no sample
                        // older than the gap is drawn.
                        if (Data.Rows[最后一个点序号 - i - 1][xinhao1].ToString() == "-" ||
                            Data.Rows[最后一个点序号 - i][xinhao1].ToString() == "-")
                        {
                            break;
                        }

                        前一数据点 = Convert.ToDouble(Data.Rows[最后一个点序号 - i - 1][xinhao1]);
                        当前数据点 = Convert.ToDouble(Data.Rows[最后一个点序号 - i][xinhao1]);
                        // 当前y belongs to the older row and 前y to the newer one. The segment runs
                        // from 当前x on the left to 前x on the right.
                        当前y = ySZ - 前一数据点 * Y2Data;    //是由Y1-数据点* 数值间距  得来，Y1的坐标是屏幕坐标，所以需要做相反处理
                        前y = ySZ - 当前数据点 * Y2Data;

                        // Example with 10.4 px steps: i 0 puts the newest row at 40 + 50 * 10.4 =
                        // 560 and the next older row at 549.6.
                        前x = (能够显示的点数-i) * x间距 + m_xpy;

                        i = i + 1;
                        当前x = (能够显示的点数 - i) * x间距 + m_xpy;
                        Y0Data = 最后一个点序号 - i;
                        // When the left end falls past the margin, the else branch uses GetY to
                        // find the line's height at m_xpy. The segment is then drawn from the
                        // margin, so the line ends on the axis instead of crossing it.
                        if (前x >= m_xpy && 当前x >= m_xpy)
                        {
                            g.DrawLine(RGpen, (float)当前x, (float)当前y, (float)前x, (float)前y);
                            // Integer division: with 50 points and 5 grid columns, every 10th
                            // segment gets a vertical grid line, the older value and that row's 时间
                            // label.
                            if (i % (能够显示的点数 / X轴网格数) == 0)
                            {
                                g.DrawLine(pengrid, (float)当前x, Y + 7, (float)当前x, m_py + 7);
                                g.DrawString(前一数据点.ToString(), bigfont, brush, (float)当前x, (float)当前y - 5);    //只用小于0的数值处理
                                g.DrawString(Data.Rows[Y0Data]["时间"].ToString(), bigfont, brush, (float)当前x - m_xpy - 20 , Y + 7);
                            }

                        }
                        else
                            g.DrawLine(RGpen, m_xpy, (float)(GetY(当前x, m_xpy, 前x, 前y - 当前y) + 当前y), (float)前x, (float)前y);       //超过时间轴最左端以后，笔直向左延伸
                    }


                }

                #endregion

            }

            }


            // Only the Graphics is disposed here; the caller owns the returned bitmap.
            g.Dispose();
            return b;
                



        }


     public int Width { get; set; }    // 图形宽度
     public int Height { get; set; }   //图形高度

        /// <summary>
        /// Number of samples, or in DrawChart time units per grid column, that span the plot width.
        /// </summary>
        public int 能够显示的点数 { get; set; }
        /// <summary>
        /// Index of the newest row to draw. It must be below Data.Rows.Count, and older rows are
        /// read backwards from it.
        /// </summary>
        public int 最后一个点序号 { get; set; }
        public double BeginSenced { get; set; }

        public DateTime BeginDatetime { get; set; }

        /// <summary>
        /// Per-signal display settings in the schema from CreateViewMaxDataTables, with one row per
        /// signal.
        /// </summary>
        public DataTable Data_MaxMin { get; set; }

        /// <summary>
        /// Sample table with 日期, 时间 and one column per signal, each signal column named by its
        /// signalID. A "-" value marks a missing sample.
        /// </summary>
        public DataTable Data { get; set; }

        public int Chartcount { get; set; }

        /// <summary>
        /// Returns a 20 by 20 blank bitmap when FirstImage is negative, Data_MaxMin is null, or
        /// either table has no rows. Data itself must not be null.
        /// </summary>
        public Bitmap DrawAllChart(int FirstImage,int ViewChartCount)
        {
            if (FirstImage>=0 && Data_MaxMin!=null)
            {
                if (Data_MaxMin.Rows.Count>0 && Data.Rows.Count>0 )
                {

                    int i = 0;

                    int hw = Width;
                    // Each strip gets an equal share. Example: Height 600 with 3 charts gives
                    // strips 200 px tall.
                    int hh = Height / ViewChartCount;
                    Bitmap b = new Bitmap(Width, Height);
                    Bitmap bh = new Bitmap(hw, hh);

                    Graphics g = Graphics.FromImage(b);
                    int z = 0;
                    // Caps the range at the table's end. Example: 8 signals, FirstImage 6 and
                    // ViewChartCount 3 draws only signals 6 and 7.
                    if( Data_MaxMin.Rows.Count>FirstImage+ViewChartCount )
                        z = FirstImage + ViewChartCount;
                    else
                        z= Data_MaxMin.Rows.Count;

                    for (int k=FirstImage;k< z;k++)
                    {
 
                        // DrawChart reads the range from these fields rather than from parameters,
                        // so they are set here for each signal.
                        MaxY = Convert.ToInt32(Data_MaxMin.Rows[k]["Max"]);
                        MinY = Convert.ToInt32(Data_MaxMin.Rows[k]["Min"]);
                        bh = DrawChart(hw - m_xpy,hh-m_py,Data_MaxMin.Rows[k]["signal"].ToString(), Data_MaxMin.Rows[k]["signalID"].ToString(), Color.FromArgb(  Convert.ToInt32(Data_MaxMin.Rows[k]["color"].ToString())),Data_MaxMin.Rows[k]["unit"].ToString());
                        // i counts strips drawn, so the first drawn signal sits at the top even
                        // when FirstImage is above 0.
                        g.DrawImage(bh, 0, hh * i);
                        i++;

                    }

                    g.Dispose();
                    return b;



                }
                else
                {
                    Bitmap b = new Bitmap(20, 20);
                    return b;
                }


            }
            else
            {
                Bitmap b = new Bitmap(20, 20);
                return b;
            }

        }


        #region 生成图形
        /// <summary>
        /// Draws one signal as a strip. width and height describe the plot area. Samples are placed
        /// by their 时间 value, so uneven sampling shows as uneven spacing.
        /// </summary>
        public Bitmap DrawChart(int width,int height,String charttil,String Columnname,Color currcolor,string Unit)
        {
            int ychartcount = 0;
            // Same band rule as DrawCharts: the range Max - Min, capped at Y轴网格数.
            if (MaxY - MinY>Y轴网格数)
            
                ychartcount = Y轴网格数;
            else
                ychartcount = MaxY - MinY;



            Bitmap b = new Bitmap(width+m_xpy+10, height+m_py);
            Graphics g = Graphics.FromImage(b);

            //文本打印
            brush= new SolidBrush(Color.FromArgb(80, 255, 80));
            Pen pengrid=new Pen(Color.FromArgb(50,50,50),1);
            pengrid.DashPattern = dashValues;
            Pen RGpen=new Pen(currcolor,1);

            //文字注解
            
            g.Clear(ChartBackColor);
            // The title shows the signal's value at the newest row.
            g.DrawString(charttil+ "   Value:"+System.Convert.ToString(Data.Rows[最后一个点序号][Columnname]), bigfont1, brush, m_xpy+40, 5);
            
            //横轴特征值
            double Y间距 = Convert.ToDouble(height) / ychartcount;      
            // Example: 5 * 50 = 250 time units are visible across the strip.
            double 横轴点数 =  X轴网格数*能够显示的点数;                   //横向显示的数据点数量
            
            // Max 15, Min 0 and ychartcount 10 give a step of 1.5.
            float X轴数值间距 =(float)(Convert.ToDouble(MaxY - MinY)/ychartcount);    //等分之后的数据值格值
            // Y2Data is pixels per unit; y1 below is the pixel of value 0. Example: height 160,
            // Max 15, Min 0 gives about 10.67 px per unit, with y1 = 160.
            double Y2Data = Convert.ToDouble(height) / (MaxY - MinY);   //横向数值变化幅度，

            double Y1Data = (0 - MinY) * Y2Data;
            Double y1 = Convert.ToDouble(height) - Y1Data;      //显示的上方轴 




            // An "on-off" unit replaces the value grid with two lines labelled on and off. Its
            // samples draw at y1 when 0 and at pixel 10 otherwise.
            if (Unit!="on-off")
            {
                //横向网格
                for (double y = height; y >= 0; y = y - Y间距)
                {
                    g.DrawLine(pengrid, m_xpy, (float)y, width, (float)y);
                }

                //Y轴数值情况
                for (float i6 = MinY; i6 <= MaxY; i6 = i6 + X轴数值间距)
                {
                    // Labels are rounded to whole numbers, so a 1.5 step prints 0, 2, 3, 4, 6, ...
                    g.DrawString(Convert.ToInt32(i6).ToString(), font, brush, 5,(float)(y1 - i6 * Y2Data));
                }

                for (float i7 = MinY; i7 <= MaxY; i7 = i7 + X轴数值间距)
                {
                    g.DrawString(Convert.ToInt32(i7).ToString(), font, brush, width, (float)(y1 - i7 * Y2Data));
                }
            }
            else
            {
                g.DrawLine(pengrid, m_xpy, 0, width+m_xpy , 0);
                g.DrawLine(pengrid, m_xpy, height, width + m_xpy, height);

                g.DrawString("on", font, brush, m_xpy+5, 10);
                g.DrawString("off", font, brush, m_xpy + 5,height);
            }


        
            g.DrawLine(Apen, m_xpy, (height), m_xpy, 0);   //左侧纵轴
            // This horizontal axis sits at the pixel of value 0, which is the bottom edge when Min
            // is 0.
            g.DrawLine(Apen, m_xpy, (float)(height - Y1Data), width , (height-(float)Y1Data));       //上方横轴
            g.DrawLine(Apen, width, 0, width, height);   //右侧轴
            
 


            #region 画刻度
            // 新增，显示数据值
            int lineN = 0;
            // Example: width 600 gives lineN 560 and 560 / 250 = 2.24 px per time unit.
            lineN = width - m_xpy;
            double x间距 = lineN / 横轴点数;
            double oneF = x间距 * 能够显示的点数;
            float oneFF = 0;  //第一个刻度与容器左侧对其




             int npoint = (int)横轴点数;

            // 时间 must hold a number. Up to 横轴点数 the strip is drawn from time 0; beyond it, the
            // strip scrolls so the newest row sits on the right edge.
            double nFPoint = Convert.ToDouble(Data.Rows[最后一个点序号]["时间"]);
            if (nFPoint > 横轴点数)
            {
                oneFF = (float)(((nFPoint / 能够显示的点数) % 1) * oneF);
                npoint = (int)(nFPoint / 能够显示的点数);

            }
            else
                npoint = X轴网格数;

            //日期显示 
            g.DrawString(Data.Rows[最后一个点序号]["日期"].ToString(), font, brush, lineN, height + 5);

            #endregion
            #region 画线:根据lb_BDZ_s.SelectedCells[0].RowIndex的值，画出对应的图形



            double 前一数据点 = 0;
            double 当前数据点 = 0;
            double 当前y = 0;
            double 当前x = 0;
            double 前y = 0;
            double 前x = 0;


            double y线0Data = 0;

          

            y线0Data = height - Y1Data;     //Y1Data是像素

            // Scrolling mode places each row by its 时间 relative to the newest row.
            if (nFPoint > 横轴点数)
            {
                int ss = 0;

                当前x = lineN;
                // As in DrawCharts, tracing stops at the first "-" (missing sample) met going back.
                // Example: width 600 and x间距 2.24 put the newest row at x 600 and a row 100 time
                // units older at 376.
                while (当前x >= m_xpy && ss < 最后一个点序号)       //最后一个点序号即当前指针
                {
                    if (Data.Rows[最后一个点序号 - ss - 1][Columnname].ToString() == "-" ||
                        Data.Rows[最后一个点序号 - ss][Columnname].ToString() == "-")
                    {
                        break;
                    }

                    前一数据点 = Convert.ToDouble(Data.Rows[最后一个点序号 - ss - 1][Columnname]);
                    当前数据点 = Convert.ToDouble(Data.Rows[最后一个点序号 - ss][Columnname]);
                    //y1是轴坐标，起始像素点，Y2横向数值平均的像素对应点数
                    if (Unit!="on-off")
                        {
                        当前y = y1 - 前一数据点 * Y2Data;    //是由Y1-数据点* 数值间距  得来，Y1的坐标是屏幕坐标，所以需要做相反处理
                            前y = y1 - 当前数据点 * Y2Data;
                        }
                            else
                        {
                        // On-off samples map to two levels only: 0 goes to the value-zero line,
                        // and any other value goes 10 px from the top.
                        if (前一数据点==0)
                            当前y = y1;
                        else
                            当前y=10;
                        if (当前数据点 == 0)
                            前y = y1;
                        else
                            前y = 10;
                        }
                 


                    //根据坐标平移的原理，计算出左移之后的坐标
                    
                           前x = lineN + m_xpy + (Convert.ToDouble(Data.Rows[最后一个点序号 - ss]["时间"]) - nFPoint) * x间距;

                    // The segment is drawn even when its older end lies left of m_xpy. The loop
                    // ends after that segment, so the line reaches into the margin.
                    ss = ss + 1;

                    当前x = lineN + m_xpy + (Convert.ToDouble(Data.Rows[最后一个点序号 - ss]["时间"])- nFPoint) * x间距;

                    // Both branches draw the same segment.
                    if (Unit!="on-off")
                        g.DrawLine(RGpen, (float)当前x, (float)当前y, (float)前x, (float)前y);
                    else
                        g.DrawLine(RGpen, (float)当前x, (float)当前y, (float)前x, (float)前y);
                }




            }


            else
            {
                // Every row up to the pointer is placed at its 时间. Segments starting left of m_xpy
                // or touching a "-" (missing sample) are skipped.
                for (int ss = 1; ss <= 最后一个点序号; ss++)
                {
                    if (Data.Rows[ss - 1][Columnname].ToString() == "-" || Data.Rows[ss][Columnname].ToString() == "-")
                        continue;
                    前一数据点 = Convert.ToDouble(Data.Rows[ss - 1][Columnname]);
                    当前数据点 = Convert.ToDouble(Data.Rows[ss][Columnname]);
                    //y1是轴坐标，起始像素点，Y2横向数值平均的像素对应点数
                    if (Unit != "on-off")
                    {
                        当前y = y1 - 前一数据点 * Y2Data;    //是由Y1-数据点* 数值间距  得来，Y1的坐标是屏幕坐标，所以需要做相反处理
                        前y = y1 - 当前数据点 * Y2Data;
                    }
                    else
                    {
                        if (前一数据点 == 0)
                            当前y = y1;
                        else
                            当前y = 10;
                        if (当前数据点 == 0)
                            前y = y1;
                        else
                            前y = 10;
                    }

                    //根据坐标平移的原理，计算出左移之后的坐标
                    
                    当前x =m_xpy+x间距 * Convert.ToDouble(Data.Rows[ss - 1]["时间"]);
                    // Example: with 2.24 px per unit, a row at 时间 100 lands at 40 + 224 = 264.
                    前x =m_xpy+ x间距 * Convert.ToDouble(Data.Rows[ss]["时间"]);
                    if (前x >= m_xpy && 当前x >= m_xpy)
                        g.DrawLine(RGpen, (float)当前x, (float)当前y, (float)前x, (float)前y);

                }

           }

            #endregion



            g.Dispose();
            return b;
        }

        #endregion
        #region DrawChart v2
        public Bitmap DrawChartsV2(String SignalID)
        {
            if (Width == 0)
            {
                Width = 200;
                Height = 200;
            }
            if (Height == 0)
            {
                Height = 200;
            }
            Bitmap b0 = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(b0);

            int 信号数量 = 0;

            if (this.Data != null)
            {

                // Only columns other than 日期 and 时间 become signals. Each gets Max 10, Min 0 and
                // style 1, with unit and type left unset. The row made for 日期 is never added.
                if (Data_MaxMin.Rows.Count == 0)
                {
                    foreach (DataColumn dc in this.Data.Columns)
                    {

                        DataRow drd = Data_MaxMin.NewRow();
                        if (dc.ColumnName.Trim() == "日期")
                        {

                        }
                        else if(dc.ColumnName.Trim() == "时间")
                        {
                            continue;
                        }
                        else
                        {
                            // Seeds go 50, 100, 150, ... in column order. The same columns
                            // therefore get the same colours on every auto-fill.
                            信号数量 = 信号数量 + 50;
                            drd["Signal"] = dc.ColumnName.Trim();
                            drd["SignalID"] = dc.ColumnName.Trim();
                            drd["color"] = GetRandomColor(信号数量).ToArgb();
                            drd["Max"] = 10;
                            drd["Min"] = 0;
                            drd["style"] = 1;
                            Data_MaxMin.Rows.Add(drd);
                        }
 
                    }
                }
                int Y = Height - m_py;
                int X = Width - m_xpy;

                Pen pengrid = new Pen(Color.FromArgb(50, 50, 50), 1);
                g.Clear(ChartBackColor);        //清空背景

                #region 画刻度

                int lineN = X;
                g.DrawLine(Apen, m_xpy, Y, m_xpy, m_py);
                g.DrawLine(Apen, lineN, m_py, lineN, Y);

                double x间距 = (X - m_xpy) / Convert.ToDouble(能够显示的点数);
                // 新增，显示数据值
                if (Data.Rows.Count > 0 && Data.Rows.Count > 最后一个点序号)
                {
                    //色标
                    Rectangle rect1 = new Rectangle(m_xpy + 20, Y - 10, 20, 20);
                    int k0 = 0;
                    double yxinhao = 0;
                    int maxx=0;
                    int minx=0;
                    foreach (DataRow dr in Data_MaxMin.Rows)
                    {
                        // Legend entries are spaced 90 px apart here, against 70 in DrawCharts.
                        rect1 = new Rectangle(m_xpy + 20 + 90 * k0, 5, 25, 10);
                        Color c = Color.FromArgb(Convert.ToInt32(dr["color"].ToString().Trim()));
                        Brush b2 = new SolidBrush(c);
                        g.FillRectangle(b2, rect1);
                        g.DrawString(dr["Signal"].ToString(), font, b2, m_xpy + 50 + 90 * k0, 5);
                        k0++;

                       // The legend reads Data by Signal, while the lines below use signalID, so
                       // both must name a Data column. A missing sample ("-") leaves the range.
                       if (Data.Rows[最后一个点序号][dr["Signal"].ToString().Trim()].ToString() == "-") continue;
                       yxinhao = Convert.ToDouble(Data.Rows[最后一个点序号][dr["Signal"].ToString().Trim()]);
                        maxx = Convert.ToInt32(dr["Max"].ToString());
                        minx = Convert.ToInt32(dr["Min"].ToString());
                        // Ranges only ever widen, and the change is written back into Data_MaxMin.
                        // A newest value of 15 over Max 10 sets Max 18; a value of 5 under Min 10
                        // sets Min 4, and -10 under Min 0 sets Min -12.
                        if (maxx<yxinhao )
                        {
                            dr["Max"]= Convert.ToInt32(yxinhao < 0 ? yxinhao * 0.8 : yxinhao*1.2);

                        }

                        if (minx > yxinhao)
                        {
                            dr["Min"] = Convert.ToInt32(yxinhao < 0 ? yxinhao * 1.2 : yxinhao * 0.8);

                        }

                    }


                    // Same date label as DrawCharts, using whatever brush colour was left from the
                    // previous call.
                    g.DrawString(Data.Rows[最后一个点序号]["日期"].ToString().Substring(5), bigfont, brush, lineN - 100, Y + 7);


                    // 与信号数值相关的参数
                    double Y2Data = 0;
                    double Y1Data = 0;
                    int k;

                    brush = new SolidBrush(Color.Black);
                    pengrid.DashPattern = dashValues;
                    // 绘制信号数值坐标
                    String xinhaotemp = "";
                    int Y0Data = 0;
                    double Y间距 = 0;
                    for (int i = 0; i < Data_MaxMin.Rows.Count; i++)
                    {
                        xinhaotemp = Data_MaxMin.Rows[i]["signalID"].ToString().Trim();
                        // Style 0 signals still appear in the legend, and their ranges still
                        // widen. They are only skipped for axes and lines.
                        if (Convert.ToInt32(Data_MaxMin.Rows[i]["style"]) == 0)
                        {
                            continue;
                        }

                        if (SignalID.Trim() == xinhaotemp)
                        {
                            MaxY = Convert.ToInt32(Data_MaxMin.Rows[i]["Max"]);
                            MinY = Convert.ToInt32(Data_MaxMin.Rows[i]["Min"]);


                            //纵轴坐标
                            if (MaxY - MinY > Y轴网格数) k = Y轴网格数;
                            else k = MaxY - MinY;
                            Y间距 = Convert.ToDouble(Y - m_py) / k;


                            for (double y = Y; y >= 0; y = y - Y间距)
                            {
                                g.DrawLine(pengrid, m_xpy, (float)y, X, (float)y);
                            }



                            //横向数值情况
                            Y2Data = Convert.ToDouble(Y - m_py) / (MaxY - MinY);
                            Y1Data = 0 - MinY * Y2Data;

                            Double y1 = Convert.ToDouble(Y) - Y1Data;


                            float X轴数值间距 = (float)(Convert.ToDouble(MaxY - MinY) / Convert.ToDouble(k));
                            for (float i6 = MinY; i6 <= MaxY; i6 = i6 + X轴数值间距)
                            {
                                g.DrawString(i6.ToString("0.0"), font, brush, 2, (float)(y1 - i6 * Y2Data));
                            }

                            for (float i7 = MinY; i7 <= MaxY; i7 = i7 + X轴数值间距)
                            {
                                g.DrawString(i7.ToString("0.0"), font, brush, X + 2, (float)(y1 - i7 * Y2Data));
                            }
                            break;
                        }
                    }


                    Color c1 = new Color();
                    string xinhao1 = "";
                    for (int k00 = 0; k00 < Data_MaxMin.Rows.Count; k00++)
                    {
                        MaxY = Convert.ToInt32(Data_MaxMin.Rows[k00]["Max"]);
                        MinY = Convert.ToInt32(Data_MaxMin.Rows[k00]["Min"]);
                        if (Convert.ToInt32(Data_MaxMin.Rows[k00]["style"]) == 0)
                        {
                            continue;
                        }

                        Y2Data = Convert.ToDouble(Y - m_py) / (MaxY - MinY);
                        xinhao1 = Data_MaxMin.Rows[k00]["signalID"].ToString().Trim();
                        //信号色标
                        c1 = Color.FromArgb(Convert.ToInt32(Data_MaxMin.Rows[k00]["color"].ToString().Trim()));

                        Y1Data = 0 - MinY * Y2Data;

                        Pen RGpen;
                        if (SignalID.Trim() == xinhao1)
                        {
                            RGpen = new Pen(c1, 5);

                        }
                        else
                        {
                            // Unselected lines are 3 px here, against 2 in DrawCharts.
                            RGpen = new Pen(c1, 3);

                        }
                        double ySZ = 0;
                        ySZ = Y - Y1Data;

                        int i = 0;
                        double 当前x;
                        double 前一数据点 = 0;
                        double 当前数据点 = 0;
                        double 当前y = 0;
                        double 前y = 0;
                        double 前x = 0;
                        当前x = X;

                        // Same backward walk as DrawCharts: it stops at the left margin, at row 0,
                        // or at the first "-".
                        while (当前x >= m_xpy && i < 最后一个点序号)
                        {
                            if (Data.Rows[最后一个点序号 - i - 1][xinhao1].ToString() == "-" ||
                                Data.Rows[最后一个点序号 - i][xinhao1].ToString() == "-")
                            {
                                break;
                            }

                            前一数据点 = Convert.ToDouble(Data.Rows[最后一个点序号 - i - 1][xinhao1]);
                            当前数据点 = Convert.ToDouble(Data.Rows[最后一个点序号 - i][xinhao1]);
                            当前y = ySZ - 前一数据点 * Y2Data;    //是由Y1-数据点* 数值间距  得来，Y1的坐标是屏幕坐标，所以需要做相反处理
                            前y = ySZ - 当前数据点 * Y2Data;

                            前x = (能够显示的点数 - i) * x间距 + m_xpy;

                            i = i + 1;
                            当前x = (能够显示的点数 - i) * x间距 + m_xpy;
                            Y0Data = 最后一个点序号 - i;
                            if (前x >= m_xpy && 当前x >= m_xpy)
                            {
                                g.DrawLine(RGpen, (float)当前x, (float)当前y, (float)前x, (float)前y);
                                if (i % (能够显示的点数 / X轴网格数) == 0)
                                {
                                    g.DrawLine(pengrid, (float)当前x, Y + 7, (float)当前x, m_py + 7);
                                    g.DrawString(前一数据点.ToString(), bigfont, brush, (float)当前x, (float)当前y - 5);    //只用小于0的数值处理
                                    g.DrawString(Data.Rows[Y0Data]["时间"].ToString(), bigfont, brush, (float)当前x - m_xpy - 20, Y + 7);
                                }

                            }
                            else
                                g.DrawLine(RGpen, m_xpy, (float)(GetY(当前x, m_xpy, 前x, 前y - 当前y) + 当前y), (float)前x, (float)前y);       //超过时间轴最左端以后，笔直向左延伸
                        }


                    }

                    #endregion

                }

            }


            g.Dispose();
            return b0;




        }
        /// <summary>
        /// 创建限值表结构
        /// </summary>
        /// <param name="dt_validSignalList"></param>
        /// <returns></returns>
        private DataTable CreateViewMaxDataTables(DataTable dt_validSignalList)
        {

            // Adds eight untyped string columns to the given table and returns that same instance.
            // Values are parsed with Convert.ToInt32 when read. Other code writes SignalID but
            // reads signalID; DataTable resolves a name case-insensitively when only one column
            // matches.
            DataColumn dc;
            //存放验证后的当个信号的检查规则，信号名称-信号ID，最大最小值，优先级

            //信号
            dc = new DataColumn("Signal");
            dt_validSignalList.Columns.Add(dc);

            //说明
            dc = new DataColumn("signalID");
            dt_validSignalList.Columns.Add(dc);

            dc = new DataColumn("Max");
            dt_validSignalList.Columns.Add(dc);

            dc = new DataColumn("Min");
            dt_validSignalList.Columns.Add(dc);

            dc = new DataColumn("unit");
            dt_validSignalList.Columns.Add(dc);

            dc = new DataColumn("style");               //样式：0是不显示，1显示
            dt_validSignalList.Columns.Add(dc);

            dc = new DataColumn("type");               //类型：0是开关量，1是模拟量
            dt_validSignalList.Columns.Add(dc);

            dc = new DataColumn("color");               //色值
            dt_validSignalList.Columns.Add(dc);

            return dt_validSignalList;
        }
        #endregion
        #region 随机生成信号色
        /// <summary>
        /// A given seed always yields the same colour. Next(255) gives each channel a value from 0
        /// to 254.
        /// </summary>
        private Color GetRandomColor(int seed)
        {
            Random ro = new Random(seed);
            int iR = ro.Next(255);
            int iG = ro.Next(255);
            int iB = ro.Next(255);
            // Blue is replaced when red plus green exceeds 400. Example: R 220, G 200 gives B 20.
            iB = iR + iG > 400 ? iR + iG - 400 : iB;
            iB = iB > 255 ? 255 : iB;
            return Color.FromArgb(iR, iG, iB);
        }
        #endregion
        /// <summary>
        /// Linear interpolation: returns how far xx lies along the span from x0 to x1, times y1.
        /// Example: x0 30, xx 40, x1 50.4 and y1 20 give 10 / 20.4 * 20 ≈ 9.8.
        /// </summary>
        private double GetY(double x0,double xx,double x1, double y1)
        {
            double c1 = xx - x0;            //横向距离差
            double c2 = x1 - x0;            //绘制线上下端的线度
            // x1 equal to x0 divides by zero, which for doubles gives infinity or NaN rather than
            // an exception.
            return c1 / c2 * y1;

        }

    }

}
