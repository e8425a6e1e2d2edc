/*
 * Reads and writes objects as XML with XmlSerializer, taking a file path for writing and a file
 * path or http/https URL for reading. Errors in either direction reach the caller as exceptions. A
 * null object gives false, and a missing local file gives the type's default.
 */
using System;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
namespace SoftwareUpdate
{
    public class SerializationHelper
    {
        /// <summary>
        /// Private constructor, so the class is used only through its static methods.
        /// </summary>
        private SerializationHelper()
        {
        }

        public static bool SerializeXML<T>(T t, string filepath)
        {
            bool reflag = false;
            try
            {
                // A null object writes nothing, not even an empty file, and reports false.
                if (t == null)
                    return reflag;
                using (XmlTextWriter writer
                    = new XmlTextWriter(filepath, System.Text.Encoding.UTF8))
                {
                    writer.Formatting = System.Xml.Formatting.Indented;
                    XmlSerializer formatter = new XmlSerializer(typeof(T));
                    formatter.Serialize(writer, t);
                }
                reflag = true;
            }
            catch (Exception e)
            {
                throw e;
            }
            return reflag;
        }

        public static T DeSerializeXML<T>(string filepath)
        {
          
                T t = default(T);
                try
                {
                    if(!File.Exists(filepath)&&!filepath.StartsWith("http://")&&!filepath.StartsWith("https://"))
                        return t; 
                    using (XmlTextReader reader
                        = new XmlTextReader(filepath))
                    {
                        reader.DtdProcessing = DtdProcessing.Prohibit;
                        XmlSerializer serializer = new XmlSerializer(typeof(T));
                        t=(T)serializer.Deserialize(reader);
                    }
                }
                catch(Exception e)
                {
                    throw e;
                }
                return t;
        }
    }
}
