using System;
using System.Text;

using CalvoRio.Core.Extensions;
using CalvoRio.Core.Patterns;

namespace CalvoRio.Aviation.Core
{
  /// <summary>Describes a runway and optional visual range (as reported from METAR products).</summary>
  public class Runway : ValueBase<ushort>
  {
    /// <summary>Initalizes this instance.</summary>
    public Runway()
    {
      Visibility = new Distance();
      Visibility2 = new Distance();
    }

    /// <summary>Initalizes a new instance with the data from the specified instance.</summary>
    /// <param name="source">The instance to copy.</param>
    public Runway(Runway source) : base(source)
    {
      Location = source.Location;
      VisualRangeTrend = source.VisualRangeTrend;

      Visibility = source.Visibility.Clone();
      Visibility2 = source.Visibility2.Clone();
    }

    /// <summary>Cleans the instance.</summary>
    public void Clean()
    {
      // Puts the range in order so Visibility is always the lower end, for example 2400 and 1400
      // become 1400 and 2400; a zero Visibility2 (no range) is left alone.
      if (Visibility2.Feet > 0 && Visibility2.Feet < Visibility.Feet)
      {
        var temp = Visibility.Feet;
        Visibility.Feet = Visibility2.Feet;
        Visibility2.Feet = temp;
      }
      else if (Visibility.Feet.Equals(Visibility2.Feet))
      {
        // A range whose two ends are equal is not variable, so the upper end is cleared back to
        // zero.
        Visibility2.Clear();
      }
    }

    /// <summary> Clears all properties.</summary>
    public override void Clear()
    {
      Location = RunwayLocations.Unknown;
      VisualRangeTrend = RunwayVisualRangeTrends.Unknown;
      Visibility.Clear();
      Visibility2.Clear();

      base.Clear();
    }

    /// <summary> Returns a copy of this instance.</summary>
    public new Runway Clone()
    {
      return new Runway(this);
    }

    /// <summary>Returns a Boolean value indicating whether this is equal to a supplied object.</summary>
    public override bool Equals(object obj)
    {
      var result = ReferenceEquals(this, obj);
      if (!result)
      {
        if (obj is Runway runway)
        {
          // Equality uses Number, Location, trend and both visibilities; GetHashCode uses the number
          // and location.
          result = runway.Location == Location && runway.Number == Number && runway.VisualRangeTrend == VisualRangeTrend && runway.Visibility.Equals(Visibility) && runway.Visibility2.Equals(Visibility2);
        }
      }

      return result;
    }

    /// <summary> Returns a hash value base upon the instance properties.</summary>
    public override int GetHashCode() => Number * 31 + (int)Location;

    /// <summary> Returns true if the instance is valid, i.e., non-zero number.</summary>
    public bool IsValid
    {
      get => Number != 0;
    }

    /// <summary> Determines if the specified value is valid. </summary>
    public override bool IsValidValue(ref ushort value, bool throwExceptions = false)
    {
      var result = base.IsValidValue(ref value, throwExceptions);

      // Runway numbers run from 0 to 36; anything larger is rejected and throws only when
      // throwExceptions is set.
      if (result && value > 36)
      {
        result = false;

        if (throwExceptions)
        {
          throw new ArgumentOutOfRangeException(nameof(value));
        }
      }

      return result;
    }

    /// <summary>True if Visibility2 is greater than Visibility.</summary>
    public bool IsVisibilityVariable
    {
      // A cleared Visibility2 is zero, so a range counts as variable only when the upper end is
      // strictly above the lower end.
      get => Visibility2.Feet > Visibility.Feet;
    }

    /// <summary>The position of the runway designator on a set of parallel runways.
    ///</summary>
    public RunwayLocations Location { get; set; }

    /// <summary>The magnetic heading of the runway, rounded to the nearest 10 (value is two digits).</summary>
    public ushort Number
    {
      get => Value;
      set => Value = value;
    }

    /// <summary>Visual range of the runway with the lower end of the range.
    ///</summary>
    public Distance Visibility { get; set; }

    /// <summary>Visual range of the runway with the upper end of the range, or zero if the range is not variable.
    ///</summary>
    public Distance Visibility2 { get; set; }

    /// <summary>Expected visibility change over the next 10 minutes
    ///</summary>
    public RunwayVisualRangeTrends VisualRangeTrend { get; set; }

