using System;
using UnityEngine;

namespace Pal
{
    /// <summary>
    /// Version control element.
    /// </summary>
    public class VersionControlElement
    {
        /// <summary>
        /// A new element starts at little version 1 and chapter 1, stamped with its creation time.
        /// </summary>
        public VersionControlElement()
        {
            _guid = null;
            _littleVersion = 1;
            _charpterID = 1;
            _md5Value = null;
            _assetPath = null;
            _fileSize = 0;
            // 记录时间戳;
            _timeStamp = CurrentTimeStamp;
        }

        private string _guid;
        private string _timeStamp;
        private int _littleVersion;
        private int _charpterID;
        private string _md5Value;
        private int _fileSize;
        private string _assetPath; // Assets/Export/Mesh/...
        private string _exportRelativePath; // mesh/scene1.assetbundle
        private bool _needUpdate;

        /// <summary>
        /// The connector char.
        /// </summary>
        public static readonly string ConnectorChar = "$";

        /// <summary>
        /// Gets or sets the GUID.
        /// </summary>
        /// <value>The GU.</value>
        public string GUID
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Gets or sets the time stamp.
        /// </summary>
        /// <value>The time stamp.</value>
        public string TimeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }

        /// <summary>
        /// Gets or sets the little version.
        /// </summary>
        /// <value>The little version.</value>
        public int LittleVersion
        {
            get { return _littleVersion; }
            set { _littleVersion = value; }
        }

        /// <summary>
        /// Gets or sets the charpter I.
        /// </summary>
        /// <value>The charpter I.</value>
        public int CharpterID
        {
            get { return _charpterID; }
            set { _charpterID = value; }
        }

        /// <summary>
        /// Gets or sets the MD5 value.
        /// </summary>
        /// <value>The MD5 value.</value>
        public string MD5Value
        {
            get { return _md5Value; }
            set { _md5Value = value; }
        }

        /// <summary>
        /// Gets or sets the size of the file.
        /// </summary>
        /// <value>The size of the file.</value>
        public int FileSize
        {
            get { return _fileSize; }
            set { _fileSize = value; }
        }

        /// <summary>
        /// Gets or sets the asset path.
        /// </summary>
        /// <value>The asset path.</value>
        public string AssetPath
        {
            get { return _assetPath; }
            set { _assetPath = value; }
        }

        /// <summary>
        /// Gets or sets the export relative path.
        /// </summary>
        /// <value>The export relative path.</value>
        public string ExportRelativePath
        {
            get { return _exportRelativePath; }
            set { _exportRelativePath = value; }
        }

        public bool IsNeedUpdate
        {
            get { return _needUpdate; }
            set { _needUpdate = value; }
        }

        /// <summary>
        /// Local time to the minute: a four-digit year, then two digits each for month, day, hour
        /// and minute. That makes 12 characters with no seconds.
        /// </summary>
        private string CurrentTimeStamp
        {
            get
            {
                var now = DateTime.Now;
                return string.Format("{0:0000}{1:00}{2:00}{3:00}{4:00}", now.Year, now.Month, now.Day, now.Hour, now.Minute);
            }
        }

        /// <summary>
        /// Gets the version content.
        /// </summary>
        /// <value>The version content.</value>
        public string VersionContent
        {
            get
            {
                // Format is guid$exportPath$timeStamp$littleVersion$chapter$fileSize. Export path
                // and timestamp are required. A null GUID is written as an empty field.
                if (!string.IsNullOrEmpty(_exportRelativePath) && !string.IsNullOrEmpty(_timeStamp))
                {
                    return _guid + ConnectorChar + _exportRelativePath + ConnectorChar
                           + _timeStamp + ConnectorChar + _littleVersion + ConnectorChar + _charpterID + ConnectorChar + _fileSize;
                }
                Debug.LogWarning(" VersionContent is null : exportRelativePath =[" + _exportRelativePath + "], GUID = [" + _guid + "].");
                return null;
            }
        }

        /// <summary>
        /// Gets the MD5 content.
        /// </summary>
        /// <value>The MD5 content.</value>
        public string MD5Content
        {
            get
            {
                // Format is guid$assetPath$md5. The asset path may be empty. GUID and MD5 may not.
                if (!string.IsNullOrEmpty(_guid) && !string.IsNullOrEmpty(_md5Value))
                {
                    return _guid + ConnectorChar + _assetPath + ConnectorChar + _md5Value;
                }
                return null;
            }
        }

        /// <summary>
        /// Creates the MD5 element. 根据content内容创建一个VersionControlElement.
        /// </summary>
        /// <returns>The MD5 element.</returns>
        /// <param name="content">Content.</param>
        public static VersionControlElement CreateMD5Element(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }
            string[] separator = {ConnectorChar};
            var splitSignArray = content.Split(separator, System.StringSplitOptions.None);
            VersionControlElement element = null;
            // At least three fields are needed, and any extra are ignored. Fewer fields, or empty
            // content, give null.
            if (splitSignArray != null && splitSignArray.Length > 2)
            {
                element = new VersionControlElement();
                element.GUID = splitSignArray[0];
                element.AssetPath = splitSignArray[1];
                element.MD5Value = splitSignArray[2];
            }
            return element;
        }

        /// <summary>
        /// Creates the version control element.
        /// </summary>
        /// <returns>The version control element.</returns>
        /// <param name="content">Content.</param>
        public static VersionControlElement CreateVersionControlElement(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }
            string[] separator = {ConnectorChar};
            var splitSignArray = content.Split(separator, System.StringSplitOptions.None);
            VersionControlElement element = null;
            // At least five fields are needed. The sixth, file size, is optional and defaults to
            // 0. A non-numeric numeric field makes int.Parse throw FormatException instead of
            // returning null.
            if (splitSignArray != null && splitSignArray.Length > 4)
            {
                element = new VersionControlElement();
                element.GUID = splitSignArray[0];
                // The export path is stored lowercased, so a round trip through VersionContent
                // does not keep the original casing.
                element.ExportRelativePath = splitSignArray[1].ToLower();

                element.TimeStamp = splitSignArray[2];
                element.LittleVersion = int.Parse(splitSignArray[3]);
                element.CharpterID = int.Parse(splitSignArray[4]);
                element.FileSize = splitSignArray.Length > 5 ? int.Parse(splitSignArray[5]) : 0;
            }
            return element;
        }


        /// <summary>
        /// Reflesh the specified littleVersion, charpterID and timeStamp.
        /// </summary>
        /// <param name="littleVersion">Little version.</param>
        /// <param name="charpterID">Charpter I.</param>
        /// <param name="timeStamp">Time stamp.</param>
        public bool Reflesh(int littleVersion = -1, int charpterID = -1, string timeStamp = null)
        {
            // Only positive values replace the current version and chapter, so the -1 defaults and
            // 0 leave them unchanged. The timestamp always changes: null or empty takes the
            // current time. The result is always true.
            _littleVersion = littleVersion > 0 ? littleVersion : _littleVersion;
            _charpterID = charpterID > 0 ? charpterID : _charpterID;
            _timeStamp = string.IsNullOrEmpty(timeStamp) ? CurrentTimeStamp : timeStamp;
            return true;
        }
    }
}
