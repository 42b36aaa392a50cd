/*
 * Pairs a Latitude and a Longitude into one position, the form the great-circle calculations take.
 * Copies are deep, equality compares both values, and exactly 0,0 counts as unset.
 */
namespace CalvoRio.Aviation.Core
{
	public class LatitudeLongitude
	{
		public LatitudeLongitude() : this(0, 0) { }

		public LatitudeLongitude(Latitude latitude, Longitude longitude)
		{
			// The given objects are stored by reference, so a Latitude shared with another
			// position changes along with it, including through Clear.
			Latitude = latitude;
			Longitude = longitude;
		}

		public LatitudeLongitude(double latitude, double longitude) : this(new Latitude(latitude), new Longitude(longitude)) { }

		public LatitudeLongitude(short latitudeDegrees, ushort latitudeMinutes, ushort latitudeSeconds, short longitudeDegrees, ushort longitudeMinutes, ushort longitudeSeconds) : this(new Latitude(latitudeDegrees, latitudeMinutes, latitudeSeconds), new Longitude(longitudeDegrees, longitudeMinutes, longitudeSeconds)) { }

		/// <summary>
		/// Each part is cloned, so the copy shares no objects with the source.
		/// </summary>
		public LatitudeLongitude(LatitudeLongitude source) : this(source.Latitude.Clone(), source.Longitude.Clone()) { }

		public void Clear()
		{
			// Both parts must be non-null, or Clear and GetHashCode throw NullReferenceException.
			Latitude.Clear();
			Longitude.Clear();
		}

		public LatitudeLongitude Clone() => new LatitudeLongitude(this);

		public override bool Equals(object obj)
		{
			bool rv = this == obj;

			if (!rv)
			{
				if (obj is LatitudeLongitude latLon)
				{
					rv = latLon.Latitude.Equals(Latitude) && latLon.Longitude.Equals(Longitude);
				}
			}

			return rv;
		}

		/// <summary>
		/// Hashes the two values that Equals compares, so equal copies such as a clone hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return Latitude.Value.GetHashCode() ^ Longitude.Value.GetHashCode();
		}

		public bool IsValid
		{
			get
			{
				// Exactly 0,0 is reported invalid, which matches the default constructor.
				return !Latitude.IsZero || !Longitude.IsZero;
			}
		}

		public Latitude Latitude
		{
			get;
			set;
		}

		public Longitude Longitude
		{
			get;
			set;
		}

		public override string ToString() => ToString(true);

		public string ToString(bool includeDegreeSymbol, bool includeLabels = true, uint maxDecimalPlaces = 10) => Latitude.ToString(includeDegreeSymbol, includeLabels, maxDecimalPlaces) + ", " + Longitude.ToString(includeDegreeSymbol, includeLabels, maxDecimalPlaces);
	}
}
