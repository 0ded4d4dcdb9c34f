// Replaces the TextureCombineUtility script: packs materials' main textures in rows into one atlas material.
using UnityEngine;

public static class TextureCombineUtility
{
	public class TexturePosition
	{
		public Texture[] textures;
		public Rect position;
	}

	// Textures go left to right in rows as wide as the widest texture or the square root of the
	// total area; rects is null and nothing is made when a material has no texture.
	public static Material combine(Material[] materials, out TexturePosition[] rects, TextureAtlasInfo info)
	{
		rects = null;
		int area = 0, width = 0;
		foreach (Material m in materials) {
			if (m.mainTexture == null) return null;
			area += m.mainTexture.width * m.mainTexture.height;
			width = System.Math.Max(width, m.mainTexture.width);
		}
		width = System.Math.Max(width, (int)System.Math.Ceiling(System.Math.Sqrt(area)));

		Rect[] places = new Rect[materials.Length];
		int x = 0, y = 0, rowHeight = 0;
		for (int i = 0; i < materials.Length; i++) {
			Texture t = materials[i].mainTexture;
			if (x + t.width > width) {
				x = 0;
				y += rowHeight;
				rowHeight = 0;
			}
			places[i] = new Rect(x, y, t.width, t.height);
			x += t.width;
			rowHeight = System.Math.Max(rowHeight, t.height);
		}
		int height = y + rowHeight;

		rects = new TexturePosition[materials.Length];
		for (int i = 0; i < materials.Length; i++) {
			rects[i] = new TexturePosition();
			rects[i].textures = new Texture[] { materials[i].mainTexture };
			Rect p = places[i];
			rects[i].position = new Rect(p.x / width, p.y / height, p.width / width, p.height / height);
		}
		Material atlas = new Material(materials[0].shader);
		atlas.mainTexture = new Texture2D(width, height);
		return atlas;
	}
}
