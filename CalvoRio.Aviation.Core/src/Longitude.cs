/*
 * Longitude in decimal degrees; the degrees-minutes-seconds constructor converts through MathEx,
 * and LatLonBase applies the longitude range rules.
 */
using CalvoRio.Core;

namespace CalvoRio.Aviation.Core
{
	public class Longitude : LatLonBase
	{
		public Longitude() { }

		public Longitude(double longitude) : base(longitude) { }

		public Longitude(short degrees, ushort minutes, ushort seconds): this(MathEx.DegreesMinutesSecondsToLongitude(degrees, minutes, seconds)) { }

		public Longitude(Longitude source) : base(source) { }

		public new Longitude Clone() => new Longitude(this);
	}
}
