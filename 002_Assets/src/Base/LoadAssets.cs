/*
 * Loads prefabs from Resources and builds live objects from them. LoadAndInstantiateGameObject
 * returns a plain copy. CreatePanelAndMountToUICam parents the copy under the panel root of a UI
 * camera object, then attaches a control component found by class name through
 * AssemblyType.AddComponentByType. On a missing prefab or root, both log an error and return null.
 */
using UnityEngine;

namespace Pal
{
    public static class LoadAssets
    {
        public static GameObject LoadAndInstantiateGameObject(string path)
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                Debug.LogError(" LoadAndInstantiateGameObject: cant load " + path + ".");
                return null;
            }
            GameObject go = Object.Instantiate(prefab);
            // Instantiate adds "(Clone)" to the name, so the prefab's name is put back for lookups
            // by name.
            go.name = prefab.name;
            return go;
        }

        /// <summary>
        /// Instantiates the panel under the UI camera's panel root and adds its control class.
        /// </summary>
        public static Component CreatePanelAndMountToUICam(GameObject uiCamRoot, string panelPath, string ctrlClassName)
        {
            Transform panelRoot = uiCamRoot == null ? null : uiCamRoot.transform.Find(LauncherConst.UIPanelRootPath);
            GameObject prefab = Resources.Load<GameObject>(panelPath);
            if (panelRoot == null || prefab == null)
            {
                Debug.LogError(" CreatePanelAndMountToUICam: cant mount " + panelPath + ".");
                return null;
            }
            GameObject panel = NGUITools.AddChild(panelRoot.gameObject, prefab);
            panel.name = prefab.name;
            // Null here means the class was not found; the panel is already created by then and
            // stays in the scene.
            return AssemblyType.AddComponentByType(panel, ctrlClassName);
        }
    }
}
