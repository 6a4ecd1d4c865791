using CAN_Center.Class;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;

namespace CAN_Center
{
    /// <summary>
    /// Helpers shared by the forms: translation, export, the .dat files and MDI children.
    /// </summary>
    public class Comm
    {
        /// <summary>
        /// Translations already read, keyed by language and text.
        /// </summary>
        static Dictionary<string, string> transCache = new Dictionary<string, string>();

        /// <summary>
        /// Chinese text is returned as it is; for another language the translation in
        /// DBC_1939_TransDesc, else the text itself.
        /// </summary>
        public static string TranslateAlterText(string text, string lang)
        {
            string code = lang.Split('-')[0];
            if (code == "zh" || string.IsNullOrEmpty(text)) return text;
            string key = code + "|" + text;
            lock (transCache)
            {
                if (!transCache.ContainsKey(key))
                {
                    DataTable dt = new SQLite().GetData("select TransName from DBC_1939_TransDesc where Name=@Name and language=@language",
                        new Hashtable { { "@Name", text }, { "@language", code } });
                    transCache[key] = dt != null && dt.Rows.Count > 0 ? dt.Rows[0][0].ToString() : text;
                }
                return transCache[key];
            }
        }

        /// <summary>
        /// Translates the texts of a form, its controls and their menu and tool strip items.
        /// </summary>
        public static void TranslateForm(Control form, string lang)
        {
            form.Text = TranslateAlterText(form.Text, lang);
            foreach (Control c in form.Controls)
            {
                TranslateForm(c, lang);
                if (c is ToolStrip) foreach (ToolStripItem item in ((ToolStrip)c).Items) TranslateItem(item, lang);
            }
        }

        static void TranslateItem(ToolStripItem item, string lang)
        {
            item.Text = TranslateAlterText(item.Text, lang);
            if (item is ToolStripDropDownItem)
                foreach (ToolStripItem sub in ((ToolStripDropDownItem)item).DropDownItems) TranslateItem(sub, lang);
        }

        public void ExportExcel(DataTable dt)
        {
            ExpExcel(dt);
        }

        /// <summary>
        /// Asks for a file name and writes the table as CSV, which a spreadsheet opens.
        /// </summary>
        public static void ExpExcel(DataTable dt)
        {
            if (dt == null) return;
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "CSV|*.csv";
            if (dlg.ShowDialog() != DialogResult.OK) return;
            WriteCsv(dt, dlg.FileName);
            MessageBox.Show(TranslateAlterText("导出完成", Main.languageType));
        }

        static void WriteCsv(DataTable dt, string path)
        {
            StringBuilder sb = new StringBuilder();
            List<string> cells = new List<string>();
            foreach (DataColumn col in dt.Columns) cells.Add(CsvCell(col.ColumnName));
            sb.AppendLine(string.Join(",", cells));
            foreach (DataRow row in dt.Rows)
            {
                cells.Clear();
                foreach (object o in row.ItemArray) cells.Add(CsvCell(o is byte[] ? BitConverter.ToString((byte[])o).Replace("-", " ") : Convert.ToString(o)));
                sb.AppendLine(string.Join(",", cells));
            }
            File.WriteAllText(path, sb.ToString(), Encoding.UTF8);
        }

        static string CsvCell(string s)
        {
            return s.IndexOfAny(new[] { ',', '"', '\n' }) < 0 ? s : "\"" + s.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Reads a signal list (.dat) written as a DataSet in XML; its first table.
        /// </summary>
        public static DataTable GetSignalsFromFile(string path)
        {
            DataSet ds = new DataSet();
            ds.ReadXml(path);
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        public static void SerializeHash(Hashtable ht, string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Create))
                new BinaryFormatter().Serialize(fs, ht);
        }

        public static object UnSerializeHash(string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Open))
                return new BinaryFormatter().Deserialize(fs);
        }

        /// <summary>
        /// Shows child in parent, unless a child with the same Tag is open: that one is brought
        /// to the front instead.
        /// </summary>
        public static void OpenChild(Form child, Form[] children, Form parent, Point location)
        {
            foreach (Form f in children)
            {
                if (f.Tag != null && f.Tag.Equals(child.Tag))
                {
                    f.Activate();
                    child.Dispose();
                    return;
                }
            }
            child.MdiParent = parent;
            child.StartPosition = FormStartPosition.Manual;
            child.Location = location;
            TranslateForm(child, Main.languageType);
            child.Show();
        }
    }
}
