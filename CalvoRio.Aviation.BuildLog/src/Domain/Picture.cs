/*
 * Describes a picture attached to a log entry, with a file path stored as the XML attribute F and
 * the notes it inherits. Pictures is a list of these that can copy itself one picture at a time
 * and look a picture up by path.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CalvoRio.Aviation.BuildLog.Domain {
    public class Picture : NotesBase {
        #region Construction & Destruction
        public Picture() { }
		
		/// <summary>
		/// Copies the inherited notes through CopyFrom, then the path.
		/// </summary>
		public Picture(Picture source) {
			CopyFrom(source);
			FilePath = source.FilePath;
		}

		#endregion
		#region Properties

		[XmlAttribute("F")]
		public string FilePath { get; set; }

		#endregion
	}
	
	public class Pictures : List<Picture> {
		public Pictures() { }
		
		/// <summary>
		/// Creates a new Picture for each source item, so edits to a copy do not reach the source
		/// pictures.
		/// </summary>
		public Pictures(Pictures source) {
			foreach(Picture picture in source) {
				Add(new Picture(picture));
			}
		}

		/// <summary>
		/// Returns the first picture whose path matches ignoring case, or null.
		/// </summary>
		public Picture Find(string filePath) {
			Picture result = null;
			foreach(Picture picture in this) {
				if(string.Compare(picture.FilePath, filePath, StringComparison.OrdinalIgnoreCase) == 0) {
					result = picture;
					break;
				}
			}
			return result;
		}
	}
}
