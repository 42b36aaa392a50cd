using System;
using System.Text;

using CalvoRio.Core;
using CalvoRio.Core.Extensions;
using CalvoRio.Core.Patterns;

namespace CalvoRio.Aviation.Core
{
  ///<summary>Describes a station, utilizing a simple value (SVO) along with extended information (EVO).
  ///</summary>
  ///<seealso cref = "Stations" />
  public class Station : ValueBase<string>
  {
    // constants
    #region constants

    ///<summary>The unknown station identifier.
    ///</summary>
    public const string UnknownStationIdentifier = "????";

    #endregion constants

    // private fields
    #region private fields

    private string _city;
    private string _countryId;
    private Altitude _elevation = new Altitude();
    private LatitudeLongitude _latLon = new LatitudeLongitude();
    private string _stateId;

    #endregion

    #region constructors

    ///<summary>Initializes this instance.
    ///</summary>
    public Station() : base(UnknownStationIdentifier) { }

    ///<summary>Initialize this instance.</summary>
    ///<param name="id">The station identifier.</param>
    public Station(string id) : base(id ?? UnknownStationIdentifier) { }

    ///<summary>Initializes this instance.
    ///</summary>
    ///<param name="source">The instance to copy.</param>
    public Station(Station source) : base(source)
    {
      // The backing fields are copied directly, so the StateId and CountryId setters do not check
      // the values a second time.
      _city = source.City;
      _countryId = source.CountryId;
      _stateId = source.StateId;

      // Elevation and location are cloned rather than shared, so changing the copy never changes
      // the source.
      Elevation = source.Elevation.Clone();
      LatitudeLongitude = source.LatitudeLongitude.Clone();
    }

    #endregion constructors

    //---------------------------------------------------------------------------
    //---------------------------------------------------------------------------

    #region properties

    ///<summary>The city where the station is located</summary>
    public string City
    {
      get => _city;
      set => _city = value;
    }

    ///<summary>The elevation of the station.</summary>
    public Altitude Elevation
    {
      get => _elevation;
      set
      {
        // Null is refused here, which keeps HasExtendedData and ToString free of null checks on
        // Elevation.
        value.CheckNotNull();
        _elevation = value;
      }
    }

    /// <summary> Returns True if the station has extended data (EVO).</summary>
    public bool HasExtendedData
    {
      // An elevation of exactly zero feet counts as "no elevation", so a station at sea level
      // shows no extended data unless some other field is set.
      get => City != null || CountryId != null || StateId != null || LatitudeLongitude.IsValid || !Elevation.Feet.IsZero();
    }

    ///<summary>The station idenficiation (ID).</summary>
    public string Id
    {
      get => Value;
      set => Value = value;
    }

    ///<summary>Returns true if the identifier character is known</summary>
    public bool IsIdKnown
    {
      // A null or blank Id is turned into this marker by IsValidValue, so that input also reads as
      // unknown.
      get => Id != UnknownStationIdentifier;
    }

    /// <summary> The latitude and longitude of the station.</summary>
    public LatitudeLongitude LatitudeLongitude
    {
      get => _latLon;
      set
      {
        value.CheckNotNull();
        _latLon = value;
      }
    }

    #endregion

    #region methods

    #region public methods

    /// <summary> : ValueBase - Clears all properties.</summary>
    public override void Clear()
    {
      City = null;
      CountryId = null;
      StateId = null;
      Elevation.Clear();
      LatitudeLongitude.Clear();

      base.Clear();
    }

    /// <summary> Returns a copy of this instance.</summary>
    public new Station Clone()
    {
      return new Station(this);
    }

    /// <summary>Returns a Boolean value indicating whether this is equal to a supplied object.</summary>
    public override bool Equals(object obj)
    {
      var result = ReferenceEquals(this, obj);
      if (!result)
      {
        if (obj is Station station)
        {
          // Elevation and location are compared by value through their own Equals, not by
          // reference.
          result = station.City == City && station.Id == Id && station._countryId == _countryId && station._stateId == _stateId && (station.LatitudeLongitude.Equals(LatitudeLongitude)) && (station.Elevation.Equals(Elevation));
        }
      }

      return result;
    }