    /// <summary>Parses a string in the form of R27L/1400V2400FT/U to form this 
    /// instance's runway visibility.</summary>
    /// <param name="value">The string to parse.</param>
    /// <returns>True if the string was parsed; otherwise, false.</returns>
    public bool ParseVisualRange(
      string value)
    {
      // not valid
      if (!StringExtension.StringOrNull(ref value) || value[0] != 'R')
      {
        return false;
      }

      // create a temporary variable
      var temp = new Runway();

      // split the string by left, middle and right segements
      var items = value.Split('/');

      // we don't care if the data is valid yet
      var dataAssumedValid = false;

      for (var index = 0; index < items.Length; index++)
      {
        // get each item
        var item = items[index];

        // the value portion
        var valueItem = item.GetNumbers();

        // the indicator itself (i.e., V or D)
        var indicator = item.GetLetters();

        // process the item depending on which segment we are processing
        switch (index)
        {
          // first item contain the runway and position
          case 0:
            {
              // try to get our number
              if (ushort.TryParse(valueItem, out var number))
              {
                temp.Number = number;

                // check for location
                if (indicator != null && indicator.Length > 1)
                {
                  // The first letter is the "R" prefix, so the second letter gives the position:
                  // "R27L" is Left.
                  temp.Location =
                    indicator[1] == 'L' ?
                      RunwayLocations.Left :
                        indicator[1] == 'C' ?
                          RunwayLocations.Center :
                          indicator[1] == 'R' ?
                            RunwayLocations.Right :
                            RunwayLocations.Unknown;
                }
              }
            }
            break;

          // second item contains the visibility values
          case 1:
            {
              // if this is a variable visibility
              if (item.IndexOf('V') != -1)
              {
                // In "1400V2400FT" the lower part has no unit of its own, so the trailing letters
                // are added to give "1400FT", which is parsed before the upper part.
                dataAssumedValid = temp.Visibility.Parse(item.Substring(0, item.IndexOf('V')) + item.GetLastLetters());
                if (dataAssumedValid)
                {
                  dataAssumedValid = temp.Visibility2.Parse(item.Substring(item.IndexOf('V') + 1));
                }
              }
              else
              {
                dataAssumedValid = temp.Visibility.Parse(item);
              }
              // Success depends on the visibility segment and a non-zero runway number; a value
              // with no "/" segment never succeeds.
              dataAssumedValid = dataAssumedValid && temp.Number > 0;
            }
            break;

          // third item is trend of visibility change (should be optional item...)
          case 2:
            // The trend is optional; any letter other than U, D or N leaves it Unknown.
            temp.VisualRangeTrend =
              indicator == "U" ?
                RunwayVisualRangeTrends.Upward :
                  indicator == "D" ?
                    RunwayVisualRangeTrends.Downward :
                    indicator == "N" ?
                      RunwayVisualRangeTrends.None :
                      RunwayVisualRangeTrends.Unknown;
            break;
        }

        // jump out if we are past where we need to be
        if (index > 2)
        {
          break;
        }
      }

      // all tests passed, copy to instance
      if (dataAssumedValid)
      {
        // Only the feet and disposition are copied, so the existing Distance objects are kept
        // rather than replaced.
        Clear();
        Number = temp.Number;
        Location = temp.Location;
        Visibility.Feet = temp.Visibility.Feet;
        Visibility.Disposition = temp.Visibility.Disposition;
        Visibility2.Feet = temp.Visibility2.Feet;
        Visibility2.Disposition = temp.Visibility2.Disposition;
        VisualRangeTrend = temp.VisualRangeTrend;
      }

      return dataAssumedValid;
    }

    /// <summary>Conversion method to enumerate this type's readable content.</summary>
    /// <param name="builder">String builder to use to convert the instance to readable content.</param>
    /// <param name="includeMetricSystem">Determines whether we use the alternate unit system.</param>
    public void ToReadable(
      StringBuilder builder,
      bool includeMetricSystem = true)
    {
      builder.ToReadable("Runway", false);
      builder.ToReadable(Number, false);
      builder.ToReadable(Location, false);
      builder.ToReadable("has", false);
      builder.ToReadable(IsVisibilityVariable ? "variable" : "a", false);
      builder.ToReadable("visibility", false);
      builder.ToReadable(IsVisibilityVariable ? "ranging from" : "of", false);
      Visibility.ToReadableFeet(builder, includeMetricSystem, null, round: false);

      if (IsVisibilityVariable)
      {
        builder.ToReadable("to", false);
        Visibility2.ToReadableFeet(builder, includeMetricSystem, null, round: false);
      }

      switch (VisualRangeTrend)
      {
        case RunwayVisualRangeTrends.Downward:
          builder.ToReadable("and is getting worse", false);
          break;
        case RunwayVisualRangeTrends.None:
          builder.ToReadable("and no change is expected", false);
          break;
        case RunwayVisualRangeTrends.Upward:
          builder.ToReadable("and is improving", false);
          break;
      }

      builder.Append('.');
    }

    /// <summary>Conversion method to return a string value that can always be parsed; i.e., RENN.  Numbers are returned as two digits (22, 06, etc...).</summary>
    /// <returns>A string value.</returns>
    public override string ToString()
    {
      var builder = new StringBuilder();

      Action<Distance> addDistance = vis =>
      {
        if (vis.Disposition != DistanceDispositions.Unknown)
        {
          // A bound is written as "P" for GreaterThan and "M" for LessThan; a plain value has no prefix.
          builder.Append(vis.Disposition == DistanceDispositions.GreaterThan ? 'P' : 'M');
        }
        // Feet are padded to four digits, so 600 is written as "0600".
        builder.Append(vis.Feet.ToWhole(4));
      };

      // get started
      builder.Append('R');

      // add runway, punch in leading zero if needed
      builder.Append(string.Format("{0:00}", Number));

      // if we have a location
      if (Location != RunwayLocations.Unknown)
      {
        builder.Append(Location == RunwayLocations.Left ? 'L' : Location == RunwayLocations.Center ? 'C' : 'R');
      }

      // close it off with visibility
      builder.Append('/');

      // add visibility
      addDistance(Visibility);

      // add variable visibility if applicable
      if (IsVisibilityVariable)
      {
        builder.Append('V');
        addDistance(Visibility2);
      }

      // units are always expressed in feet even for RVR
      builder.Append("FT");

      // add a trend symbol if appropriate
      if (VisualRangeTrend != RunwayVisualRangeTrends.Unknown)
      {
        builder.Append('/');
        builder.Append(VisualRangeTrend == RunwayVisualRangeTrends.Downward ? 'D' : VisualRangeTrend == RunwayVisualRangeTrends.Upward ? 'U' : 'N');
      }

      // return what we have
      return builder.ToString();
    }
  }
}
