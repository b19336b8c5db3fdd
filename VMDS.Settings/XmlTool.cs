/*
 * Saves an object as XML by its runtime type and loads it back given a type, so Load needs the
 * same type that Save wrote.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace VMDS.Business.Processes
{
    /// <summary>
    /// Reads and writes whole objects as XML files with XmlSerializer.
    /// </summary>
    public static class XmlTool
    {
        public static object Load(string path, Type type)
        {
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                return new XmlSerializer(type).Deserialize(stream);
            }
        }

        public static void Save(string path, object obj)
        {
            // FileMode.Create truncates an existing file, so a shorter document leaves no old
            // bytes behind.
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                new XmlSerializer(obj.GetType()).Serialize(stream, obj);
            }
        }
    }
}
