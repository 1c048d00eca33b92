using System;

namespace Fensavan
{
	/// <summary>
	/// A single value event class - not much to see here.
	/// </summary>
	public class RegionChangedEventArgs: EventArgs
	{
		/// <summary>
		/// Creates a new instance of the class
		/// </summary>
		/// <param name="param">Affects whether min or max has changed or whether region is visible or not.</param>
		public RegionChangedEventArgs(FensavanGauge.regionChangedEnum param)
		{
			// Records which aspect of the region changed so handlers can react to just that part.
			this.param = param;
		}

		/// <summary>
		///  indicates whether min or max has changed or whether region is visible or not
		/// </summary>
		public FensavanGauge.regionChangedEnum param { get; set; }
	}
}
