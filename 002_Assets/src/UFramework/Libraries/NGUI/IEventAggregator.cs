using UnityEngine;

namespace Pal
{
    /// <summary>
    /// Receives the UI events that UIViewModel hands on.
    /// </summary>
    public interface IEventAggregator
    {
        void OnUIClick(UIButton current);
        void OnUISubmit(UIInput current);
        void OnUIChange(UIToggle current);
        void OnUIPress();
        void OnUIRelease();
    }

    public interface IDragDropEvtHandle
    {
        void OnDragDropRelease(GameObject dragObj, GameObject targetObj);
        void OnDragDropStart(GameObject dragObj);
    }
}
