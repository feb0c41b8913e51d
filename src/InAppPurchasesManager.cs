using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class InAppPurchasesManager : MonoBehaviour {

	public delegate void OnProductsListReloadedEvent(string error);
	public delegate void OnPurchaseComplete(InAppPurchaseProduct purchaseProduct);
	public delegate void OnPurchaseFailedEvent();
	public delegate void OnPurchaseCanceled();
	public delegate void OnProductsListUpdatedEvent();
	public delegate void OnRestoreTransactionsFailedEvent(string error);
	public delegate void OnRestoreTransactionsFinishedEvent();

	private static InAppPurchasesManager mInstance;
	private static bool mInitDone;

	protected bool _shouldUpdateStoreData = true;
	protected List <InAppPurchaseProduct> _products;
	private InAppPurchaseProduct lastPurchaseProduct;
	protected bool _productsListReloading;

	public OnProductsListReloadedEvent productsListReloadedEvent;
	public OnPurchaseComplete purchaseCompletedEvent;
	public OnPurchaseFailedEvent purchaseFailedEvent;
	public OnPurchaseCanceled purchaseCanceledEvent;
	public OnProductsListUpdatedEvent productsListUpdatedEvent;
	public OnRestoreTransactionsFailedEvent restoreTransactionsFailedEvent;
	public OnRestoreTransactionsFinishedEvent restoreTransactionsFinishedEvent;
	
	public static string INIT_ERROR = "INIT_ERROR";
	
	public static bool IsCreated
	{
		get
		{
			return mInstance != null;
		}
	}

	//for gui
	public static List<InAppPurchaseProduct> ProductsList
	{
		get
		{
			List<InAppPurchaseProduct> products = new List<InAppPurchaseProduct>();
			if (mInitDone)
			{
				if (mInstance._products == null)
				{
					mInstance._products = new List<InAppPurchaseProduct> ();
				}
				products = mInstance._products;
			}
			return products;
		}
		set
		{
			if (mInitDone)
			{
				mInstance._products = value;
			}
		}
	}
	
	public static List <InAppPurchaseProduct> SortedProductsList
	{
		get
		{
			if (mInstance._products  != null)
			{
				mInstance._products = mInstance._products.OrderBy(p => p.sortingOrder).ToList();
				return mInstance._products;
			}
			return null;
		}
	}

	public static void CreateInstance()
	{
		if (mInstance == null)
		{
			Debug.Log("InAppPurchasesManager: CreateInstance");
			
			GameObject go = new GameObject("InAppPurchasesManager");
			DontDestroyOnLoad(go);
			
#if UNITY_ANDROID && !UNITY_EDITOR
			Debug.LogError("ERROR: InAppPurchasesManager: CreateInstance: Platform not supported");
#endif
			
			mInstance = go.AddComponent(typeof(InAppPurchasesManager)) as InAppPurchasesManager;
			
			if (mInstance != null)
			{
				mInitDone = mInstance.IsInit();
				if (!mInitDone)
				{
					Debug.LogError ("ERROR: InAppPurchasesManager: CreateInstance: Instance Init failed");
				}
			}
			else
			{
				Debug.LogError("ERROR: InAppPurchasesManager: CreateInstance: Instance is null");
			}
		}
	}

	public static void DestroyInstance()
	{
		if (mInstance != null)
		{
			mInstance.PrepareForDestroy();
			Destroy(mInstance.gameObject);
			mInstance = null;
		}
	}

	public static InAppPurchasesManager Instance()
	{
		CreateInstance ();
		return mInstance;
	}

	public static void PurchaseProductById(string productId, int count)
	{
		if (mInitDone)
		{
			mInstance.PurchaseProduct(productId, count);
		}
		else if (mInstance != null)
		{
			mInstance.CompleteFailedPurchase(INIT_ERROR);
		}
	}
	
	public static InAppPurchaseProduct GetProduct(string productId)
	{
		if (mInitDone)
		{
			foreach (InAppPurchaseProduct item in ProductsList)
			{
				if (item.storeProductId == productId)
				{
					return item;
				}
			}
		}
		return null;
	}
	
	public static bool ShouldNotificateAboutProduct(string productId)
	{
		return PlayerPrefsManager.GetInt(string.Format("{0}_notificated", productId), 0, true) == 0;
	}
	
	public static void DisableNotificationForProduct(string productId)
	{
		PlayerPrefsManager.SetInt(string.Format("{0}_notificated", productId), 1, true, true);
	}
	
	protected virtual bool IsInit()
	{
		return false;
	}
	protected virtual void PrepareForDestroy()
	{
		
	}
	
	public virtual void UpdateProductsStoreData()
	{
		
	}

	protected virtual void PurchaseProduct(string productId, int count)
	{
		UILoadingIndicatorFactory.ShowInAppIndicator();
		Debug.Log("InAppPurchasesManager. PurchaseProduct: " + productId);
	}
	
	protected void CompleteFailedPurchase(string error)
	{
		Debug.LogError("ERROR: InAppPurchasesManager: purchase failed with error: " + error);
		if (purchaseFailedEvent != null)
		{
			purchaseFailedEvent();
		}
	}
	
	protected void CompleteCanceledPurchase(string error)
	{
		Debug.Log("InAppPurchasesManager: purchase cancelled with error: " + error);
		if (purchaseCanceledEvent != null)
		{
			purchaseCanceledEvent();
		}
	}
	
	protected void CompleteFailedRestoreTransactions(string error)
	{
		Debug.LogError(string.Format("ERROR: InAppPurchasesManager: error = [{0}]", error));
		if (restoreTransactionsFailedEvent != null)
		{
			restoreTransactionsFailedEvent(error);
		}
	}
	
	protected void CompleteFinishedRestoreTransactions()
	{
		Debug.Log(string.Format("InAppPurchasesManager: CompleteFinishedRestoreTransactions"));
		if (restoreTransactionsFinishedEvent != null)
		{
			restoreTransactionsFinishedEvent();
		}
	}
	protected virtual void CommitPurchaseOnStore(string storeProductId, string transactionId)
	{
		
	}

	protected void CompleteSuccessfulPurchase(string productId, string transactionId)
	{
		Debug.Log("InAppPurchasesManager: purchase completed. product id: " + productId);
		lastPurchaseProduct = ProductsList.Find(p=>p.storeProductId == productId);

		if (lastPurchaseProduct != null && productsListUpdatedEvent != null)
		{
			productsListUpdatedEvent();
		}
		
		if (purchaseCompletedEvent != null && lastPurchaseProduct != null)
		{
			purchaseCompletedEvent(lastPurchaseProduct);
		}

	}

	public virtual void RestorePurchases()
	{
		
	}
	
	private InAppPurchaseProduct GetProductDataByProductId(string productId)
	{
		foreach (InAppPurchaseProduct product in ProductsList)
		{
			if (product.storeProductId == productId)
			{
				return product;
			}
		}
		return null;
	}

	protected void CompleteProductsListReloading(string error)
	{
		_productsListReloading = false;
		_shouldUpdateStoreData = false;
		if (!string.IsNullOrEmpty(error))
		{
			Debug.LogError("ERROR: InAppPurchasesManager: productListRequestFailed: " + error);
			ProductsList.Clear();
		}
		
		if (productsListReloadedEvent != null)
		{
			productsListReloadedEvent(error);
		}
	}
	
	//update products store data
	private void OnApplicationPause(bool paused)
	{
		if (!paused)
		{
			_shouldUpdateStoreData = true;
		}
	}

	public void InitProductList()
	{
		if (ProductsList == null || ProductsList.Count == 0)
		{
			List<InAppPurchaseProduct> products = new List<InAppPurchaseProduct>();

			foreach (var skin in PlayerData.Instance.AllSkinsIds.Values)
			{
				if (!skin.isFree && !string.IsNullOrEmpty(skin.iOSInAppPurchaseId))
				{
					InAppPurchaseProduct product = new InAppPurchaseProduct();
					product.storeProductId = skin.iOSInAppPurchaseId;
					products.Add(product);
				}
			}

			ProductsList = products;
		}
	}
}
