// Stand-in for ScottPlot.WinForms.FormsPlot, which the NuGet registry here does not serve: a plain
// Windows Forms control that paints the served ScottPlot package's own Plot at the control's size.
namespace ScottPlot.WinForms
{
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    public class FormsPlot : Control
    {
        public Plot Plot { get; set; } = new Plot();

        protected override void OnPaint(PaintEventArgs e)
        {
            if(Width < 1 || Height < 1)
            {
                return;
            }

            using(var stream = new MemoryStream(Plot.GetImage(Width, Height).GetImageBytes()))
            using(var bitmap = new Bitmap(stream))
            {
                e.Graphics.DrawImage(bitmap, 0, 0);
            }
        }
    }
}
