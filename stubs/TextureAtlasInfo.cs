// Replaces the TextureAtlasInfo settings class: TextureCombineUtility.combine reads none, so it holds none.
[System.Serializable]
public class TextureAtlasInfo
{
}
