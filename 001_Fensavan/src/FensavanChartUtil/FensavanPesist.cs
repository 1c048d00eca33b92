/*
 * Keeps persistence traces for one plot of a FensavanChart: the plot at hisIndex, plus up to
 * depth-1 extra plots made through the chart's Draw, with their ids held in ids. initPesist must
 * run first to size ids and take the colors. Each refreshPesist call repaints the current trace in
 * the persistent color. It then adds a new trace, shifts y data down the slots or moves position
 * around the ring, and draws the new data in the foreground color. clearPesist erases the extra
 * traces and returns to the reset state.
 */
using System;
using System.Drawing;

namespace Fensavan.FensavanChartUtil
{
    public class FensavanPesist
    {
        protected int size; // currently dept of backmemory persist
        /// <summary>
        /// Plot ids of the traces; slot 0 is the original plot, and unused slots hold -1.
        /// </summary>
        protected int[] ids;
        protected internal int hisIndex; // foreplotid
        protected int position; // index for actiual position
        protected int numCurves;
        protected bool copyMemory;
        protected bool endlessFlag; // endless persistence
        protected Color foreColor; // foregroundColor
        protected Color persistentColor; // persitnemtColor
        protected Pen forePen; // foreGround pen
        protected Pen persistentPen; // persitnemt pen
        private FensavanChart fensavan;


        public FensavanPesist(FensavanChart fensavan, int index)
        {
            this.fensavan = fensavan;
            resetPesist(index);
        }

        private void resetPesist(int index)
        {
            size = 0;
            hisIndex = index;
            position = -1; // no position
            numCurves = 0;
            copyMemory = false;
            endlessFlag = false;
        }
        /**
         * clear all persistent plot on the screen
         */
        private void clearPesistScreen()
        {
            // Slot 0 is the original plot and is not cleared; the loop stops at the first unused
            // slot marked -1.
            if (size > 1)
            {
                for (int i = 1; i < size; i++)
                {
                    if (ids[i] < 0) break;
                    fensavan.ClearScreen(ids[i]);
                }
            }
        }

        /// <summary>
        /// Same as the four-argument form with endless set to true.
        /// </summary>
        public int initPesist(int depth, bool memCopy, Color c)
        {
            return initPesist(depth, memCopy, true, c);
        }

        /**
         * initialize the persistence plot
         * @param depth number of memory-plot to be used in persitence plot
         * @param memCopy y-values will be copied in a memory location
         * @param endless endless persistence , no depth
         * @param c  is the persitence plot color
         */
        public int initPesist(int depth, bool memCopy, bool endless, Color c)
        {
            int k = 0;
            // Returns 0 and changes nothing when the chart has no plot at hisIndex; otherwise it
            // also returns 0.
            if (fensavan.histo[hisIndex] == null)
            {
                return (0);
            }
            clearPesistScreen();
            persistentColor = c;
            persistentPen = new Pen(c);
            size = depth;
            copyMemory = memCopy;
            endlessFlag = endless;
            // A depth below 1 still gives one slot, holding the original plot.
            if (size < 1) size = 1; 
            ids = new int[size];
            ids[0] = hisIndex;
            for(int i = 1; i < size; i++)
            {
                ids[i] = -1;  // avoid exceptions and unwanted curves.
            }
            foreColor = fensavan.histo[hisIndex].penColor;
            position = 0;
            numCurves = 1;
            return (k);
        }

        /**
         * refresh the persitence plot
         * @param Yarray is tyhe new data 
         */
        public int refreshPesist(object Yarray) 
        {
            // Repaints the trace at position in the persistent color and saves its pen in forePen
            // so it can be restored later. In copy mode, once all slots are filled, this is
            // skipped because the copy loop redraws every slot.
            if (numCurves < size || (size == 1 && endlessFlag == true) || (size > 1 && copyMemory == false))
            {
                forePen = fensavan.histo[ids[position]].stroke;
                fensavan.histo[ids[position]].penColor = persistentColor;
                fensavan.histo[ids[position]].stroke = persistentPen;
                fensavan.repainHisto = true;
                fensavan.histo[ids[position]].updateScreen(false, fensavan.histo[ids[position]].y, -1, -1, null);
                fensavan.repainHisto = false;
            }
            if (numCurves < size) // not still filled data 
            {
                Color cinit = fensavan.GetForeground();
                double oscaleX = fensavan.XScale;
                double oshiftX = fensavan.XShift;
                fensavan.SetForeground(foreColor);
                fensavan.persistenceOn = false;
                // New traces are drawn unscaled on the original plot's x values, with persistence
                // off during the call; scale, shift and color are restored afterwards.
                fensavan.XScale = 1.0;
                fensavan.XShift = 0.0;
                ids[position + 1] = fensavan.Draw(Yarray, fensavan.histo[hisIndex].x); // x of the foreground plot is common x
                fensavan.XScale = oscaleX;
                fensavan.XShift = oshiftX;
                fensavan.persistenceOn = true;
                fensavan.SetForeground(cinit);
                numCurves++;
                position++;
                // When Draw returns a negative id, the ring is cut down to the slots filled so far
                // and position steps back onto the last valid one.
                if (ids[position] >= 0) return position;
                size = position;
                numCurves = size;
                position--;
            }
            if (copyMemory)
            {
                for (int i = 1; i < size; i++)
                {
                    // Each slot takes the y values of the next one; for example, with size 3, slot
                    // 0 gets slot 1's data and slot 1 gets slot 2's.
                    System.Array.Copy(fensavan.histo[ids[i]].y, 0, fensavan.histo[ids[i - 1]].y, 0, fensavan.histo[ids[i]].npoints);
                    fensavan.repainHisto = true;
                    fensavan.histo[ids[i - 1]].updateScreen(false, fensavan.histo[ids[i - 1]].y, -1, -1, null);
                    fensavan.repainHisto = false;

                }
            }
            else if(size > 1)
            {
                position++;
                // Ring mode: position wraps, so with size 3 it goes 1, 2, 0, 1.
                if (position >= size) position = 0;

            }
            if (endlessFlag) fensavan.repainHisto = true;
            fensavan.histo[ids[position]].penColor = foreColor;
            // Restores the saved pen only if this trace still carries the persistent pen.
            if (forePen != null && fensavan.histo[ids[position]].stroke == persistentPen) fensavan.histo[ids[position]].stroke = forePen;
            fensavan.histo[ids[position]].updateScreen(false, Yarray, -1, -1, null);
            if (endlessFlag) fensavan.repainHisto = false;
            return position;
        }

        public void clearPesist()
        {
            if (size <= 0 || hisIndex < 0) return;
            clearPesistScreen();
            if (ids[0] >= 0) fensavan.histo[ids[0]].penColor = foreColor;
            // Resetting sets size to 0 and hisIndex to -1, so a later clearPesist returns early.
            resetPesist(-1);
        }
    }
}
