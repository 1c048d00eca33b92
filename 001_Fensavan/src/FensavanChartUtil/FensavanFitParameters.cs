/*
 * Holds the fit style and coefficient array from one curve fit and exposes its coefficients by
 * meaning. Each getter picks an array index from the fit style. Every getter needs at least six
 * entries, and index 0 is never read. Any other style, a null array or a short array gives 0 or
 * null. The static GetFitFormula builds the display equation from the same indexes, so the getters
 * and the printed formula stay in step.
 */
using System;

namespace Fensavan.FensavanChartUtil
{
    public class FensavanFitParameters
    {
        /// <summary>
        /// Stays at the enum's default value, zero, when the int constructor gets a value that is
        /// not defined.
        /// </summary>
        private FensavanChart.FensavanFitStyle fitType;
        /// <summary>
        /// Stored by reference and not copied, so later changes the caller makes to the array show
        /// through every getter.
        /// </summary>
        private double[] histoFitArray;

        public FensavanFitParameters(FensavanChart.FensavanFitStyle fit, double[] parameters)
        {
            this.fitType = fit;
            this.histoFitArray = parameters;
        }

        /// <summary>
        /// An int that names no defined FensavanFitStyle is ignored, leaving fitType at zero; the
        /// parameters are stored anyway.
        /// </summary>
        public FensavanFitParameters(int fit, double[] parameters)
        {
            if (Enum.IsDefined(typeof(FensavanChart.FensavanFitStyle), fit))
            {
                this.fitType = (FensavanChart.FensavanFitStyle)fit;
            }
            this.histoFitArray = parameters;
        }

        public FensavanChart.FensavanFitStyle GetFitStyle()
        {
            return this.fitType;
        }

        public string GetFitFormula()
        {
            return GetFitFormula(this.histoFitArray, this.fitType);
        }

        /// <summary>
        /// Returns the x-term coefficient of the four polynomial styles, one index before the
        /// constant: 1 for LINE_FIT, 2 for PARABOLIC_FIT, 3 for CUBIC_FIT and 4 for QUARTIC_FIT.
        /// This matches the order GetFitFormula prints them in.
        /// </summary>
        public double GetSlope()
        {
            // Six entries are required even for a line fit that reads only two, so a shorter array
            // gives the 0 fallback.
            if (this.histoFitArray != null && this.histoFitArray.Length > 5)
            {
                if (this.fitType == FensavanChart.FensavanFitStyle.LINE_FIT)
                {
                    return this.histoFitArray[1];
                }
                else if (this.fitType == FensavanChart.FensavanFitStyle.PARABOLIC_FIT)
                {
                    return this.histoFitArray[2];
                }
                else if (this.fitType == FensavanChart.FensavanFitStyle.CUBIC_FIT)
                {
                    return this.histoFitArray[3];
                }
                else if (this.fitType == FensavanChart.FensavanFitStyle.QUARTIC_FIT)
                {
                    return this.histoFitArray[4];
                }
            }
            return 0.0;
        }

        /// <summary>
        /// Returns the constant term, the last polynomial coefficient: index 2 for a line, rising
        /// to index 5 for a quartic.
        /// </summary>
        public double GetIntercept()
        {
            if (this.histoFitArray != null && this.histoFitArray.Length > 5)
            {
                if (this.fitType == FensavanChart.FensavanFitStyle.LINE_FIT)
                {
                    return this.histoFitArray[2];
                }
                else if (this.fitType == FensavanChart.FensavanFitStyle.PARABOLIC_FIT)
                {
                    return this.histoFitArray[3];
                }
                else if (this.fitType == FensavanChart.FensavanFitStyle.CUBIC_FIT)
                {
                    return this.histoFitArray[4];
                }
                else if (this.fitType == FensavanChart.FensavanFitStyle.QUARTIC_FIT)
                {
                    return this.histoFitArray[5];
                }
            }
            return 0.0;
        }

        /// <summary>
        /// Gaussian width, the value printed inside the squared denominator of the Gaussian
        /// formula.
        /// </summary>
        public double GetSigma()
        {
            if (this.histoFitArray != null && this.histoFitArray.Length > 5 && this.fitType == FensavanChart.FensavanFitStyle.GAUSSIAN_FIT)
            {
                return this.histoFitArray[3];
            }
            return 0.0;
        }

