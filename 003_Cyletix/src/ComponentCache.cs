using UnityEngine;

namespace Cyletix
{
    /// <summary>
    /// Lazy GetComponent: the first Get looks the component up on owner and later calls reuse it
    /// until it is destroyed.
    /// </summary>
    public class ComponentCache<T> where T : Component
    {
        protected T component;

        public T Get(Component owner)
        {
            if (component == null)
                component = owner.GetComponent<T>();
            return component;
        }
    }
}
