using UnityEngine;
using System.Reflection;

/// <summary>
/// Shows one alert view at a time: loads the view's prefab, puts a copy under the interface root
/// and calls the view's own Show with the given arguments in their order. Created on first access
/// and kept across scene loads.
/// </summary>
public class UIAlertViewFactory : MonoBehaviour
{
	private static UIAlertViewFactory mInstance = null;

	private UIAlertViewControllerBase currentAlertView;

	public static UIAlertViewFactory Instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject singletonObject = new GameObject("_UIAlertViewFactory");
				mInstance = singletonObject.AddComponent<UIAlertViewFactory>();
				DontDestroyOnLoad(singletonObject);
			}
			return mInstance;
		}
	}

	void OnDestroy()
	{
		mInstance = null;
	}

	/// <summary>
	/// Closes the alert view that is still shown, if any.
	/// </summary>
	public void PrepareToShow()
	{
		if (currentAlertView)
		{
			currentAlertView.Close();
		}
		currentAlertView = null;
	}

	/// <summary>
	/// With animated set, the view fades in.
	/// </summary>
	public T ShowAlertGeneric<T>(object[] args, GameObject alertCallbackTarget, string alertCallbackMethod, string prefabPath, bool animated) where T : UIAlertViewControllerBase
	{
		GameObject prefab = ResourcesManager.Load(prefabPath) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("ERROR: UIAlertViewFactory: alert view prefab not found: " + prefabPath);
			return null;
		}

		UIRoot root = FindObjectOfType<UIRoot>();
		GameObject alertViewObject = NGUITools.AddChild(root ? root.gameObject : null, prefab);
		T alertView = alertViewObject.GetComponent<T>();
		alertView.SetCallback(alertCallbackTarget, alertCallbackMethod);

		// The view's own Show (declared by T) takes the arguments in their order.
		MethodInfo show = typeof(T).GetMethod("Show", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
		show.Invoke(alertView, args);

		if (animated)
		{
			UIMultiAlphaTween tween = UIMultiAlphaTween.Begin(alertViewObject, 0.25f);
			tween.from = 0;
			tween.to = 1;
			tween.Sample(0, false);
		}

		currentAlertView = alertView;
		return alertView;
	}
}
