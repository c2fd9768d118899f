/*
 * Opens a named file inside the container called Evolution on the static storage device, joining
 * the container folder with the name and letting others read and write the file while it is open;
 * the caller owns the returned stream.
 */
using System.IO;
using Microsoft.Xna.Framework.Storage;

namespace Evolution.EvHelpers
{
	internal class EvFileHelper
	{
		public EvFileHelper()
		{
		}

		public static StorageDevice XnaUserStorageDevice
		{
			get
			{
				return m_xna_storage_device;
			}
			set
			{
				m_xna_storage_device = value;
			}
		}

		public static FileStream OpenFileForCurrentPlayer(string a_file_name, FileMode a_file_mode, FileAccess a_file_access)
		{
			StorageContainer container = XnaUserStorageDevice.OpenContainer("Evolution");
			string file_path = Path.Combine(container.Path, a_file_name);
			return new FileStream(file_path, a_file_mode, a_file_access, FileShare.ReadWrite);
		}

		private static StorageDevice m_xna_storage_device;
	}
}
