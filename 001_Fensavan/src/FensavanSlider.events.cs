/*
 * Routes mouse presses on the control and its track bar to handleMouseDown; resizing does nothing.
 */
using System;
using System.Windows.Forms;

namespace Fensavan
{
    public partial class FensavanSlider : FensavanUserComponent
    {
        private void SliderResized(object sender, EventArgs e)
        {
        }

        private void SliderMouseDown(object sender, MouseEventArgs e)
        {
            handleMouseDown(e);
        }
    }
}
