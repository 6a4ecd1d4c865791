using CAN_Center.Class;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace CAN_Center.ZNXC
{
    /// <summary>
    /// Imports an .alog recording into a new project: its frames are decoded with the signal map
    /// ZNXC.dat (DBC_V2 rows) into one sample every 100 ms, one column per data code DC, and the
    /// project table named ProjectID is built from them in CanData.db. Returns OK with ProjectID.
    /// </summary>
    public class ZNXCAlog : Form
    {
        private Label label1;
        private TextBox tb_file;
        private Button button1;
        private Label label2;
        private TextBox tb_name;
        private Button button2;
        private Button button3;

        public ZNXCAlog()
        {
            InitializeComponent();
        }

        public string ProjectID { get; set; }

        /// <summary>
        /// Sample period in µs (the ALOG stamps' unit). TableDataAlyzer takes each row as 0.1 s.
        /// </summary>
        const long SampleUs = 100000;

        private void button1_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "alog|*.alog";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                tb_file.Text = dlg.FileName;
                if (tb_name.Text.Trim() == "") tb_name.Text = Path.GetFileNameWithoutExtension(dlg.FileName);
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            if (!File.Exists(tb_file.Text) || tb_name.Text.Trim() == "")
            {
                MessageBox.Show(Comm.TranslateAlterText("请选择Alog文件并输入工程名称", Main.languageType));
                return;
            }
            Cursor = Cursors.WaitCursor;
            DataTable dt = ReadSamples(tb_file.Text, ReadMap(Application.StartupPath + "\\ZNXC.dat"));
            if (dt.Rows.Count < 2)
            {
                Cursor = Cursors.Default;
                MessageBox.Show(Comm.TranslateAlterText("文件中没有可分析的数据", Main.languageType));
                return;
            }
            ProjectID = "P" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
            BuildProject(dt, ProjectID);
            new SQLite().ExecuteSql("insert into ZNXC_Project(ProjectID,ProjectName,FileName,CreateTime) values(@id,@name,@file,@time)",
                new Hashtable { { "@id", ProjectID }, { "@name", tb_name.Text.Trim() }, { "@file", tb_file.Text }, { "@time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") } }, "CanData");
            Cursor = Cursors.Default;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The signal map: a DataSet in XML whose rows carry the DBC_V2 properties.
        /// </summary>
        private List<DBC_V2> ReadMap(string path)
        {
            List<DBC_V2> map = new List<DBC_V2>();
            foreach (DataRow r in Comm.GetSignalsFromFile(path).Rows)
            {
                map.Add(new DBC_V2
                {
                    CANName = r["CANName"].ToString(),
                    Message = r["Message"].ToString(),
                    CANID = r["CANID"].ToString().Trim().ToUpper(),
                    start = int.Parse(r["start"].ToString()),
                    len = int.Parse(r["len"].ToString()),
                    b = double.Parse(r["b"].ToString()),
                    c = double.Parse(r["c"].ToString()),
                    unit = r["unit"].ToString(),
                    chnname = r["chnname"].ToString(),
                    DC = r["DC"].ToString().Trim()
                });
            }
            return map;
        }

        /// <summary>
        /// One row (revdatetime = recording time in s, then one column per DC) at the first frame's
        /// stamp and every 100 ms after it up to the last frame, holding the latest decoded value
        /// of each signal (0 before its first frame). Error records and ID FFFFFFFE are skipped;
        /// J1939 broadcasts are joined so their signals past byte 8 decode.
        /// </summary>
        private DataTable ReadSamples(string path, List<DBC_V2> map)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("revdatetime");
            foreach (DBC_V2 s in map)
                if (!dt.Columns.Contains(s.DC)) dt.Columns.Add(s.DC, typeof(double));
            object[] now = new object[dt.Columns.Count];
            for (int i = 1; i < now.Length; i++) now[i] = 0.0;
            Dictionary<string, List<DBC_V2>> byId = new Dictionary<string, List<DBC_V2>>();
            byte[] rec = File.ReadAllBytes(path);
            long next = -1, last = -1;
            for (int o = 16; o + 26 <= rec.Length; o += 26)
            {
                uint id = BitConverter.ToUInt32(rec, o + 6);
                if (rec[o + 4] != 0 || id == 0xFFFFFFFE) continue;
                last = BitConverter.ToInt64(rec, o + 18);
                if (next < 0) next = last;
                for (; next < last; next += SampleUs) AddSample(dt, now, next);
                byte[] data = new byte[8];
                Array.Copy(rec, o + 10, data, 0, 8);
                Decode(map, byId, id, data, dt, now);
                VCI_CAN_OBJ drs = new VCI_CAN_OBJ { ID = id };
                byte[] whole;
                if (Main.JoinBam(ref drs, data, rec[o], out whole)) Decode(map, byId, drs.ID, whole, dt, now);
            }
            if (next >= 0 && next == last) AddSample(dt, now, next);
            return dt;
        }

        static void AddSample(DataTable dt, object[] now, long us)
        {
            now[0] = (us / 1000000.0).ToString("0.0");
            dt.Rows.Add(now);
        }

        /// <summary>
        /// The signals of a frame: those whose CANID is the frame's ID, else those of the same PGN
        /// from another source (as GetIDName matches names). Bits count from bit 0 of byte 0 up
        /// (Intel); value = raw * b + c.
        /// </summary>
        static void Decode(List<DBC_V2> map, Dictionary<string, List<DBC_V2>> byId, uint canId, byte[] data, DataTable dt, object[] now)
        {
            string id = canId.ToString("X8");
            List<DBC_V2> sigs;
            if (!byId.TryGetValue(id, out sigs))
            {
                sigs = map.FindAll(s => s.CANID == id);
                if (sigs.Count == 0) sigs = map.FindAll(s => s.CANID.Length == 8 && s.CANID.Substring(2, 4) == id.Substring(2, 4));
                byId[id] = sigs;
            }
            foreach (DBC_V2 s in sigs)
            {
                if (s.start + s.len > data.Length * 8) continue;
                ulong raw = 0;
                for (int i = 0; i < s.len; i++)
                {
                    int bit = s.start + i;
                    if ((data[bit / 8] >> (bit % 8) & 1) != 0) raw |= 1UL << i;
                }
                now[dt.Columns.IndexOf(s.DC)] = raw * s.b + s.c;
            }
        }

        /// <summary>
        /// The SQLite import steps in their order: two copies of the samples, the project table,
        /// then each row joined with its predecessor into the project table (which drops the copies).
        /// </summary>
        private void BuildProject(DataTable dt, string projectId)
        {
            SQLite sq = new SQLite();
            string tb = projectId + "_1";
            sq.CreateZNXCSqliteTable(dt, tb);
            sq.CreateZNXCSqliteTable(dt, tb + "_2");
            sq.SaveDataFromTD(dt, tb);
            sq.SaveDataFromTD(dt, tb + "_2");
            sq.CreateZNXCMainTable(dt, projectId);
            sq.TableDataAlyzer(dt, tb, projectId);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.tb_file = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.tb_name = new System.Windows.Forms.TextBox();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 22);
            this.label1.Name = "label1";
            this.label1.Text = "Alog文件";
            // 
            // tb_file
            // 
            this.tb_file.Location = new System.Drawing.Point(100, 18);
            this.tb_file.Name = "tb_file";
            this.tb_file.Size = new System.Drawing.Size(360, 21);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(470, 16);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 25);
            this.button1.Text = "浏览";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 60);
            this.label2.Name = "label2";
            this.label2.Text = "工程名称";
            // 
            // tb_name
            // 
            this.tb_name.Location = new System.Drawing.Point(100, 56);
            this.tb_name.Name = "tb_name";
            this.tb_name.Size = new System.Drawing.Size(360, 21);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(300, 100);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 27);
            this.button2.Text = "导入";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button3.Location = new System.Drawing.Point(385, 100);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 27);
            this.button3.Text = "取消";
            // 
            // ZNXCAlog
            // 
            this.AcceptButton = this.button2;
            this.CancelButton = this.button3;
            this.ClientSize = new System.Drawing.Size(565, 145);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tb_file);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tb_name);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ZNXCAlog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Alog分析";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
