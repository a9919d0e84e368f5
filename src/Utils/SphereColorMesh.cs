/*
 * At start, colours this object's mesh with DevCapture.SphereColor(). If there is no MeshRenderer,
 * it does nothing.
 */
using Cores.Settings;
using UnityEngine;


namespace Utils
{
    public class SphereColorMesh : MonoBehaviour
    {
        #region Private Methods

        void Start()
        {
            meshRenderer = GetComponent<MeshRenderer>();
            if (meshRenderer)
            {
                // Reading .material gives this renderer its own material instance, so only this
                // mesh changes colour.
                meshRenderer.material.SetColor("_Color", DevCapture.SphereColor());
            }
        }

        #endregion


        #region Private Fields

        MeshRenderer meshRenderer = null;

        #endregion
    }
}
