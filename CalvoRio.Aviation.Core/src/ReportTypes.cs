/*
 * Whether a report is standard or special; Unknown is the default.
 */
namespace CalvoRio.Aviation.Core
{
  public enum ReportTypes
  {
    Unknown,
    Special,
    Standard
  }
}
