/*
 * Wraps the System.Data.SQLite provider for dbc.db, CanData.db and any other StartupPath\name.db
 * chosen by name, building a new connection from the file name on each call. On construction it
 * builds CanData.db from the scripts listed in dbc.db's ZNXC_sqlite_sql table when that file is
 * missing, then refreshes CanData.db's DBC_1939 rows from dbc.db on every start. Readers return
 * null or "0" when anything fails. Writers print errors to the console or drop them, so a failed
 * write looks like a normal return unless the method returns a bool. The ZNXC helpers create
 * tables in CanData.db and fill a main table with differences between consecutive rows.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Windows.Forms;

namespace CAN_Center.Class
{
    public class SQLite
    {
        /// <summary>
        /// The key of the original files. The SQLite build in use has no encryption codec, so the
        /// connection strings open the files unkeyed and CreateDb leaves new files unkeyed.
        /// </summary>
        private const string DBPassword = "YOUR_DB_PASSWORD";
        /// <summary>
        /// Connection string for dbc.db in the application folder. It is used by every overload
        /// without a DBname argument, so GetData(sql) and ExecuteSql(sql) always mean dbc.db.
        /// </summary>
        string connStr = "Data Source=" + System.Windows.Forms.Application.StartupPath + @"\dbc.db";
        /// <summary>
        /// Connection string for CanData.db, used by GetDataFromDataDB, ExecuteSqlData and
        /// SaveDataFromTD.
        /// </summary>
        string connStrData = "Data Source=" + System.Windows.Forms.Application.StartupPath + @"\CanData.db";

        //构造函数
        public SQLite()
        {
            //如果本地数据库不存在，则新建一个，然后执行相应的sql语句进行创建
            //表名：ZNXC_sqlite_sql
            try
            {
                // First-run setup happens only when CanData.db is absent. Each row of
                // ZNXC_sqlite_sql whose states is 0 names a table, the database it belongs in, and
                // up to three scripts: sqlcreate builds the table, sqltbdata selects seed rows,
                // and sqlother inserts them.
                if (!System.IO.File.Exists(System.Windows.Forms.Application.StartupPath + @"\CanData.db"))
                {
                    CreateDb("CanData", DBPassword);
                    // The one-argument GetData reads dbc.db. Rows marked 1 by an earlier run are
                    // not selected again, even when CanData.db is created anew.
                    string sql = "select * from [ZNXC_sqlite_sql] where states=0";
                    // GetData returns null on error, so .Tables[0] throws here. The outer catch
                    // then shows the message box and skips all remaining rows.
                    DataTable DT = this.GetData(sql).Tables[0];
                    foreach (DataRow row in DT.Rows)
                    {
                        // A table that already opens in its database is left alone and its row
                        // stays at states 0.
                        if (!TableExists(row["TableName"].ToString().Trim(), row["DBName"].ToString().Trim()))
                        {
                            sql = row["sqlcreate"].ToString().Trim();
                            if (sql != "")
                                this.ExecuteSql(sql, row["DBName"].ToString().Trim());
                            // The seed query also runs against dbc.db, not against the row's own
                            // database.
                            sql = row["sqltbdata"].ToString().Trim();
                            if (sql != "")
                            {
                                DataTable DT1 = this.GetData(sql).Tables[0];
                                sql = row["sqlother"].ToString().Trim();
                                if (sql != "")
                                {
                                    // Seed rows always go into CanData.db, whatever DBName the row
                                    // names. sqlother must have one ? per column of DT1, in column
                                    // order.
                                    this.SaveData(DT1, sql, "CanData");
                                }
                            }
                            // Single quotes are doubled so that a name such as O'x stays inside
                            // the SQL literal.
                            sql = "update ZNXC_sqlite_sql set states=1 where TableName='" + row["TableName"].ToString().Trim().Replace("'", "''") + "' and DBName='" + row["DBName"].ToString().Trim().Replace("'", "''") + "'";
                            // The row is marked done in dbc.db, so the next run with CanData.db
                            // missing skips it.
                            this.ExecuteSql(sql);
                        }
                    }
                }
                // On every start, CanData.db's DBC_1939 is emptied and refilled from the DBC_1939
                // table in dbc.db. The one-argument GetData on the next line reads dbc.db.
                if (TableExists("DBC_1939", "CanData"))
                {
                    this.ExecuteSql("delete FROM DBC_1939", "CanData");
                    DataTable DT1 = this.GetData("select vers,ID,MessageName,Name,start,end,b,c,unit,SPN,chn from DBC_1939 ").Tables[0];
                    // The eleven placeholders match the eleven selected columns in order, because
                    // SaveData binds parameters by column position.
                    string sql = "INSERT INTO DBC_1939(vers,ID,MessageName,Name,start,end,b,c,unit,SPN,chn) values(?,?,?,?,?,?,?,?,?,?,?)";
                    this.SaveData(DT1, sql, "CanData");
                }
            }
            catch (Exception)
            {
                // Any exception in the setup above ends up here: one message box is shown and the
                // object is still constructed.
                MessageBox.Show(Comm.TranslateAlterText("初始化本地数据库错误", Main.languageType), "CANTool");
            }
        }
        private bool TableExists(string TableName, string Database)
        {
            // Existence is tested by selecting from the table. Any failure, such as a bad name or
            // an unreadable file, counts as "does not exist".
            string sql = "select * from " + TableName;
            DataSet ds = this.GetData(sql,Database);
            if (ds != null)
                return true;
            else
                return false;
        }

        public void SetPass(string pass)
        {
            // Opens dbc.db with DBPassword and asks the provider to change the key to pass.
            // Nothing here catches exceptions, so they reach the caller.
            SQLiteConnection conn = new SQLiteConnection("Data Source=" + System.Windows.Forms.Application.StartupPath + @"\dbc.db;Password=" + DBPassword);
            conn.Open();
            conn.ChangePassword(pass);
        }
        /////创建数据库
        public void CreateDb(string name, string pass)
        {
            // Only the file is made. name is used without extension, so "CanData" gives
            // StartupPath\CanData.db.
            SQLiteConnection.CreateFile(System.Windows.Forms.Application.StartupPath + @"\" + name + ".db");
            // The new file stays unkeyed: the SQLite build in use has no encryption codec.
        }

        /////为datagridview绑定数据
        public DataSet GetData(string sql)
        {
            // Reads dbc.db. Fill opens and closes the closed connection itself. Every result set
            // of sql becomes one table of the DataSet, and any error returns null, so callers must
            // check for null before using Tables.
            try
            {
                SQLiteConnection conn = new SQLiteConnection(connStr);
                SQLiteDataAdapter Adp = new SQLiteDataAdapter(sql, conn);
                DataSet ds = new DataSet();
                Adp.Fill(ds);
                return ds;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return null;
            }
        }
        public DataSet GetData(string sql, string DBname)
        {
            try
            {
                // DBname is a bare file name without extension; "CanData" maps to
                // StartupPath\CanData.db.
                string cs = "Data Source=" + System.Windows.Forms.Application.StartupPath + @"\" + DBname + ".db";
                SQLiteConnection conn = new SQLiteConnection(cs);
                SQLiteDataAdapter Adp = new SQLiteDataAdapter(sql, conn);
                DataSet ds = new DataSet();
                Adp.Fill(ds);
                return ds;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Reads from StartupPath\DBname.db with the values of pars as parameters; null on error.
        /// </summary>
        public DataTable GetData(string sql, Hashtable pars, string DBname = "dbc")
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + System.Windows.Forms.Application.StartupPath + @"\" + DBname + ".db"))
                {
                    SQLiteDataAdapter Adp = new SQLiteDataAdapter(sql, conn);
                    // Each key becomes a parameter name, for example "@id" for a placeholder @id
                    // in sql. A key that is not a string throws here, and the catch turns that
                    // into a null result.
                    foreach (DictionaryEntry p in pars) Adp.SelectCommand.Parameters.AddWithValue((string)p.Key, p.Value);
                    DataTable dt = new DataTable();
                    Adp.Fill(dt);
                    return dt;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return null;
            }
        }
        
        public DataSet GetDataFromDataDB(string sql)
        {
            try
            {
                // Same as GetData(sql), but against CanData.db.
                SQLiteConnection conn = new SQLiteConnection(connStrData);
                SQLiteDataAdapter Adp = new SQLiteDataAdapter(sql, conn);
                DataSet ds = new DataSet();
                Adp.Fill(ds);
                return ds;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return null;
            }
        }


        public void ExecuteSql(string sqlStr)
        {
            try
            {
                // Runs sqlStr on dbc.db. Errors are printed only, so the caller cannot tell a
                // failed statement from a successful one.
                using (SQLiteConnection conn = new SQLiteConnection(connStr))
                {
                    conn.Open();
                    DbCommand dbcmd = conn.CreateCommand();
                    dbcmd.CommandText = sqlStr;
                    dbcmd.CommandType = CommandType.Text;
                    dbcmd.ExecuteNonQuery();
                }
                
            }
            catch (Exception ex)
            {
                Console.WriteLine("Sqlite ERR:" + ex.Message);
            }

        }
        public void ExecuteSql(string sqlStr,string DBname)
        {
            try
            {
                // Same as ExecuteSql(sqlStr), but on StartupPath\DBname.db.
                string cs = "Data Source=" + System.Windows.Forms.Application.StartupPath + @"\" + DBname + ".db";
                using (SQLiteConnection conn = new SQLiteConnection(cs))
                {
                    conn.Open();
                    DbCommand dbcmd = conn.CreateCommand();
                    dbcmd.CommandText = sqlStr;
                    dbcmd.CommandType = CommandType.Text;
                    dbcmd.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine("Sqlite ERR:" + ex.Message);
            }
            
        }
        /// <summary>
        /// Runs sql on StartupPath\DBname.db with the values of pars as parameters; errors go to
        /// the console.
        /// </summary>
        public void ExecuteSql(string sqlStr, Hashtable pars, string DBname)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + System.Windows.Forms.Application.StartupPath + @"\" + DBname + ".db"))
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(sqlStr, conn);
                    // A key that is not a string throws InvalidCastException, which the catch
                    // below only prints.
                    foreach (DictionaryEntry p in pars) cmd.Parameters.AddWithValue((string)p.Key, p.Value);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Sqlite ERR:" + ex.Message);
            }
        }
        /// <summary>
        /// Errors are only written to the console; the result says whether the statement ran.
        /// </summary>
        public bool ExecuteSqlData(string sqlStr)
        {
            try
            {
                // Runs against CanData.db. TableDataAlyzer relies on the returned bool to decide
                // whether to drop its source tables.
                using (SQLiteConnection conn = new SQLiteConnection(connStrData))
                {
                    conn.Open();
                    DbCommand dbcmd = conn.CreateCommand();
                    dbcmd.CommandText = sqlStr;
                    dbcmd.CommandType = CommandType.Text;
                    dbcmd.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Sqlite ERR:" + ex.Message);
                return false;
            }

        }

        ///// <summary>  
        ///// 运行SQL语句(DbCommand)  
        ///// </summary>  
        ///// <param name="sqlStr"></param>  
        private void ExecQuery(string sqlStr)
        {
            // Shows the first column of each result row in its own message box. Exceptions are not
            // caught here.
            using (DbConnection conn = new SQLiteConnection(connStr))
            {
                conn.Open();
                DbCommand dbcmd = conn.CreateCommand();
                dbcmd.CommandText = sqlStr;
                dbcmd.CommandType = CommandType.Text;
                using (IDataReader dr = dbcmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        MessageBox.Show(dr[0].ToString());
                    }
                }
            }
        }
        private DataSet ExecDataSet(string sqlStr)
        {
            // Reads dbc.db through an explicitly opened connection. Unlike GetData, it lets
            // exceptions reach the caller instead of returning null.
            using (SQLiteConnection conn = new SQLiteConnection(connStr))
            {
                conn.Open();
                SQLiteCommand dbcmd = conn.CreateCommand();
                dbcmd.CommandText = sqlStr;
                dbcmd.CommandType = CommandType.Text;
                SQLiteDataAdapter sda = new SQLiteDataAdapter(dbcmd);
                DataSet ds = new DataSet();
                sda.Fill(ds);
                return ds;
            }

        }
        /// <summary>
        /// 查找单个数据（返回）
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="dc"></param>
        /// <returns></returns>
        public string GetSqlData(string sql, string dc,string DBname)
        {
            try
            {
                // Returns the trimmed value of column dc in the first row of the first result. It
                // returns "0" when there is no result table, no row, an empty or DBNull value, or
                // any exception such as an unknown column. A stored " 12 " comes back as "12", so
                // a real 0 and a missing value cannot be told apart.
                string cs = "Data Source=" + System.Windows.Forms.Application.StartupPath + @"\" + DBname + ".db";
                string sqldata = "";
                SQLiteConnection conn = new SQLiteConnection(cs);
                SQLiteDataAdapter Adp = new SQLiteDataAdapter(sql, conn);
                DataSet ds = new DataSet();
                Adp.Fill(ds);
                if (ds.Tables.Count > 0)
                {
                    DataTable DT = ds.Tables[0];
                    if (DT.Rows.Count > 0)
                    {
                        sqldata = DT.Rows[0][dc].ToString().Trim();
                    }
                }
                if (sqldata == "")
                    sqldata = "0";

                
                return sqldata;
            }
            catch (Exception)
            {
                return "0";
            }
        }

        /////保存多条数据
        public void SaveData(DataTable dts, string sql)
        {
            // Binds one positional parameter per column of dts, so sql must have exactly that many
            // ? placeholders in column order. For example, 3 columns and 2 rows give 3 parameters
            // and 2 executions. Every value is bound as its ToString() text, so DBNull becomes "".
            try
            {
                SQLiteConnection conn = new SQLiteConnection(connStr);
                conn.Open();

                using (conn)
                using (DbTransaction sqlStransaction = conn.BeginTransaction())
                {
                    using (DbCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        DbParameter[] parameters = new DbParameter[dts.Columns.Count];
                        int i = 0;
                        foreach (DataColumn cols in dts.Columns)
                        {
                            DbParameter param = cmd.CreateParameter();
                            cmd.Parameters.Add(param);
                            parameters[i] = param;
                            i++;
                        }

                        foreach (DataRow row in dts.Rows)
                        {
                            i = 0;
                            foreach (DataColumn cols in dts.Columns)
                            {
                                parameters[i].Value = row[cols.ColumnName].ToString();
                                i++;
                            }
                            cmd.ExecuteNonQuery();
                        }
                    }
                    // Commit runs only after every row has been inserted. An exception skips it,
                    // and disposing the transaction undoes the rows already inserted. This
                    // overload then drops the error silently.
                    sqlStransaction.Commit();
                }
            }
            catch
            { }
        }
        public void SaveData(DataTable dts, string sql,string DBname)
        {
            try
            {
                // Same bulk insert as SaveData(dts, sql), but on StartupPath\DBname.db, and errors
                // are printed.
                string cs = "Data Source=" + System.Windows.Forms.Application.StartupPath + @"\" + DBname + ".db";
                SQLiteConnection conn = new SQLiteConnection(cs);
                conn.Open();

                using (conn)
                using (DbTransaction sqlStransaction = conn.BeginTransaction())
                {
                    using (DbCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        DbParameter[] parameters = new DbParameter[dts.Columns.Count];
                        int i = 0;
                        foreach (DataColumn cols in dts.Columns)
                        {
                            DbParameter param = cmd.CreateParameter();
                            cmd.Parameters.Add(param);
                            parameters[i] = param;
                            i++;
                        }

                        foreach (DataRow row in dts.Rows)
                        {
                            i = 0;
                            foreach (DataColumn cols in dts.Columns)
                            {
                                parameters[i].Value = row[cols.ColumnName].ToString();
                                i++;
                            }
                            cmd.ExecuteNonQuery();
                        }
                    }
                    sqlStransaction.Commit();
                }
            }
            catch(Exception ex)
            { 
                Console.WriteLine(ex.ToString());
            }
        }

        public void SaveDataFromTD(DataTable dts, string tablename)
        {
            try
            {
                // Inserts every row of dts into tablename in CanData.db, building the column list
                // from dts. Columns a and b give "INSERT INTO t(a,b) values(?,?)".
                SQLiteConnection conn = new SQLiteConnection(connStrData);
                conn.Open();

                using (conn)
                using (DbTransaction sqlStransaction = conn.BeginTransaction())
                {
                    using (DbCommand cmd = conn.CreateCommand())
                    {
                        string colname = "";
                        string valcol = "";
                        foreach (DataColumn cols in dts.Columns)
                        {

                            colname = colname + "," + cols.ColumnName;
                            valcol = valcol + ",?";

                        }
                        // Substring(1) removes the leading comma. With no columns the empty string
                        // makes this throw, and the silent catch leaves the database untouched.
                        colname = colname.Substring(1);
                        valcol = valcol.Substring(1);
                        string sql = "INSERT INTO " + tablename + "(" + colname + ") values(" + valcol + ")";
                        cmd.CommandText = sql;

                        DbParameter[] parameters = new DbParameter[dts.Columns.Count];
                        int i = 0;
                        foreach (DataColumn cols in dts.Columns)
                        {
                            DbParameter param = cmd.CreateParameter();
                            cmd.Parameters.Add(param);
                            parameters[i] = param;
                            i++;
                        }

                        foreach (DataRow row in dts.Rows)
                        {
                            i = 0;
                            foreach (DataColumn cols in dts.Columns)
                            {
                                parameters[i].Value = row[cols.ColumnName].ToString();
                                i++;
                            }
                            cmd.ExecuteNonQuery();
                        }
                    }
                    // One transaction covers all rows, so either every row is saved or none is,
                    // and failures give no sign to the caller.
                    sqlStransaction.Commit();
                }
            }
            catch
            {

            }

        }
        /// <summary>
        /// 从数据表创建本地数据
        /// </summary>
        /// <param name="dataTable">数据对象</param>
        /// <param name="Tablename">数据表名</param>
        /// <returns></returns>
        public  bool CreateZNXCSqliteTable(DataTable dataTable, string Tablename)
        {
            bool isSuccess;

            // lisno comes first as the autoincrement key. revdatetime is text, jd and wd keep 5
            // decimals, and every other column is real: SQLite stores a whole value in a decimal
            // column as an integer, and n002/3600 would then divide as integers (75/3600 = 0).
            // The method returns true once the statement is sent. ExecuteSqlData swallows its own
            // errors, so a failed create still returns true.
            try
            {
                // With columns revdatetime, jd and n001 the statement becomes "create table T
                // (lisno integer PRIMARY KEY autoincrement ,revdatetime varchar(20),jd
                // decimal(18,5),n001 real)".
                string sqlsr = "create table " + Tablename + " (lisno integer PRIMARY KEY autoincrement ";
                string sqlcol = "";
                foreach (DataColumn col in dataTable.Columns)
                {
                    if (col.ColumnName == "revdatetime")
                        sqlcol = sqlcol + "," + col.ColumnName + " varchar(20)";
                    else if (col.ColumnName == "jd")
                        sqlcol = sqlcol + "," + col.ColumnName + " decimal(18,5)";
                    else if (col.ColumnName == "wd")
                        sqlcol = sqlcol + "," + col.ColumnName + " decimal(18,5)";
                    else
                        sqlcol = sqlcol + "," + col.ColumnName + " real";
                }
                sqlsr = sqlsr + sqlcol + ")";
                // The table goes into CanData.db, the same file that SaveDataFromTD and
                // TableDataAlyzer use.
                this.ExecuteSqlData(sqlsr);
                isSuccess = true;
            }
            catch
            {
                isSuccess = false;
            }
            return isSuccess;
        }

        /// <summary>
        /// 从数据表创建本地数据表
        /// </summary>
        /// <param name="dataTable">数据对象</param>
        /// <param name="Tablename">数据表名</param>
        /// <returns></returns>
        public  bool CreateZNXCMainTable(DataTable dataTable, string Tablename)
        {
            bool isSuccess;

            // Uses the same mapping, plus 3 decimals for n007 and real n004 and n002. The columns
            // from lcc on receive the values that TableDataAlyzer derives.
            try
            {
                string sqlsr = "create table " + Tablename + " (lisno integer PRIMARY KEY autoincrement ";
                string sqlcol = "";
                foreach (DataColumn col in dataTable.Columns)
                {
                    if (col.ColumnName == "revdatetime")
                        sqlcol = sqlcol + "," + col.ColumnName + " varchar(20)";
                    else if (col.ColumnName == "jd")
                        sqlcol = sqlcol + "," + col.ColumnName + " decimal(18,5)";
                    else if (col.ColumnName == "wd")
                        sqlcol = sqlcol + "," + col.ColumnName + " decimal(18,5)";
                    else if (col.ColumnName == "n007")
                        sqlcol = sqlcol + "," + col.ColumnName + " decimal(18,3)";
                    else if (col.ColumnName == "n004")
                        sqlcol = sqlcol + "," + col.ColumnName + " real";
                    else if (col.ColumnName == "n002")
                        sqlcol = sqlcol + "," + col.ColumnName + " real";
                    else
                        sqlcol = sqlcol + "," + col.ColumnName + " real";
                }

                // These seven columns must stay in this order. TableDataAlyzer lists them as
                // lcc,yhc,dangwei,zdc,lhc,leijiyh,leijilc and fills them by position from its
                // select.
                sqlcol = sqlcol + ",lcc decimal(18,3)";
                sqlcol = sqlcol + ",yhc decimal(18,2)";
                sqlcol = sqlcol + ",dangwei decimal(18,0)";
                sqlcol = sqlcol + ",zdc decimal(18,2)";
                sqlcol = sqlcol + ",lhc decimal(18,2)";
                sqlcol = sqlcol + ",leijiyh decimal(18,9)";
                sqlcol = sqlcol + ",leijilc decimal(18,9)";

                sqlsr = sqlsr + sqlcol + ")";
                // As in CreateZNXCSqliteTable, the result is true even if ExecuteSqlData reports
                // failure.
                this.ExecuteSqlData(sqlsr);
                isSuccess = true;
            }
            catch
            {
                isSuccess = false;
            }
            return isSuccess;
        }

        public bool TableDataAlyzer(DataTable dataTable, string Tablename,string NewTb)
        {
            bool isSuccess;
            try
            {
                // The insert lists dataTable's columns plus the seven derived ones. The columns of
                // dataTable must exist in Tablename, and so must n002, n004, n007, n008, n010,
                // n021 and n040.
                string sql = "insert into  " + NewTb + "(";
                string colname = "";
                foreach (DataColumn col in dataTable.Columns)
                {
                    colname = colname + "," + col.ColumnName;
                }
                sql = sql + colname.Substring(1) + ",lcc ,yhc,dangwei,zdc,lhc,leijiyh,leijilc)";
                colname = "";
                foreach (DataColumn col in dataTable.Columns)
                {
                    colname = colname + ",a." + col.ColumnName;
                }
                // Each row a of Tablename is paired with the row b of Tablename_2 whose lisno is
                // one less. lcc is the change in n007; for example, a.n007 105.5 and b.n007 100.2
                // give 5.3. yhc, dangwei, zdc and lhc are the changes in n008, n010, n021 and
                // n040. leijiyh is a.n004/3600*0.1, so n004 7200 gives 0.2, and leijilc applies
                // the same scaling to n002.
                string strSQL = "select " + colname.Substring(1) + ",a.n007-b.n007,a.n008-b.n008,a.n010-b.n010,a.n021-b.n021,a.n040-b.n040,a.n004/3600*0.1,a.n002/3600*0.1";
                // The inner join keeps only rows of Tablename that have a partner. A row with
                // lisno 1 has none unless Tablename_2 holds a row with lisno 0.
                strSQL = strSQL + " from " + Tablename + " a," + Tablename + "_2 b where a.lisno-1=b.lisno";
                sql += strSQL;
                // Both source tables are dropped only once the insert has run, so their rows
                // remain in NewTb; a failed insert keeps them and returns false.
                if (!this.ExecuteSqlData(sql))
                    return false;
                this.ExecuteSqlData("drop table " + Tablename);
                this.ExecuteSqlData("drop table " + Tablename + "_2");

                isSuccess = true;
            }
            catch
            {
                // Reached when dataTable has no columns, because Substring(1) on the empty column
                // list throws.
                isSuccess = false;
            }
            return isSuccess;
        }
    }

}
