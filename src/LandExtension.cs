/*
 * Tiles the ground layer and merges it into meshes that share a texture atlas. Extension must be
 * called to store the spacing, colour and atlas settings before Start runs. Start clones this
 * object into a staggered grid of twelve columns under itself. MeshCombine then merges every child
 * mesh into new sibling objects, with one atlas material per shader, and destroys this object
 * together with all the copies.
 */
using UnityEngine;
using System.Collections.Generic;

public class LandExtension : MonoBehaviour
{

    float distance;
    Color color;
    TextureAtlasInfo textureAtlasProperties;

    public void Extension(float d, Color c, TextureAtlasInfo t)
    {
        distance = d;
        color = c;
        textureAtlasProperties = t;
    }

    public void Start()
    {
        // Grid origin in world space: with distance 400, x starts at -1900 and y at -2000.
        Vector2 startPos = new Vector2(-5 * distance + 0.25f * distance, -5 * distance);
        Quaternion quaternion = Quaternion.identity;
        GameObject go = this.gameObject;

        int rand = 10;

        // i runs from 0 to 11, giving twelve columns; j runs from 0 to rand inclusive, giving 11
        // copies in even columns and 10 in odd ones.
        for (int i = 0; i <= 11.547344f; i++)
        {
            for (int j = 0; j <= rand; j++)
            {
                // The int overload of Random.Range gives whole degrees from 0 to 359.
                quaternion.eulerAngles = new Vector3(0, Random.Range(0, 360), 0);
                // After the first copy, each copy is cloned from the previous copy rather than
                // from this object, and carries that copy's mesh children.
                go = Object.Instantiate(go, new Vector3(startPos.x, 0, startPos.y), quaternion) as GameObject;
                go.name = "Landground";
                // A copy inherits this component; removing it leaves the copy with only its
                // meshes.
                if (go.GetComponent<LandExtension>())
                {
                    Destroy(go.GetComponent<LandExtension>());
                }

                go.transform.parent = transform;


                startPos.y += distance;
            }

            // Columns are 0.866 times the spacing apart (about sin 60 degrees), and every other
            // column is shifted by half a row, which gives a hexagonal layout.
            startPos.x += 0.866f * distance;
            startPos.y = -5 * distance;
            if (i % 2 == 0)
            {
                startPos.y += 0.5f * distance;
                rand = 9;
            }
            else
            {
                rand = 10;
            }
        }
        MeshCombine();
    }

    //合并子物体网格
    void MeshCombine()
    {
        MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
        // worldToLocal times each child's localToWorld puts every child mesh into this object's
        // local space.
        Matrix4x4 myTransform = transform.worldToLocalMatrix;
        // Keyed by shader name and then by material; each shader group is packed into one atlas.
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
                    // A material index beyond the mesh's submeshes falls back to the last submesh.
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
            // A group for which no atlas rects come back produces no merged object.
            if (rects != null)
            {
                List<MeshCombineUtility.MeshInstance> combineInstanceArray = new List<MeshCombineUtility.MeshInstance>();
                foreach (KeyValuePair<Material, List<MeshCombineUtility.MeshInstance>> materialKvp in kvp.Value)
                {
                    // The cell is looked up by main texture name; if nothing matches, the first
                    // cell is used.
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
                        // The filter's mesh and its uv array are both copies, so the edited array
                        // must be assigned back. Each UV is mapped into the cell: for a cell at
                        // (0.25, 0.5) sized 0.25 by 0.5, (0.5, 1) becomes (0.375, 1).
                        Vector2[] uva = materialKvp.Value[i].mesh.uv;
                        for (int j = 0; j < uva.Length; j++)
                        {
                            uva[j].x = currentPosition.position.x + uva[j].x * currentPosition.position.width;
                            uva[j].y = currentPosition.position.y + uva[j].y * currentPosition.position.height;
                        }
                        materialKvp.Value[i].mesh.uv = uva;

                        // The two extra UV channels get the same cell mapping.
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

                // All merged pieces share this atlas material, tinted with the stored colour.
                Material m1 = target;
                m1.color = color;
                Mesh[] notTransformed2 = MeshCombineUtility.Combine(combineInstanceArray.ToArray());
                for (int j = 0; j < notTransformed2.Length; j++)
                {
                    // New pieces sit beside this object under its parent and copy its name, tag
                    // and layer; unlike in EnvironmentCombine, they get no motion component.
                    GameObject go = new GameObject(name);
                    go.transform.parent = transform.parent;
                    go.tag = gameObject.tag;
                    go.layer = gameObject.layer;
                    MeshFilter filter = go.AddComponent<MeshFilter>();
                    go.AddComponent<MeshRenderer>();
                    go.renderer.sharedMaterial = m1;

                    filter.mesh = notTransformed2[j];
                }
            }
        }

        // Destroying this object also removes every grid copy, leaving only the merged pieces.
        Destroy(gameObject);
    }

}
