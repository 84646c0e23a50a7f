/*
 * Resolves file names against ApplicationManager.DataFolder and round-trips objects through
 * XmlSerializer. Load and Save share the same path rule, so a value saved under a name loads back
 * from that same name.
 */
using System.IO;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.Utils
{
    /// <summary>
    /// Reads and writes the data folder's files with XmlSerializer.
    /// </summary>
    public static class XmlFileHelper
    {
        public static string PathOf(string fileName) => Path.Combine(ApplicationManager.DataFolder, fileName);

        public static T Load<T>(string fileName) where T : new()
        {
            var path = PathOf(fileName);
            // A missing file gives a fresh default T instead of an error. An existing but
            // malformed file still makes Deserialize throw.
            if (!File.Exists(path))
                return new T();
            using var stream = File.OpenRead(path);
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        public static void Save<T>(string fileName, T value)
        {
            var path = PathOf(fileName);
            // Creates the parent folders first, since a name such as Cloud/Hubs/alice.xml can
            // point into folders that do not exist yet.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // File.Create truncates an existing file before writing, so if Serialize throws, the
            // file is left partly written.
            using var stream = File.Create(path);
            new XmlSerializer(typeof(T)).Serialize(stream, value);
        }
    }
}
