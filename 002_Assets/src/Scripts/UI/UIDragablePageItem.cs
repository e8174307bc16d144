/*
 * Passes drag and press events on this item to a UIPageFrame, which is looked up at start when
 * none is assigned.
 */
using UnityEngine;

namespace Pal
{
    public class UIDragablePageItem : MonoBehaviour
    {
        public UIPageFrame pageFrame;
        void Start()
        {
            if (null == pageFrame)
            {
                // The frame component is expected on the grandparent transform, two levels above
                // this item.
                pageFrame = transform.parent.parent.GetComponent<UIPageFrame>();
            }
        }
        protected virtual void OnDrag(Vector2 delta)
        {
            pageFrame.OnDrag(delta);
        }

        protected virtual void OnPress(bool pressed)
        {
            pageFrame.OnPress(pressed);
        }
    }
}
