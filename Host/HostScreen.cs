using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
	/// <summary>What the screen shows, as text: the game's state and numbers, then each active label and button under the UI root.</summary>
	public static class HostScreen
	{
		public static void Print(TextWriter output)
		{
			var logic = BaseGameLogic.Instance;
			if (logic != null)
			{
				var player = logic.PlayerCharacterController;
				var data = player != null ? player.PlayerCharacterData : null;
				output.WriteLine($"state: {logic.State}");
				output.WriteLine($"coins: {PlayerData.Instance.Coins}  top score: {PlayerData.Instance.TopScore}");
				if (data != null)
					output.WriteLine($"score: {data.score}  health: {data.Health}/{data.MaxHealth}  armour: {data.Armor}  weapon: {(data.CurrWeaponController != null ? data.CurrWeaponController.EWeaponType.ToString() : "none")}  position: {player.transform.position}  facing: {player.transform.eulerAngles.y:F0}");
				output.WriteLine($"enemies alive: {Object.FindObjectsOfType<EnemyCharacterController>().Count(e => !e.IsKilled)}");
			}
			var root = Object.FindObjectOfType<UIRoot>();
			if (root != null) Widgets(root.transform, output);
		}

		static void Widgets(Transform t, TextWriter output)
		{
			if (!t.gameObject.activeInHierarchy) return;
			var button = t.GetComponent<UIButton>();
			if (button != null) output.WriteLine($"[{t.name}]{(button.isEnabled ? "" : " (disabled)")}");
			else if (t.GetComponent<UIButtonMessage>() != null) output.WriteLine($"[{t.name}]");
			var label = t.GetComponent<UILabel>();
			if (label != null && !string.IsNullOrEmpty(label.text)) output.WriteLine($"  {t.parent.name}/{t.name}: {label.text}");
			foreach (Transform child in t) Widgets(child, output);
		}
	}
}
