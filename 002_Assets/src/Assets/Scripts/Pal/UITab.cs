/*
 * A clickable tab that a UITabFrame creates and lays out; it holds its UITabParameter, shows its
 * active sprite while checked and passes clicks to the frame. Init stores the parameter and
 * renames the GameObject after the tag. Start finds the sprite and label through UIViewModel,
 * finds the parent frame if none is set, then sets the checked state from the frame's current tag.
 * The label text is applied by whichever of Init or Start runs second, using the isInital flag.
 */
using UnityEngine;


namespace Pal{
	[RequireComponent(typeof(Collider))]
	[RequireComponent(typeof(UIButton))]
	public class UITab : MonoBehaviour {
		public string tabTag;
		public UITabParameter mParam;
		public UISprite activeSprite;
		public UILabel tabLabel;
		public UITabFrame tabFrame;
		public delegate void TabChanged(bool isChech);
		public TabChanged OnTabChanged;
		protected UIButton button;
		protected bool isChecked;
		protected UIViewModel _vm;
		protected bool isInital;
		/// <summary>
		/// Setting the value always raises OnTabChanged, even when the value is unchanged, and then
		/// shows or hides the active sprite to match.
		/// </summary>
		public virtual bool CheckedValue{
			get{
				return isChecked;
			}
			set{
				isChecked=value;
				if(OnTabChanged!=null){
					OnTabChanged(isChecked);
				}
				if(activeSprite!=null){
					activeSprite.enabled=isChecked;
				}
			}
		}
		public virtual void Init(UITabParameter param){
			mParam=param;
			tabTag=mParam.tabTag;
			name=mParam.tabTag;
			
			
			// The label is only written here once Start has run; before that, Start writes it
			// itself.
			if(isInital&&tabLabel!=null&&mParam!=null){
				tabLabel.text=mParam.labelText;
			}

		}
		
		
		public virtual void InitView(){
			_vm=GetComponent<UIViewModel>();
			if(_vm!=null){
				if(_vm["activeSprite"]!=null){
					activeSprite=_vm["activeSprite"].GetComponent<UISprite>();

					// Brings the sprite in line with any checked state that was set before Start
					// found it.
					activeSprite.enabled=isChecked;
				}
				if(_vm["label"]!=null){
					tabLabel=_vm["label"].GetComponent<UILabel>();
				}
			}	
		}
		
		public virtual void VisibleInTabFrame(bool flag){
			gameObject.SetActive(flag);
		}
		
		protected virtual void Start(){
			InitView();
			button=GetComponent<UIButton>();	
			
			if(tabFrame==null){
				tabFrame=NGUITools.FindInParents<UITabFrame>(gameObject);
			}
			
			isInital=true;
			if(mParam!=null&&mParam.tabTag!=null&&tabLabel!=null&&mParam!=null){
				tabLabel.text=mParam.labelText;
			}
			
			CorrectTabSprite();
		}
		void CorrectTabSprite ()
		{
			if(mParam!=null){
				// With no current tab the frame returns an empty tag, so this tab ends up
				// unchecked.
				if(mParam.tabTag!=tabFrame.curShowTag){
					CheckedValue=false;
				}else{
					CheckedValue=true;
				}
			}
		}
		
		public virtual void OnClick(){
			// The frame decides the outcome; clicking the tab that is already current changes
			// nothing.
			tabFrame.OnClickTab(this);
		}
		
		public virtual void Refresh(){

		}
	}
}
