using System;
using System.Text;

using CalvoRio.Core.Extensions;

namespace CalvoRio.Aviation.Core
{
  /// <summary> Container for weather conditions.</summary>
  public class WeatherConditions
  {
    /// <summary> Clears all weather conditions.</summary>
    public void Clear()
    {
      Other = WeatherOthers.Unknown;
      PrecipitationDescriptor = PrecipitationDescriptors.Unknown;
      PrecipitationModifier = PrecipitationModifiers.Unknown;
      PrecipitationType = PrecipitationTypes.Unknown;
      VisibilityObscuration = VisibilityObscurations.Unknown;
    }

    /// <summary>Returns a copy of this instance.</summary>
    /// <returns>Returns a copy of this instance.</returns>
    public WeatherConditions Clone()
    {
      return new WeatherConditions
      {
        Other = Other,
        PrecipitationDescriptor = PrecipitationDescriptor,
        PrecipitationModifier = PrecipitationModifier,
        PrecipitationType = PrecipitationType,
        VisibilityObscuration = VisibilityObscuration
      };
    }

    /// <summary>Returns a Boolean value indicating whether this is equal to a supplied object.</summary>
    /// <param name="obj">The object to compare.</param>
    /// <returns>True if the Value property is equal to the specified object; otherwise false.</returns>
    public override bool Equals(object obj)
    {
      var result = ReferenceEquals(this, obj);
      if (!result)
      {
        if (obj is WeatherConditions conditions)
        {
          result = conditions.Other == Other && conditions.PrecipitationDescriptor == PrecipitationDescriptor && conditions.PrecipitationModifier == PrecipitationModifier && conditions.PrecipitationType == PrecipitationType && conditions.VisibilityObscuration == VisibilityObscuration;
        }
      }

      return result;
    }

    /// <summary> Returns a hash code from the fields that Equals compares.</summary>
    public override int GetHashCode() => ((((int)Other * 31 + (int)PrecipitationDescriptor) * 31 + (int)PrecipitationModifier) * 31 + (int)PrecipitationType) * 31 + (int)VisibilityObscuration;

    /// <summary> Returns true if any of the descriptor, precipitation, obscuration or other weather is known </summary>
    public bool IsValid =>
      PrecipitationDescriptor != PrecipitationDescriptors.Unknown ||
      PrecipitationType != PrecipitationTypes.Unknown ||
      VisibilityObscuration != VisibilityObscurations.Unknown ||
      Other != WeatherOthers.Unknown;

    /// <summary>Additional significant weather</summary>
    public WeatherOthers Other { get; set; }

    /// <summary>Parses the letters of the specified input value and sets the instance if valid.
    ///</summary>
    ///<param name="value">The letters to parse.</param>
    ///<returns>True if successful; otherwise false.</returns>
    public bool Parse(string value)
    {
      // The letters alone decide what is recognised; the full value is still needed for the
      // leading "-" or "+" intensity sign.
      return Parse(value, value.GetLetters());
    }

