/*
 * A ListView whose constructor turns on the same double-buffered painting styles, so redraws
 * flicker less.
 */
using System.Windows.Forms;

namespace TelsaFen
{
    class DoubleBufferListView : ListView
    {
        public DoubleBufferListView() {

            this.SetStyle(
          ControlStyles.AllPaintingInWmPaint |
          ControlStyles.DoubleBuffer |
          ControlStyles.OptimizedDoubleBuffer,
          true);
            this.UpdateStyles();

        }


    }
}
