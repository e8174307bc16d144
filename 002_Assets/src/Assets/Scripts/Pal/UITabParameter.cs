using UnityEngine;

namespace Pal{
	/// <summary>
	/// UITab parameter need every time 
	/// </summary>
	public class UITabParameter  {
			public string tabTag;
			public string labelText;
			public string scriptName;
			
			public UITabParameter(string TabTag,string LabelText,string ScriptName){
				tabTag=TabTag;
				labelText=LabelText;
				scriptName=ScriptName;
			}
	}
}
