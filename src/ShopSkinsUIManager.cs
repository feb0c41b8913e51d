/*
 * Runs a skin shop screen: it fills a scrolling grid with one cell per skin in PlayerData and
 * keeps three maps between skin id, cell and cell index. The selected skin is enlarged, named and,
 * when owned, spun; each fixed update a coroutine selects the cell nearest world x zero, so
 * scrolling changes the selection, and clicking a cell jumps to it. Equip and buy buttons follow
 * ownership, and a buy starts an in-app purchase that freezes selection until it completes, is
 * canceled or fails. A skin change from PlayerData and the back button both call LoadGameScene.
 */
using UnityEngine;
using Extensions;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ShopSkinsUIManager : UIController
{
	#region Inspector variables
	/// <summary>
	/// Put on every renderer of a cell by SetupSkinShader: colored for owned skins, grayscale for
	/// all others.
	/// </summary>
	[SerializeField]
	protected	Shader							grayscaleShader	=	null;
	[SerializeField]
	protected	Shader							coloredShader	=	null;
	[SerializeField]
	protected	UILabel							skinNameUILabel	=	null;
	[SerializeField]
	protected	UILabel							skinsCounterUILabel	=	null;
	[SerializeField]
	protected	UIButton						equipSkinUIButton		=	null;
	[SerializeField]
	protected	UIButton						buySkinUIButton			=	null;
	[SerializeField]
	protected	UIGridExt						skinsUIGridExt		=	null;
	[SerializeField]
	protected	UIButton						backButton			=	null;
	[SerializeField]
	protected	UILabel							backLabel			=	null;
	[SerializeField]
	protected	UIScrollView					skinsUIScrollView	=	null;
	[SerializeField]
	protected	UISprite						leftSpaceScrollViewUISprite		=	null;
	[SerializeField]
	protected	UIAnchor2D						leftSpaceScrollViewUIAnchor2D	=	null;
	[SerializeField]
	protected	UISprite						rightSpaceScrollViewUISprite		=	null;
	[SerializeField]
	protected	UIAnchor2D						rightSpaceScrollViewUIAnchor2D	=	null;
	#endregion

	#region Properties
	public UIRoot UIRoot {
		get {
			if (_uiRoot == null) {
				_uiRoot = GetComponent<UIRoot>();
			}
			return _uiRoot;
		}
	}
	public int ScreenWidth {
		get {
			if (UIRoot != null) {
				return Mathf.RoundToInt(Screen.width * UIRoot.pixelSizeAdjustment);
			}
			return 0;
		}
	}
	public int ScreenHeight {
		get {
			if (UIRoot != null) {
				return Mathf.RoundToInt(Screen.height * UIRoot.pixelSizeAdjustment);
			}
			return 0;
		}
	}
	#endregion

	#region Private fields
	private bool								isAnimatedSelectSkin	=	false;
	/// <summary>
	/// Gate for SelectNearSkin, set only at the end of SetupScene, so nearest-cell scanning starts
	/// after the cells and maps are built.
	/// </summary>
	private bool								skinsScrollViewMoving	=	false;
	// This dictionary keeps track of the cell skin item for a certain skin id
	private	Dictionary<int, ShopSkinModelCellUIManager>
												shopSkinsModelsCellsUIManagers	=	new Dictionary<int, ShopSkinModelCellUIManager>();

	// This dictionary keeps track of the cell index for a certain skin id
	private	Dictionary<int, int>				shopSkinsModelsCellsIndexes		=	new Dictionary<int, int>();

	// This dictionary keeps track of the skin id for a certain cell index
	private	Dictionary<int, int>				indexesShopSkinsModelsCells		=	new Dictionary<int, int>();
	private	Vector3								animatedTargetGridPosition		= Vector3.zero;
	/// <summary>
	/// -1 means nothing is selected yet; the first SelectSkin then calls OnSkinUnselected(-1),
	/// which finds no cell and does nothing.
	/// </summary>
	private	int									selectedSkinId					=	-1;
	/// <summary>
	/// Product of the purchase in progress; while it is non-null SelectSkin returns at once, so the
	/// selection stays on the skin being bought.
	/// </summary>
	private	InAppPurchaseProduct				currentSkinInAppPurchaseProduct	=	null;
	private UIRoot _uiRoot = null;
	#endregion

	#region Event listeners
	protected override void DoStart ()
	{
		base.DoStart ();
		NGUITools.SetActive (backButton.gameObject, false);
		SetupScene ();
	}
	/// <summary>
	/// Order matters: the cells and the three maps must exist before the player's current skin is
	/// selected with reposition, because SelectSkin looks the skin up there. The loading indicator
	/// shown here is hidden by OnProductsListReloaded when the product refresh reports back.
	/// </summary>
	private	void SetupScene()
	{
		if (LevelsManager.Instance) {
			LevelsManager.Instance.enabled = false;
		}
		UILoadingIndicatorFactory.Show (true, true);
		GenerateCellsWithSkins ();

		SetupSkinScrollView ();

		if (PlayerData.Instance) {
			SelectSkin (PlayerData.Instance.SkinId, true);
		}
		SetupSkinsCounter ();
		if (LevelsManager.Instance) {
			LevelsManager.Instance.enabled = true;
		}
		skinsScrollViewMoving	=	true;

		if (InAppPurchasesManager.Instance () && InAppPurchasesManager.IsCreated) {
			InAppPurchasesManager.Instance ().InitProductList ();
			InAppPurchasesManager.Instance ().UpdateProductsStoreData ();
		}
	}
	private	void SetupSkinsCounter()
	{
		if (PlayerData.Instance) {
			// Shows owned over total, e.g. 3 owned of 12 skins gives "3/12".
			skinsCounterUILabel.InitializeLabelWithTextSafely (string.Format ("{0}/{1}", PlayerData.Instance.OwnedSkinsIds.Count, PlayerData.Instance.AllSkinsIds.Count));
		}
	}

	public override void SetupAllEventListners ()
	{
		base.SetupAllEventListners ();
		if (PlayerData.Instance) {
			PlayerData.Instance.onPlayerSkinChangedDelegates	+= OnPlayerSkinChanged;
			PlayerData.Instance.onNewSkinAddedDelegates			+= OnNewSkinAdded;
		}

		if (InAppPurchasesManager.Instance ()) {
			InAppPurchasesManager.Instance ().productsListReloadedEvent	+= OnProductsListReloaded;
		}
	}

	public override void RemoveAllEventListners ()
	{
		base.RemoveAllEventListners ();
		if (PlayerData.Instance) {
			PlayerData.Instance.onPlayerSkinChangedDelegates	-= OnPlayerSkinChanged;
			PlayerData.Instance.onNewSkinAddedDelegates			-= OnNewSkinAdded;
		}

		if (InAppPurchasesManager.Instance ()) {
			InAppPurchasesManager.Instance ().productsListReloadedEvent	-= OnProductsListReloaded;
		}
	}

	private void OnProductsListReloaded (string error)
	{
		UILoadingIndicatorFactory.Hide ();
	}

	/// <summary>
	/// Reacts only to the purchase started by OnBuyButtonClick, and only when the selected skin's
	/// iOS purchase id matches the product's store id. Clearing the pending product unlocks
	/// SelectSkin; AddNewSkinId then grants the skin.
	/// </summary>
	protected override	void	OnPurchaseComplete (InAppPurchaseProduct inAppPurchaseProduct)
	{
		base.OnPurchaseComplete (inAppPurchaseProduct);
		if (inAppPurchaseProduct != null && inAppPurchaseProduct == currentSkinInAppPurchaseProduct) {
			if (PlayerData.Instance) {
				currentSkinInAppPurchaseProduct = null;
				var skinPlayerData = PlayerData.Instance.AllSkinsIds [selectedSkinId];
				if (skinPlayerData != null && skinPlayerData.iOSInAppPurchaseId == inAppPurchaseProduct.storeProductId) {
					PlayerData.Instance.AddNewSkinId (skinPlayerData.id);
					UILoadingIndicatorFactory.Hide ();
				}
			}
		}
	}
	public	void	OnButtonPressed()
	{
		AudioManager.PlaySfxClip (AudioManager.ui_button_click, true);
	}
	protected	override	void	OnPurchaseCanceled ()
	{
		base.OnPurchaseCanceled ();
		currentSkinInAppPurchaseProduct	=	null;
		UILoadingIndicatorFactory.Hide ();
	}
	protected	override	void	OnPurchaseFailed ()
	{
		base.OnPurchaseFailed ();
		currentSkinInAppPurchaseProduct	=	null;
		UILoadingIndicatorFactory.Hide ();
	}
	/// <summary>
	/// Finds the cell whose world x is closest to zero by absolute value and selects it if it
	/// differs from the current one, spreading the scan over several frames.
	/// </summary>
	private IEnumerator SelectNearSkin()
	{
		if (skinsScrollViewMoving) {
			int countSkinsPerFrame = 5;
			int nearSkinId = -1;
			float minPositionX	=	float.MaxValue;
			int index = 0;
			// Iterates a copy because the loop yields mid-way, and a change to the live dictionary
			// between frames would break enumeration of it.
			Dictionary<int, ShopSkinModelCellUIManager> cloneShopSkinsModelsCellsUIManagers	=	new Dictionary<int, ShopSkinModelCellUIManager>(shopSkinsModelsCellsUIManagers);
			foreach (KeyValuePair<int, ShopSkinModelCellUIManager> shopSkinModelCellUIManager in cloneShopSkinsModelsCellsUIManagers) {
				if (shopSkinModelCellUIManager.Value) {
					if (Mathf.Abs(shopSkinModelCellUIManager.Value.transform.position.x)	<	minPositionX) {
						minPositionX	=	Mathf.Abs(shopSkinModelCellUIManager.Value.transform.position.x);
						nearSkinId	=	shopSkinModelCellUIManager.Key;
					}
				}
				else
				{
					Debug.LogError ("ERROR: ShopSkinsUIManager: shopSkinModelCellUIManager.Value is NULL!");
				}
				index++;
				// Yields when index modulo 5 is 4, i.e. after the 4th, 9th, 14th cell; with 12
				// cells the scan takes three frames.
				if (index % countSkinsPerFrame == countSkinsPerFrame - 1) {
					yield return null;
				}
			}
			if (nearSkinId != selectedSkinId) {
				SelectSkin (nearSkinId);
			}
		}
	}
	#endregion

	#region Public functions
	private	void	OnPlayerSkinChanged(int skinId)
	{
		LoadGameScene ();
	}
	private void OnNewSkinAdded(int newSkinId)
	{
		SetupSkinsCounter ();
		RefreshEquipBuyButton (selectedSkinId);
		SetupSkinShader (newSkinId);
		ShowRotationAnimation ();
	}
	#endregion

	#region Private & Protected functions

	protected	override	void	DoFixedUpdate ()
	{
		base.DoFixedUpdate ();
		// Starts a new SelectNearSkin coroutine by name on each fixed step, so the selection
		// follows the scroll position continuously.
		StartCoroutine ("SelectNearSkin");
	}
	/// <summary>
	/// Enlarges the selected cell to 2.2 times unit scale, tweened over 0.1 s when animate is true
	/// and set at once otherwise; only owned skins start spinning.
	/// </summary>
	private	void	OnSelectionSkinFinished (bool animate)
	{
		if (shopSkinsModelsCellsUIManagers.ContainsKey (selectedSkinId)) {
			Vector3	toScale	=	Vector3.one * 2.2f;
			if (animate) {
				TweenScale tweenScale = UITweener.Begin<TweenScale> (shopSkinsModelsCellsUIManagers [selectedSkinId].gameObject, 0.1f);
				tweenScale.delay	=	0;
				tweenScale.from		=	tweenScale.value;
				tweenScale.to		=	toScale;
				tweenScale.style	=	UITweener.Style.Once;
				tweenScale.method	=	UITweener.Method.EaseIn;
				tweenScale.onFinished	=	null;
				if (PlayerData.Instance.OwnedSkinsIds.Contains (selectedSkinId)) {
					ShowRotationAnimation ();
				}
			}
			else if (shopSkinsModelsCellsUIManagers	!=	null && shopSkinsModelsCellsUIManagers.ContainsKey (selectedSkinId) && shopSkinsModelsCellsUIManagers [selectedSkinId]) {
				shopSkinsModelsCellsUIManagers [selectedSkinId].transform.localScale	=	toScale;
				if (PlayerData.Instance.OwnedSkinsIds	!=	null && PlayerData.Instance.OwnedSkinsIds.Contains (selectedSkinId)) {
					ShowRotationAnimation ();
				}
			}
		}
	}
	/// <summary>
	/// Spins the selected model 360 degrees about y every 2 s in a linear loop from its current
	/// angles; if the cell or its character controller is not there yet, it retries 1 s later until
	/// they are.
	/// </summary>
	private	void	ShowRotationAnimation()
	{
		if (shopSkinsModelsCellsUIManagers	!=	null && shopSkinsModelsCellsUIManagers.ContainsKey (selectedSkinId) && shopSkinsModelsCellsUIManagers [selectedSkinId] && shopSkinsModelsCellsUIManagers[selectedSkinId].PlayerCharacterController) {
			UI360RotationTween	ui360RotationTween	=	UITweener.Begin<UI360RotationTween>(shopSkinsModelsCellsUIManagers[selectedSkinId].PlayerCharacterController.gameObject, 2f);
			ui360RotationTween.delay		=	0;
			ui360RotationTween.from			=	ui360RotationTween.rotation.eulerAngles;
			ui360RotationTween.to			=	new Vector3	(ui360RotationTween.from.x, ui360RotationTween.from.y + 360f, ui360RotationTween.from.z);
			ui360RotationTween.style		=	UITweener.Style.Loop;
			ui360RotationTween.method		=	UITweener.Method.Linear;
			ui360RotationTween.onFinished	=	null;
		} else {
			Invoke ("ShowRotationAnimation", 1f);
		}
	}
	/// <summary>
	/// Called by SelectSkin before selectedSkinId changes, so selectedSkinId here still names the
	/// outgoing skin: its cell shrinks back to unit scale and its spin is disabled with the model's
	/// rotation reset to zero.
	/// </summary>
	private	void	OnSkinUnselected(int skinId)
	{
		if (shopSkinsModelsCellsUIManagers	!=	null && shopSkinsModelsCellsUIManagers.ContainsKey (skinId) && shopSkinsModelsCellsUIManagers [skinId]) {
			TweenScale tweenScale = UITweener.Begin<TweenScale> (shopSkinsModelsCellsUIManagers [skinId].gameObject, 0.1f);
			tweenScale.delay	=	0;
			tweenScale.from		=	tweenScale.value;
			tweenScale.to		=	Vector3.one;
			tweenScale.style	=	UITweener.Style.Once;
			tweenScale.method	=	UITweener.Method.EaseIn;
			tweenScale.onFinished	=	null;

			if (shopSkinsModelsCellsUIManagers	!=	null && shopSkinsModelsCellsUIManagers.ContainsKey (selectedSkinId) && shopSkinsModelsCellsUIManagers [selectedSkinId] && shopSkinsModelsCellsUIManagers[selectedSkinId].PlayerCharacterController) {
				UI360RotationTween	ui360RotationTween	=	shopSkinsModelsCellsUIManagers[selectedSkinId].PlayerCharacterController.gameObject.GetComponent<UI360RotationTween>();
				if (ui360RotationTween) {
					ui360RotationTween.enabled	=	false;
					shopSkinsModelsCellsUIManagers[selectedSkinId].PlayerCharacterController.Transfrom.localEulerAngles	=	Vector3.zero;
				}
			}
		}
	}

	/// <summary>
	/// Ignores ids without a cell. Changing skins unselects the old one before the field changes;
	/// scale and spin are reapplied even for an unchanged id, and reposition moves the scroll view
	/// to the cell's column.
	/// </summary>
	private	void	SelectSkin (int skinId, bool reposition = false, bool skinAnimation = true)
	{
		if (currentSkinInAppPurchaseProduct != null) {
			return;
		}

		if (shopSkinsModelsCellsIndexes != null && shopSkinsModelsCellsIndexes.ContainsKey (skinId)) {
			if (selectedSkinId != skinId) {
				OnSkinUnselected (selectedSkinId);
				selectedSkinId = skinId;
				OnSelectedSkin (selectedSkinId);
			}
			int cellIndex	=	shopSkinsModelsCellsIndexes [skinId];
			OnSelectionSkinFinished (skinAnimation);
			if (reposition && shopSkinsModelsCellsIndexes.ContainsKey (selectedSkinId)) {
				int selectCellIndex	=	shopSkinsModelsCellsIndexes [selectedSkinId];
				if (skinsUIScrollView) {
					if (skinsUIGridExt) {
						if (skinsUIScrollView.panel) {
							// Example: cellWidth 400 and cell index 3 give a clip offset of (1200,
							// 0) and a local position of (-1200, 0, 0); z becomes 0 as the Vector2
							// is widened.
							skinsUIScrollView.panel.clipOffset = new Vector2 (skinsUIGridExt.cellWidth * selectCellIndex, 0);
							skinsUIScrollView.transform.localPosition = -skinsUIScrollView.panel.clipOffset;
						}
						else
						{
							Debug.LogError ("ERROR: ShopSkinsUIManager: skinsUIScrollView.panel is NULL!");
						}
					}
					else
					{
						Debug.LogError ("ERROR: ShopSkinsUIManager: skinsUIGridExt is NULL!");
					}
				}
				else
				{
					Debug.LogError ("ERROR: ShopSkinsUIManager: skinsUIScrollView is NULL!");
				}
			}
		} else {
			Debug.LogError (string.Format ("ERROR: ShopSkinsUIManager: shopSkinsModelsCellsUIManagers does not contain skinId = {0}", skinId));
		}
	}

	/// <summary>
	/// The parameter hides the field of the same name; inactive skins show "???" instead of their
	/// name.
	/// </summary>
	private	void	OnSelectedSkin (int selectedSkinId)
	{
		if (PlayerData.Instance.AllSkinsIds.ContainsKey (selectedSkinId)) {
			SkinPlayerData	skinPlayerData	=	PlayerData.Instance.AllSkinsIds [selectedSkinId];
			if (skinPlayerData != null) {
				skinNameUILabel.InitializeLabelWithTextSafely (skinPlayerData.active ? skinPlayerData.name : "???");
			}
			RefreshEquipBuyButton (selectedSkinId);
		}
	}
	/// <summary>
	/// Hides both buttons, then shows at most one: equip for owned skins, equip for an active free
	/// skin after granting it, or buy with the store price when the product is known. An inactive
	/// skin, or a paid one without product data, leaves both hidden.
	/// </summary>
	private	void	RefreshEquipBuyButton (int skinId)
	{
		HideEquipButButtons ();

		// If skin is already purchased
		if (PlayerData.Instance.OwnedSkinsIds != null && PlayerData.Instance.OwnedSkinsIds.Contains (skinId)) {
			ShowEquipButton ();
		} else {
			var skinPlayerData	=	PlayerData.Instance.AllSkinsIds [selectedSkinId];
			if (skinPlayerData != null && skinPlayerData.active) {
				if (skinPlayerData.isFree) {
					// Viewing a free skin grants it at once, so it counts as owned from then on.
					PlayerData.Instance.AddNewSkinId (skinId);
					ShowEquipButton ();
				} else {
					var inAppPurchaseProduct	=	InAppPurchasesManager.GetProduct (skinPlayerData.iOSInAppPurchaseId);
					if (inAppPurchaseProduct != null) {
						ShowBuyButton (inAppPurchaseProduct.storePriceLabel);
					}
				}
			}
		}
	}

	private	void	ShowEquipButton ()
	{
		HideEquipButButtons ();
		if (equipSkinUIButton) {
			NGUITools.SetActive (equipSkinUIButton.gameObject, true);
		}
	}
	private	void	ShowBuyButton(string priceString)
	{
		HideEquipButButtons ();
		// A null or blank price leaves the buy button hidden; the label gets the trimmed price.
		if (priceString != null && !string.IsNullOrEmpty (priceString.Trim ())) {
			if (buySkinUIButton) {
				buySkinUIButton.InitializeButtonWithTextSafely (priceString.Trim ());
				NGUITools.SetActive (buySkinUIButton.gameObject, true);
			}
		}
	}
	private	void	HideEquipButButtons ()
	{
		if (buySkinUIButton) {
			NGUITools.SetActive (buySkinUIButton.gameObject, false);
		}
		if (equipSkinUIButton) {
			NGUITools.SetActive (equipSkinUIButton.gameObject, false);
		}
	}

	/// <summary>
	/// Each spacer gets half of what the screen has left after one cell, e.g. ScreenWidth 1280 and
	/// cellWidth 400 give 440 each. Pivoting the left one on its right edge and the right one on
	/// its left edge makes them extend outward from the grid.
	/// </summary>
	private	void	SetupSkinScrollView ()
	{
		if (skinsUIGridExt && leftSpaceScrollViewUISprite && rightSpaceScrollViewUISprite && leftSpaceScrollViewUIAnchor2D && rightSpaceScrollViewUIAnchor2D) {
			leftSpaceScrollViewUISprite.pivot	=	UIWidget.Pivot.Right;
			leftSpaceScrollViewUISprite.width	=	Mathf.RoundToInt ((ScreenWidth - skinsUIGridExt.cellWidth) * 0.5f);
			leftSpaceScrollViewUIAnchor2D.runOnlyOnce	=	true;

			rightSpaceScrollViewUISprite.pivot	=	UIWidget.Pivot.Left;
			rightSpaceScrollViewUISprite.width	=	Mathf.RoundToInt ((ScreenWidth - skinsUIGridExt.cellWidth) * 0.5f);
			rightSpaceScrollViewUIAnchor2D.runOnlyOnce	=	true;

		}
	}
	/// <summary>
	/// Needs at least one existing cell in the grid as a template; with none, nothing is filled and
	/// only the sort is set. Cells are cloned or removed until there is one per skin, then filled
	/// in AllSkinsIds enumeration order and recorded in the three maps.
	/// </summary>
	private	void	GenerateCellsWithSkins ()
	{
		List<Transform> cuttentSkinsCells	=	skinsUIGridExt.GetCellsTransform ();

		if (cuttentSkinsCells != null && cuttentSkinsCells.Count > 0) {
			// Create cells to needed size
			Transform	firstCellTransform	=	cuttentSkinsCells [0];
			for (int cellIndex = cuttentSkinsCells.Count; cellIndex < PlayerData.Instance.AllSkinsIds.Count; cellIndex++) {
				skinsUIGridExt.AddCell (firstCellTransform.gameObject, true);
			}
			cuttentSkinsCells	=	skinsUIGridExt.GetCellsTransform ();

			// Destroy unneeded cells
			for (int cellIndex = cuttentSkinsCells.Count -1; cellIndex	>	PlayerData.Instance.AllSkinsIds.Count - 1; cellIndex--) {
				skinsUIGridExt.RemoveCell (cuttentSkinsCells [cellIndex].gameObject);
			}

			cuttentSkinsCells	=	skinsUIGridExt.GetCellsTransform ();

			int cellIndexForFillContent	=	0;
			foreach (SkinPlayerData skinPlayerData in PlayerData.Instance.AllSkinsIds.Values) {
				if (skinPlayerData != null) {
					// A null skin entry still uses up its index, so that cell is left unfilled and
					// missing from the maps.
					ShopSkinModelCellUIManager	shopSkinModelCellUIManager	=	cuttentSkinsCells [cellIndexForFillContent].GetComponent<ShopSkinModelCellUIManager> ();
					shopSkinModelCellUIManager.Setup (skinPlayerData.id);
					// The index becomes the name so CustomSkinsCellsSorting can parse it back and
					// keep grid order equal to fill order.
					shopSkinModelCellUIManager.name	=	string.Format ("{0}", cellIndexForFillContent);
					shopSkinModelCellUIManager.onSkinClickedDelegates	=	OnSkinClicked;
					shopSkinsModelsCellsUIManagers [skinPlayerData.id]	=	shopSkinModelCellUIManager;
					shopSkinsModelsCellsIndexes [skinPlayerData.id]	=	cellIndexForFillContent;
					indexesShopSkinsModelsCells [cellIndexForFillContent]	=	skinPlayerData.id;
					SetupMaterial (skinPlayerData.id);
					SetupSkinShader (skinPlayerData.id);
				}
				cellIndexForFillContent++;
			}
		}

		skinsUIGridExt.sorting 	= 	UIGrid.Sorting.Custom;
		skinsUIGridExt.onCustomSort 	= 	CustomSkinsCellsSorting;
		skinsUIGridExt.Reposition	();
	}
	private	void	OnSkinClicked (int skinId)
	{
		SelectSkin (skinId, true, false);
	}
	/// <summary>
	/// Copies the first renderer's material and gives that copy to every renderer in the cell, so
	/// one cell's renderers share one material that SetupSkinShader can recolor without affecting
	/// other cells.
	/// </summary>
	private	void	SetupMaterial(int skinId)
	{
		if (shopSkinsModelsCellsUIManagers != null && shopSkinsModelsCellsUIManagers.ContainsKey (skinId) && shopSkinsModelsCellsUIManagers [skinId] != null) {
			Renderer[] renderers = shopSkinsModelsCellsUIManagers [skinId].GetComponentsInChildren<Renderer>();
			if (renderers != null && renderers.Length > 0 && renderers [0] && renderers [0].material != null) {
				var	newMaterial	=	new Material (renderers [0].material);
				if (newMaterial != null) {
					for (var i = 0; i < renderers.Length; i++) {
						if (renderers [i]) {
							renderers [i].material = newMaterial;
						} else {
							Debug.LogError ("ERROR: ShopSKinsUIManager: renderers[" + i + "] is NULL!");
						}
					}
				} else {
					Debug.LogError ("ERROR: ShopSKinsUIManager: newMaterial is NULL!");
				}
			} else {
				Debug.LogError ("ERROR: ShopSKinsUIManager: renderers is NULL or EMPTY!");
			}
		} else {
			Debug.LogError ("ERROR: ShopSKinsUIManager: shopSkinsModelsCellsUIManagers is NULL or EMPTY!");
		}
	}
	/// <summary>
	/// Runs after SetupMaterial during generation and again from OnNewSkinAdded, turning a newly
	/// owned skin from grayscale to colored.
	/// </summary>
	private	void	SetupSkinShader(int skinId)
	{
		if (shopSkinsModelsCellsUIManagers.ContainsKey (skinId)) {
			Renderer[] renderers = shopSkinsModelsCellsUIManagers [skinId].GetComponentsInChildren<Renderer>();
			if (renderers.Length > 0) {
				var	isSkinPurchased	=	PlayerData.Instance.OwnedSkinsIds.Contains (skinId);
				for (var i = 0; i < renderers.Length; i++) {
					renderers [i].material.shader	=	isSkinPurchased ? coloredShader : grayscaleShader;
				}
			}
		}
	}
	/// <summary>
	/// Compares numerically, so "10" sorts after "9" where a string comparison would put it first;
	/// int.Parse throws if a cell name is not an integer.
	/// </summary>
	private	int	CustomSkinsCellsSorting(Transform t1, Transform t2)
	{
		int		transform1Name	=	int.Parse (t1.name);
		int		transform2Name	=	int.Parse (t2.name);

		return	transform1Name.CompareTo (transform2Name);
	}

	/// <summary>
	/// The scene change comes from OnPlayerSkinChanged if PlayerData raises its skin-changed
	/// delegates.
	/// </summary>
	public	void	OnEquipButtonClick ()
	{
		PlayerData.Instance.ConfirmSkinId (selectedSkinId);
	}
	public	void	OnBackButtonClick ()
	{
		LoadGameScene ();
	}
	/// <summary>
	/// Stores the product for the selected skin as pending, which locks SelectSkin;
	/// OnPurchaseComplete, OnPurchaseCanceled or OnPurchaseFailed clear it again.
	/// </summary>
	public	void	OnBuyButtonClick ()
	{
		AnalyticsManager.LogButtonClick ("On buy", string.Empty);
		UILoadingIndicatorFactory.Show (true, true);
		var skinPlayerData	=	PlayerData.Instance.AllSkinsIds [selectedSkinId];
		currentSkinInAppPurchaseProduct	=	InAppPurchasesManager.GetProduct (skinPlayerData.iOSInAppPurchaseId);
		if (currentSkinInAppPurchaseProduct != null) {
			InAppPurchasesManager.PurchaseProductById (currentSkinInAppPurchaseProduct.storeProductId, 1);
		}
	}
	#endregion
}