        /// <summary>
        /// Same as GetIntercept for polynomial styles, and also gives the Gaussian's added constant
        /// at index 4.
        /// </summary>
        public double GetOffset()
        {
            if (this.histoFitArray != null && this.histoFitArray.Length > 5)
            {
                if (this.fitType == FensavanChart.FensavanFitStyle.LINE_FIT)
                {
                    return this.histoFitArray[2];
                }
                else if (this.fitType == FensavanChart.FensavanFitStyle.PARABOLIC_FIT)
                {
                    return this.histoFitArray[3];
                }
                else if (this.fitType == FensavanChart.FensavanFitStyle.CUBIC_FIT)
                {
                    return this.histoFitArray[4];
                }
                else if (this.fitType == FensavanChart.FensavanFitStyle.QUARTIC_FIT)
                {
                    return this.histoFitArray[5];
                }
                else if (this.fitType == FensavanChart.FensavanFitStyle.GAUSSIAN_FIT)
                {
                    return this.histoFitArray[4];
                }
            }
            return 0.0;
        }

        /// <summary>
        /// Gaussian centre, the value subtracted from x in the formula.
        /// </summary>
        public double GetAverage()
        {
            if (this.histoFitArray != null && this.histoFitArray.Length > 5 && this.fitType == FensavanChart.FensavanFitStyle.GAUSSIAN_FIT)
            {
                return this.histoFitArray[2];
            }
            return 0.0;
        }

        /// <summary>
        /// Gaussian amplitude, the factor printed before exp.
        /// </summary>
        public double GetScale()
        {
            if (this.histoFitArray != null && this.histoFitArray.Length > 5 && this.fitType == FensavanChart.FensavanFitStyle.GAUSSIAN_FIT)
            {
                return this.histoFitArray[1];
            }
            return 0.0;
        }

        /// <summary>
        /// Copies indexes 1 to 4 into a new array whatever the fit style, so callers can change the
        /// result without touching the stored parameters.
        /// </summary>
        public double[] GetPolynomialCoeficients()
        {
            if (this.histoFitArray != null && this.histoFitArray.Length > 5)
            {
                double[] coeficients = new double[4];
                Array.Copy(this.histoFitArray, 1, coeficients, 0, 4);
                return coeficients;
            }
            return null;
        }

        /// <summary>
        /// Formats each coefficient with F3 under the current culture and joins the terms with " +
        /// " as written, so a negative value shows as "+ -". Example: LINE_FIT with {0, 2.5, -1, 0,
        /// 0, 0} gives s = "2.500", g = "-1.000" and "y = 2.500x + -1.000".
        /// </summary>
        public static string GetFitFormula(double[] fitparams, FensavanChart.FensavanFitStyle fit)
        {
            // A null or short array yields the placeholder "y = y" instead of an index error.
            if (fitparams == null || fitparams.Length < 6) return "y = y";
            string x = "";
            string d, f, g, h, s;
            switch (fit)
            {
                case FensavanChart.FensavanFitStyle.LINE_FIT:
                    s = fitparams[1].ToString("F3");
                    g = fitparams[2].ToString("F3");
                    x = "y = " + s + "x + " + g;
                    break;
                case FensavanChart.FensavanFitStyle.PARABOLIC_FIT:
                    s = fitparams[1].ToString("F3");
                    g = fitparams[2].ToString("F3");
                    h = fitparams[3].ToString("F3");
                    x = "y = " + s + "x² + " + g + "x + " + h;
                    break;
                case FensavanChart.FensavanFitStyle.CUBIC_FIT:
                    s = fitparams[1].ToString("F3");
                    g = fitparams[2].ToString("F3");
                    h = fitparams[3].ToString("F3");
                    f = fitparams[4].ToString("F3");
                    x = "y = " + s + "x³ + " + g + "x² + " + h + "x + " + f;
                    break;
                case FensavanChart.FensavanFitStyle.QUARTIC_FIT:
                    s = fitparams[1].ToString("F3");
                    g = fitparams[2].ToString("F3");
                    h = fitparams[3].ToString("F3");
                    f = fitparams[4].ToString("F3");
                    d = fitparams[5].ToString("F3");
                    x = "y = " + s + "x⁴ + " + g + "x³ + " + h + "x² + " + f + "x + " + d;
                    break;
                case FensavanChart.FensavanFitStyle.EXPONENTIAL_FIT:
                    s = fitparams[1].ToString("F3");
                    g = fitparams[2].ToString("F3");
                    h = fitparams[3].ToString("F3");
                    x = "y = " + s + " exp(" + g + "x) + " + h;
                    break;
                case FensavanChart.FensavanFitStyle.GAUSSIAN_FIT:
                    s = fitparams[1].ToString("F3");
                    g = fitparams[2].ToString("F3");
                    h = fitparams[3].ToString("F3");
                    f = fitparams[4].ToString("F3");
                    x = "y = " + s + " exp-(x - " + g + ")²/2(" + h + ")² + " + f;
                    break;
                // Styles with no formula case return their enum name.
                default:
                    x = fit.ToString();
                    break;
            }
            return x;
        }
    }
}
