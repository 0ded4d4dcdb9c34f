/*
 * Loads plant and role textures from Resources under Texture/ on the first Awake before
 * GameSystem.alreadyInitialized is set. It publishes them in the static plant and role fields,
 * then calls GameSystem.InitializeStep. Static lookups return a role texture by category name and
 * index, or a random plant variant by a chain of category names.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextureManager : MonoBehaviour
{
    [System.Serializable]
    public class PlantType
    {
        public Tree bamboo;
    }
    [System.Serializable]
    public class Tree
    {
        public Texture[] trunk;
        public Leaf leaf;
    }
    [System.Serializable]
    public class Leaf
    {
        public Texture[] r512;
        public Texture[] r1024;
        public Texture[] r2048;
    }

    [System.Serializable]
    public class RoleType
    {
        public Texture[] hat;
        public Texture[] cloth;
        public Texture[] shoulderCoat;
    }

    public PlantType plantTexture = new PlantType();
    public RoleType roleTexture = new RoleType();

    public static PlantType plant = new PlantType();
    public static RoleType role = new RoleType();

    private static Dictionary<string, int> indexTable;
    private static Dictionary<string, int> textureIndex;

    void Awake()
    {
        // Runs only before initialization; later instances leave the static fields pointing at the
        // first load.
        if (!GameSystem.alreadyInitialized)
        {
            LoadTextureResouces();
            plant = plantTexture;
            role = roleTexture;
            GameSystem.InitializeStep();
        }
    }

    private void LoadTextureResouces()
    {
        // Writes into nested objects, so bamboo and its leaf must already be non-null; new
        // PlantType() by itself leaves bamboo null.
        plantTexture.bamboo.trunk = Load(@"Plant/Bamboo/Trunk");
        plantTexture.bamboo.leaf.r512 = Load(@"Plant/Bamboo/Leaf/512");
        plantTexture.bamboo.leaf.r1024 = Load(@"Plant/Bamboo/Leaf/1024");
        plantTexture.bamboo.leaf.r2048 = Load(@"Plant/Bamboo/Leaf/2048");

        roleTexture.hat = Load(@"Role/Hat");
        roleTexture.cloth = Load(@"Role/Cloth");
        roleTexture.shoulderCoat = Load(@"Role/Shoulder");
    }

    private Texture[] Load(string path)
    {
        // Paths resolve inside a Resources folder; Plant/Bamboo/Trunk loads every texture under
        // Texture/Plant/Bamboo/Trunk.
        return Resources.LoadAll<Texture>(@"Texture/" + path);
    }

    /// <summary>
    /// An unknown category gives null; an index outside the loaded array throws.
    /// </summary>
    public static Texture GetRoleTexture(string class2, int num)
    {
        switch (class2)
        {
            case "Hat":
                return role.hat[num];
            case "Cloth":
                return role.cloth[num];
            case "Shoulder":
                return role.shoulderCoat[num];
            default:
                return null;
        }
    }

    /// <summary>
    /// Only the Plant/Bamboo branch exists. GetTexture("Plant", "Bamboo", "Leaf", "Leaf1024")
    /// returns a random texture from r1024, and any other combination returns null.
    /// </summary>
    public static Texture GetTexture(string class1, string class2 = null, string class3 = null, string class4 = null)
    {
        if (class1 == "Plant")
        {
            Tree classx = new Tree();
            if (class2 == "Bamboo")
            {
                classx = plant.bamboo;
            }
            else
            {
                return null;
            }

            if (class3 == "Trunk")
            {
                return RandomTexture(classx.trunk);
            }
            else if (class3 == "Leaf")
            {
                switch (class4)
                {
                    case "Leaf512":
                        return RandomTexture(classx.leaf.r512);
                    case "Leaf1024":
                        return RandomTexture(classx.leaf.r1024);
                    case "Leaf2048":
                        return RandomTexture(classx.leaf.r2048);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Random.Range with int bounds excludes the maximum, so the index runs from 0 to Length-1; an
    /// empty array gives null.
    /// </summary>
    private static Texture RandomTexture(Texture[] texture)
    {
        if (texture.Length > 0)
        {
            return texture[Random.Range(0, texture.Length)];
        }
        return null;
    }
}
