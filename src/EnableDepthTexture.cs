/*
 * Keeps the attached camera rendering a depth texture while this component is enabled, in edit
 * mode too, and turns it off when disabled.
 */
using UnityEngine;

[RequireComponent(typeof(Camera)),ExecuteInEditMode]
public class EnableDepthTexture : MonoBehaviour
{
    public bool EnableInEditor = true;

    void OnEnable()
    {
        camera.depthTextureMode = DepthTextureMode.Depth;
    }

    void OnDisable()
    {
        camera.depthTextureMode = DepthTextureMode.None;
    }

    void Update()
    {
    }
}
