using System;
using System.Text;
using CalvoRio.Core.Extensions;

namespace CalvoRio.Aviation.Core
{
  /// <summary>
  ///  The airspeed and relative direction of the air.  Ordinarily, it ranges from
  ///  0 (calm) to 360 degrees and 999 knots, but it may be increased to 100<sup>3</sup>
  ///  knots. A wind speed group in the form 24035G50KT indicates a wind direction
  ///  of 240 degrees (magnetic) at a speed of 35 knots, with gusts to 50 knots.  The
  ///  wind direction is the direction from which the wind is blowing.  The wind speed
  ///  is the average observed wind speed during the interval beginning 10 minutes before the
  ///  time of the observation.  The wind direction may vary by as much as 60 degrees if
  ///  the 2 minute sampled average wind speed is greater than 6 knots.  The wind speed
  ///  may have peak speeds that exceed the mean speed by 10 knots or more.  The maximum peak
  ///  speed since the last routine, special or aviation selected special report is given by
  ///  PK WND dddff(f)/hhmm. The peak speed during the most recent 10-minute period is given
  ///  in the remarks as PK WND dddff(f)/hhmm, if it is greater than 25 knots or if it exceeds
  ///  the mean wind speed by 15 knots or more.  Non-strategic U.S. stations report directional
  ///  variability of the wind during a 10-minute interval in the remarks section as WND dddVddd.
  ///  At some stations, wind reports will be in meters per second (MPS) or kilometers per hour
  ///  (KMH).  The wind group for 8 meters per second wind from 360 degrees would be: 36008MPS
  ///  or 36014KMH (1 meter/sec=1.94384 knots; 1 km/hr=0.539592594814 knots). Certification of
  ///  the use of KMH must be obtained in accordance with The National Standard for Surface
  ///  Weather Observations.
  ///  
  ///  http://www.weather.gov/mdl/synop/metar.php&mdash;Group 2, Section 5.20.
  /// </summary>
  public class Wind
  {
    public Wind()
    {
    }

    /// <summary>
    /// Deep copies each part, so changing the copy never changes the source; null parts stay null.
    /// </summary>
    public Wind(Wind source)
    {
      Direction = source.Direction?.Clone();
      Direction2 = source.Direction2?.Clone();
      GustSpeed = source.GustSpeed?.Clone();
      Speed = source.Speed?.Clone();
    }

    public void Clear()
    {
      Direction = null;
      Direction2 = null;
      GustSpeed = null;
      Speed = null;
    }

    public Wind Clone()
    {
      return new Wind(this);
    }

    /// <summary>
    ///  (in degrees true) from which the wind is blowing. (Null is returned when the
    ///  wind is light and variable).
    /// </summary>
    public Direction Direction { get; set; }

    /// <summary>
    ///  If the direction of the wind is variable but the speed is 6 knots or less, the
    ///  direction degrees group will be VRB (for example, VRB03KT). If the wind speed is
    ///  variable and greater than 6 knots, its direction will be reported as 90 degrees
    ///  from and in the opposite direction as the mean wind direction (for example,
    ///  290V110). The degrees before the V is counterclockwise from the 360-degree point.
    ///  The degrees after the V is clockwise from the 360-degree point.
    /// </summary>
    public Direction Direction2 { get; set; }

    /// <summary>
    /// Two winds are equal when all four parts are equal, with null counting as equal to null.
    /// </summary>
    public override bool Equals(object obj)
    {
      bool isEqual = ReferenceEquals(this, obj);
      if (!isEqual)
      {
        Wind source;
        if ((source = obj as Wind) != null)
          isEqual = Equals(source.Direction, Direction) &&
            Equals(source.Direction2, Direction2) &&
            Equals(source.GustSpeed, GustSpeed) &&
            Equals(source.Speed, Speed);
      }
      return isEqual;
    }

    public override int GetHashCode()
    {
      return (Direction?.Value ?? 0).GetHashCode() ^ (Direction2?.Value ?? 0).GetHashCode() ^ (GustSpeed?.Value ?? 0).GetHashCode() ^ (Speed?.Value ?? 0).GetHashCode();
    }

    /// <summary>
    ///  (Optional) ... The wind gusts are the maximum instantaneous wind speed recorded
    ///   during the 2 minute observation period.
    /// </summary>
    public Airspeed GustSpeed { get; set; }

    /// <summary>
    /// A missing gust counts as calm, and so does a speed that Normalize cleared with the direction.
    /// </summary>
    public bool IsCalm => (GustSpeed == null || IsGustCalm) && (IsSpeedCalm || Speed == null && Direction == null);

