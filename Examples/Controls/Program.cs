// The control library's example: a few of the game's controls built on the stand-ins as a screen would, run for some frames, their layout printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

static class Program
{
	// What the inspector does for a serialized field that is not public.
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	static void Main()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

		// The interface camera: one unit a pixel, the screen's centre at the origin.
		var camera = new GameObject("UICamera").AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = Screen.height / 2f;
		UICamera.currentCamera = camera;

		// A wheel of 12 labelled cells seen through a 400 x 200 clip, the wheel's centre on the clip's bottom edge.
		var panel = new GameObject("Wheel").AddComponent<UIPanel>();
		panel.clipping = UIDrawCall.Clipping.SoftClip;
		panel.clipRange = new Vector4(0f, 0f, 400f, 200f);
		var cellTemplate = new GameObject("Cell");
		cellTemplate.AddComponent<UILabel>();
		cellTemplate.transform.parent = panel.transform;
		var wheel = panel.gameObject.AddComponent<UIRoundedTableController>();
		wheel.cellPrefab = cellTemplate;
		wheel.cellsCount = 12;
		wheel.cellWidth = 100f;
		wheel.cellHeight = 50f;
		Set(wheel, "radius", 100f);
		Set(wheel, "center", new Vector2(0f, -100f));
		Set(wheel, "originRotation", 30f);
		Set(wheel, "endRotation", 30f);
		wheel.onCellAtIndexBecomeVisible = index => wheel.GetVisibleCellAtIndex(index).GetComponent<UILabel>().text = "Item " + index;
		wheel.Setup();
		var dragArea = new GameObject("WheelDragArea").AddComponent<UIDragRoundedTableContents>();
		dragArea.draggableTable = wheel;
		Engine.Frame();
		PrintWheel(wheel, "at rest");

		// A finger from the right of the wheel's centre to up and right of it (45 degrees counter-clockwise) in a quarter second.
		var wheelCentre = new Vector2(Screen.width / 2f, Screen.height / 2f - 100f);
		UICamera.currentTouch.pos = wheelCentre + new Vector2(100f, 0f);
		dragArea.SendMessage("OnPress", true);
		dragArea.SendMessage("OnDrag", Vector2.zero);
		UICamera.currentTouch.pos = wheelCentre + new Vector2(100f, 100f);
		dragArea.SendMessage("OnDrag", new Vector2(0f, 100f));
		Engine.Frames(15);
		PrintWheel(wheel, "dragged by 45 degrees");
		dragArea.SendMessage("OnPress", false);
		Engine.Frames(120);
		PrintWheel(wheel, "released, after its inertia");

		// A deck of four cards; a click selects the next one.
		var deck = new GameObject("Deck").AddComponent<UIDeckController>();
		var cards = new List<GameObject>();
		for (int i = 0; i < 4; i++) cards.Add(new GameObject("Card" + i, typeof(UISprite)));
		deck.Setup(cards);
		PrintDeck(cards, "set up");
		deck.OnClick();
		Engine.Frames(12);
		PrintDeck(cards, "clicked");

		// A badge between two key poses (the same tilt in both, so the tilt is left to other code).
		var badge = new GameObject("Badge").AddComponent<TRSTableScale>();
		badge.tableScaleValues.Add(new TRSTableScaleValue { value = 0f, translate = Vector3.zero, scale = Vector3.one * 0.5f, rotate = new Vector3(0f, 0f, 10f) });
		badge.tableScaleValues.Add(new TRSTableScaleValue { value = 1f, translate = new Vector3(200f, 100f, 0f), scale = Vector3.one * 1.5f, rotate = new Vector3(0f, 0f, 10f) });
		badge.Refresh(0.25f);
		Console.WriteLine($"TRS table refreshed to 0.25: position {badge.transform.localPosition}, scale {badge.transform.localScale.x:F2}, tilt {badge.transform.localEulerAngles.z}");

		// A countable sector filled to three quarters and turned by 45 degrees in half a second.
		var sector = new GameObject("Sector").AddComponent<UICountableItemSector>();
		sector.mSprite = new GameObject("Fill").AddComponent<UIFilledSprite>();
		sector.mSprite.transform.parent = sector.transform;
		sector.separator = new GameObject("Separator").transform;
		sector.separator.parent = sector.transform;
		sector.onAnimationFinished = () => Console.WriteLine($"Sector finished at frame {Time.frameCount}");
		sector.SetValue(0.75f, 0.5f, 0f, 45f);
		Engine.Frames(40);
		Console.WriteLine($"Sector set to 0.75: fill {sector.mSprite.fillAmount}, fill turned {sector.mSprite.transform.localEulerAngles.z:F1}, " +
			$"separator {sector.separator.localEulerAngles.z:F1}, sector {sector.transform.localEulerAngles.z:F1}");

		// A toggle that swaps its sprite.
		var toggle = new GameObject("SoundToggle").AddComponent<UItoggle>();
		toggle.mainSprite = toggle.gameObject.AddComponent<UISprite>();
		toggle.onSpriteName = "sound_on";
		toggle.offSpriteName = "sound_off";
		toggle.IsOn = true;
		Console.Write($"Toggle on: {toggle.mainSprite.spriteName}");
		toggle.IsOn = false;
		Console.WriteLine($", off: {toggle.mainSprite.spriteName}");
	}

	static void PrintWheel(UIRoundedTableController wheel, string when)
	{
		Console.WriteLine($"Wheel {when}:");
		for (int i = 0; i < wheel.cellsCount; i++)
		{
			var cell = wheel.GetVisibleCellAtIndex(i);
			if (cell == null) continue;
			Vector3 p = cell.transform.localPosition;
			float angle = Mathf.Atan2(p.x, p.y + 100f) * Mathf.Rad2Deg;
			Console.WriteLine($"  {cell.GetComponent<UILabel>().text,-8} at {angle,6:F1} degrees, position ({p.x,6:F1}, {p.y,6:F1})");
		}
	}

	static void PrintDeck(List<GameObject> cards, string when)
	{
		Console.WriteLine($"Deck {when}:");
		foreach (var card in cards)
			Console.WriteLine($"  {card.name}: x {card.transform.localPosition.x,2}, z {card.transform.localPosition.z,2}, scale {card.transform.localScale.x:F2}");
	}
}
