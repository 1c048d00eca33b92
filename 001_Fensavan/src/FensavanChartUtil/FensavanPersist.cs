/*
 * Shows faded earlier data for one chart curve by cycling a fixed set of curve slots in the shared
 * fensavan.histo list. initPesist sets the slots up, and clearPesist wipes the older traces and
 * resets. Each refreshPesist call repaints the current foreground curve in the persistent pen. It
 * then writes the new data into a freshly drawn curve or a reused slot. Pens and colors are set
 * directly on the chart's curves.
 */
using System.Drawing;

namespace Fensavan.FensavanChartUtil
{
    /// <summary>
    /// Keeps up to depth earlier traces of one curve on screen in a faded pen. ids holds curve
    /// indexes in fensavan.histo, and ids[0] is the live curve.
    /// </summary>
    public class FensavanPersist
    {
        public const int useKeepColor = 1;
        public const int useForeColor = -1;
        public const int useCurrentColor = 0;
        protected int size;
        protected int[] ids;
        /// <summary>
        /// Set to -1 by clearPesist, which makes a second clearPesist return at once.
        /// </summary>
        protected internal int hisIndex;
        protected int position;
        protected int numCurves;
        protected bool copyMemory;
        internal bool endlessFlag;
        protected Color foreColor;
        protected Color persistentColor;
        protected Pen forePen;
        protected Pen persistentPen;
        private FensavanChart fensavan;

        public FensavanPersist(FensavanChart fensavan, int index)
        {
            this.fensavan = fensavan;
            resetPesist(index);
        }

        public int GetSize()
        {
            return size;
        }

        private void resetPesist(int index)
        {
            size = 0;
            hisIndex = index;
            position = -1;
            numCurves = 0;
            copyMemory = false;
            endlessFlag = false;
        }

        /// <summary>
        /// Clears only the older traces from slot 1 on; slots fill in order, so the first -1 means
        /// no later slot is in use.
        /// </summary>
        private void clearPesistScreen()
        {
            if (size > 1)
            {
                for (int i = 1; i < size; i++)
                {
                    if (ids[i] < 0) break;
                    fensavan.ClearScreen(ids[i]);
                }
            }
        }

        public int initPesist(int depth, bool memCopy, Color c)
        {
            return initPesist(depth, memCopy, true, c); 
        }

        /// <summary>
        /// Must run before refreshPesist, which indexes ids. Old traces are cleared with the
        /// previous size before size changes. A depth of 2 gives size 3: the live curve plus two
        /// traces. A negative depth ends as size 1. A null followed curve sets nothing up, yet 0 is
        /// still returned.
        /// </summary>
        public int initPesist(int depth, bool memCopy, bool endless, Color c)
        {
            int err = 0;
            if (fensavan.histo[hisIndex] == null) return 0;
            clearPesistScreen();
            this.persistentColor = c;
            this.persistentPen = new Pen(c);
            this.size = depth + 1;
            this.copyMemory = memCopy;
            this.endlessFlag = endless;
            if (size < 1) size = 1;
            this.ids = new int[size];
            ids[0] = hisIndex;
            for (int i = 1; i < size; i++) ids[i] = -1;
            this.foreColor = fensavan.histo[hisIndex].penColor;
            this.position = 0;
            this.numCurves = 1;
            return err;
        }

        /// <summary>
        /// With depth 2, successive calls return 1 and 2 while new curves are drawn, then 0, 1, 2
        /// as slots are reused. With memCopy, data instead shifts one slot toward 0 and the call
        /// keeps returning 2.
        /// </summary>
        public int refreshPesist(object Yarray)
        {
            // The pen taken from the slot being faded is given to whichever slot receives the new
            // data below.
            forePen = fensavan.histo[ids[position]].stroke;
            fensavan.histo[ids[position]].penColor = persistentColor;
            fensavan.histo[ids[position]].stroke = persistentPen;
            fensavan.histo[ids[position]].updateScreen(false, fensavan.histo[ids[position]].y, -1, -1, null, true);
            if (numCurves < size)
            {
                // Chart settings are saved, changed for the Draw call and restored afterwards.
                // persistenceOn is set back to true, not to its earlier value.
                Color fg = fensavan.ForegroundColor;
                Color keep = fensavan.KeepColor;
                double scaleX = fensavan.XScale;
                double shiftX = fensavan.XShift;
                numCurves++;
                position = numCurves - 1;
                fensavan.persistenceOn = false;
                fensavan.KeepColor = persistentColor;
                fensavan.ForegroundColor = foreColor;
                fensavan.XScale = 1;
                fensavan.XShift = 0;
                ids[position] = fensavan.Draw(Yarray, fensavan.histo[hisIndex].x);
                fensavan.XScale = scaleX;
                fensavan.XShift = shiftX;
                fensavan.persistenceOn = true;
                fensavan.KeepColor = keep;
                fensavan.ForegroundColor = fg;
                if (ids[position] >= 0) return position;
                // A negative id from Draw releases the slot, and the call falls through to reuse
                // an existing one.
                ids[position] = -1;
                numCurves--;
                position--;
            }
            if (copyMemory)
            {
                for (int i = 1; i < numCurves; i++)
                {
                    // Cloning keeps any two slots from sharing one array.
                    fensavan.histo[ids[i - 1]].y = (double[])fensavan.histo[ids[i]].y.Clone();
                    fensavan.histo[ids[i - 1]].x = (double[])fensavan.histo[ids[i]].x.Clone();
                    fensavan.histo[ids[i - 1]].npoints = fensavan.histo[ids[i]].npoints;
                    fensavan.histo[ids[i - 1]].penColor = persistentColor;
                    fensavan.histo[ids[i - 1]].stroke = persistentPen;
                    fensavan.histo[ids[i - 1]].updateScreen(false, fensavan.histo[ids[i - 1]].y, -1, -1, null, true);
                }
            }
            position = copyMemory ? numCurves - 1 : (position + 1) % numCurves;
            fensavan.histo[ids[position]].penColor = foreColor;
            fensavan.histo[ids[position]].stroke = forePen;
            fensavan.histo[ids[position]].updateScreen(false, Yarray, -1, -1, null, endlessFlag);
            return position;
        }

        public void clearPesist()
        {
            if (size <= 0 || hisIndex < 0) return;
            clearPesistScreen();
            // Gives the live curve back its original color before the state is reset.
            int hid = ids[0];
            if ((hid >= 0) && (fensavan.histo[hid] != null)) fensavan.histo[hid].penColor = foreColor;
            resetPesist(-1);
        }
    }
}
