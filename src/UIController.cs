using UnityEngine;

/// <summary>
/// Base of the interface managers: turns Unity's messages into overridable steps, keeps the UI
/// camera and its size, listens to the in-app purchase events and loads the game's scenes.
/// </summary>
public class UIController : MonoBehaviour
{
	public const string GameSceneName = "Game";
	public const string ShopSkinsSceneName = "ShopSkins";

	protected Camera mCamera;
	// The camera's size in interface units (the root's pixel size adjustment applied).
	protected float camWidth;
	protected float camHeight;

	void Awake()
	{
		UIRoot root = GetComponentInParent<UIRoot>();
		if (root)
		{
			mCamera = root.GetComponentInChildren<Camera>();
			if (mCamera)
			{
				camWidth = mCamera.pixelRect.width * root.pixelSizeAdjustment;
				camHeight = mCamera.pixelRect.height * root.pixelSizeAdjustment;
			}
		}
		DoAwake();
	}

	void Start()
	{
		SetupAllEventListners();
		DoStart();
	}

	void Update()
	{
		DoUpdate();
	}

	void FixedUpdate()
	{
		DoFixedUpdate();
	}

	void OnApplicationPause(bool paused)
	{
		DoOnPause(paused);
	}

	void OnDestroy()
	{
		RemoveAllEventListners();
	}

	protected virtual void DoAwake()
	{
	}

	protected virtual void DoStart()
	{
	}

	protected virtual void DoUpdate()
	{
	}

	protected virtual void DoFixedUpdate()
	{
	}

	protected virtual void DoOnPause(bool paused)
	{
	}

	public virtual void SetupAllEventListners()
	{
		InAppPurchasesManager inAppPurchasesManager = InAppPurchasesManager.Instance();
		if (inAppPurchasesManager)
		{
			inAppPurchasesManager.purchaseCompletedEvent += OnPurchaseComplete;
			inAppPurchasesManager.purchaseCanceledEvent += OnPurchaseCanceled;
			inAppPurchasesManager.purchaseFailedEvent += OnPurchaseFailed;
			inAppPurchasesManager.restoreTransactionsFinishedEvent += OnRestoreTransactionsFinished;
			inAppPurchasesManager.restoreTransactionsFailedEvent += OnRestoreTransactionsFailed;
		}
	}

	public virtual void RemoveAllEventListners()
	{
		// Checked first so that tearing down never creates the manager again.
		if (InAppPurchasesManager.IsCreated)
		{
			InAppPurchasesManager inAppPurchasesManager = InAppPurchasesManager.Instance();
			inAppPurchasesManager.purchaseCompletedEvent -= OnPurchaseComplete;
			inAppPurchasesManager.purchaseCanceledEvent -= OnPurchaseCanceled;
			inAppPurchasesManager.purchaseFailedEvent -= OnPurchaseFailed;
			inAppPurchasesManager.restoreTransactionsFinishedEvent -= OnRestoreTransactionsFinished;
			inAppPurchasesManager.restoreTransactionsFailedEvent -= OnRestoreTransactionsFailed;
		}
	}

	protected virtual void OnPurchaseComplete(InAppPurchaseProduct inAppPurchaseProduct)
	{
	}

	protected virtual void OnPurchaseCanceled()
	{
	}

	protected virtual void OnPurchaseFailed()
	{
	}

	protected virtual void OnRestoreTransactionsFinished()
	{
	}

	protected virtual void OnRestoreTransactionsFailed(string error)
	{
	}

	/// <summary>
	/// Called just before another scene is loaded; managers save and hide what they must here.
	/// </summary>
	public virtual void PrepareSceneLoad()
	{
	}

	protected void LoadGameScene()
	{
		PrepareSceneLoad();
		LevelsManager.Instance.LoadLevel(GameSceneName);
	}

	protected void LoadShopSkinsScene()
	{
		PrepareSceneLoad();
		LevelsManager.Instance.LoadLevel(ShopSkinsSceneName);
	}
}