    /// <summary> Returns a hash value base upon the instance properties.</summary>
    public override int GetHashCode() => Id.GetHashCode();

    /// <summary> Determines if the specified value is valid. </summary>
    public override bool IsValidValue(ref string value, bool throwExceptions = false)
    {
      // if there is no (null or whitespace) identifier
      // make it unknown
      if (string.IsNullOrWhiteSpace(value))
      {
        // The blank value is replaced before the base check, so a blank Id is stored as "????" and
        // is never rejected.
        value = UnknownStationIdentifier;
      }

      var result = base.IsValidValue(ref value, throwExceptions);

      if (result && value != UnknownStationIdentifier)
      {
        switch (value.Length)
        {
          // we have 3 chars (i.e., MSP) so TAFs prefix with K (i.e., KMSP)
          case 3:
            // A 3-letter Id gets a "K" prefix and is upper-cased, so "msp" is stored as "KMSP".
            value = "K" + value.ToUpper();
            break;

          // we have 4 chars (i.e., KMSP)
          // TAFs use the full id
          case 4:
            value = value.ToUpper();
            break;

          // Any other length is refused, and throws only when throwExceptions is set.
          default:
            result = false;
            if (throwExceptions)
            {
              throw new ArgumentException("Station IDs must be 3 or 4 characters in length.", nameof(value));
            }
            break;
        }
      }

      return result;
    }

    ///<summary>
    ///Gets the 2-letter U.S. Postal coded State/Provice ID.
    ///</summary>
    ///<exception cref = "ArgumentException">Thrown if not set to alphabetic letters (i.e., AZ).
    ///</exception>
    public string StateId
    {
      get => _stateId;
      set
      {
        // if we have a string
        if (StringExtension.StringOrNull(ref value))
        {
          // Upper-cased before checking, so "mn" is stored as "MN".
          value = value.ToUpper();

          if (value.Length != 2 || !value.IsAlpha())
          {
            throw new ArgumentException("State IDs must be 2 alphabetic characters in length.", nameof(value));
          }
        }

        // set our private variable
        _stateId = value;
      }
    }

    /// <summary> Returns the station as a string (i.e., SVO). </summary>
    public override string ToString()
    {
      // The plain form is only the Id when there is no extended data; otherwise the details follow
      // in parentheses.
      return ToString(false);
    }

    /// <summary>The 2-character country code (i.e., 'US').
    ///</summary>
    ///<exception cref = "ArgumentException">Occurs if set to a value that is not 2 alphabetic characters.</exception>
    public string CountryId
    {
      get => _countryId;
      set
      {
        // we have a country ID
        if (StringExtension.StringOrNull(ref value))
        {
          value = value.ToUpper();

          if (value.Length != 2 || !value.IsAlpha())
          {
            throw new ArgumentException("Country IDs must be 2 alphabetic characters in length.", nameof(value));
          }
        }

        _countryId = value;
      }
    }

    /// <summary> Returns the station as a string (i.e., SVO of EVO with metric values).</summary>
    /// <param name="includeMetricSystem">Determines whether we use the alternate unit system. </param>
    public string ToString(bool includeMetricSystem)
    {
      string result = Id;

      if (HasExtendedData)
      {
        var data = new StringBuilder();

        void AddDash()
        {
          if (data.Length > 0)
          {
            data.Append(" - ");
          }
        }

        if (City != null)
        {
          data.Append(City);
        }

        if (StateId != null)
        {
          // The state is joined to the city with a comma, not a dash, giving "Minneapolis, MN -
          // US".
          if (City != null)
          {
            data.Append(", ");
          }

          data.Append(StateId);
        }

        if (CountryId != null)
        {
          AddDash();
          data.Append(CountryId);
        }

        if (!Elevation.Feet.IsZero())
        {
          AddDash();
          data.Append("Elevation: ");
          Elevation.ToReadableFeet(data, includeMetricSystem, round: false);
        }

        if (LatitudeLongitude.IsValid)
        {
          AddDash();
          // Unlike the other fields, the location is appended whenever it is valid, without any
          // zero check.
          data.Append(LatitudeLongitude.ToString(false, true, 10));
        }

        result = $"{Id} ({data})";
      }

      return result;
    }

    #endregion

    #endregion methods
  }
}