    /// <summary>
    /// A missing gust is not calm; a gust of 3 knots or less is.
    /// </summary>
    public bool IsGustCalm
    {
      get
      {
        Airspeed gustSpeed = GustSpeed;
        if (gustSpeed == null)
          return false;
        return gustSpeed.Knots <= 3;
      }
    }

    public bool IsSpeedCalm
    {
      get
      {
        Airspeed speed = Speed;
        if (speed == null)
          return false;
        return speed.Knots <= 3;
      }
    }

    /// <summary>
    /// Two directions mean a variable range only when they differ.
    /// </summary>
    public bool IsVariableDirection => Direction != null && Direction2 != null && !Direction.Equals(Direction2);

    public bool IsVariableSpeed => Speed != null && GustSpeed != null && !Speed.Equals(GustSpeed);

    /// <summary>
    /// Puts the wind in one canonical form; ToString and ToReadable call this first, so both change
    /// the object.
    /// </summary>
    public void Normalize()
    {
      // Clean up all of the calm winds; a calm wind has no direction either.
      if (IsSpeedCalm)
      {
        GustSpeed = Speed = null;
        Direction = Direction2 = null;
      }
      else if (IsGustCalm) GustSpeed = null;
      // Clean up speed and gust speed.
      if (GustSpeed != null && Speed != null)
      {
        // Cannot have gusts less than the speed.
        if (GustSpeed.Knots < Speed.Knots)
        {
          // Swaps the values in place so the speed is always the lower one, e.g. 30 with gusts 20
          // becomes 20 gusting 30.
          var reverseSpeed = Speed.Knots;
          Speed.Knots = GustSpeed.Knots;
          GustSpeed.Knots = reverseSpeed;
        }
        // Gusts cannot be equal.
        if (GustSpeed.Knots <= Speed.Knots)
          GustSpeed = null;
      }
      // Clean up direction and direction 2.
      if (Direction != null)
      {
        if (Direction2 != null)
        {
          // North stored as 0 is compared as 360 so it sorts after every other direction, e.g.
          // 000V090 becomes 090V360.
          double direction = Direction.IsZero ? 360 : Direction.Value;
          double direction2 = Direction2.IsZero ? 360 : Direction2.Value;
          // Cannot have direction greater than direction 2.
          if (direction2 < direction)
          {
            Direction.Value = direction2;
            Direction2.Value = direction;
          }
          // Direction cannot be 0, 360 or be equal.
          else if (direction2.IsZero() || direction.Equals(direction2))
            Direction2 = null;
        }
      }
      else
        Direction2 = null;
    }

    /// <summary>
    /// Splits the token into its letters and digits and hands both to the full parser.
    /// </summary>
    public bool Parse(string value)
    {
      return Parse(value, value.GetLetters(), value.GetNumbers());
    }

    public bool Parse(string value, string letters, string numbers)
    {
      // A bare KT with no digits is read as a calm wind with an empty speed.
      if (numbers == null && letters == "KT")
      {
        Clear();
        Speed = new Airspeed();
        return true;
      }
      if (numbers == null || letters == null)
        return false;
      bool parsed = true;
      // Results go into a scratch wind first, so this object is only changed when the whole token
      // parses.
      Wind wind = new Wind();
      // Six digits around a V form a direction range, e.g. 290V110 gives 290 and 110; the speed
      // and gust of the wind group before it are kept.
      if (letters == "V" && numbers.Length == 6)
      {
        wind.Speed = Speed;
        wind.GustSpeed = GustSpeed;
        wind.Direction = new Direction(ushort.Parse(numbers.Substring(0, 3)));
        wind.Direction2 = new Direction(ushort.Parse(numbers.Substring(3)));
      }
      else
      {
        string knots = value.GetLastLetters();
        if (knots != null)
        {
          if (value.IndexOf('G') != -1)
          {
            wind.GustSpeed = new Airspeed();
            if (!wind.GustSpeed.Parse(value.Substring(value.IndexOf('G') + 1)))
              parsed = false;
          }
          // Under VRB there is no direction, so the first three characters are not read as
          // degrees.
          if (parsed && !letters.StartsWith("VRB"))
            if (value.Length >= 3)
              wind.Direction = new Direction(ushort.Parse(value.Substring(0, 3)));
            else parsed = false;
          if (parsed)
          {
            // Reads the digits that follow the three direction characters as the mean speed, e.g.
            // 35 from 24035G50KT.
            string speedString = value.GetNumbers(3u, false, true);
            if (speedString != null)
            {
              wind.Speed = new Airspeed();
              parsed = wind.Speed.Parse(speedString + knots);
            }
          }
        }
        else parsed = false;
      }
      if (parsed)
      {
        Clear();
        Direction = wind.Direction;
        Direction2 = wind.Direction2;
        GustSpeed = wind.GustSpeed;
        Speed = wind.Speed;
      }
      return parsed;
    }

