/*
 * Helpers that fill NGUI labels, buttons, textures and item grids from data, tolerating null
 * widgets. Each hides its widget when the data is empty and shows it otherwise. Texture setup
 * assigns the atlas material and a UV rect. The grid helper resizes its cells to match the number
 * of rects by cloning the first cell or removing extras, then fills every cell. A label's text can
 * also be swapped with a shrink-then-grow scale tween.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Extensions
{
	public static class WidgetsInitializationExtensions
	{
		// init label
		public static void InitializeLabelWithTextSafely(this UILabel label, string text)
		{
			if(string.IsNullOrEmpty(text))
			{
				if(label != null)
				{
					label.text = string.Empty;
					NGUITools.SetActive(label.gameObject, false);
				}
			}
			else if(label != null)
			{
				NGUITools.SetActive(label.gameObject, true);
				label.text = text;
			}
		}
		
		// init single texture
		public static void InitializeTextureWithRectAndAtlasSafely(
			UITexture texture, Texture2DAtlas atlas, Rect uv, bool scaleToFit = true)
		{
			// Precedence groups this as (no atlas while a texture exists) OR zero width OR zero
			// height, so an empty rect hides the texture even when an atlas is given.
			if(atlas == null && texture != null || uv.size.x == 0 || uv.size.y == 0)
			{
				if(texture != null)
				{
					NGUITools.SetActive(texture.gameObject, false);
				}
			}
			else if(texture != null)
			{
				NGUITools.SetActive(texture.gameObject, true);
				
				texture.material = null;
				texture.mainTexture = null;
				
				texture.material = atlas.AtlasMaterial;
				texture.uvRect = uv;
				
				if(scaleToFit)
				{
					texture.ScaleToFit();
				}
			}
		}
		
		// init grid
		public static void InitializeGridWithAtlasAndRectsSafely(
			UIGridExt grid_, Texture2DAtlas atlas_, List<Rect> uvs_, Rect bgUv_)
		{
			// A null list is treated as empty, which hides the grid below.
			if(uvs_ == null)
			{
				uvs_ = new List<Rect>();
			}
			
			var count = uvs_.Count;
			// When grid_ is null, neither branch runs and the call does nothing.
			if(count == 0 && grid_ != null)
			{
				NGUITools.SetActive(grid_.gameObject, false);
				return;
			}
			else if(grid_ != null)
			{
				NGUITools.SetActive(grid_.gameObject, true);
				grid_.hideInactive = false;
				
				var cells = grid_.GetSortedCells();
				
				// With no existing cell there is nothing to clone, so the grid is only activated
				// and left unfilled.
				if(cells.Count > 0)
				{
					// Grow by cloning the first sorted cell: 2 cells and 5 rects adds 3 clones.
					for(int i = cells.Count; i < count; i++)
					{
						grid_.AddCell(cells[0], true);
					}
				
					// Shrink using the list read before growing: 5 cells and 2 rects removes the
					// cells at indexes 2 to 4.
					for(int i = count; i < cells.Count; i++)
					{
						grid_.RemoveCell(cells[i]);
					}
					
					// Re-read so the indexes match the cell set after adding or removing.
					cells = grid_.GetSortedCells();
					for(int i = 0; i < count; i++)
					{
						var cellGameObject = cells[i];
						NGUITools.SetActive(cellGameObject, true);
					
						var cell = cellGameObject.GetComponent<UICountableItemCell>();
						if(cell != null)
						{
							if(atlas_ != null && i < uvs_.Count && cell.iconTexture != null)
							{
								NGUITools.SetActive(cell.iconTexture.gameObject, true);
								cell.iconTexture.mainTexture = null;
								cell.iconTexture.material = atlas_.AtlasMaterial;
								cell.iconTexture.uvRect = uvs_[i];
								cell.iconTexture.ScaleToFit();
							}
							else if(cell.iconTexture != null)
							{
								NGUITools.SetActive(cell.iconTexture.gameObject, false);
							}
							
							// The background is shown only with an atlas, a background widget and
							// a bgUv_ of nonzero size; otherwise it is hidden.
							if(atlas_ != null && cell.backgroundTexture != null && bgUv_.width != 0 && bgUv_.height != 0)
							{
								NGUITools.SetActive(cell.backgroundTexture.gameObject, true);
								cell.backgroundTexture.mainTexture = null;
								cell.backgroundTexture.material = atlas_.AtlasMaterial;
								cell.backgroundTexture.uvRect = bgUv_;
								cell.backgroundTexture.ScaleToFit();	
							}
							else if(cell.backgroundTexture != null)
							{
								NGUITools.SetActive(cell.backgroundTexture.gameObject, false);
							}
							
							if(cell.countLabel != null)
							{
								// The count label is always hidden, since this helper is given no
								// counts.
								NGUITools.SetActive(cell.countLabel.gameObject, false);
							}
						}
					}
				}
			}
		}
		
		public static void InitializeButtonWithTextSafely(
			this UIButton button, string text)
		{
			if(string.IsNullOrEmpty(text))
			{
				if(button != null)
				{
					// Only the first UILabel found, inactive children included, takes the text.
					var labels = button.GetComponentsInChildren<UILabel>(true);
					if(labels.Length > 0)
					{
						labels[0].text = string.Empty;
					}
					
					NGUITools.SetActive(button.gameObject, false);
				}
			}
			else if(button != null)
			{
				NGUITools.SetActive(button.gameObject, true);
				var labels = button.GetComponentsInChildren<UILabel>(true);
				if(labels.Length > 0)
				{
					labels[0].text = text;
				}
			}
		}
		
		public static void RefreshLabelTextAnimated(UILabel label, 
			float hideDelay, float hideDuration,
			float showDelay, float showDuration,
			string newText)
		{
			// Both scales get z = 1, so the tween shrinks only x and y; the hidden scale is (0, 0,
			// 1).
			var visibleScale = label.transform.localScale;
			var hiddenScale  = Vector3.zero;
			visibleScale.z = hiddenScale.z = 1f;
			
			var scaleHide = UITweener.Begin<TweenScale>(label.gameObject, hideDuration);
			scaleHide.delay = hideDelay;
			scaleHide.from = visibleScale;
			scaleHide.to = hiddenScale;
			scaleHide.method = UITweener.Method.EaseIn;
			
			EventDelegate.Set(scaleHide.onFinished, 
				delegate()
				{
					// Runs once the hide tween ends. The new text and MakePixelPerfect can change
					// the label's scale, so the visible target is re-read before the label is
					// reset to hidden.
					NGUITools.SetActive(label.gameObject, true);
					label.text = newText;
					label.MakePixelPerfect();
	
					visibleScale = label.transform.localScale;
					label.transform.localScale = hiddenScale;
			
					var scaleShow = UITweener.Begin<TweenScale>(label.gameObject, showDuration);
					scaleShow.delay = showDelay;
					scaleShow.from = hiddenScale;
					scaleShow.to = visibleScale;
					scaleShow.method = UITweener.Method.BounceIn;
					// Begin can hand back the same TweenScale used for hiding, whose onFinished
					// still holds this callback; clearing it stops the show tween from restarting
					// the cycle.
					scaleShow.onFinished.Clear();
			
					scaleShow.Sample(0, showDelay == 0 && showDuration == 0);
				});
			
			// Puts the label at the tween's start at once; the flag is true only when both delay
			// and duration are zero.
			scaleHide.Sample(0, hideDelay == 0 && hideDuration == 0);	
		}
	}
}
