/*
 * Builds, once per run, the shared material pools that the scattered environment pieces draw from.
 * The first Awake loads every texture in the cloud and watermark folders. It makes one
 * Custom/Farfrom material per cloud texture and two per watermark texture (one Custom/Farfrom, one
 * Custom/Landground), and tints them all half-transparent black. It then signals
 * GameSystem.InitializeStep and removes this component, while its object persists across scene
 * loads. The static getters return a random entry and rely on that Awake having run.
 */
using UnityEngine;

public class EnvironmentController : MonoBehaviour
{
    Texture[] cloudTexture01;
    public static Material[] cloudMaterial01;

    Texture[] watermarkTexture;
    public static Material[] watermarkMaterial;

    public static Material[] landgroundMaterial;

    Shader shader01;
    Shader shader02;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // The static arrays outlive scene loads, so later instances skip both the build and
        // InitializeStep.
        if (cloudMaterial01 == null)
        {
            Color color = new Color(0, 0, 0, 0.5f);
            shader01 = Shader.Find("Custom/Farfrom");
            shader02 = Shader.Find("Custom/Landground");

            cloudTexture01 = Resources.LoadAll<Texture>("Texture/Clouds/Clouds01");
            cloudMaterial01 = new Material[cloudTexture01.Length];
            for (int i = 0; i < cloudTexture01.Length; i++)
            {
                cloudMaterial01[i] = new Material(shader01);
                cloudMaterial01[i].mainTexture = cloudTexture01[i];
                cloudMaterial01[i].color = color;
            }

            watermarkTexture = Resources.LoadAll<Texture>("Texture/Watermarks");
            watermarkMaterial = new Material[watermarkTexture.Length];
            landgroundMaterial = new Material[watermarkTexture.Length];
            for (int i = 0; i < watermarkTexture.Length; i++)
            {
                watermarkMaterial[i] = new Material(shader01);
                watermarkMaterial[i].mainTexture = watermarkTexture[i];
                watermarkMaterial[i].color = color;

                landgroundMaterial[i] = new Material(shader02);
                landgroundMaterial[i].mainTexture = watermarkTexture[i];
                landgroundMaterial[i].color = color;
            }

            GameSystem.InitializeStep();
            Destroy(this);
        }
    }

    public static Material GetCloud01()
    {
        // The int overload of Random.Range excludes its upper bound, so every index can be picked;
        // an empty pool makes the lookup throw.
        return cloudMaterial01[Random.Range(0, cloudMaterial01.Length)];
    }

    public static Material GetWatermark()
    {
        return watermarkMaterial[Random.Range(0, watermarkMaterial.Length)];
    }

    public static Material GetLandground()
    {
        // Sized by the watermark pool, which always has the same length as the landground pool
        // because both are built from the same textures.
        return landgroundMaterial[Random.Range(0, watermarkMaterial.Length)];
    }


}
