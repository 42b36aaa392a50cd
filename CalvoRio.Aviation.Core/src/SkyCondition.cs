using System;
using System.Text;

using CalvoRio.Core.Extensions;

namespace CalvoRio.Aviation.Core
{
  /// <summary> Describes a sky condition with coverage, base, and type.</summary>
  public class SkyCondition
  {
    /// <summary>Initializes this instance.</summary>
    public SkyCondition()
    {
      CloudBase = new Altitude();
    }

    /// <summary>Initializes this instance with the supplied instance.</summary>
    public SkyCondition(SkyCondition source)
    {
      // The cloud base is cloned so the copy and the source do not share one Altitude.
      CloudBase = source.CloudBase.Clone();
      CloudCoverage = source.CloudCoverage;
      CloudType = source.CloudType;
    }

    /// <summary>Cleans the instance.</summary>
    public void Clean()
    {
      // A clear sky has no base or cloud type, so leftover values are reset and do not appear in
      // output or comparisons.
      if (IsClear)
      {
        CloudBase.Clear();
        CloudType = CloudTypes.Unknown;
      }
    }

    /// <summary> Clears all properties.</summary>
    public void Clear()
    {
      CloudBase.Clear();
      CloudCoverage = CloudCoverages.Unknown;
      CloudType = CloudTypes.Unknown;
    }

    /// <summary> Returns a copy of this instance.</summary>
    public SkyCondition Clone()
    {
      return new SkyCondition(this);
    }

    /// <summary>Height of cloud bases above field or ground level</summary>
    public Altitude CloudBase { get; set; }

    /// <summary>Total amount of clouds and cloud layers covering the entire sky.
    ///</summary>
    public CloudCoverages CloudCoverage { get; set; }

    /// <summary>The type of cloud (i.e., towering cumulus or cumulonimbus).
    ///</summary>
    public CloudTypes CloudType { get; set; }

    /// <summary>Returns a Boolean value indicating whether this is equal to a supplied object.</summary>
    public override bool Equals(object obj)
    {
      var result = ReferenceEquals(this, obj);
      if (!result)
      {
        if (obj is SkyCondition condition)
        {
          result = condition.CloudCoverage == CloudCoverage && condition.CloudType == CloudType && condition.CloudBase.Equals(CloudBase);
        }
      }

      return result;
    }

    /// <summary> Returns a hash value base upon the coverage and type; Equals compares the base within a tolerance, so it is left out.</summary>
    public override int GetHashCode() => (int)CloudCoverage * 31 + (int)CloudType;

    /// <summary> Indicates that the sky is clear.</summary>
    public bool IsClear
    {
      get => CloudCoverage == CloudCoverages.Clear || CloudCoverage == CloudCoverages.ClearBelow12000;
    }

    /// <summary> Returns true if the sky condition is valid.</summary>
    public bool IsValid
    {
      // Any coverage other than clear needs a base of at least 100 feet to be valid, which is one
      // "001" unit in report code.
      get => CloudCoverage != CloudCoverages.Unknown && (IsClear || CloudBase.Feet >= 100);
    }

    /// <summary>Parses a value into this instance.</summary>
    public bool Parse(string value)
    {
      return Parse(value.GetLetters(), value.GetNumbers());
    }

    /// <summary>Parses a value into this instance.</summary>
    public bool Parse(string letters, string numbers)
    {
      var result = false;

      if (letters != null && letters.Length >= 2)
      {
        // determine indices we parse
        var letterEndIndex = letters.StartsWith("VV") ? 2 : 3;
        var coverage = AviationUtility.GetCloudCoverage(letters.Substring(0, Math.Min(letterEndIndex, letters.Length)));

        if (coverage != CloudCoverages.Unknown)
        {
          var temp = new SkyCondition
          {
            CloudCoverage = coverage
          };

          if (coverage == CloudCoverages.Clear || coverage == CloudCoverages.ClearBelow12000)
          {
            result = true;
          }
          else if (numbers != null)
          {
            // The number is given in hundreds of feet: "BKN025" gives 2500 feet. If the number
            // cannot be parsed the base stays 0, but the parse still succeeds.
            if (double.TryParse(numbers, out double hundredsOfFeet))
            {
              temp.CloudBase.Feet = hundredsOfFeet * 100;
            }

            // "TCU" is checked first. Because "CBMAM" does not end in "CB", it reaches its own
            // test.
            if (letters.EndsWith("TCU"))
            {
              temp.CloudType = CloudTypes.ToweringCumulus;
            }
            else if (letters.EndsWith("CB"))
            {
              temp.CloudType = CloudTypes.Cumulonimbus;
            }
            else if (letters.EndsWith("CBMAM"))
            {
              temp.CloudType = CloudTypes.CumulonimbusMammatus;
            }

            result = true;
          }

          // copy instance is valid
          if (result)
          {
            // The values are copied onto the existing CloudBase instead of replacing it, and only
            // after the parse has succeeded.
            CloudBase.Feet = temp.CloudBase.Feet;
            CloudCoverage = temp.CloudCoverage;
            CloudType = temp.CloudType;
          }
        }
      }

      return result;
    }

    /// <summary>Conversion method to enumerate this type's readable content.</summary>
    /// <param name="builder">String builder to use to convert the instance to readable content.</param>
    /// <param name="includeMetricSystem">Determines whether we use the alternate unit system.</param>
    public void ToReadable(
      StringBuilder builder,
      bool includeMetricSystem = true)
    {
      switch (CloudCoverage)
      {
        case CloudCoverages.Clear:
          builder.ToReadable("Sky clear", false);
          break;
        case CloudCoverages.ClearBelow12000:
          builder.ToReadable("Sky clear below 12,000 feet", false);

          if (includeMetricSystem)
          {
            // 12,000 feet is about 3,658 meters, written as fixed text here.
            builder.ToReadable("(3,658 meters)", false);
          }
          break;
        case CloudCoverages.Unknown:
          builder.ToReadable("Sky conditions unknown", false);
          break;
        default:
          if (CloudCoverage == CloudCoverages.Obscured)
          {
            builder.ToReadable("Sky obscured", false);
          }
          else
          {
            builder.ToReadable(CloudCoverage, false);
            builder.ToReadable("clouds", false);
          }
          builder.ToReadable("at", false);
          CloudBase.ToReadableFeet(builder, includeMetricSystem, round: false);
          if (CloudType != CloudTypes.Unknown)
          {
            builder.ToReadable("by", false);
            builder.ToReadable(CloudType, true);
          }
          break;
      }

      builder.Append('.');
    }

    /// <summary>Conversion method to enumerate this type's string content.</summary>
    /// <returns>A string value.</returns>
    public override string ToString()
    {
      var result = new StringBuilder();

      result.Append(AviationUtility.GetCloudCoverageCode(CloudCoverage));

      // Only the coverages listed here carry a base height and type; others, such as the clear
      // ones, produce the coverage code alone.
      switch (CloudCoverage)
      {
        case CloudCoverages.Few:
        case CloudCoverages.Scattered:
        case CloudCoverages.Broken:
        case CloudCoverages.Overcast:
        case CloudCoverages.Obscured:
          // The base is turned back into hundreds of feet and padded to three digits, so 2500 feet
          // is written as "025".
          result.Append((CloudBase.Feet * .01).ToWhole(3));
          result.Append(AviationUtility.GetCloudTypeCode(CloudType));
          break;
      }

      return result.ToString();
    }
  }
}
