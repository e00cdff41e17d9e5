/*
 * Draws a projected shadow under registered renderers. A hidden orthographic camera renders those
 * renderers into a render texture, and a Projector on the same hidden object casts that texture
 * onto other layers. Awake builds everything once through InitShadow and publishes the component
 * as the static Instance, which other scripts use to register renderers. RegisterShadow switches
 * camera and projector on, and each LateUpdate refits both to the combined bounds of the
 * registered renderers. DestroyShadow, also run on disable, tears down the hidden object,
 * texture and materials and marks the shadow inactive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class CreateShadow : MonoBehaviour
{

    /// <summary>
    /// When set, the camera gets a BlurShadow component instead of the flat-colour replacement
    /// shader, and the global _ShadowLightness colour is not set.
    /// </summary>
    public bool mutilMaterials = false;
    /// <summary>
    /// Depth of the projector's clip range past its near plane, in world units; see LateUpdate.
    /// </summary>
    public float areaSiez = 10;
    //投影区域
    public Transform areaB;
    public Texture shadowTexture;
    /// <summary>
    /// 影子渲染树纹理
    /// </summary>
    public int ShadowTextureWidth = 512;
    /// <summary>
    /// 投影任务
    /// </summary>
    public LayerMask shadowDrawLayer = 0;
    /// <summary>
    /// Layers that receive the projected shadow. InitShadow removes the shadowDrawLayer bits from
    /// it so the casters are not darkened by their own shadow.
    /// </summary>
    public LayerMask shadowLayer = -1;
    /// <summary>
    /// Projector shader that multiplies the shadow texture into receivers and fades it through
    /// _FalloffTex; used when shadowTexture is set.
    /// </summary>
    private static string shaderText1 = "\tShader \"Hidden/ShadowProjectorMultiply\" { \r\n\tProperties {\r\n\t\t_ShadowTex (\"Cookie\", 2D) = \"white\" { TexGen ObjectLinear }\r\n\t\t_FalloffTex (\"FallOff\", 2D) = \"white\" { TexGen ObjectLinear\t}\r\n\t}\r\n\tSubshader {\r\n\t\tPass {\r\n\t\t\tZWrite off\r\n\t\t\tOffset -1, -1\r\n\t\t\tFog { Color (1, 1, 1) }\r\n\t\t\tColorMask RGB\r\n\t\t\tBlend DstColor Zero\r\n\t\t\tSetTexture [_ShadowTex] {\r\n\t\t\t\tcombine texture, ONE - texture\r\n\t\t\t\tMatrix [_Projector]\r\n\t\t\t}\r\n\t\t\tSetTexture [_FalloffTex] {\r\n\t\t\t\tconstantColor (1,1,1,0)\r\n\t\t\t\tcombine previous lerp (texture) constant\r\n\t\t\t\tMatrix [_ProjectorClip]\r\n\t\t\t}\r\n\t\t}\r\n\t}\r\n}";
    /// <summary>
    /// Replacement shader that draws every object as one flat _ShadowLightness colour, with no
    /// culling and no depth writes.
    /// </summary>
    private static string shaderText = "Shader \"Hidden/ShadowMat\" {\r\n\tProperties {\r\n\t\t_ShadowLightness (\"_ShadowLightness\", Color) = (0,0,0,0)\r\n\t}\r\n\tSubShader {\r\n\t\tPass {\r\n\t\t\tCull Off ZWrite Off\r\n\t\t\tColor [_ShadowLightness]\r\n\r\n\t\t}\r\n\t}\r\n\tFallback off\r\n   }";
    /// <summary>
    /// The same projector shader without the falloff texture stage; used when shadowTexture is
    /// null.
    /// </summary>
    private static string shaderText2 = "\tShader \"Hidden/ShadowProjectorMultiply\" { \r\n\tProperties {\r\n\t\t_ShadowTex (\"Cookie\", 2D) = \"white\" { TexGen ObjectLinear }\r\n\t\t_FalloffTex (\"FallOff\", 2D) = \"white\" { TexGen ObjectLinear\t}\r\n\t}\r\n\tSubshader {\r\n\t\tPass {\r\n\t\t\tZWrite off\r\n\t\t\tOffset -1, -1\r\n\t\t\tFog { Color (1, 1, 1) }\r\n\t\t\tColorMask RGB\r\n\t\t\tBlend DstColor Zero\r\n\t\t\tSetTexture [_ShadowTex] {\r\n\t\t\t\tcombine texture, ONE - texture\r\n\t\t\t\tMatrix [_Projector]\r\n\t\t\t}\r\n\t\t}\r\n\t}\r\n}";
    /// <summary>
    /// Grey level of the casters in the shadow map, drawn against the white background the camera
    /// clears to.
    /// </summary>
    private float shadowLightness = 0.6f;
    /// <summary>
    /// Renderers whose bounds the shadow is fitted to. Nulls and duplicates are rejected on entry,
    /// but entries can become null later when their objects are destroyed.
    /// </summary>
    private List<Renderer> shadowRenderers;
    private Material shadowMaterial;
    private Material falloffProjectorMaterial;
    private Material projectorMaterial;
    private Transform selfTransform;
    private bool shadowActive;
    private RenderTexture shadowMap;
    private Shader replacementShader;
    private Transform mainCameraTransform;
    private Transform projectorTransform;
    private Camera shadowCamera;
    private Projector shadowProjector;
    /// <summary>
    /// Last instance to run Awake; read through Instance.
    /// </summary>
    private static CreateShadow instance;
    private void Awake()
    {
        this.shadowRenderers = new List<Renderer>();
        this.selfTransform = base.transform;
        this.mainCameraTransform = Camera.mainCamera.transform;
        this.shadowActive = true;
        // Runs before instance is published, so Instance never points at a component whose objects
        // are not yet built.
        this.InitShadow();
        instance = this;
    }
    public static CreateShadow Instance
    {
        get
        {
            return instance;
        }
    }
    /// <summary>
    /// Destroys the hidden object with its camera and projector, the render texture, and the
    /// cached materials with their shaders (built again on next use).
    /// </summary>
    public void DestroyShadow()
    {
        base.transform.DetachChildren();
        this.shadowRenderers.Clear();
        if (this.projectorTransform != null)
        {
            this.projectorTransform.parent = null;
            // DestroyImmediate removes the hidden object at once, before the fields below are
            // cleared.
            UnityEngine.Object.DestroyImmediate(this.projectorTransform.gameObject);
        }
        this.projectorTransform = null;
        this.shadowCamera = null;
        this.shadowProjector = null;
        if (this.shadowMap != null)
        {
            UnityEngine.Object.DestroyImmediate(this.shadowMap);
        }
        this.shadowMap = null;
        foreach (Material material in new Material[] { this.shadowMaterial, this.falloffProjectorMaterial, this.projectorMaterial })
        {
            if (material != null)
            {
                UnityEngine.Object.DestroyImmediate(material.shader);
                UnityEngine.Object.DestroyImmediate(material);
            }
        }
        // With shadowActive false, LateUpdate, both RegisterShadow overloads and the parameterless
        // RemoveShadow skip all work on the destroyed objects.
        this.shadowActive = false;
    }
    /// <summary>
    /// Returns in center the centre of the world box enclosing every non-null registered renderer.
    /// It returns in max 0.6 times the box size on each axis, the half-size plus a 20% margin. The
    /// result is false when no renderer contributed.
    /// </summary>
    private bool GetAllRendereBounds(out Vector3 center, out Vector3 max)
    {
        Vector3 upper;
        Vector3 lower;
        int count = this.shadowRenderers.Count;
        bool found = false;
        // The box starts inverted at plus and minus float.MaxValue, so the first renderer sets
        // both corners.
        lower = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        upper = new Vector3(-float.MaxValue, -float.MaxValue, -float.MaxValue);
        for (int i = 0; i < count; i++)
        {
            Renderer renderer = this.shadowRenderers[i];
            if (renderer != null)
            {
                Bounds bounds = renderer.bounds;
                Vector3 middle = bounds.center;
                Vector3 extents = bounds.extents;
                float minX = middle.x - extents.x;
                if (minX < lower.x)
                {
                    lower.x = minX;
                }
                float maxX = middle.x + extents.x;
                if (maxX > upper.x)
                {
                    upper.x = maxX;
                }
                float minY = middle.y - extents.y;
                if (minY < lower.y)
                {
                    lower.y = minY;
                }
                float maxY = middle.y + extents.y;
                if (maxY > upper.y)
                {
                    upper.y = maxY;
                }
                float maxZ = middle.z + extents.z;
                if (maxZ > upper.z)
                {
                    upper.z = maxZ;
                }
                float minZ = middle.z - extents.z;
                if (minZ < lower.z)
                {
                    lower.z = minZ;
                }
                found = true;
            }
        }
        center.x = 0.5f * (upper.x + lower.x);
        center.y = 0.5f * (upper.y + lower.y);
        center.z = 0.5f * (upper.z + lower.z);
        // Example: x from -2 to 8 gives center.x 3 and max.x 6, where the plain half-width would
        // be 5.
        max.x = 0.6f * (upper.x - lower.x);
        max.y = 0.6f * (upper.y - lower.y);
        max.z = 0.6f * (upper.z - lower.z);
        // When false, the outputs come from the untouched extremes and carry no meaning, so
        // callers must check the result.
        return found;
    }
    /// <summary>
    /// Needs areaB and a non-empty shadowDrawLayer. Otherwise it only marks the shadow inactive,
    /// and every later register call is ignored.
    /// </summary>
    public void InitShadow()
    {
        if ((this.areaB != null) && (this.shadowDrawLayer != 0))
        {
            this.shadowLayer = this.shadowLayer & ~this.shadowDrawLayer;
            this.shadowMap = new RenderTexture(this.ShadowTextureWidth, this.ShadowTextureWidth, 0);
            // ARGB1555 is used where the device supports it; otherwise the texture keeps its
            // default format.
            if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB1555))
            {
                this.shadowMap.format = RenderTextureFormat.ARGB1555;
            }
            // Hidden and not saved with the scene, because it is rebuilt at runtime.
            this.shadowMap.hideFlags = HideFlags.HideAndDontSave;
            this.shadowMap.name = " Shadowmap";
            this.shadowMap.useMipMap = false;
            GameObject go = new GameObject("ShadowProjector");
            go.hideFlags = HideFlags.HideAndDontSave;
            this.projectorTransform = go.transform;
            // Points the camera and projector straight down; LateUpdate replaces this with areaB's
            // rotation.
            this.projectorTransform.localRotation = Quaternion.AngleAxis(90f, Vector3.right);
            this.replacementShader = ShadowMaterial.shader;
            this.shadowCamera = go.AddComponent<Camera>();
            this.shadowCamera.clearFlags = CameraClearFlags.Color;
            // The background is white because white leaves receivers unchanged under the
            // projector's multiply blend, so only the drawn casters darken the ground.
            this.shadowCamera.backgroundColor = Color.white;
            this.shadowCamera.cullingMask = (int)this.shadowDrawLayer;
            this.shadowCamera.orthographic = true;
            // A square aspect matches the square render texture.
            this.shadowCamera.aspect = 1f;
            this.shadowCamera.targetTexture = this.shadowMap;
            if (this.mutilMaterials)
            {
                this.shadowCamera.gameObject.AddComponent<BlurShadow>();
            }
            else
            {
                // Every caster is drawn with the flat-colour shader, which gives a single-tone
                // silhouette.
                this.shadowCamera.SetReplacementShader(this.replacementShader, null);
            }
            // The falloff variant is chosen only when a shadowTexture is supplied, and that
            // texture then fills _FalloffTex.
            Material material = (this.shadowTexture != null) ? this.FalloffProjectorMaterial : this.ProjectorMaterial;
            material.shader.hideFlags = HideFlags.HideAndDontSave;
            material.hideFlags = HideFlags.HideAndDontSave;
            material.SetTexture("_ShadowTex", this.shadowMap);
            if (this.shadowTexture != null)
            {
                material.SetTexture("_FalloffTex", this.shadowTexture);
            }
            this.shadowProjector = go.AddComponent<Projector>();
            this.shadowProjector.orthographic = true;
            // ignoreLayers is the complement of shadowLayer, so the projector lands only on
            // receiver layers.
            this.shadowProjector.ignoreLayers = ~this.shadowLayer;
            this.shadowProjector.material = material;
            if (!this.mutilMaterials)
            {
                Shader.SetGlobalColor("_ShadowLightness", new Color(this.shadowLightness, this.shadowLightness, this.shadowLightness, 0f));
            }
            // Both stay off until the first RegisterShadow call.
            this.shadowProjector.enabled = false;
            this.shadowCamera.enabled = false;
        }
        else
        {
            this.shadowActive = false;
        }
    }
    /// <summary>
    /// Runs after all Update calls, so the fit uses this frame's positions of the moving renderers.
    /// </summary>
    private void LateUpdate()
    {
        Vector3 center;
        Vector3 halfSizes;
        if (this.shadowActive && this.GetAllRendereBounds(out center, out halfSizes))
        {
            // Takes the largest of the three half-sizes so the square view covers the whole box:
            // max (6, 1.8, 3) gives 6.
            float halfSize = halfSizes.x;
            if (halfSizes.y > halfSize)
            {
                halfSize = halfSizes.y;
            }
            if (halfSizes.z > halfSize)
            {
                halfSize = halfSizes.z;
            }
            this.projectorTransform.position = center;
            if (this.areaB != null)
            {
                this.projectorTransform.rotation = this.areaB.rotation;
            }
            this.shadowCamera.orthographicSize = halfSize;
            // The camera sits at the box centre, so clipping from -halfSize to +halfSize captures the
            // whole box.
            this.shadowCamera.nearClipPlane = -halfSize;
            this.shadowCamera.farClipPlane = halfSize;
            this.shadowProjector.orthographicSize = halfSize;
            // With halfSize 6 and areaSiez 10, the projector clips from -1.08 to 8.92 along its view
            // direction.
            this.shadowProjector.nearClipPlane = -halfSize * 0.18f;
            this.shadowProjector.farClipPlane = this.shadowProjector.nearClipPlane + this.areaSiez;
        }
    }
    private void OnDisable()
    {
        this.DestroyShadow();
    }
    /// <summary>
    /// Only switches the camera and projector on; it registers no renderers.
    /// </summary>
    public void RegisterShadow()
    {
        if (this.shadowActive)
        {
            if (!this.shadowProjector.enabled)
            {
                this.shadowProjector.enabled = true;
            }
            if (!this.shadowCamera.enabled)
            {
                this.shadowCamera.enabled = true;
            }
        }
    }
    /// <summary>
    /// needClear true replaces the current set; false adds to it.
    /// </summary>
    public void RegisterShadow(Renderer[] allRenders, bool needClear)
    {
        if (this.shadowActive)
        {
            if (needClear)
            {
                this.shadowRenderers.Clear();
            }
            this.RegisterShadow();
            for (int i = 0; i < allRenders.Length; i++)
            {
                // Accepts a renderer only if it is non-null, its layer bit is in shadowDrawLayer
                // (layer 9 tests bit 512), and it is not already listed, because the camera draws
                // nothing else.
                if (((allRenders[i] != null) && (((1 << (allRenders[i].gameObject.layer & 0x1f)) & this.shadowDrawLayer.value) != 0)) && !this.shadowRenderers.Contains(allRenders[i]))
                {
                    this.shadowRenderers.Add(allRenders[i]);
                }
            }
        }
    }
    /// <summary>
    /// Stops the shadow and forgets every renderer; the next RegisterShadow call turns it on again.
    /// </summary>
    public void RemoveShadow()
    {
        if (this.shadowActive)
        {
            this.shadowProjector.enabled = false;
            this.shadowCamera.enabled = false;
            base.transform.DetachChildren();
            this.shadowRenderers.Clear();
        }
    }
    /// <summary>
    /// Removes only the given renderers, and runs even when the shadow is inactive. The camera and
    /// projector stay enabled; if the list ends up empty, LateUpdate leaves them where they last
    /// were.
    /// </summary>
    public void RemoveShadow(Renderer[] allRenders)
    {
        if (allRenders != null)
        {
            int length = allRenders.Length;
            for (int i = 0; i < length; i++)
            {
                if (this.shadowRenderers.Contains(allRenders[i]))
                {
                    this.shadowRenderers.Remove(allRenders[i]);
                }
            }
        }
    }

    /// <summary>
    /// Builds the flat-colour material on first use and caches it; only its shader is used, as the
    /// camera's replacement shader.
    /// </summary>
    private Material ShadowMaterial
    {
        get
        {
            if (this.shadowMaterial == null)
            {
                this.shadowMaterial = new Material(shaderText);
                this.shadowMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
                this.shadowMaterial.hideFlags = HideFlags.HideAndDontSave;
            }
            return this.shadowMaterial;
        }
    }

    /// <summary>
    /// Projector material with falloff, built on first use and cached.
    /// </summary>
    private Material FalloffProjectorMaterial
    {
        get
        {
            if (this.falloffProjectorMaterial == null)
            {
                this.falloffProjectorMaterial = new Material(shaderText1);
                this.falloffProjectorMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
                this.falloffProjectorMaterial.hideFlags = HideFlags.HideAndDontSave;
            }
            return this.falloffProjectorMaterial;
        }
    }

    /// <summary>
    /// Projector material without falloff, built on first use and cached.
    /// </summary>
    private Material ProjectorMaterial
    {
        get
        {
            if (this.projectorMaterial == null)
            {
                this.projectorMaterial = new Material(shaderText2);
                this.projectorMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
                this.projectorMaterial.hideFlags = HideFlags.HideAndDontSave;
            }
            return this.projectorMaterial;
        }
    }

}
