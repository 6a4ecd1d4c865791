/*
 * Subclasses DataGridView to draw each row's 1-based number in the row header and to add Copy and
 * Export items to the grid's context menu. Copy puts the selected cells on the clipboard, and
 * Export hands the bound data as a DataTable to Comm.ExpExcel.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
namespace CAN_Center
{
    class DataGridView2 : DataGridView
    {
        public DataGridView2()
        {
            // 48 pixels leaves room in the row header for the row numbers that OnRowPostPaint
            // draws there.
            this.RowHeadersWidth = 48;

            ToolStripMenuItem menuCopy = new ToolStripMenuItem();
            menuCopy.Text = "复制(&C)";
            menuCopy.Click += new EventHandler(this.复制ToolStripMenuItem_Click);




            ToolStripMenuItem menuExport = new ToolStripMenuItem();
            menuExport.Text = "导出(&O)";
            menuExport.Click += new EventHandler(this.导出ToolStripMenuItem_Click);

            // An existing menu keeps its items and gets the two new ones appended; otherwise a new
            // menu is created holding only these two.
            if (this.ContextMenuStrip == null)
            {
                ContextMenuStrip conStri = new ContextMenuStrip();
                conStri.Items.Add(menuCopy);
                conStri.Items.Add(menuExport);
                this.ContextMenuStrip = conStri;
            }
            else
            {
                this.ContextMenuStrip.Items.Add(menuCopy);
                this.ContextMenuStrip.Items.Add(menuExport);
            }

        }
        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            base.OnRowPostPaint(e);
            using (SolidBrush b = new SolidBrush(Color.Black))
            {
                // RowIndex is zero-based, so the first row shows 1; the text is offset 2 pixels
                // right and 5 down from the row's top-left corner.
                string rowNumber = (e.RowIndex + 1).ToString();
                // Mono leaves the inherited row font null.
                e.Graphics.DrawString(rowNumber, e.InheritedRowStyle.Font ?? Font, b, e.RowBounds.Location.X + 2, e.RowBounds.Location.Y + 5);
            }
        }

        private void 复制ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // With nothing selected the menu item does nothing. If the clipboard call throws
            // ExternalException, the error is swallowed and the clipboard is left as it was.
            if (this.GetCellCount(DataGridViewElementStates.Selected) > 0)
            {
                try
                {
                    //如果复制内容 引起异常就不保存
                    System.Windows.Forms.Clipboard.SetDataObject(this.GetClipboardContent());
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                }
            }
        }

        /// <summary>
        /// Any data source that is not a DataView is cast straight to DataTable.
        /// </summary>
        private void 导出ToolStripMenuItem_Click(object sender, EventArgs e)
        {
  
          // A DataView is exported as it is shown.
          Comm.ExpExcel(this.DataSource is DataView ? ((DataView)this.DataSource).ToTable() : (DataTable)this.DataSource);
        }
    }
}
