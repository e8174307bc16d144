/*
 * On click, looks up the URL at the clicked point of a label and opens it.
 */
using UnityEngine;

namespace Pal
{
    public class HyperText : MonoBehaviour 
    {
	    public UILabel _label = null;
	    void OnClick()
	    {
		    if(_label == null)
		    {
			    // Cached so later clicks skip the lookup.
			    _label = GetComponent<UILabel>();
			    if(null == _label)
			    {
				    return ;
			    }
		    }
		
		    string url = _label.GetUrlAtPosition(UICamera.lastHit.point);
		    if(!string.IsNullOrEmpty(url))
		    {
			    Application.OpenURL(url);
		    }
	    }
    }
}
