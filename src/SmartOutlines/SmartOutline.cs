using UnityEngine;

namespace SmartOutlines
{
    /// <summary>
    /// Redraws the objects in cullingMask with the mask shader into a texture, then blits it to the
    /// screen with the outline material.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class SmartOutline : MonoBehaviour
    {
        private Camera attachedCamera;
        [SerializeField, HideInInspector] private Camera tempCamera;
        private Material outlineMaterial;
        
        [SerializeField] public Shader outlineShader;
        [SerializeField] public Shader maskShader;
        [SerializeField] public LayerMask cullingMask;
        
        public void OnEnable()
        {
            attachedCamera = GetComponent<Camera>();
            // OnDisable destroys the hidden camera and Start runs only once, so each enable makes
            // it again.
            Start();
        }
        
        public void Start()
        {
            if (!tempCamera)
            {
                // The hidden camera is serialized, so it is reused and not created again when it
                // already exists.
                tempCamera = new GameObject("TempCam").AddComponent<Camera>();
            }
            tempCamera.transform.SetParent(transform);
            // The camera is disabled so it renders only when RenderWithShader is called.
            tempCamera.enabled = false;
        }
        
        public void OnDisable()
        {
            if (tempCamera)
            {
                // The camera is destroyed on disable and made again by OnEnable.
                DestroyImmediate(tempCamera.gameObject);
            }
            if (outlineMaterial)
            {
                DestroyImmediate(outlineMaterial);
            }
        }

        public void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            tempCamera.CopyFrom(attachedCamera);
            // A black clear keeps only the masked objects in the mask texture.
            tempCamera.clearFlags = CameraClearFlags.SolidColor;
            tempCamera.backgroundColor = Color.black;
            tempCamera.cullingMask = cullingMask;
  
            // The texture has no depth buffer, so the mask renders without depth sorting.
            RenderTexture renderTexture = new RenderTexture(source.width, source.height, 0, source.format);
            renderTexture.Create();
            tempCamera.targetTexture = renderTexture;
  
            // An empty replacement tag draws every object with maskShader.
            tempCamera.RenderWithShader(maskShader, "");

            
            if (!outlineMaterial)
            {
                outlineMaterial = new Material(outlineShader);
            }

            // The outline material gets the mask as its source and the scene image as _SceneTex.
            outlineMaterial.SetTexture("_SceneTex", source);
            Graphics.Blit(renderTexture, destination, outlineMaterial);
            
            // Release frees the GPU memory and the object is destroyed, so none pile up frame
            // after frame.
            renderTexture.Release();
            DestroyImmediate(renderTexture);
        }
    }
}
