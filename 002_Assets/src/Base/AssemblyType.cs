using UnityEngine;
using System;
using System.Reflection;

namespace Pal
{
    public static class AssemblyType
    {
        /// <summary>
        /// Adds the component named className (in Pal or the global namespace) from any loaded assembly,
        /// the code bundles loaded at run time included.
        /// </summary>
        public static Component AddComponentByType(GameObject go, string className)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(LauncherConst.ProjectNameSpace + "." + className) ?? assembly.GetType(className);
                if (type != null && type.IsSubclassOf(typeof(Component)))
                {
                    return go.AddComponent(type);
                }
            }
            Debug.LogError(" AddComponentByType: cant find class " + className + ".");
            return null;
        }
    }
}
