using UnityEngine;

namespace Host
{
	/// <summary>The prefabs the code loads by path, built in code as a designer would lay them out in the editor.</summary>
	public static class HostPrefabs
	{
		/// <summary>The alert views: a background, then title, title icon, (message) and two buttons over it.</summary>
		public static void RegisterAlertViews()
		{
			Resources.RegisterPrefab("Prefabs/UI/AlertViews/UIMessageAlertView", () =>
			{
				var view = AlertView<UIMessageAlertViewController>("UIMessageAlertView");
				view.messageLabel = Widget<UILabel>(view.content, "Message", 0, 0, 500, 120);
				return view.gameObject;
			});
			Resources.RegisterPrefab("Prefabs/UI/AlertViews/UINoAdvertiseAlertView", () =>
			{
				var view = AlertView<UINoAdvertiseAlertViewController>("UINoAdvertiseAlertView");
				view.messageLabel = Widget<UILabel>(view.content, "Message", 0, 0, 500, 120);
				return view.gameObject;
			});
			Resources.RegisterPrefab("Prefabs/UI/AlertViews/UINotificationsAlertView", () =>
				AlertView<UINotificationsAlertController>("UINotificationsAlertView").gameObject);
		}

		static T AlertView<T>(string name) where T : UIAlertViewControllerBase
		{
			var view = new GameObject(name).AddComponent<T>();
			view.background = Widget<UISprite>(view.transform, "Background", 0, 0, 600, 400);
			view.content = new GameObject("Content").transform;
			view.content.parent = view.transform;
			view.titleIcon = Widget<UISprite>(view.content, "TitleIcon", -240, 130, 60, 60).gameObject;
			view.titleLabel = Widget<UILabel>(view.content, "Title", 0, 130, 400, 60);
			view.confirmButton = Button(view.content, "ConfirmButton", -130, -130);
			view.otherButtons = new[] { Button(view.content, "OtherButton", 130, -130) };
			return view;
		}

		static UIButton Button(Transform parent, string name, float x, float y)
		{
			var sprite = Widget<UISprite>(parent, name, x, y, 220, 80);
			sprite.gameObject.AddComponent<BoxCollider>().size = new Vector3(220, 80, 1);
			Widget<UILabel>(sprite.transform, "Label", 0, 0, 200, 60);
			return sprite.gameObject.AddComponent<UIButton>();
		}

		static T Widget<T>(Transform parent, string name, float x, float y, int width, int height) where T : UIWidget
		{
			var go = new GameObject(name);
			go.transform.parent = parent;
			go.transform.localPosition = new Vector3(x, y, 0);
			var widget = go.AddComponent<T>();
			widget.width = width;
			widget.height = height;
			return widget;
		}
	}
}
