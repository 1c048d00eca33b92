namespace FensavanControl
{
    /// <summary>
    /// One trace as a plug-in's GetTraceData fills it: the trace, its average, a sequence of
    /// earlier traces and a reference, over the X axis, with the plot range of the Y axis.
    /// </summary>
    public class FensavanTrace
    {
        public float[] XAxis;
        public string UnitsX = "";
        public double PlotMinY;
        public double PlotMaxY;
        public int Size;
        public float[] Trace;
        public float[] TraceAverage;
        public float[][] TraceSequence;
        public float[] TraceReference;
        public string Description = "";
    }
}
