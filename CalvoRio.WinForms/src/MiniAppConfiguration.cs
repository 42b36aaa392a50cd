/*
 * Persists the main window's location, size and splitter value together with a most-recently-used
 * file list through custom ISerializable serialization. Open builds a fresh IsolatedStorageHelper
 * because no instance exists yet, and Save hands this object to its own helper. On load, the
 * deserialization constructor reads each value with a default and then drops recent files that no
 * longer exist on disk.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using CalvoRio.Core;
using CalvoRio.Core.IO;

namespace CalvoRio.WinForms
{
	[Serializable]
	public class MiniAppConfiguration : ISerializable
	{
		private IsolatedStorageHelper Helper { get; } = new IsolatedStorageHelper();

		public MostRecentlyUsedFileList RecentFiles { get; } = new MostRecentlyUsedFileList(8);

		public MiniAppConfiguration()
		{
		}

		//Deserialize
		public MiniAppConfiguration(SerializationInfo info, StreamingContext context)
		{
			// Info is assigned before the GetValue reads below, so the helper has the incoming
			// data when they run.
			Helper.Info = info;
			WindowLocation = Helper.GetValue<Point>(nameof(WindowLocation), default(Point));
			WindowSize = Helper.GetValue<Size>(nameof(WindowSize), default(Size));
			WindowSplit = Helper.GetValue<uint>(nameof(WindowSplit), 0u);

			// Uses the default "MRU" key without throwIfNotFound, so an older saved file with no
			// list loads with an empty list instead of failing. Scrub then removes entries whose
			// files have since been deleted.
			RecentFiles.Deserialize(info);
			RecentFiles.Scrub();
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The key names written here must match those read in the deserialization constructor,
			// or the values fall back to their defaults on the next load.
			RecentFiles.Serialize(info);
			info.AddValue(nameof(WindowLocation), WindowLocation);
			info.AddValue(nameof(WindowSize), WindowSize);
			info.AddValue(nameof(WindowSplit), WindowSplit);
		}

		public static MiniAppConfiguration Open()
		{
			return new IsolatedStorageHelper().Open<MiniAppConfiguration>();
		}

		public void Save()
		{
			Helper.Save(this);
		}

		// -------------------- PROPERTIES -----------------------

		public Point WindowLocation { get; set; }
		public Size WindowSize { get; set; }
		public uint WindowSplit { get; set; }
	}
}
