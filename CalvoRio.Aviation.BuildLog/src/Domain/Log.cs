/*
 * Keeps a build log of timed work entries, each tied by id to a named component, and persists it
 * as XML. Components and Entries are the serialized lists, and ComponentMap is a lazily built id
 * index over Components that SaveEntry and PurgeComponents keep in step with the list. SaveEntry
 * finds or creates a component by name, while DeleteEntry, GetReport and Save first drop
 * components that no entry still uses. Changing calls set IsDirty, and Load and Save clear it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using CalvoRio.Core.Extensions;
using CalvoRio.Core.IO;
using CalvoRio.Core.Patterns;

namespace CalvoRio.Aviation.BuildLog.Domain {
	[XmlRoot("BuildLog")]
	public class Log : DirtyObject {
		#region Private Members

		/// <summary>
		/// Null until ComponentMap is first read, then kept in step with Components by every add
		/// and remove in this class.
		/// </summary>
		private Dictionary<uint, Component> _componentMap;
		/// <summary>
		/// Starts at the enum default, None, so the first assignment of any other order triggers a
		/// sort.
		/// </summary>
		private SortOrders _sortOrder;

		#endregion
		#region Construction & Destruction

		public Log() { }

		#endregion
		#region Public Methods

		/// <summary>
		/// Returns distinct ids in first-seen entry order; List.Contains makes this quadratic in
		/// the entry count.
		/// </summary>
		public List<uint> GetComponentIds() {
			var result = new List<uint>();
			EnumEntries(entry => {
				if(result.Contains(entry.ComponentId) == false) {
					result.Add(entry.ComponentId);
				}
				return true;
			});
			return result;
		}

		#endregion
		#region Properties

		private Dictionary<uint, Component> ComponentMap {
			get {
				// Built from Components on first access, so after Load the map reflects the
				// deserialized list; a duplicate component id would make Dictionary.Add throw
				// here.
				if(_componentMap == null) {
					_componentMap = new Dictionary<uint, Component>();
					foreach(Component component in Components) {
						_componentMap.Add(component.Id, component);
					}
				}
				return _componentMap;
			}
		}
		
		public void DeleteEntry(Entry entry) {
			// Purging and dirtying happen only when the entry was actually in the list.
			if(Entries.Remove(entry)) {
				PurgeComponents();
				IsDirty = true;
			}
		}

		public void EnumComponents(Func<Component, bool> callback) {
			foreach(Component component in Components) {
				if(!callback(component)) {
					break;
				}
			}
		}

		public void EnumEntries(Func<Entry, bool> callback) {
			foreach(Entry entry in Entries) {
				if(!callback(entry)) {
					break;
				}
			}
		}

		public void Export(string fileName) {
			var file = new TextFile();
			file.Write(fileName, lineNumber => {
				string line = null;
				if(lineNumber == 0) {
					// The header gets one pair of picture columns per picture on the busiest
					// entry, e.g. a maximum of 2 adds Picture 1 File Name, Picture 1 Notes,
					// Picture 2 File Name and Picture 2 Notes.
					var maxPictures = 0;
					EnumEntries(entry => {
						maxPictures = Math.Max(maxPictures, entry.Pictures.Count);
						return true;
					});
					line = "Component\tStart Date\tStart Time\tStop Date\tStop Time\tTotal Time\tWorking Time\tBreak Time\tPictures\tNotes";
					if(maxPictures > 0) {
						var builder = new StringBuilder();
						for(var i = 0; i < maxPictures; ++i) {
							builder.Append(string.Format("\tPicture {0} File Name\tPicture {1} Notes", i + 1, i + 1));
						}
						line += builder.ToString();
					}
				}
				else if(lineNumber - 1 < Entries.Count) {
					var entry = Entries[lineNumber - 1];
					line =
						$"{GetComponent(entry.ComponentId).Name}" +
						$"\t{entry.StartTime.Date.ToShortDateString()}" +
						$"\t{entry.StartTime.ToLongTimeString()}" +
						$"\t{entry.StopTime.Date.ToShortDateString()}" +
						$"\t{entry.StopTime.ToLongTimeString()}" +
						$"\t{Program.FormatTimeSpan(entry.TotalTime)}" +
						$"\t{Program.FormatTimeSpan(entry.WorkingTime)}" +
						$"\t{Program.FormatTimeSpan(TimeSpan.FromSeconds(entry.BreakSeconds))}" +
						$"\t{entry.Pictures.Count}" +
						$"\t{entry.Notes}";
					// Rows with fewer pictures than the maximum simply end early, without padding
					// tabs.
					if(entry.Pictures.Count > 0) {
						var builder = new StringBuilder();
						foreach(Picture picture in entry.Pictures) {
							builder.Append($"\t{picture.FilePath}\t{picture.Notes}");
						}
						line += builder.ToString();
					}
				}
				return line;
			});
		}
		
		[XmlIgnore]
		public string FileName { get; set; }

		public Component GetComponent(uint id) {
			// Throws KeyNotFoundException when no component has this id.
			return ComponentMap[id];
		}

		public Report GetReport() {
			// Purging first keeps unused components out of the report.
			PurgeComponents();
			return new Report(this);
		}

		public static Log Load(string fileName) {
			using(var reader = new FileStream(fileName, FileMode.Open)) {
				var log = (Log) Serializer.Deserialize(reader);
				log.FileName = fileName;
				// Clears the dirty flag so a freshly loaded log counts as unchanged.
				log.IsDirty = false;
				return log;
			}
		}
		
		/// <summary>
		/// Collects removals into a separate list before deleting, because removing from Components
		/// while EnumComponents iterates it would break the enumeration.
		/// </summary>
		private void PurgeComponents() {
			var usedIds = GetComponentIds();
			var remove = new Components();
			EnumComponents(component => {
				if(usedIds.Contains(component.Id) == false) {
					remove.Add(component);
				}
				return true;
			});
			if(remove.Count > 0) {
				foreach(Component component in remove) {
					Components.Remove(component);
					ComponentMap.Remove(component.Id);
				}
				// Marks dirty only when at least one component was dropped.
				IsDirty = true;
			}
		}
		
		public void Save() {
			// Purging before serializing keeps unreferenced components out of the file.
			PurgeComponents();
			using(var writer = new FileStream(FileName, FileMode.Create)) {
				Serializer.Serialize(writer, this, XmlExtension.XmlNullNamespaces);
				IsDirty = false;
			}
		}

		public void SaveEntry(Entry entry) {
			// The temporary name is consumed and cleared, and a name that CheckNotEmpty rejects
			// falls back to N/A.
			var componentName = entry.TemporaryComponentName;
			entry.TemporaryComponentName = null;
			if(componentName.CheckNotEmpty(true, false) == null) {
				componentName = "N/A";
			}
			Component component = null;
			EnumComponents(c => {
				if(string.Equals(componentName, c.Name, StringComparison.OrdinalIgnoreCase)) {
					component = c;
				}
				// Returning false once a case-insensitive match is found stops the enumeration at
				// the first match.
				return component == null;
			});

			if(component == null) {
				// Takes the lowest unused id starting at 1, e.g. existing ids 1, 2 and 4 give 3.
				uint id = 1;
				while(ComponentMap.ContainsKey(id)) {
					++id;
				}
				component = new Component {
					Id = id,
					Name = componentName
				};
				Components.Add(component);
				ComponentMap.Add(id, component);
			}
			
			entry.ComponentId = component.Id;
			// ComponentId is reassigned either way, but the entry is appended only if it is new,
			// so saving an existing entry edits it in place.
			if(Entries.Contains(entry) == false) {
				Entries.Add(entry);
			}
			IsDirty = true;
		}

		[XmlIgnore]
		public SortOrders SortOrder {
			get { return _sortOrder; }
			set {
				// Setting the current order again returns early without re-sorting or dirtying,
				// even though SortOrder is not serialized.
				if(value == SortOrder) {
					return;
				}
				_sortOrder = value;
				IsDirty = true;
				Entries.Sort((e1, e2) => {
					var result = 0;
					// Every key except DateDescending breaks ties by ascending start time,
					// DateDescending simply reverses start times, and None compares every pair as
					// equal.
					switch(_sortOrder) {
						case SortOrders.BreakTimeAscending: {
							result = SortByStartTime(e1, e2, e1.BreakSeconds.CompareTo(e2.BreakSeconds));
						} break;
						case SortOrders.BreakTimeDescending: {
							result = SortByStartTime(e1, e2, e2.BreakSeconds.CompareTo(e1.BreakSeconds));
						} break;
						case SortOrders.ComponentAscending: {
							result = SortByStartTime(e1, e2, string.Compare(GetComponent(e1.ComponentId).Name, GetComponent(e2.ComponentId).Name, StringComparison.Ordinal));
						} break;
						case SortOrders.ComponentDescending: {
							result = SortByStartTime(e1, e2, string.Compare(GetComponent(e2.ComponentId).Name, GetComponent(e1.ComponentId).Name, StringComparison.Ordinal));
						} break;
						case SortOrders.DateAscending: {
							result = SortByStartTime(e1, e2, 0);
						} break;
						case SortOrders.DateDescending: {
							result = DateTime.Compare(e2.StartTime, e1.StartTime);
						} break;
						case SortOrders.NotesAscending: {
							result = SortByStartTime(e1, e2, string.Compare(e1.Notes, e2.Notes, StringComparison.Ordinal));
						} break;
						case SortOrders.NotesDescending: {
							result = SortByStartTime(e1, e2, string.Compare(e2.Notes, e1.Notes, StringComparison.Ordinal));
						} break;
						case SortOrders.PictureCountAscending: {
							result = SortByStartTime(e1, e2, e1.Pictures.Count.CompareTo(e2.Pictures.Count));
						} break;
						case SortOrders.PictureCountDescending: {
							result = SortByStartTime(e1, e2, e2.Pictures.Count.CompareTo(e1.Pictures.Count));
						} break;
						case SortOrders.TimeTotalAscending: {
							result = SortByStartTime(e1, e2, e1.TotalTime.CompareTo(e2.TotalTime));
						} break;
						case SortOrders.TimeTotalDescending: {
							result = SortByStartTime(e1, e2, e2.TotalTime.CompareTo(e1.TotalTime));
						} break;
						case SortOrders.TimeWorkedAscending: {
							result = SortByStartTime(e1, e2, e1.WorkingTime.CompareTo(e2.WorkingTime));
						} break;
						case SortOrders.TimeWorkedDescending: {
							result = SortByStartTime(e1, e2, e2.WorkingTime.CompareTo(e1.WorkingTime));
						} break;
					}
					return result;
				});
			}
		}
		
		/// <summary>
		/// Uses the primary comparison when it is nonzero and otherwise falls back to ascending
		/// start time.
		/// </summary>
		internal static int SortByStartTime(Entry e1, Entry e2, int result) {
			if(result == 0) {
				result = DateTime.Compare(e1.StartTime, e2.StartTime);
			}
			return result;
		}
		
		public Components Components { get; set; } = new Components();

		public Entries Entries { get; set; } = new Entries();
		
		private static XmlSerializer Serializer { get; } = new XmlSerializer(typeof(Log));

		#endregion
	}
}
