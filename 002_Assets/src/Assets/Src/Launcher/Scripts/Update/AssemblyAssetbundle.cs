/*
 * Pairs a name, fixed at construction, with a downloader and an assembly loader that callers
 * assign and read through properties afterward.
 */
using UnityEngine;

namespace Pal
{
    public class AssemblyAssetbundle
    {
        private AssetbundleDownloader _abDownloader;
        private AssemblyLoader _abLoader;
        private string _name;

        public AssemblyAssetbundle(string name)
        {
            _name = name;
        }
        /// <summary>
        /// Null until assigned; the constructor sets only the name.
        /// </summary>
        public AssetbundleDownloader ABDownloader
        {
            set { _abDownloader = value; }
            get { return _abDownloader; }
        }
        public AssemblyLoader ABLoader
        {
            set { _abLoader = value; }
            get { return _abLoader; }
        }
        public string Name { get { return _name; } }
    }
}
