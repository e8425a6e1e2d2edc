/*
 * Decides whether newer releases exist by loading an UpdateManager XML document from UpdateInfoUrl
 * and keeping each entry that is marked ShowThisUpdate and whose version is above SoftWareVer.
 * UpdateCheck fills the private UpdateInfoList, and the content and download-URL properties read
 * from that list. They return empty strings until UpdateCheck has kept something. Loaded entries
 * pass through the static UpdateAllInfo.AllUpdateInfoList, which all Update instances share.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace SoftwareUpdate
{
    public class Update
    {
        public string SoftWareVer
        {
            get;
            set;
        }
        public string UpdateInfoUrl
        {
            get;
            set;
        }

        /// <summary>
        /// Joins the ToString text of every kept entry, each followed by a blank line, and gives an
        /// empty string when nothing was kept.
        /// </summary>
        public string UpdateAllContent
        {
            get
            {
                if (UpdateInfoList == null)
                    return "";

                string rt = "";
                for (int i = 0; i < UpdateInfoList.Count; i++)
                {
                    rt += UpdateInfoList[i].ToString() + "\r\n\r\n";
                }

                return rt;
            }
        }
        public string UpdateLastContent
        {
            get
            {
                if (UpdateInfoList == null)
                    return "";
                if (UpdateInfoList.Count == 0)
                    return "";
                // Index 0 is the first kept entry in the order the XML lists them, not the highest
                // version after sorting.
                return UpdateInfoList[0].ToString() + "\r\n\r\n";
            }
        }

        public string UpdateLastDownLoadUrl
        {
            get
            {
                if (UpdateInfoList == null)
                    return "";
                if (UpdateInfoList.Count == 0)
                    return "";
                return UpdateInfoList[0].DownLoadFileUrl;
            }
        }

        private List<SoftwareVerInfo> UpdateInfoList
        {
            get;
            set;
        }
        public Update(string ver,string url)
        {
            SoftWareVer = ver;
            UpdateInfoUrl = url;

            UpdateInfoList = new List<SoftwareVerInfo>();
        }
        /// <summary>
        /// 更新检查
        /// </summary>
        /// <returns></returns>
        public bool UpdateCheck()
        {
            bool rt = false;
            if (UpdateInfoList != null)
            {
                UpdateInfoList.Clear();
            }
            else
            {
                UpdateInfoList = new List<SoftwareVerInfo>();
            }
            if (UpdateInfoUrl == "")
                return rt;
            // Cleared first so that a load which returns default without building an UpdateAllInfo
            // leaves null, and the check below then ends with false.
            UpdateAllInfo.AllUpdateInfoList = null;
            try
            {
                // The result is discarded because building UpdateAllInfo stores the parsed entries
                // in its static list, which is read next. Any load or parse error makes the check
                // report false.
                SerializationHelper.DeSerializeXML<UpdateAllInfo>(UpdateInfoUrl);
                  
            }
            catch 
            {
                return rt;
                
            }

            if (UpdateAllInfo.AllUpdateInfoList == null || UpdateAllInfo.AllUpdateInfoList.Count==0)
                return rt;

            foreach (var info in UpdateAllInfo.AllUpdateInfoList)
            { 
                   
                  if(info.ShowThisUpdate&&CompareSoftWareVer(SoftWareVer,info.SoftwareVer))
                  {
                      rt=true;
                      UpdateInfoList.Add(info);
                      
                  }
            }

            return rt;
        }


        private bool CompareSoftWareVer(string softwareVer, string updateSoftwareVer)
        {
            bool rt = false;
            if (softwareVer.Trim() == "" || updateSoftwareVer.Trim() == "")
                return rt;

            string[] curver = softwareVer.Split('.');
            string[] updatever = updateSoftwareVer.Split('.');
            // Both versions must have the same number of dot-separated parts, so "1.2" against
            // "1.2.0" gives false.
            if (curver.Length != updatever.Length)
                return rt;

            for (int i = 0; i < curver.Length; i++)
            {
                int sv = 0;
                int uv = 0;
                // Parts are compared from left to right and the first unequal pair decides; a
                // non-numeric part stops the loop with the result so far. Example: "1.2.9" against
                // "1.3.0" finds 1 equal to 1, then 2 < 3, so true; equal versions give false.
                if (!int.TryParse(curver[i], out sv) || !int.TryParse(updatever[i], out uv))
                    break;
                if (sv < uv)
                {
                    rt = true;
                    break;
                }
                if (sv > uv)
                    break;

            }

            return rt;
        }
    }
}
