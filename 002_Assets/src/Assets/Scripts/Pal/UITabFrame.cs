/*
 * Builds a row or column of tabs from one template GameObject and keeps the checked state of every
 * tab in step with currentTab. AddTab makes the template itself the first tab, which also becomes
 * current. It clones the template for each later tab, offset by index times (cell size + Padding).
 * Clicks arrive through OnClickTab, which updates currentTab, re-syncs every tab's CheckedValue
 * and notifies OnTabChangedListener. Tabs are keyed by tabTag, so adding a tag twice makes
 * Dictionary.Add throw.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pal{
	public class UITabFrame : MonoBehaviour {
			public int Padding=10;
			public GameObject tabObj;
			public delegate void OnTabChanged(string tabTag);
			public OnTabChanged OnTabChangedListener;
			/// <summary>
			/// These hold the cached size of the template cell; zero means it has not been measured
			/// yet (see tabWidth and tabHeight).
			/// </summary>
			protected float TabWidth;
			protected float TabHeight;
			protected UITab currentTab;
			protected Dictionary<string, UITab> tabDic=new Dictionary<string, UITab>();
			
			

			
			/// <summary>
			/// When no tab has been added, this logs a message and returns an empty string instead
			/// of null.
			/// </summary>
			public string curShowTag{
				get{
					if(currentTab!=null){
						return currentTab.tabTag;
					}
					Debug.Log("[TabFrame]--currentTab==null");
					return string.Empty;
				}
			}
			
			
			
			public virtual Dictionary<string, UITab> TabDic{
				get{
					return tabDic;
				}
			}
			
			private GameObject TabObj{
				get{
						if(tabObj==null){
							Debug.LogError("UITabFrame,TabObj==null");
						}
						
						return tabObj;
				}
			}
			public enum TabDirection{
				Vertical=1,
				Horizontal=2,
			}
			public TabDirection tabDir=TabDirection.Horizontal;
			
			protected virtual void Start () {
				Init();
				
				if(curShowTag!=null){
					ShowTab(curShowTag);
				}
			}
			
			protected virtual void Init(){
				
				
			}
		/// <summary>
		/// 缓存子项大小，因为子项大小不会发生变化
		/// </summary>
		/// <value>
		/// The width of the tab.
		/// </value>
		protected virtual float tabWidth{
			// The size is measured once from the template's NGUI widget bounds. A template
			// measuring zero is measured again on every read.
			get{
				if(TabWidth==0){
					TabWidth= CalculateTabWidth(TabObj.transform);
				}
				return TabWidth;
			}
		}
		protected virtual float tabHeight{
			get{
				if(TabHeight==0){
				TabHeight=CalculateTabHeight(TabObj.transform);
				}
				return TabHeight;
			}
		}
		
		
		
			protected virtual float CalculateTabWidth(Transform tran){
					Bounds oneCellSize= NGUIMath.CalculateRelativeWidgetBounds(tran);

					return oneCellSize.size.x;
			}
		
			protected virtual float CalculateTabHeight(Transform tran){
					Bounds oneCellSize= NGUIMath.CalculateRelativeWidgetBounds(tran);

					return oneCellSize.size.y;
			}
			
			public virtual UITab AddTab(UITabParameter param){
	
				// The first parameter reuses the template already in the scene instead of cloning
				// it.
				if(tabDic.Count==0){//第一个TabObj在Inspector上缓存

					UITab tab=TabObj.GetComponent(param.scriptName) as UITab;
					if(tab==null){
						tab=AssemblyType.AddComponentByType(TabObj.gameObject,param.scriptName) as UITab;
					}
					tab.tabFrame=this;
					tab.Init(param);
					tabDic.Add(param.tabTag,tab);
					currentTab=tab;
					
					return tab;
				}
				
				// The current count is this tab's zero-based index, used for its offset.
				int tabCount=tabDic.Count;
				GameObject obj=NGUITools.AddChild(gameObject,TabObj.gameObject);

				switch (tabDir) {
				case TabDirection.Horizontal:
					// Example: width 100 and Padding 10; the third tab (tabCount 2) is placed 220
					// units right of the template.
					obj.transform.localPosition=TabObj.transform.localPosition+new Vector3((tabWidth+Padding)*tabCount,0,0);
					break;
				case TabDirection.Vertical:
					// Vertical tabs stack downward from the template, so the y offset is negative.
					obj.transform.localPosition=TabObj.transform.localPosition+new Vector3(0,-(tabHeight+Padding)*tabCount,0);
					break;
				}
				
				UITab ui=obj.GetComponent(param.scriptName) as UITab;
				
				if(ui==null){
					ui=AssemblyType.AddComponentByType(obj.gameObject,param.scriptName) as UITab;
				}
				ui.tabFrame=this;
				ui.Init(param);
				tabDic.Add(param.tabTag,ui);

				

					
				return ui;
			}
			
			public virtual void ShowTab(string tabTag){
				// The listener is notified even if the tag is already current. If no key matches,
				// every tab is unchecked and currentTab stays as it was.
				foreach(KeyValuePair<string, UITab> pair in tabDic){
					if(pair.Key==tabTag){
						pair.Value.CheckedValue=true;
						
						currentTab=pair.Value;
						if(OnTabChangedListener!=null){
							OnTabChangedListener(currentTab.tabTag);
						}
					}else{
						pair.Value.CheckedValue=false;
					}
				}
			}
			
			public virtual void OnClickTab(UITab tab){
				if(tab!=currentTab){
					currentTab=tab;
					CurTabChanged();
					if(OnTabChangedListener!=null){
						OnTabChangedListener(currentTab.tabTag);
					}
				}	
			}
			
			protected virtual void CurTabChanged(){
				foreach(KeyValuePair<string, UITab> pair in tabDic){
					if(pair.Key==currentTab.tabTag){
						pair.Value.CheckedValue=true;
					}else{
						pair.Value.CheckedValue=false;
					}
				}
			}
			/// <summary>
			/// 考虑到当外部控制了tab的显示时，需要调用这个方法来重新计算这些tab的位置
			/// </summary>
			public virtual void ReCalculateTabPos(){
				// Only active tabs get a slot, so hidden tabs leave no gap. For example, hiding
				// the second of three tabs moves the third to index 1. Slots follow the
				// dictionary's enumeration order.
				int effectiveTabCount=0;
				foreach (UITab tab in TabDic.Values) {
					if(tab.gameObject.activeInHierarchy){

						switch (tabDir) {
						case TabDirection.Horizontal:
							tab.transform.localPosition=TabObj.transform.localPosition+new Vector3((tabWidth+Padding)*effectiveTabCount,0,0);
							break;
						case TabDirection.Vertical:
							tab.transform.localPosition=TabObj.transform.localPosition+new Vector3(0,-(tabHeight+Padding)*effectiveTabCount,0);
							break;
						}
						effectiveTabCount++;
					}
				}
			}
		}
}
