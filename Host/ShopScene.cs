using UnityEngine;
using static Host.Designer;

namespace Host
{
	/// <summary>The "ShopSkins" scene: the UI root with ShopSkinsUIManager, its labels and buttons, and the scrolling grid of skin cells.</summary>
	public static class ShopScene
	{
		const float CellWidth = 300f;

		public static void Build()
		{
			var root = Node<UIRoot>("UI Root");
			var t = root.transform;
			var uiCamera = Node<Camera>("UICamera", t);
			uiCamera.orthographic = true;
			uiCamera.orthographicSize = 1f;
			var shop = root.gameObject.AddComponent<ShopSkinsUIManager>();

			var skinName = Label("SkinName", t, "", 0f, 250f);
			var counter = Label("SkinsCounter", t, "", 500f, 300f);
			var equip = Button("EquipButton", t, shop, "OnEquipButtonClick", 0f, -250f);
			var buy = Button("BuyButton", t, shop, "OnBuyButtonClick", 0f, -250f);
			var back = Button("BackButton", t, shop, "OnBackButtonClick", -500f, 300f);
			equip.GetComponentInChildren<UILabel>().text = "Equip";
			buy.GetComponentInChildren<UILabel>().text = "Buy";
			var backLabel = back.GetComponentInChildren<UILabel>();
			backLabel.text = "Back";

			// The cells scroll sideways under a clipping panel; the selected one sits in the middle.
			var scroll = Node<UIPanel>("SkinsScrollView", t).gameObject.AddComponent<UIScrollView>();
			scroll.panel.clipping = UIDrawCall.Clipping.SoftClip;
			scroll.panel.clipRange = new Vector4(0f, 0f, Screen.width, 400f);
			var grid = Node<UIGridExt>("SkinsGrid", scroll.transform);
			grid.cellWidth = CellWidth;
			grid.arrangement = UIGrid.Arrangement.Horizontal;

			// The template cell: a click on it selects its skin; the skin model is put under the model parent.
			var cellButton = Button("SkinCell", grid.transform, null, null);
			var cell = cellButton.gameObject.AddComponent<ShopSkinModelCellUIManager>();
			cellButton.onClick.Add(new EventDelegate(cell, "OnSkinClick"));
			var modelGroup = Node("ModelGroup", cell.transform);
			cell.Set("modelGroupTransform", modelGroup.transform)
				.Set("modelParentTransform", Node("ModelParent", modelGroup.transform).transform);

			shop.Set("grayscaleShader", new Shader { name = "Grayscale" })
				.Set("coloredShader", new Shader { name = "Colored" })
				.Set("skinNameUILabel", skinName)
				.Set("skinsCounterUILabel", counter)
				.Set("equipSkinUIButton", equip)
				.Set("buySkinUIButton", buy)
				.Set("skinsUIGridExt", grid)
				.Set("backButton", back)
				.Set("backLabel", backLabel)
				.Set("skinsUIScrollView", scroll)
				.Set("leftSpaceScrollViewUISprite", Space("LeftSpace", t, -CellWidth * 0.5f, out var leftAnchor))
				.Set("leftSpaceScrollViewUIAnchor2D", leftAnchor)
				.Set("rightSpaceScrollViewUISprite", Space("RightSpace", t, CellWidth * 0.5f, out var rightAnchor))
				.Set("rightSpaceScrollViewUIAnchor2D", rightAnchor);
		}

		/// <summary>A shade beside the middle cell, kept by its anchor at the cell's edge across the screen's width.</summary>
		static UISprite Space(string name, Transform parent, float edge, out UIAnchor2D anchor)
		{
			var sprite = Sprite(name, parent, "shadow");
			anchor = sprite.gameObject.AddComponent<UIAnchor2D>();
			anchor.anchorY = false;
			anchor.pixelOffset = new Vector2(edge, 0f);
			return sprite;
		}
	}
}
