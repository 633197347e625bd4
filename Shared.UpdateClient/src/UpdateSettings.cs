using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Shared.Assembly;

namespace Shared.UpdateClient
{
	/// <summary>
	/// The update settings of one product, kept as XML in the user's settings folder.
	/// </summary>
	public class UpdateSettings
	{
		// The background check saves while the program may read: one file access at a time.
		private static readonly object FileLock = new object();

		public bool AutomaticUpdate { get; set; } = true;

		/// <summary>Days between two automatic checks.</summary>
		public int UpdateInterval { get; set; } = 1;

		public string Uuid { get; set; }

		public DateTime LastUpdate { get; set; }

		public List<string> MacAddresses { get; set; } = new List<string>();

		[XmlIgnore]
		public string Filename { get; private set; }

		/// <summary>
		/// The stored settings of the product, or new ones when none are stored or they cannot be
		/// read.
		/// </summary>
		public static UpdateSettings GetInstance(string strProductId)
		{
			string strFilename = Path.Combine(Paths.UserSettingsPath, (strProductId ?? "") + "UpdateSettings.xml");
			UpdateSettings settings = null;
			lock (FileLock)
			{
				try
				{
					if (File.Exists(strFilename))
						using (var stream = File.OpenRead(strFilename))
							settings = (UpdateSettings)new XmlSerializer(typeof(UpdateSettings)).Deserialize(stream);
				}
				catch (InvalidOperationException)
				{
				}
			}
			settings = settings ?? new UpdateSettings();
			settings.Filename = strFilename;
			return settings;
		}

		public void Save()
		{
			lock (FileLock)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Filename));
				using (var stream = File.Create(Filename))
					new XmlSerializer(typeof(UpdateSettings)).Serialize(stream, this);
			}
		}
	}
}
