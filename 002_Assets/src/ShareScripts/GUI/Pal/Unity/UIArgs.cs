/*
 * Holds one integer and one string for other components to read.
 */
using UnityEngine;

namespace Pal
{
    [AddComponentMenu("NGUI/Ext/UI Args")]
    public class UIArgs : MonoBehaviour 
    {
		public int IntParam;
		public string StringParam;
    }
}
