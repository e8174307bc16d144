/*
 * Fills a label's text from a static lookup delegate keyed by stringID, once in Awake and again
 * whenever SetStringID gets a different key; read must be assigned before either runs.
 */
using UnityEngine;

namespace Pal
{
    public class StringID : MonoBehaviour
    {
        public string stringID;
        private UILabel _label;

        public delegate string Read(string stringID);
        /// <summary>
        /// Shared by every instance; when null, the text stays unchanged and an error is logged.
        /// </summary>
        public static Read read = null;

        void Awake()
        {
            _label = GetComponent<UILabel>();
            if(_label != null)
            {
                if(read != null)
                {
                    _label.text = read(stringID);
                }
                else
                {
                    Debug.LogError("Didn't set read function, Wrong at stringID" + stringID);
                }
            }
            else
            {
                Debug.LogError("Cant find UILabel, StringID:" + stringID + ", please check it!");
            }
        }

        public void SetStringID(string stringID)
        {
            if (this.stringID != stringID)
            {
                if (read != null)
                {
                    // The key is stored only when read exists, so a later call with the same key
                    // tries again.
                    this.stringID = stringID;
                    _label.text = read(stringID);
                }
                else
                {
                    Debug.LogError("Didn't set read function, Wrong at stringID" + stringID);
                }
            }
        }
    }
}
