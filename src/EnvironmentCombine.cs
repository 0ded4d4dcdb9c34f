/*
 * Builds a sky or ground layer out of scattered meshes. Awake loads one prefab from Resources,
 * instantiates it num times, and lets RandomFarfrom or RandomLandground place each copy. It gives
 * the copy's first child a random material from EnvironmentController, whose static arrays must
 * already be filled, tints it with the main colour, moves that child under this object and
 * discards the wrapper. Start then adds FarfromMove to spin the sky layer or LandExtension to tile
 * the ground layer, and removes this component. MeshCombine merges the child meshes into objects
 * that share a texture atlas, then destroys this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnvironmentCombine : MonoBehaviour
{

    /// <summary>
    /// Farfrom selects the sky branch in both Awake and AddRot. In Awake every other value takes
    /// the ground branch, while AddRot adds nothing for values other than these two.
    /// </summary>
    public EnvironmentType environmentType;
    public FarfromType farfromeType;
    public TextureAtlasInfo textureAtlasProperties;

    public int num = 100;
    /// <summary>
    /// distance and scale are passed to the placement scripts; distance also goes to LandExtension
    /// as the tile spacing.
    /// </summary>
    public float scale = 200;
    public float distance = 400;
    /// <summary>
    /// Only the alpha survives Awake; red, green and blue are replaced by ColorManager.mainColour.
    /// </summary>
    public Color color = new Color(.5f, .5f, .5f, 0.5f);

    public float rotSpeed = 1;

    /// <summary>
    /// Height range passed to RandomFarfrom, which divides it by 90 to set the pitch of each sky
    /// piece.
    /// </summary>
    public float minHeight = 5;
    public float maxHeight = 85;

    void Awake()
    {
        color.r = ColorManager.mainColour.r;
        color.g = ColorManager.mainColour.g;
        color.b = ColorManager.mainColour.b;

        GameObject instance;
        if (environmentType == EnvironmentType.Farfrom)
        {

            GameObject go = Resources.Load("Environment/Farfrom") as GameObject;

            for (int i = 0; i < num; i++)
            {
                instance = Instantiate(go) as GameObject;
                instance.GetComponent<RandomFarfrom>().Initialize(distance, scale,minHeight,maxHeight,farfromeType);

                if (farfromeType == FarfromType.Watermark)
                {
                    // Watermark pieces draw from the watermark pool, every other sky type from the
                    // cloud pool.
                    instance.transform.GetChild(0).renderer.material = EnvironmentController.GetWatermark();
                }
                else
                {
                    instance.transform.GetChild(0).renderer.material = EnvironmentController.GetCloud01();
                }
                instance.transform.GetChild(0).renderer.material.color = color;

                // Setting the parent keeps the child's world pose, so the random rotation put on
                // the wrapper survives. The now-empty wrapper is destroyed at the end of the
                // frame.
                instance.transform.GetChild(0).parent = transform;
                Destroy(instance);
            }
        }
        else
        {

            GameObject go = Resources.Load("Environment/Landground") as GameObject;

            for (int i = 0; i < num; i++)
            {
                instance = Instantiate(go) as GameObject;
                instance.GetComponent<RandomLandground>().Initialize(distance, scale);

                instance.transform.GetChild(0).renderer.material = EnvironmentController.GetLandground();
                instance.transform.GetChild(0).renderer.material.color = color;

                instance.transform.GetChild(0).parent = transform;
                Destroy(instance);
            }

        }

    }

    void Start()
    {

        AddRot();
    }

    void AddRot()
    {
        // The sky layer spins as one piece because FarfromMove rotates this parent. The ground
        // layer is handed to LandExtension, which copies this object into a grid.
        if (environmentType == EnvironmentType.Farfrom)
        {
            gameObject.AddComponent<FarfromMove>().SetRotate(rotSpeed);
        }
        else if (environmentType == EnvironmentType.Landground)
        {
            gameObject.AddComponent<LandExtension>().Extension(distance, color,textureAtlasProperties);
        }

        Destroy(this);
    }

    //合并子物体网格
    void MeshCombine()
    {
        MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
        // Multiplying this inverse by each child's localToWorld expresses every child mesh in this
        // object's local space.
        Matrix4x4 myTransform = transform.worldToLocalMatrix;
        // Instances are grouped by shader name and then by material; each shader group becomes one
        // atlas and one material.
        Dictionary<string, Dictionary<Material, List<MeshCombineUtility.MeshInstance>>> combines = new Dictionary<string, Dictionary<Material, List<MeshCombineUtility.MeshInstance>>>();
        for (int i = 0; i < filters.Length; i++)
        {
            Renderer curRenderer = filters[i].renderer;
            MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance();
            instance.mesh = filters[i].mesh;

            if (curRenderer != null && curRenderer.enabled && instance.mesh != null)
            {
                instance.transform = myTransform * filters[i].transform.localToWorldMatrix;

                Material[] materials = curRenderer.sharedMaterials;
                for (int m = 0; m < materials.Length; m++)
                {
                    // A material index past the mesh's submesh count reuses the last submesh.
                    instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
                    if (!combines.ContainsKey(materials[m].shader.ToString()))
                    {
                        combines.Add(materials[m].shader.ToString(), new Dictionary<Material, List<MeshCombineUtility.MeshInstance>>());
                    }

                    if (!combines[materials[m].shader.ToString()].ContainsKey(materials[m]))
                    {
                        combines[materials[m].shader.ToString()].Add(materials[m], new List<MeshCombineUtility.MeshInstance>());
                    }

                    combines[materials[m].shader.ToString()][materials[m]].Add(instance);
                }
            }
        }
        foreach (KeyValuePair<string, Dictionary<Material, List<MeshCombineUtility.MeshInstance>>> kvp in combines)
        {
            Material[] materialArray = new Material[kvp.Value.Keys.Count];
            int num = 0;
            foreach (KeyValuePair<Material, List<MeshCombineUtility.MeshInstance>> materialKvp in kvp.Value)
            {
                materialArray[num] = materialKvp.Key;
                num++;
            }

            TextureCombineUtility.TexturePosition[] rects;
            Material target = TextureCombineUtility.combine(materialArray, out rects, textureAtlasProperties);
            // When rects comes back null the group is skipped, so no merged object is made for it.
            if (rects != null)
            {
                List<MeshCombineUtility.MeshInstance> combineInstanceArray = new List<MeshCombineUtility.MeshInstance>();
                foreach (KeyValuePair<Material, List<MeshCombineUtility.MeshInstance>> materialKvp in kvp.Value)
                {
                    // The atlas cell is found by matching the material's main texture name; if
                    // nothing matches, the first cell is used.
                    TextureCombineUtility.TexturePosition currentPosition = rects[0];
                    for (int i = 0; i < rects.Length; i++)
                    {
                        if (materialKvp.Key.mainTexture.name == rects[i].textures[0].name)
                        {
                            currentPosition = rects[i];
                            break;
                        }
                    }

                    for (int i = 0; i < materialKvp.Value.Count; i++)
                    {
                        // MeshFilter.mesh is a per-filter copy and Mesh.uv returns a copy of the
                        // array, so the edited array is written back. Each coordinate is squeezed
                        // into the cell: a cell at (0.5, 0) sized 0.5 by 0.5 maps (1, 1) to (1,
                        // 0.5).
                        Vector2[] uva = materialKvp.Value[i].mesh.uv;
                        for (int j = 0; j < uva.Length; j++)
                        {
                            uva[j].x = currentPosition.position.x + uva[j].x * currentPosition.position.width;
                            uva[j].y = currentPosition.position.y + uva[j].y * currentPosition.position.height;
                        }
                        materialKvp.Value[i].mesh.uv = uva;

                        // The secondary UV channels get the same cell mapping.
                        uva = materialKvp.Value[i].mesh.uv1;
                        for (int j = 0; j < uva.Length; j++)
                        {
                            uva[j].x = currentPosition.position.x + uva[j].x * currentPosition.position.width;
                            uva[j].y = currentPosition.position.y + uva[j].y * currentPosition.position.height;
                        }
                        materialKvp.Value[i].mesh.uv1 = uva;

                        uva = materialKvp.Value[i].mesh.uv2;
                        for (int j = 0; j < uva.Length; j++)
                        {
                            uva[j].x = currentPosition.position.x + uva[j].x * currentPosition.position.width;
                            uva[j].y = currentPosition.position.y + uva[j].y * currentPosition.position.height;
                        }
                        materialKvp.Value[i].mesh.uv2 = uva;
                        combineInstanceArray.Add(materialKvp.Value[i]);
                    }
                }

                // The atlas material is tinted with this layer's colour and shared by all merged
                // pieces.
                Material m1 = target;
                m1.color = color;
                Mesh[] notTransformed2 = MeshCombineUtility.Combine(combineInstanceArray.ToArray());
                for (int j = 0; j < notTransformed2.Length; j++)
                {
                    // Each merged mesh gets a sibling of this object with the same name, tag and
                    // layer, plus the motion component this layer type needs.
                    GameObject go = new GameObject(name);
                    go.transform.parent = transform.parent;
                    go.tag = gameObject.tag;
                    go.layer = gameObject.layer;
                    MeshFilter filter = go.AddComponent<MeshFilter>();
                    go.AddComponent<MeshRenderer>();
                    go.renderer.sharedMaterial = m1;
                    if (environmentType == EnvironmentType.Farfrom)
                    {
                        go.AddComponent<FarfromMove>().SetRotate(rotSpeed);
                    }
                    else if (environmentType == EnvironmentType.Landground)
                    {
                        go.AddComponent<LandExtension>().Extension(distance, color,textureAtlasProperties);
                    }

                    filter.mesh = notTransformed2[j];
                }
            }
        }

        // Destroying this object also removes all original children, so only the merged siblings
        // remain.
        Destroy(gameObject);
    }
}
