using UnityEngine;

[RequireComponent(typeof (Camera))]
[AddComponentMenu("")]
public class ImageEffectBase : MonoBehaviour
{
    /// Provides a shader property that is set in the inspector
    /// and a material instantiated from the shader
    public Shader shader;
    private Material m_Material;

    /// <summary>
    /// Turns the component off when image effects or the shader are unsupported, so no material is
    /// ever built.
    /// </summary>
    protected virtual void Start()
    {
        // Disable if we don't support image effects
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }
        // Disable the imageEffect if the shader can't
        // run on the users graphics card
        if (!shader || !shader.isSupported)
            enabled = false;
    }

    /// <summary>
    /// Built lazily from shader; HideAndDontSave keeps it out of the hierarchy and out of saved
    /// scenes.
    /// </summary>
    protected Material material
    {
        get
        {
            if (m_Material == null)
            {
                m_Material = new Material(shader);
                m_Material.hideFlags = HideFlags.HideAndDontSave;
            }
            return m_Material;
        }
    }

    /// <summary>
    /// Destroys the material, since HideAndDontSave objects are not freed automatically. The next
    /// access builds a new one.
    /// </summary>
    protected virtual void OnDisable()
    {
        if (m_Material)
        {
            DestroyImmediate(m_Material);
        }
    }
}
