/*
 * Point an NGUI UITexture at a region of a shared material. The material is swapped only when it
 * differs, and mainTexture is cleared before the swap. The atlas variant hides the widget when no
 * atlas or image name is given, while the material variant does nothing for a null material.
 */
using UnityEngine;

namespace Extensions
{
	public static class UITextureExtensions
	{
		public static void SetAtlasWithUVRectName(this UITexture texture, Texture2DAtlas atlas, string imageName)
		{
			if(string.IsNullOrEmpty(imageName) || atlas == null)
			{
				NGUITools.SetActive(texture.gameObject, false);
				return;
			}
			
			NGUITools.SetActive(texture.gameObject, true);
			
			if(atlas.AtlasMaterial != texture.material)
			{
				texture.mainTexture = null;
				texture.material = atlas.AtlasMaterial;
			}
			
			texture.uvRect = atlas.GetRect(imageName);
		}
		
		public static void SetMaterialWithUVRect(this UITexture texture, Material material, Rect uvrect)
		{
			if(material == null)
			{
				return;
			}
			
			if(material != texture.material)
			{
				texture.mainTexture = null;
				texture.material = material;
			}
			
			texture.uvRect = uvrect;
		}
	}
}
