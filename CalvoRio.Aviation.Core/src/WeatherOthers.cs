/*
 * Other weather phenomena, such as squalls or funnel clouds; Unknown default.
 */
namespace CalvoRio.Aviation.Core
{
  public enum WeatherOthers
  {
    Unknown,
    DustOrSandWhirls,
    DustStorm,
    FunnelCloud,
    SandStorm,
    Squalls,
    TornadoOrWaterspout
  }
}
