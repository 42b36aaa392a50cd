/*
 * Kinds of precipitation a report can name; Unknown is the default.
 */
namespace CalvoRio.Aviation.Core
{
  public enum PrecipitationTypes
  {
    Unknown,
    Drizzle,
    Hail,
    IceCrystals,
    IcePellets,
    Rain,
    SmallHailOrSnowPellets,
    Snow,
    SnowGrains
  }
}