    /// <summary>
    /// ... (Optional) Wind speeds are routinely
    ///  measured in knots, but at some stations they will be reported in either meters
    ///  per second (MPS) or kilometers per hour (KMH). (1 MPS=1.94384 knots; 1
    ///  km/hr=0.539592594814 knots) Certification for the use of KMH must be obtained in
    ///  accordance with National Standards for Surface Weather Observations.
    /// </summary>
    public Airspeed Speed { get; set; }

    /// <summary>
    /// Writes a sentence such as "Wind from 240 degrees at ... gusting to ...", and any shape not
    /// matched below is written as calm.
    /// </summary>
    public void ToReadable(StringBuilder builder, bool includeMetricSystem = true)
    {
      StringBuilder speedBuilder = null;
      StringBuilder gustSpeedBuilder = null;
      Normalize();
      if (Speed != null)
      {
        speedBuilder = new StringBuilder();
        Speed.ToReadable(speedBuilder, includeMetricSystem);
      }
      if (GustSpeed != null)
      {
        gustSpeedBuilder = new StringBuilder();
        GustSpeed.ToReadable(gustSpeedBuilder, includeMetricSystem);
      }
      builder.ToReadable("Wind", false);
      if (Direction != null && Direction2 == null && Speed != null && GustSpeed == null)
        builder.ToReadable($"from {Direction.ToString10(true)} degrees at {speedBuilder}", false);
      else if (Direction != null && Direction2 == null && Speed != null && GustSpeed != null)
        builder.ToReadable($"from {Direction.ToString10(true)} degrees at {speedBuilder} gusting to {gustSpeedBuilder}", false);
      else if (Direction == null && Direction2 == null && Speed != null && GustSpeed != null)
        builder.ToReadable($"variable from {speedBuilder} to {gustSpeedBuilder}", false);
      else if (Direction == null && Speed != null && GustSpeed == null)
        builder.ToReadable($"variable to {speedBuilder}", false);
      else if (Direction != null && Direction2 != null && Speed == null && GustSpeed == null)
        builder.ToReadable($"variable from {Direction.ToString10(true)} to {Direction2.ToString10(true)} degrees", false);
      else if (Direction != null && Direction2 != null && Speed != null)
        builder.ToReadable($"variable from {Direction.ToString10(true)} to {Direction2.ToString10(true)} degrees at {speedBuilder}" + (GustSpeed != null ? $" gusting to {gustSpeedBuilder}" : ""), false);
      else
        builder.ToReadable("calm", false);
      builder.Append('.');
    }

    /// <summary>
    /// Rebuilds the METAR wind group, e.g. 24035G50KT; a direction range has no KT suffix, and any
    /// shape not matched below gives an empty body.
    /// </summary>
    public override string ToString()
    {
      Normalize();
      string result = "";
      bool hasDirection = true;
      if (Direction != null && Direction2 == null && Speed != null && GustSpeed == null)
        result = Direction.ToString10(false) + Speed.Knots.ToWhole(2);
      else if (Direction != null && Direction2 == null && Speed != null && GustSpeed != null)
        result = Direction.ToString10(false) + Speed.Knots.ToWhole(2) + 'G' +
          GustSpeed.Knots.ToWhole(2);
      else if (Direction == null && Direction2 == null && Speed != null && GustSpeed != null)
        result = "VRB" + Speed.Knots.ToWhole(2) + 'G' + GustSpeed.Knots.ToWhole(2);
      else if (Direction == null && Speed != null && GustSpeed == null)
        result = "VRB" + Speed.Knots.ToWhole(2);
      else if (Direction != null && Direction2 != null && Speed == null && GustSpeed == null)
      {
        result = Direction.ToString10(false) + 'V' + Direction2.ToString10(false);
        hasDirection = false;
      }
      else if (Direction != null && Direction2 != null && Speed != null)
      {
        // A range with a speed is written as a variable wind followed by the range, e.g. VRB15KT 210V270.
        result = new Wind { Speed = Speed, GustSpeed = GustSpeed } + " " + new Wind { Direction = Direction, Direction2 = Direction2 };
        hasDirection = false;
      }
      else if (Direction == null && Direction2 == null && Speed == null && GustSpeed == null)
        result = "VRB0"; // "VRB" followed by a single zero to make downstream parsing simpler.
      if (hasDirection)
        result += "KT";
      return result;
    }
  }
}
