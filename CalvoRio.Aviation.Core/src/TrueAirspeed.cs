using CalvoRio.Core.Patterns;

namespace CalvoRio.Aviation.Core
{
  /// <summary>A type of airspeed measurement.  The true airspeed is the actual rate at which a body travels through the air mass.</summary>
  public class TrueAirspeed:Airspeed
  {
    ///<summary>Initializes the instance .
    ///</summary>
    public TrueAirspeed() {}

    ///<summary>Initializes the instance with the knots as specified by the parameter.
    ///</summary>
    ///<param name="knots">The true airspeed in knots.</param>
    public TrueAirspeed(double knots):base(knots) {}

    ///<summary>Initializes the instance with the knots retrieved from the parameter.
    ///</summary>
    ///<param name="source">The instance to copy.</param>
    public TrueAirspeed(DoubleValue source): base(source) {}
    
    ///<summary>Returns a copy of the instance.
    ///</summary>
    public new TrueAirspeed Clone()
    {
      // Cloning through the DoubleValue constructor keeps the result typed as TrueAirspeed instead
      // of the base Airspeed.
      return new TrueAirspeed(this);
    }    
  }
}
