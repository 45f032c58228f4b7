// Stand-in for Microsoft XNA Framework 3.1 (not available here): content loading, which opens the
// asset's file beside the executable and gives a blank asset.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    public class ContentManager
    {
        public ContentManager(IServiceProvider services) { }

        public string RootDirectory { get; set; }

        /// <summary>Maps "Folder\Name" to RootDirectory/Folder/Name.xnb beside the executable.</summary>
        public T Load<T>(string assetName)
        {
            string path = TitleFile(Path.Combine(RootDirectory, assetName) + ".xnb");
            if (!File.Exists(path))
                throw new ContentLoadException("File not found: " + path);
            return (T)Activator.CreateInstance(typeof(T), true);
        }

        internal static string TitleFile(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name.Replace('\\', Path.DirectorySeparatorChar));
        }
    }
}
