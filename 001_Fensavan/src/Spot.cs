using System;
using System.Drawing;

namespace Fensavan
{
    /// ---------------------------------------------------------------------------------------
    /// <summary>
    ///     class that is used to show a beam spot on the synoptic shape</summary>
    /// ---------------------------------------------------------------------------------------
    public class Spot : Object
    {
        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     Constructor of the Spot class</summary>
        /// <param name="p">
        ///     center of the spot in the display coordinates</param>
        /// <param name="radius">
        ///     radius of the spot in the display coordinates</param>
        /// <param name="spotColor">
        ///     border color of the spot</param>
        /// <param name="hotColor">
        ///     interior color of the spot</param>
        /// ---------------------------------------------------------------------------------------
        public Spot(Point p, Int32 radius, Color spotColor, Color hotColor)
        {
            // Every field is assigned here, so a Spot is fully set up as soon as it is constructed
            // and needs no further setter calls before it is drawn.
            this.spot = p;
            this.radius = radius;
            this.spotColor = spotColor;
            this.hotColor = hotColor;
        }

        /// <summary>
        /// The fields are public and the Get/Set methods below only read or write them, so both
        /// routes reach the same state. Neither route applies any checks or limits.
        /// </summary>
        public Point spot;          // center of the spot in display coordinates
        /// <summary>
        /// No range is enforced here. The limits on the radius are applied by the caller before it
        /// stores a value in this field.
        /// </summary>
        public Int32 radius;        // radius of the spot in display coodinates
        public Color spotColor;     // the border spot color
        public Color hotColor;      // the interior (hot) color of the spot
        /// <summary>
        /// Only this assembly can write the flag directly. Outside code has to use SetActive. The
        /// flag defaults to false, so a new spot starts out inactive.
        /// </summary>
        internal bool active;

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     Setter method for the radius property</summary>
        /// <param name="value">
        ///     the radius value in the display coordinates</param>
        /// ---------------------------------------------------------------------------------------
        public void SetRadius(Int32 value) {
            // The value is stored as given, with no bounds check and no change test. A zero or
            // negative radius is accepted here.
            this.radius = value;
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     Getter method for the radius property</summary>
        /// <returns>
        ///     return the radius in the display coordinates</returns>
        /// ---------------------------------------------------------------------------------------
        public Int32 GetRadius() {
            return this.radius;
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     Setter method for the spot center</summary>
        /// <param name="value">
        ///     value of the spot center in display coordinates</param>
        /// ---------------------------------------------------------------------------------------
        public void SetPoint(Point value) {
            // Point is a value type, so the caller's variable and the stored center stay
            // independent after this call.
            this.spot = value;
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     Getter method for the spot center</summary>
        /// <returns>
        ///     returns the spot center in display coordinates</returns>
        /// ---------------------------------------------------------------------------------------
        public Point GetPoint() {
            return this.spot;
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     Setter method for the color property</summary>
        /// <param name="value">
        ///     border color of the spot</param>
        /// ---------------------------------------------------------------------------------------
        public void SetSpotColor(Color value) {
            // This setter only stores the color. It does not repaint anything, so the owning shape
            // has to refresh itself before the new color appears.
            this.spotColor = value;
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     Getter method for the color property</summary>
        /// <returns>
        ///     returns border color of the spot</returns>
        /// ---------------------------------------------------------------------------------------
        public Color GetSpotColor() {
            return this.spotColor;
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     Setter method for the interior color property</summary>
        /// <param name="value">
        ///     interior color of the spot</param>
        /// ---------------------------------------------------------------------------------------
        public void SetHotColor(Color value) {
            // This setter stores the color without a repaint, just like the border color setter.
            this.hotColor = value;
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     Getter method for the interior color property</summary>
        /// <returns>
        ///     returns the interior color of the spot</returns>
        /// ---------------------------------------------------------------------------------------
        public Color GetHotColor() {
            return this.hotColor;
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     Getter method for the 'isActive' property</summary>
        /// <returns>
        ///     the value of isActive flag</returns>
        /// ---------------------------------------------------------------------------------------
        public bool GetActive() {
            return this.active;
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     Setter method for the 'isActive' property</summary>
        /// <param name="value">
        ///     a flag indicating if a read-back value is available</param>
        /// ---------------------------------------------------------------------------------------
        public void SetActive(bool value) {
            // Nothing happens here besides storing the flag. Whoever reads the flag decides
            // whether a read-back value is drawn.
            this.active = value;
        }
    }
}
