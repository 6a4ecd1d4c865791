using System.Windows.Forms;

namespace TelsaFen.Nox
{
    /// <summary>
    /// The picture box that TelsaFen.ZNXC.Chart draws into: the chart sets Image, sized to Width and
    /// Height, then calls OnloadImage.
    /// </summary>
    public class Pictrue2 : PictureBox
    {
        /// <summary>
        /// Repaints at once with the image just set.
        /// </summary>
        public void OnloadImage()
        {
            Refresh();
        }
    }
}
