/*
 * During Awake, registers its game object with the nearest UIViewModel under RegisterKey and
 * attaches a component named by AffixCls.
 */
using UnityEngine;

namespace Pal
{
    [AddComponentMenu("NGUI/Ext/UI Game Object")] 
    public class UIGameObject : MonoBehaviour
    {
        public string RegisterKey;
        public UIViewModel Container;
        public string AffixCls;

        void Awake()
        {
            if (null == Container)
            {
                // Walks up the ancestors; the first one with a UIViewModel wins, and the search
                // stops at the root.
                for (Transform pa = transform.parent; null != pa; pa = pa.transform.parent)
                {
                    Container = pa.GetComponent<UIViewModel>();
                    if (null != Container)
                    {
                        break;
                    }
                }
            }

            // With duplicate keys, the first registration is kept.
            if (!string.IsNullOrEmpty(RegisterKey) && !Container.RegisterGameObjDict.ContainsKey(RegisterKey))
            {
                Container[RegisterKey] = gameObject;
            }

            if (!string.IsNullOrEmpty(AffixCls))
            {
                AssemblyType.AddComponentByType(gameObject, AffixCls);
            }
        }
    }
}
