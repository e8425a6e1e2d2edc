/*
 * Maps the UpdateManager XML document to objects: UpdateAllInfo holds the list of UpdateInfo
 * elements, and SoftwareVerInfo describes one release. The list lives in a static property, so
 * each deserialized instance replaces the one list that every caller reads.
 */
using System.Xml.Serialization;

using System.Collections.Generic;

namespace SoftwareUpdate
{
    [XmlRoot("UpdateManager")]
    public class UpdateAllInfo
    {
        
        /// <summary>
        /// XmlSerializer skips static members, so this list is not serialized directly;
        /// AllUpdateInfoListS is the instance property that reaches it.
        /// </summary>
        public static List<SoftwareVerInfo> AllUpdateInfoList
        {
            get;
            set;
        }
        [XmlElement("UpdateInfo")]
        public List<SoftwareVerInfo> AllUpdateInfoListS
        {
            get
            {
                return AllUpdateInfoList;
            }
            set
            {
                AllUpdateInfoList = value;
            }
        }

        public UpdateAllInfo()
        {
            // Each construction, including the one XmlSerializer performs, resets the shared list
            // to an empty one.
            AllUpdateInfoListS = new List<SoftwareVerInfo>();
        }
    }


    public class SoftwareVerInfo
    {
        [XmlElement("Name")]
        public string SoftwareName
        {
            get;
            set;
        }
        [XmlElement("FullName")]
        public string SoftwareFullName
        {
            get;
            set;
        }
        [XmlElement("Ver")]
        public string SoftwareVer
        {
            get;
            set;
        }
        [XmlElement("DownLoadFileUrl")]
        public string DownLoadFileUrl
        {
            get;
            set;
        }
        [XmlElement("UpdateTime")]
        public string UpdateTime
        {
            get;
            set;
        }
        [XmlElement("UpdateTip")]
        public string UpdateContent
        {
            get;
            set;
        }

        [XmlElement("ShowThisUpdate")]
        public bool ShowThisUpdate
        {
            get;
            set;
        }

        public override string ToString()
        {
            string st="{0} [{1}]\r\n\r\n更新日志　{2}\r\n{3}\r\n";

            st = string.Format(st, SoftwareFullName, UpdateTime, SoftwareVer, UpdateContent);

            return st;
        }
        /// <summary>
        /// Two entries are equal when their ToString texts match, so only full name, update time,
        /// version and content count; Name, download URL and ShowThisUpdate are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.ToString() == obj.ToString();
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        } 
    }

}
