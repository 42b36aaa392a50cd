using System.Collections.Generic;

namespace CalvoRio.Aviation.Core
{
  ///<summary>A list of stations with methods for finding and adding stations.
  ///</summary>
  public class Stations : List<Station>
  {
    // constructor
    #region constructor
    ///<summary>Initializes this instance.
    ///</summary>
    public Stations()
    {
    }

    #endregion constructor

    // instance methods
    #region instance methods

    ///<summary>Adds the specifed station.
    ///</summary>
    ///<param name="station">The station to add.</param>
    ///<returns>The station that was added.</returns>
    public Station Add(
      Station station)
    {
      // Goes through Insert, so a station whose Id is already listed is not added twice and the
      // existing entry is returned; a station with an unknown Id is never added and null is
      // returned.
      return Insert(Count, station);
    }

    ///<summary>Adds the specifed stations.
    ///</summary>
    ///<param name="stations">The stations to add.</param>
    public void AddRange(
      IEnumerable<Station> stations)
    {
      // Each station is added one at a time through Add, so duplicates and unknown Ids are
      // filtered exactly as they are for a single add.
      foreach (Station station in stations)
      {
        Add(station);
      }
    }

    ///<summary>Determines whether this station exists in the list.
    ///</summary>
    ///<param name="stationId">The identifier of the station to find.</param>
    ///<returns>True if the station exists in the list; otherwise false.</returns>
    public bool Contains(
      string stationId)
    {
      return (IndexOf(stationId) != -1);
    }

    ///<summary>Determines whether this station exists in the list.
    ///</summary>
    ///<param name="station">The station to find.</param>
    ///<returns>True if the station exists in the list; otherwise false.</returns>
    public bool Contains(
      Station station)
    {
      // A station with the unknown identifier is never reported as present, even though no such
      // station can be in the list anyway.
      return (station.IsIdKnown && Contains(station.Id));
    }

    ///<summary>Returns the index of the specified station.
    ///</summary>
    ///<param name="stationId">The station identifier to find.</param>
    ///<returns>The index of the station.</returns>
    public int IndexOf(
      string stationId)
    {
      var result = -1;

      // Kept by hand because the foreach loop gives no position; it is counted only while the Id
      // does not match.
      var index = 0;

      foreach (var existingStation in this)
      {
        // Only the Id is compared, not the city, location or other extended data, so two stations
        // with the same Id count as the same station.
        if (existingStation.Id == stationId)
        {
          result = index;
          break;
        }

        index += 1;
      }

      return result;
    }

    ///<summary>Returns the index of the specified station.
    ///</summary>
    ///<param name="station">The station to find.</param>
    ///<returns>The index of the station.</returns>
    public int IndexOf(
      Station station)
    {
      // Unknown stations are never stored, so the search is skipped and -1 is returned straight
      // away.
      if (!station.IsIdKnown)
      {
        return -1;
      }

      return IndexOf(station.Id);
    }

    ///<summary>Inserts the specified station if it is not already in the list.
    ///</summary>
    ///<param name="index">The index of the station.</param>
    ///<param name="station">The station to insert.</param>
    ///<returns>The station that was added.</returns>
    public new Station Insert(
      int index,
      Station station)
    {
      // default to the entering station
      var result = station;

      // see if the station already exists
      var stationIndex = IndexOf(station);

      // When the Id is already present the index argument is ignored and the list is left as it
      // was; callers get back the stored instance, which may differ from the one passed in.
      if (stationIndex != -1)
      {
        // get the existing station
        result = this[stationIndex];
      }
      // if it has an id
      else if (station.IsIdKnown)
      {
        // add it to our list
        base.Insert(index, station);
      }
      else
      {
        // anonymous stations are not added
        result = null;
      }

      return result;
    }

    ///<summary>Converts this list to a dictionary.
    ///</summary>
    ///<returns>A dictionary containing this list as a map.</returns>
    public Dictionary<string, Station> ToMap()
    {
      // The Ids are unique because Insert refuses duplicates, so Dictionary.Add cannot throw for a
      // repeated key here.
      var result = new Dictionary<string, Station>(Count);

      foreach (var station in this)
      {
        result.Add(station.Id, station);
      }

      return result;
    }

    #endregion instance methods
  }
}
