// Stand-in for XNA 3.1: a storage container, a real folder that persists between runs.
using System;
using System.IO;
using Microsoft.Xna.Framework.StandIn;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageContainer : IDisposable
    {
        string m_path;

        internal StorageContainer(string titleName)
        {
            m_path = System.IO.Path.Combine(Host.UserDataFolder, titleName);
            Directory.CreateDirectory(m_path);
        }

        /// <summary>The folder of the executable, under which the game's Content lives.</summary>
        public static string TitleLocation
        {
            get { return AppContext.BaseDirectory.TrimEnd(System.IO.Path.DirectorySeparatorChar); }
        }

        public string Path
        {
            get { return m_path; }
        }

        public void Dispose()
        {
        }
    }
}
