/*
 * Turns one project's rows into the DataTables the charts read, stored in HT_Datatable under
 * Chinese chart names. GetChartDataTable drives it all. It builds the summary table and clears the
 * project's rows from the shared chartData table. It then refills chartData with binned counts of
 * value pairs and pivots them into crosstabs: one column per x bin, a 合计 total and a trailing yy =
 * -1 row. Other tables are grouped counts or samples read straight from the project table named by
 * ProjectID, so ProjectID must be set first.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;

namespace CAN_Center.ZNXC
{
    /// <summary>
    /// Builds the chart and summary tables for one project into HT_Datatable. Set ProjectID before
    /// calling GetChartDataTable.
    /// </summary>
    public class ZNXCDataAlyzer
    {
        /// <summary>
        /// TryAdd never replaces an existing key, so a second GetChartDataTable on the same
        /// instance keeps the first tables; clear this or use a new instance to rebuild.
        /// </summary>
        public ConcurrentDictionary<string, DataTable> HT_Datatable = new ConcurrentDictionary<string, DataTable>();
        /// <summary>
        /// Calls on chartData and the project table pass "CanData"; the znxcinfo and datadc lookups
        /// omit it.
        /// </summary>
        Class.SQLite sQLite = new Class.SQLite();
        public string ProjectID { set; get; }

        /// <summary>
        /// Body for a single-quoted SQL literal: quotes doubled, e.g. A'1 becomes A''1; null
        /// becomes empty.
        /// </summary>
        private string ProjectKey
        {
            get { return (ProjectID ?? "").Replace("'", "''"); }
        }

        /// <summary>
        /// ProjectID as a double-quoted identifier naming the project table; inner quotes doubled,
        /// e.g. ab"c becomes "ab""c".
        /// </summary>
        private string ProjectTable
        {
            get { return "\"" + (ProjectID ?? "").Replace("\"", "\"\"") + "\""; }
        }

        /// <summary>
        /// 运行汇总数据
        /// </summary>
        /// <returns></returns>
        private DataTable GetSumData()
        {
            // Any failure lands in the catch, which logs and returns null without storing 汇总数据.
            // That includes a languageType with no '-', where Substring gets length -1, and a
            // non-numeric result.
            try
            {
                DataTable dt_sum = new DataTable();
                DataColumn dc = new DataColumn("项目");
                dt_sum.Columns.Add(dc);
                dc = new DataColumn("数据");
                dt_sum.Columns.Add(dc);
                dc = new DataColumn("单位");
                dt_sum.Columns.Add(dc);
                // The part of languageType before the first '-' picks the table, e.g. "zh-CN"
                // gives znxcinfozh.
                string znxcinfo = "znxcinfo" + Main.languageType.Substring(0, Main.languageType.IndexOf("-"));
                // Each 汇总 row becomes one output row in indexs order: sql holds its query, mc the
                // label, unit the unit.
                DataTable dt_sql = sQLite.GetData("select * from " + znxcinfo + " where leibie='汇总' order by indexs").Tables[0];
                foreach (DataRow dr in dt_sql.Rows)
                {
                    string sql = dr["sql"].ToString().Trim();
                    if (sql != "")
                    {
                        // XXXXXXXX is the placeholder for the project id and is replaced with the
                        // raw ProjectID.
                        sql = sql.Replace("XXXXXXXX", ProjectID);
                        // Reads column shuju, which must parse as a decimal, and shows two
                        // decimals, e.g. 12.346 gives "12.35".
                        decimal da = decimal.Parse(this.sQLite.GetSqlData(sql, "shuju", "CanData"));

                        DataRow dtr = dt_sum.NewRow();
                        dtr["项目"] = dr["mc"].ToString().Trim();
                        dtr["数据"] = da.ToString("0.00");
                        dtr["单位"] = dr["unit"].ToString().Trim();
                        dt_sum.Rows.Add(dtr);
                    }
                    else
                    {
                        DataRow dtr = dt_sum.NewRow();
                        // An empty sql marks a separator row.
                        dtr["项目"] = "-----";
                        dtr["数据"] = "-----";
                        dtr["单位"] = "-----";
                        dt_sum.Rows.Add(dtr);
                    }
                }
                HT_Datatable.TryAdd("汇总数据", dt_sum);
                return dt_sum;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("ZNXCDataAlyzer-GetSumData:"+ex.ToString());
                return null;
            }
        }
        /// <summary>
        /// 转速扭矩
        /// </summary>
        /// <returns></returns>
        private DataTable GetZsNjData(string leibie, string zhuansu, string maxzhuansu)
        {
            // Pivots chartData into one row per yy, descending, with columns '0', then 500 up to
            // maxzhuansu in steps of zhuansu, then 合计. With step 50 and max 1900 that is 0, 500,
            // 550 … 1900. Counts whose xx fits no column, such as 450, reach only 合计, which sums
            // every cnts in the group.
            string sql = "SELECT yy  ,sum(CASE WHEN xx = '0' THEN cnts ELSE 0 END) AS '0',";
            for (int i = 500; i <= int.Parse(maxzhuansu); i += int.Parse(zhuansu))
            {
                sql += "sum(CASE WHEN xx = '" + i.ToString() + "' THEN cnts ELSE 0 END) AS '" + i.ToString() + "', ";
            }
            sql += " sum(cnts) as 合计 FROM chartData ";
            // Variants differ only in filters: 无怠速 keeps 700 < xx < 5000, 无倒拖 also needs yy > 0.
            // Any other leibie adds no WHERE, so all of chartData is pivoted.
            if (leibie == "转速扭矩")
            {
                sql += " where projectid='" + ProjectKey + "' and leibie='转速扭矩' GROUP BY yy order by yy desc";
            }
            else if (leibie == "转速扭矩无怠速")
            {
                sql += " where projectid='" + ProjectKey + "' and leibie='转速扭矩' and xx>700 and xx<5000 GROUP BY yy order by yy desc";
            }else if (leibie == "转速扭矩无倒拖")
            {
                sql += " where projectid='" + ProjectKey + "' and leibie='转速扭矩'  and xx>700 and xx<5000 and yy>0 GROUP BY yy order by yy desc";
            }
            // Reads rows inserted by GetChartDataTable, so it must run after those inserts.
            DataTable dataTable=sQLite.GetData(sql, "CanData").Tables[0];
            DataRow dr = dataTable.NewRow();
            // Appended after the query, so it sits last, below the lowest yy; only yy is set and
            // every count cell is null.
            dr["yy"] = "-1";//加一个隐行存MAX
            dataTable.Rows.Add(dr);
            return dataTable;
        }
        /// <summary>
        /// 转速车速
        /// </summary>
        /// <param name="leibie"></param>
        /// <param name="zhuansu"></param>
        /// <param name="maxzhuansu"></param>
        /// <returns></returns>
        private DataTable GetZsCSData(string leibie, string zhuansu, string maxzhuansu)
        {
            // Same pivot and filter variants as GetZsNjData, over the 转速车速 rows.
            string sql = "SELECT yy  ,sum(CASE WHEN xx = '0' THEN cnts ELSE 0 END) AS '0',";
            for (int i = 500; i <= int.Parse(maxzhuansu); i += int.Parse(zhuansu))
            {
                sql += "sum(CASE WHEN xx = '" + i.ToString() + "' THEN cnts ELSE 0 END) AS '" + i.ToString() + "', ";
            }
            sql += " sum(cnts) as 合计 FROM chartData ";
            if (leibie == "转速车速")
            {
                sql += " where projectid='" + ProjectKey + "' and leibie='转速车速' GROUP BY yy order by yy desc";
            }
            else if (leibie == "转速车速无怠速")
            {
                sql += " where projectid='" + ProjectKey + "' and leibie='转速车速' and xx>700 and xx<5000 GROUP BY yy order by yy desc";
            }else if (leibie == "转速车速无倒拖")
            {
                sql += " where projectid='" + ProjectKey + "' and leibie='转速车速'  and xx>700 and xx<5000 and yy>0 GROUP BY yy order by yy desc";
            }
            DataTable dataTable = sQLite.GetData(sql, "CanData").Tables[0];
            DataRow dr = dataTable.NewRow();
            dr["yy"] = "-1";//加一个隐行存MAX
            dataTable.Rows.Add(dr);
            return dataTable;
        }
        /// <summary>
        /// 转速-进气压力
        /// </summary>
        private void GetZsAirData()
        {
            // Bins n001 to multiples of 50 and n020 to multiples of 5 for rows with n020 > 0 and
            // 700 < n001 < 5000. Each pair becomes one chartData row with its count, e.g. a real
            // n001 of 1234.0 gives ROUND(24.68)*50 = 1250.
            string sql = "insert into chartData(xx, yy, cnts,projectid,leibie) select ROUND(n001/ 50,0)*50 zs,";
            sql += "ROUND(n020 / 5, 0) * 5  ,count(lisno) cnt,'" + ProjectKey + "','转速进气压力' from " + ProjectTable + " where  n020> 0 and n001> 700 and n001< 5000 group by ROUND(n001 / 50, 0) * 50 ,ROUND(n020 / 5, 0) * 5";
            // Nothing is deleted here; it relies on GetChartDataTable having cleared the project's
            // rows, else counts are added twice.
            sQLite.ExecuteSql(sql, "CanData");

            sql = "SELECT yy  ,sum(CASE WHEN xx = '0' THEN cnts ELSE 0 END) AS '0',";
            // Columns are fixed at 500–1900 rather than following the data: counts above 1900
            // reach only 合计, and '0' gets nothing from the insert above, whose xx is at least 700.
            for (int i = 500; i <= 1900; i += 50)
            {
                sql += "sum(CASE WHEN xx = '" + i.ToString() + "' THEN cnts ELSE 0 END) AS '" + i.ToString() + "', ";
            }
            sql += " sum(cnts) as 合计 FROM chartData ";

            sql += " where projectid='" + ProjectKey + "' and leibie='转速进气压力' GROUP BY yy order by yy desc";

            DataTable dataTable = sQLite.GetData(sql, "CanData").Tables[0];
            DataRow dr = dataTable.NewRow();
            dr["yy"] = "-1";//加一个隐行存MAX
            dataTable.Rows.Add(dr);
            HT_Datatable.TryAdd("转速进气压力", dataTable);
        }
        /// <summary>
        /// 转速功率
        /// </summary>
        private void GetZsGonglVData()
        {
            string sql = "insert into chartData(xx, yy, cnts,projectid,leibie) select ROUND(n001/ 50,0)*50 zs,";
            // y is ROUND(n001 * (n006 - n050) * 1.36 / 955000 * n011 / 5) * 5; n006 > n050 keeps
            // the difference positive, and n001 starts at 700 inclusive.
            sql += "ROUND(n001 * (n006 - n050) * 1.36 / (9550 * 100) * n011 / 5, 0) * 5  ,count(lisno) cnt,'" + ProjectKey + "','转速功率' from " + ProjectTable + " where  n001>= 700 and n001< 5000 and n006> n050 group by ROUND(n001 / 50, 0) * 50 ,ROUND(n001 * (n006 - n050) * 1.36 / (9550 * 100) * n011 / 5, 0) * 5";
            sQLite.ExecuteSql(sql, "CanData");

            sql = "SELECT yy  ,sum(CASE WHEN xx = '0' THEN cnts ELSE 0 END) AS '0',";
            for (int i = 500; i <= 1900; i += 50)
            {
                sql += "sum(CASE WHEN xx = '" + i.ToString() + "' THEN cnts ELSE 0 END) AS '" + i.ToString() + "', ";
            }
            sql += " sum(cnts) as 合计 FROM chartData ";

            sql += " where projectid='" + ProjectKey + "' and leibie='转速功率' GROUP BY yy order by yy desc";

            DataTable dataTable = sQLite.GetData(sql, "CanData").Tables[0];
            DataRow dr = dataTable.NewRow();
            dr["yy"] = "-1";//加一个隐行存MAX
            dataTable.Rows.Add(dr);
            HT_Datatable.TryAdd("转速功率", dataTable);
        }
        /// <summary>
        /// 油门扭矩
        /// </summary>
        private void GetYoumenNJData()
        {
            // x is n009 and y is n006, both binned to multiples of 2, for n009 > 0.
            string sql = "insert into chartData(xx, yy, cnts,projectid,leibie) select ROUND(n009/ 2,0)*2 zs, ";
            sql += "ROUND(n006 / 2, 0) * 2  ,count(lisno) cnt,'" + ProjectKey + "','油门扭矩' from " + ProjectTable + " where  n009> 0 group by  ROUND(n009/ 2,0)*2 , ROUND(n006 / 2, 0) * 2";
            sQLite.ExecuteSql(sql, "CanData");

            sql = "SELECT yy  ,";
            // The loop starts at 0, so there is no separate '0' column: 51 columns 0, 2 … 100,
            // then 合计.
            for (int i = 0; i <= 100; i += 2)
            {
                sql += "sum(CASE WHEN xx = '" + i.ToString() + "' THEN cnts ELSE 0 END) AS '" + i.ToString() + "', ";
            }
            sql += " sum(cnts) as 合计 FROM chartData ";

            sql += " where projectid='" + ProjectKey + "' and leibie='油门扭矩' GROUP BY yy order by yy desc";

            DataTable dataTable = sQLite.GetData(sql, "CanData").Tables[0];
            DataRow dr = dataTable.NewRow();
            dr["yy"] = "-1";//加一个隐行存MAX
            dataTable.Rows.Add(dr);
            HT_Datatable.TryAdd("油门扭矩", dataTable);
        }
        /// <summary>
        /// 扭矩档位
        /// </summary>
        /// <param name="leibie"></param>
        /// <returns></returns>
        private DataTable GetDangweiData(string leibie)
        {
            string sql = "SELECT yy  ,";
            // xx is raw n010, so columns 0–20 match it directly; larger values reach only 合计.
            for (int i = 0; i <= 20; i++)
            {
                sql += "sum(CASE WHEN xx = '" + i.ToString() + "' THEN cnts ELSE 0 END) AS '" + i.ToString() + "', ";
            }
            sql += " sum(cnts) as 合计 FROM chartData ";
            // Any other leibie adds no WHERE and pivots all of chartData.
            if (leibie == "扭矩档位")
            {
                sql += " where projectid='" + ProjectKey + "' and leibie='扭矩档位' GROUP BY yy order by yy desc";
            }
            DataTable dataTable = sQLite.GetData(sql, "CanData").Tables[0];
            DataRow dr = dataTable.NewRow();
            dr["yy"] = "-1";//加一个隐行存MAX
            dataTable.Rows.Add(dr);
            return dataTable;
        }
        /// <summary>
        /// 生成分析用的图形-数据库版
        /// </summary>
        public void GetChartDataTable()
        {
            // Catches its own errors, so a failure there doesn't stop the chart tables.
            GetSumData();
            try
            {
                // Clears this project's chartData rows so these inserts and those in the helper
                // methods don't add to old counts.
                string sql = "delete from chartData where projectid='" + ProjectKey + "'";
                sQLite.ExecuteSqlData(sql);
                // The highest n001 under 5000 sets the last pivot column. The cast truncates, e.g.
                // 1987.6 becomes 1987, and with step 50 the last column is 1950. A non-numeric
                // result makes decimal.Parse throw and skips every table below.
                sql = "select max(n001) shuju from " + ProjectTable + " where   n001< 5000";
                string max = sQLite.GetSqlData(sql, "shuju", "CanData");
                decimal da = decimal.Parse(max);
                max = ((int)da).ToString();
                // Kept as text because it is concatenated into SQL and parsed again by the pivot
                // methods.
                string zhuansu = "50";
                sql = "insert into chartData(xx, yy, cnts,projectid,leibie) select ROUND(n001/ " + zhuansu + ",0)*" + zhuansu + " zs,";
                // 转速车速 pairs n001 binned by zhuansu with n002 binned by 2, for 450 ≤ n001 < 5000.
                sql += "ROUND(n002 / 2, 0) * 2 nj,count(lisno) cnt,'" + ProjectKey + "','转速车速' from " + ProjectTable + " where n001 >= 450 and n001< 5000 group by ROUND(n001 / " + zhuansu + ", 0) * " + zhuansu + " ,ROUND(n002 / 2, 0) * 2";
                sQLite.ExecuteSqlData(sql);

                sql = "insert into chartData(xx, yy, cnts,projectid,leibie) select ROUND(n001/ " + zhuansu + ",0)*" + zhuansu + " zs,";
                // 转速扭矩 uses n006 for y and has no upper n001 limit, so bins of 5000 and above
                // appear only in the unfiltered pivot's 合计.
                sql += "ROUND(n006 / 2, 0) * 2 nj,count(lisno) cnt,'" + ProjectKey + "','转速扭矩' from " + ProjectTable + " where n001 >= 450 group by ROUND(n001 / " + zhuansu + ", 0) * " + zhuansu + " ,ROUND(n006 / 2, 0) * 2";
                sQLite.ExecuteSqlData(sql);

                sql = "insert into chartData(xx, yy, cnts,projectid,leibie) select ";
                // x is n010 unbinned, y is n006 binned by 2, for n010 > 0.
                sql += "                     n010,ROUND(n006 / 2, 0) * 2 nj,count(lisno) cnt,'" + ProjectKey + "','扭矩档位' from " + ProjectTable + " where n010 > 0 group by  ROUND(n006 / 2, 0) * 2,n010";
                sQLite.ExecuteSqlData(sql);

                // Must follow the three inserts above, whose rows it pivots.
                HT_Datatable.TryAdd("转速扭矩", this.GetZsNjData("转速扭矩", zhuansu, max));
                HT_Datatable.TryAdd("转速扭矩无怠速", this.GetZsNjData("转速扭矩无怠速", zhuansu, max));
                HT_Datatable.TryAdd("转速扭矩无倒拖", this.GetZsNjData("转速扭矩无倒拖", zhuansu, max));

                HT_Datatable.TryAdd("转速车速", this.GetZsCSData("转速车速", zhuansu, max));
                HT_Datatable.TryAdd("转速车速无怠速", this.GetZsCSData("转速车速无怠速", zhuansu, max));
                HT_Datatable.TryAdd("转速车速无倒拖", this.GetZsCSData("转速车速无倒拖", zhuansu, max));

                HT_Datatable.TryAdd("扭矩档位", this.GetDangweiData("扭矩档位"));

                this.GetZsAirData();

                // Distributions below count rows straight from the project table; the n001-based
                // ones keep 499 < n001 < 5000.
                sql = "select ROUND(n001 / 50, 0) * 50 转速,count(lisno) cnt from " + ProjectTable + " where n002> 0 and n001> 499 and n001< 5000 group by  ROUND(n001 / 50, 0) * 50 order by 转速";
                HT_Datatable.TryAdd("转速分布", sQLite.GetData(sql, "CanData").Tables[0]);
                sql = "select ROUND(n002 / 5, 0) * 5 车速,count(lisno) cnt from " + ProjectTable + " where n002> 0 and n001> 499 and n001< 5000 group by  ROUND(n002 / 5, 0) * 5 order by 车速";
                HT_Datatable.TryAdd("车速分布", sQLite.GetData(sql, "CanData").Tables[0]);
                sql = "select ROUND(n009 / 5, 0) * 5 油门,count(lisno) cnt from " + ProjectTable + " where n009> 0 group by  ROUND(n009 / 5, 0) * 5 order by 油门";
                HT_Datatable.TryAdd("油门分布", sQLite.GetData(sql, "CanData").Tables[0]);
                sql = "select n010 档位,count(lisno) cnt from " + ProjectTable + " where n009> 0 group by n010 order by 档位";
                HT_Datatable.TryAdd("档位分布", sQLite.GetData(sql, "CanData").Tables[0]);
                // Here cnt is the sum of n004 per n001 bin, not a row count.
                sql = "select ROUND(n001 / 50, 0) * 50 转速,sum(n004) cnt from " + ProjectTable + " where  n001> 499 and n001< 5000 group by ROUND(n001 / 50, 0) * 50 order by 转速";
                HT_Datatable.TryAdd("转速瞬时油耗", sQLite.GetData(sql, "CanData").Tables[0]);
                // n036 = 1 is labelled A; every other value, null included, M.
                sql = "select case n036 when 1 then 'A' else 'M' end AMT模式,count(lisno) cnt from " + ProjectTable + " where  n001> 499 and n001< 5000 group by case n036 when 1 then 'A' else 'M' end order by AMT模式";
                HT_Datatable.TryAdd("AMT模式", sQLite.GetData(sql, "CanData").Tables[0]);
                sql = "select ROUND(n037 / 5, 0) * 5 缓速器扭矩,count(lisno) cnt from " + ProjectTable + " where  n037<0 group by ROUND(n037 / 5, 0) * 5 order by 缓速器扭矩";
                HT_Datatable.TryAdd("缓速器扭矩", sQLite.GetData(sql, "CanData").Tables[0]);
                sql = "select ROUND(n030 / 2, 0) * 2 制动踏板行程,count(lisno) cnt from " + ProjectTable + " where n030>0 group by ROUND(n030 / 2, 0) * 2 order by 制动踏板行程";
                HT_Datatable.TryAdd("制动踏板行程", sQLite.GetData(sql, "CanData").Tables[0]);

                sql = "select ROUND(n053 / 50, 0) * 50 转速,count(lisno) cnt from " + ProjectTable + " where n053>0 and n001>0 group by  ROUND(n053 / 50, 0) * 50 order by 转速";
                HT_Datatable.TryAdd("风扇转速分布", sQLite.GetData(sql, "CanData").Tables[0]);


                // Samples every 50th lisno.
                sql = "select revdatetime,n019,n002,n033 from  " + ProjectTable + " where lisno%50=0 and n001>0";
                HT_Datatable.TryAdd("燃油车速尿素",sQLite.GetData(sql, "CanData").Tables[0]);

                string lang = Main.languageType.Substring(0, Main.languageType.IndexOf("-"));
                // datadc for zh, else datadc plus the prefix, e.g. "en-US" gives datadcen.
                string datadc = "datadc" + (lang == "zh" ? "" : lang);
                sql = "select revdatetime ";
                DataTable dt_dc = sQLite.GetData("select * from "+ datadc).Tables[0];
                foreach (DataRow dr in dt_dc.Rows)
                {
                    // Each DC value goes into the select list as written, so it must be valid on
                    // the project table.
                    sql += ", "+dr["DC"].ToString();
                }
                // Keeps every 10th lisno.
                sql += ",lisno from " + ProjectTable + " where  lisno%10=0 ";
                HT_Datatable.TryAdd("曲线数据",sQLite.GetData(sql, "CanData").Tables[0]);
                // Pairs each display name with its DC column, from the table that built 曲线数据.
                dt_dc = sQLite.GetData("select mc 数据项,dc from "+ datadc).Tables[0];
                HT_Datatable.TryAdd("曲线列", dt_dc);

                // Their inserts still follow the delete above.
                this.GetZsGonglVData();
                this.GetYoumenNJData();

            }
            catch (Exception ex)
            {

                // Tables stored before the failure remain; later ones are missing.
                Console.WriteLine("GetChartDataTable:" + ex.ToString());
            }


        }
    }
}
