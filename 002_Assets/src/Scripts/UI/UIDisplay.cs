/*
 * Base panel behaviour: Refresh activates the object and keeps the given data, and Hide
 * deactivates it.
 */
using UnityEngine;

namespace Pal
{
	public class UIDisplay : MonoBehaviour
	{

		public object uiData=null;

		public virtual void Refresh(object Data)
		{
			gameObject.SetActive(true);
			uiData = Data;
		}

		public virtual void Hide()
		{
			gameObject.SetActive(false);
		}
	    
	}
}