    /// <summary>Parses the letters of the specified input value and sets the instance if valid.
    ///</summary>
    ///<param name="value">The value to parse.</param>
    ///<param name="letters">The letters to parse.</param>
    ///<returns>True if successful; otherwise false.</returns>
    public bool Parse(
      string value,
      string letters)
    {
      // string is empty or not clean
      if (!StringExtension.StringOrNull(ref value) || !StringExtension.StringOrNull(ref letters) || letters.Length % 2 != 0)
      {
        // The letters are read in pairs, so an odd count such as "RAB" is rejected before anything
        // is decoded.
        return false;
      }

      // we have a tornado or waterspout
      if (value == "+FC")
      {
        // "+FC" is matched on the exact whole string before any pair decoding, and it replaces
        // every other field.
        Clear();
        Other = WeatherOthers.TornadoOrWaterspout;
        return true;
      }

      // create a temporary instance
      var temp = new WeatherConditions();

      // flag to determine if all data was good
      var dataGood = false;

      // set our modifier
      temp.PrecipitationModifier = value[0] == '-'
        ? PrecipitationModifiers.Light
        : value[0] == '+'
          ? PrecipitationModifiers.Heavy
          : PrecipitationModifiers.Moderate;

      // The pairs are tried in order: vicinity, then descriptor, type, obscuration and other. A
      // pair that none of them recognise is skipped without failing the parse.
      for (var index = 0; index < letters.Length; index += 2)
      {
        // advance by 2 for each string
        var substring = letters.Substring(index, 2);

        // precipitation modifier
        if (substring == "VC")
        {
          // "VC" overwrites the intensity read from the sign, so "-VCSH" ends up InVicinity and
          // not Light.
          temp.PrecipitationModifier = PrecipitationModifiers.InVicinity;
          dataGood = true;
        }
        else
        {
          // decode the rest of the items
          var precipitationDescriptor = AviationUtility.GetPrecipitationDescriptor(substring);
          if (precipitationDescriptor != PrecipitationDescriptors.Unknown)
          {
            temp.PrecipitationDescriptor = precipitationDescriptor;
            dataGood = true;
          }
          else
          {
            var precipitationType = AviationUtility.GetPrecipitationType(substring);
            if (precipitationType != PrecipitationTypes.Unknown)
            {
              temp.PrecipitationType = precipitationType;
              dataGood = true;
            }
            else
            {
              var visibilityObscuration = AviationUtility.GetVisibilityObscuration(substring);
              if (visibilityObscuration != VisibilityObscurations.Unknown)
              {
                temp.VisibilityObscuration = visibilityObscuration;
                dataGood = true;
              }
              else
              {
                var weatherOther = AviationUtility.GetWeatherOther(substring);
                if (weatherOther != WeatherOthers.Unknown)
                {
                  temp.Other = weatherOther;
                  dataGood = true;
                }
              }
            }
          }
        }
      }

      // data is good
      if (dataGood)
      {
        // copy our temporary values to the properties
        Other = temp.Other;
        // The intensity is always set from the sign, so a successful parse never leaves the
        // modifier Unknown.
        PrecipitationDescriptor = temp.PrecipitationDescriptor;
        PrecipitationModifier = temp.PrecipitationModifier;
        PrecipitationType = temp.PrecipitationType;
        VisibilityObscuration = temp.VisibilityObscuration;
      }

      // return the result
      return dataGood;
    }

    /// <summary>Qualifying characteristics of precipitation.</summary>
    public PrecipitationDescriptors PrecipitationDescriptor { get; set; }

    /// <summary>Defines the intensity of precipitation.</summary>
    public PrecipitationModifiers PrecipitationModifier { get; set; }

    /// <summary>Refers to a characteristic of precipitation.</summary>
    public PrecipitationTypes PrecipitationType { get; set; }

    /// <summary>Conversion method to enumerate this type's readable content.</summary>
    /// <param name="builder">String builder to use to convert the instance to readable content.</param>
    public void ToReadable(StringBuilder builder)
    {
      // A tornado is written out alone, ignoring every other field, to match the "+FC" form used
      // by Parse and ToString.
      if (Other == WeatherOthers.TornadoOrWaterspout)
      {
        builder.ToReadable("Tornado or waterspout");
      }
      else
      {
        // light/moderate/heavy, hail, thunderstorm, etc.
        builder.ToReadable(PrecipitationModifier, false);

        // freezing drizzle, freezing rain, etc
        builder.ToReadable(PrecipitationType, PrecipitationModifier != PrecipitationModifiers.Unknown);

        // light/moderate/heavy, hail, thunderstorm, etc.
        builder.ToReadable(PrecipitationDescriptor, true);

        if (VisibilityObscuration != VisibilityObscurations.Unknown)
        {
          builder.Append(". Visibility is obscurred by ");
          builder.ToReadable(VisibilityObscuration, true);
        }

        if (Other != WeatherOthers.Unknown)
        {
          builder.Append(". Other significant weather includes ");
          builder.ToReadable(Other, true);
        }
      }

      // finish it off with a period
      builder.Append('.');
    }

    /// <summary>Conversion method to enumerate this type's string content.</summary>
    /// <returns>A string value.</returns>
    public override string ToString()
    {
      // if we have a tornado or waterspout
      if (Other == WeatherOthers.TornadoOrWaterspout)
      {
        return "+FC";
      }

      var result = new StringBuilder();

      result.Append(AviationUtility.GetPrecipitationModifierCode(PrecipitationModifier));
      result.Append(AviationUtility.GetPrecipitationDescriptorCode(PrecipitationDescriptor));
      result.Append(AviationUtility.GetPrecipitationTypeCode(PrecipitationType));
      result.Append(AviationUtility.GetVisibilityObscurationCode(VisibilityObscuration));
      // The code pieces are joined in a fixed order (intensity, descriptor, type, obscuration,
      // other); fields whose code is empty leave no gap.
      result.Append(AviationUtility.GetWeatherOtherCode(Other));

      // if we have a string
      if (result.Length > 0)
      {
        // Null is returned instead of an empty string when no field produces a code.
        return result.ToString();
      }

      // return a null string
      return null;
    }

    ///<summary>Visibility obscurrations
    ///</summary>
    public VisibilityObscurations VisibilityObscuration { get; set; }
  }
}
