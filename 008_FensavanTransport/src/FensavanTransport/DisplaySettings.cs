/*
 * Holds the axis ranges, unit labels, description and type codes used to display one data set,
 * plus a stale flag, a data kind, a capacity and an X shift and scale. The constructor cuts each
 * text argument at its first NUL character and picks a graph type code from how wide the Y and X
 * ranges are. After that the class is get and set pairs that store values without checks, except
 * the capacity setter.
 */
using System;

namespace FensavanTransport
{
    public class DisplaySettings
    {
        private double YMin;
        private double YMax;
        private double XMin;
        private double XMax;
        private string YUnits;
        private string XUnits;
        private Int32 ArrayType;
        private Int32 GraphType;
        private string Description;
        /// <summary>
        /// Starts true, so a new instance reports stale until SettingsStale(false) is called.
        /// </summary>
        private bool settingsStale = true;               // Settings are stale
        private DataType dataType = DataType.EMPTY; // Data type
        /// <summary>
        /// Starts at 0 and stays there until SetCapacity receives a positive value.
        /// </summary>
        private int capacity = 0;
        /// <summary>
        /// The constructor does not set the shift or the scale, so every instance starts with 0 and
        /// 1.
        /// </summary>
        private double XShift = 0.0;
        private double XScale = 1.0;
        public DisplaySettings(double ymin, double ymax, double xmin, double xmax, string yunits, string xunits, Int32 arraytype, string description)
        {
            //*****************************************************
            // Constructor
            //*****************************************************
            if (yunits == null)
                yunits = "";
            // Position of the first NUL, where the text is cut; -1 means there is no NUL and the
            // whole string is kept, so "mV\0xx" keeps "mV".
            int aindex = yunits.IndexOf('\0');
            if (aindex < 0)
                aindex = yunits.Length;
            if (xunits == null)
                xunits = "";
            int bindex = xunits.IndexOf('\0');
            if (bindex < 0)
                bindex = xunits.Length;
            if (description == null)
                description = "";
            int cindex = description.IndexOf('\0');
            if (cindex < 0)
                cindex = description.Length;
            YMin = ymin;
            YMax = ymax;
            XMin = xmin;
            XMax = xmax;
           
            // Copies only the characters before the cut index found above, so a null argument ends
            // up as an empty string.
            YUnits = new string(yunits.ToCharArray(),0, aindex);
            XUnits = new string(xunits.ToCharArray(), 0, bindex);
            Description = new string(description.ToCharArray(), 0, cindex);
            ArrayType = arraytype;
            // A range wider than 100000 flags that axis as wide; ymin 0 and ymax 200000 gives ylog
            // true. The difference is not made absolute, so a reversed range never counts as wide.
            bool ylog = (ymax - ymin > 100000.0);
            bool xlog = (xmax - xmin > 100000.0);
            // GraphType codes: 0 when neither axis is wide, 1 when only Y is, 2 when only X is, 3
            // when both are.
            if (!ylog && !xlog)
            {
                GraphType = 0;
            }
            else if (ylog && !xlog)
            {
                GraphType = 1;
            }
            else if (!ylog && xlog)
            {
                GraphType = 2;
            }
            else
            {
                GraphType = 3;
            }
        }
        /// <summary>
        /// The setter and getter for the stale flag share one name and differ only by parameter.
        /// </summary>
        public void SettingsStale(bool value)
        {
            settingsStale = value;
        }
        public bool SettingsStale()
        {
            return settingsStale;
        }
        public DataType GetDataType()
        {
            return dataType;
        }
        public void SetDataType(DataType value)
        {
            dataType = value;
        }
        public int GetCapacity()
        {
            return capacity;
        }
        public void SetCapacity(int value)
        {
            // Zero or negative values are ignored and the previous capacity is kept.
            if(value > 0)
                capacity = value;
        }
        public double GetYMinimum()
        {
            return YMin;
        }
        public void SetYMinimum(double value)
        {
            YMin = value;
        }
        public double GetYMaximum()
        {
            return YMax;
        }
        public void SetYMaximum(double value)
        {
            YMax = value;
        }
        public double GetXMinimum()
        {
            return XMin;
        }
        public void SetXMinimum(double value)
        {
            XMin = value;
        }
        public double GetXMaximum()
        {
            return XMax;
        }
        public void SetXMaximum(double value)
        {
            XMax = value;
        }
        public double GetXShift()
        {
            return XShift;
        }
        public void SetXShift(double value)
        {
            XShift = value;
        }
        public double GetXScale()
        {
            return XScale;
        }
        public void SetXScale(double value)
        {
            XScale = value;
        }
        public string GetYUnits()
        {
            return YUnits;
        }
        /// <summary>
        /// Unlike the constructor, setters store the text as given, with no null handling or NUL
        /// cutting.
        /// </summary>
        public void SetYUnits(string value)
        {
            YUnits = value;
        }
        public string GetXUnits()
        {
            return XUnits;
        }
        public void SetXUnits(string value)
        {
            XUnits = value;
        }
        public Int32 GetArrayType()
        {
            return ArrayType;
        }
        public void SetArrayType(Int32 value)
        {
            ArrayType = value;
        }
        public Int32 GetGraphType()
        {
            return GraphType;
        }
        /// <summary>
        /// Overrides the code the constructor chose without a range check; changing the ranges
        /// later does not recompute it.
        /// </summary>
        public void SetGraphType(Int32 value)
        {
            GraphType = value;
        }
        public string GetDescription()
        {
            return Description;
        }
        public void SetDescription(string value)
        {
            Description = value;
        }
        /// <summary>
        /// EMPTY is 0 and is the starting kind for each instance; the others follow as 1 to 5.
        /// </summary>
        public enum DataType
        {
            EMPTY = 0,
            NUMBER,
            STRING,
            STRUCTURE,
            COMPOUND,
            IMAGE
        }
    }
}
