using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class ControlsTests : GameTestBase
{
	// A 400 x 200 clip with the ring's centre on its bottom edge: radius 100 and 100-wide cells give
	// 60-degree sectors, the visible arc runs from -90 to 90 (widened to -120..120); a 30-degree margin at each end.
	static (UIRoundedTableController, UIDragRoundedTableContents, List<int>) RoundedTable(float cellWidth = 100f, float margin = 30f)
	{
		var camera = Designer.Node<Camera>("UICamera");
		camera.orthographic = true;
		camera.orthographicSize = Screen.height / 2f;
		UICamera.currentCamera = camera;
		var panel = Designer.Node<UIPanel>("Table");
		panel.clipping = UIDrawCall.Clipping.SoftClip;
		panel.clipRange = new Vector4(0f, 0f, 400f, 200f);
		var table = panel.gameObject.AddComponent<UIRoundedTableController>()
			.Set("radius", 100f).Set("center", new Vector2(0f, -100f)).Set("originRotation", margin).Set("endRotation", margin);
		table.cellsCount = 10;
		table.cellWidth = cellWidth;
		table.cellHeight = 50f;
		var shown = new List<int>();
		table.onCellAtIndexBecomeVisible = shown.Add;
		table.Setup();
		var dragArea = Designer.Node<UIDragRoundedTableContents>("DragArea");
		dragArea.draggableTable = table;
		Engine.Frame();
		return (table, dragArea, shown);
	}

	// Presses at one point (relative to the ring's centre), drags to another and holds for some frames.
	static void Drag(UIDragRoundedTableContents area, Vector2 from, Vector2 to, int frames)
	{
		var screenCentre = new Vector2(Screen.width / 2f, Screen.height / 2f - 100f);
		UICamera.currentTouch.pos = screenCentre + from;
		UICamera.currentTouch.totalDelta = Vector2.zero;
		area.SendMessage("OnPress", true);
		area.SendMessage("OnDrag", Vector2.zero);
		UICamera.currentTouch.pos = screenCentre + to;
		UICamera.currentTouch.totalDelta = to - from;
		area.SendMessage("OnDrag", to - from);
		Engine.Frames(frames);
	}

	// Visible cell index -> its angle, clockwise from straight up around the ring's centre.
	static Dictionary<int, float> Angles(UIRoundedTableController table) => Enumerable.Range(0, table.cellsCount)
		.Where(i => table.GetVisibleCellAtIndex(i) != null).ToDictionary(i => i, i =>
		{
			var p = table.GetVisibleCellAtIndex(i).transform.localPosition;
			return Mathf.Round(Mathf.Atan2(p.x, p.y + 100f) * Mathf.Rad2Deg * 100f) / 100f;
		});

	[Fact]
	public void RoundedTableShowsTheCellsOfItsArcForAScroll()
	{
		var (table, area, shown) = RoundedTable();
		Assert.Equal(new Dictionary<int, float> { [0] = -90f, [1] = -30f, [2] = 30f, [3] = 90f }, Angles(table));

		// From the right of the centre to up and right: 45 degrees counter-clockwise.
		Drag(area, new Vector2(100f, 0f), new Vector2(100f, 100f), 1);

		Assert.Equal(new Dictionary<int, float> { [1] = -75f, [2] = -15f, [3] = 45f, [4] = 105f }, Angles(table));
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, shown);
		Assert.Equal(4, table.VisibleCells.Count);
		var cell = table.GetVisibleCellAtIndex(3).transform;
		Assert.InRange(Vector3.Angle(cell.up, cell.localPosition + new Vector3(0f, 100f)), 0f, 0.1f);

		// 50-degree sectors part way into a 230-degree arc: the cell at 85 degrees, partly shown at the edge, is laid out too.
		(table, _, _) = RoundedTable(200f * Mathf.Sin(25f * Mathf.Deg2Rad), 0f);
		Assert.Equal(new Dictionary<int, float> { [0] = -115f, [1] = -65f, [2] = -15f, [3] = 35f, [4] = 85f }, Angles(table));
	}

	[Fact]
	public void RoundedTableKeepsTurningAfterADragSlowingDownAndSpringsBackPastItsStart()
	{
		var (table, area, _) = RoundedTable();
		Drag(area, new Vector2(100f, 0f), new Vector2(100f, 100f), 30);
		area.SendMessage("OnPress", false);

		// 45 degrees in half a second: 1.5 degrees in the first frame after release (laid out a frame later), less in each later one.
		float before = Angles(table)[2];
		Engine.Frames(2);
		float first = before - Angles(table)[2];
		Engine.Frame();
		Assert.Equal(1.5f, first, 1);
		Assert.InRange(before - first - Angles(table)[2], 1.3f, 1.45f);
		Engine.Frames(180);
		Assert.InRange(before - Angles(table)[2], 18f, 19.5f);

		// Dragged back 90 degrees past the start, it springs back to the first cell at the arc's start.
		Drag(area, new Vector2(100f, 0f), new Vector2(0f, -100f), 30);
		area.SendMessage("OnPress", false);
		Engine.Frames(180);
		Assert.Equal(-90f, Angles(table)[0], 1);
	}

	[Fact]
	public void DeckEnlargesTheSelectedCardAndMovesItBetweenItsNeighbours()
	{
		var deck = Designer.Node<UIDeckController>("Deck");
		var cards = Enumerable.Range(0, 5).Select(i => Designer.Node<UISprite>("Card" + i).gameObject).ToList();
		deck.Setup(cards);
		// 100-wide cards shown at 0.8 leave (110 - 40) / 5 = 14, capped at 11, between them; 21 beside the selected one.
		Assert.Equal(new[] { 0f, 21f, 32f, 43f, 54f }, cards.Select(c => c.transform.localPosition.x));
		Assert.Equal(new[] { -5f, -4f, -3f, -2f, -1f }, cards.Select(c => c.transform.localPosition.z));
		Assert.Equal(new[] { 1f, 0.8f, 0.8f, 0.8f, 0.8f }, cards.Select(c => c.transform.localScale.x));

		deck.OnClick();
		Engine.Frames(12);

		Assert.Equal(new[] { 0f, 16f, 32f, 43f, 54f }, cards.Select(c => c.transform.localPosition.x));
		Assert.Equal(new[] { 0f, -5f, -3f, -2f, -1f }, cards.Select(c => c.transform.localPosition.z));
		Assert.Equal(new[] { 0.8f, 1f, 0.8f, 0.8f, 0.8f }, cards.Select(c => c.transform.localScale.x));

		// Dealt again with fewer cards, then hidden at once.
		cards = Enumerable.Range(0, 3).Select(i => Designer.Node<UISprite>("Card" + i).gameObject).ToList();
		deck.Setup(cards);
		Assert.Equal(new[] { 0f, 21f, 32f }, cards.Select(c => c.transform.localPosition.x));
		Assert.Equal(new[] { -3f, -2f, -1f }, cards.Select(c => c.transform.localPosition.z));
		deck.Hide(false);
		Assert.False(deck.gameObject.activeSelf);
	}

	[Fact]
	public void TRSTableInterpolatesBetweenTheKeysAroundItsValueAndLeavesUnchangedChannelsAlone()
	{
		var table = Designer.Node<TRSTableScale>("Trs");
		table.tableScaleValues = new List<TRSTableScaleValue>
		{
			new TRSTableScaleValue { value = 1f, translate = new Vector3(100f, 50f, 0f), scale = new Vector3(3f, 3f, 3f), rotate = new Vector3(0f, 0f, 30f) },
			new TRSTableScaleValue { value = 0f, translate = Vector3.zero, scale = Vector3.one, rotate = new Vector3(0f, 0f, 30f) },
			new TRSTableScaleValue { value = 0.5f, translate = new Vector3(100f, 0f, 0f), scale = Vector3.one, rotate = new Vector3(0f, 0f, 30f) },
		};
		table.transform.localEulerAngles = new Vector3(0f, 0f, 5f);

		table.Refresh(0.25f);
		Assert.Equal(new Vector3(50f, 0f, 0f), table.transform.localPosition);
		table.transform.localScale = new Vector3(7f, 7f, 7f);
		table.Refresh(0.4f);
		Assert.Equal(new Vector3(7f, 7f, 7f), table.transform.localScale);
		table.Refresh(0.75f);
		Assert.Equal(new Vector3(100f, 25f, 0f), table.transform.localPosition);
		Assert.Equal(new Vector3(2f, 2f, 2f), table.transform.localScale);
		Assert.Equal(5f, table.transform.localEulerAngles.z, 3);

		// Animated after a delay: nothing moves until it has passed.
		table.Refresh(0.25f, true, 0.5f, 0.25f);
		Engine.Frames(25);
		Assert.Equal(new Vector3(100f, 25f, 0f), table.transform.localPosition);
		Engine.Frames(25);
		Assert.Equal(new Vector3(50f, 0f, 0f), table.transform.localPosition);

		// Under a moved parent twice the size, the scale a value gives in the world.
		var parent = Designer.Node("Parent", null, 10f, 20f);
		parent.transform.localScale = new Vector3(2f, 2f, 2f);
		table.transform.parent = parent.transform;
		Assert.Equal(new Vector3(4f, 4f, 4f), table.GetGlobalScale(0.75f));
	}

	[Fact]
	public void CountableSectorFillsAndTurnsToItsTargetOnRealTimeThenReports()
	{
		var sector = Designer.Node<UICountableItemSector>("Sector");
		sector.mSprite = Designer.Node<UIFilledSprite>("Fill", sector.transform);
		sector.separator = Designer.Node("Separator", sector.transform).transform;
		int finished = 0;
		sector.onAnimationFinished = () => finished++;
		Time.timeScale = 0f;

		// 30.6 frames' worth: the 31st step passes the target, and both fill and turn end on it.
		sector.SetValue(0.75f, 0.51f, 0f, 45f);
		Engine.Frames(15);
		Assert.True(sector.IsAnimated);
		Assert.InRange(sector.mSprite.fillAmount, 0.3f, 0.45f);
		Engine.Frames(20);

		Assert.Equal((0.75f, 1), (sector.mSprite.fillAmount, finished));
		Assert.False(sector.IsAnimated);
		Assert.Equal(135f, sector.mSprite.transform.localEulerAngles.z, 3);
		Assert.Equal(225f, sector.separator.localEulerAngles.z, 3);
		Assert.Equal(45f, sector.transform.localEulerAngles.z, 3);

		// The same value with a new turn: the turn takes its time too.
		sector.SetValue(0.75f, 0.5f, 0f, 90f);
		Engine.Frames(15);
		Assert.InRange(sector.transform.localEulerAngles.z, 55f, 80f);
		Engine.Frames(20);
		Assert.Equal(2, finished);
		Assert.Equal(90f, sector.transform.localEulerAngles.z, 3);
	}

	[Fact]
	public void AlignmentCentresItsContentOnItsParent()
	{
		var parent = Designer.Node("Parent");
		var align = Designer.Node<UIAlignemt2D>("Content", parent.transform);
		var icon = Designer.Node<UISprite>("Icon", align.transform, 100f, 50f);
		icon.height = 60;
		var text = Designer.Label("Text", align.transform, "x", 300f, 50f);
		text.width = 50;
		text.height = 20;

		// Content spans x 50..325 and y 20..80.
		Engine.Frame();
		Assert.Equal(new Vector3(-187.5f, -50f, 0f), align.transform.localPosition);
		Assert.False(align.enabled);

		// One that runs every frame follows its content: now x 50..175.
		align.runOnlyOnce = false;
		align.enabled = true;
		text.transform.localPosition = new Vector3(150f, 50f, 0f);
		Engine.Frame();
		Assert.Equal(new Vector3(-112.5f, -50f, 0f), align.transform.localPosition);
	}

	[Fact]
	public void WidgetResizeSizesItsTargetToTheShownContent()
	{
		var frame = Designer.Node<UISprite>("Frame");
		var content = Designer.Node("Content");
		Designer.Node<UISprite>("Icon", content.transform);
		Designer.Label("Text", content.transform, "x", 150f).width = 61;
		Designer.Node<UISprite>("Hidden", content.transform, 500f).gameObject.SetActive(false);
		var resize = frame.gameObject.AddComponent<UIWidgetResize>();
		resize.target = frame;
		resize.content = content.transform;

		Engine.Frame();

		// x from -50 to 180.5, y from -50 to 50.
		Assert.Equal((231, 100), (frame.width, frame.height));
		Assert.False(resize.enabled);
	}

	[Fact]
	public void Anchor2DMovesOnlyItsAnchoredAxes()
	{
		var onlyY = Designer.Node<UIAnchor2D>("OnlyY", null, 7f, 8f, 9f);
		onlyY.side = UIAnchor.Side.TopRight;
		onlyY.anchorX = false;
		var onlyX = Designer.Node<UIAnchor2D>("OnlyX", null, 7f, 8f, 9f);
		onlyX.side = UIAnchor.Side.TopRight;
		onlyX.anchorY = false;

		Engine.Frame();

		Assert.Equal(new Vector3(7f, Screen.height / 2f, 9f), onlyY.transform.localPosition);
		Assert.Equal(new Vector3(Screen.width / 2f, 8f, 9f), onlyX.transform.localPosition);
	}

	[Fact]
	public void LocalizedLabelTakesTheCurrentLocaleSettingsElseTheRussianOnes()
	{
		UILabel Label(Locale locale)
		{
			var _ = PlayerPrefsManager.CurrentLocale;	// the first read takes the system's language
			PlayerPrefsManager.CurrentLocale = locale;
			var label = Designer.Label("Title", null);
			label.height = 40;
			label.gameObject.AddComponent<LocalizationSpecificUILabel>().Set("localizationSpecificData", new List<UILabelData>
			{
				new UILabelData { locale = Locale.EN, fontSize = 30, width = 300, height = 50 },
				new UILabelData { locale = Locale.RU, fontSize = 20, width = 200, height = -1 },
				new UILabelData { locale = Locale.FR, fontSize = 10, width = 100, height = 10 },
			});
			Engine.Frame();
			return label;
		}

		var french = Label(Locale.FR);
		Assert.Equal((10, 100, 10), (french.fontSize, french.width, french.height));
		var german = Label(Locale.DE);
		Assert.Equal((20, 200, 40), (german.fontSize, german.width, german.height));
	}

	[Fact]
	public void ScenePathNamesEveryParentFromTheRoot()
	{
		var leaf = Designer.Node("Leaf", Designer.Node("Panel", Designer.Node("UIRoot").transform).transform);
		Assert.Equal("/UIRoot/Panel/Leaf", ScenePathFinder.GetPath(leaf.transform));
	}

	[Fact]
	public void MouseOffsetFromTheScreenCentreIsClampedToTheScreen()
	{
		// On the 1280 x 720 screen.
		Input.mousePosition = new Vector3(1500f, 100f, 0f);
		Assert.Equal(new Vector3(640f, -260f, 0f), MouseWebController.GetMousePositionByScreen());
		Input.mousePosition = new Vector3(100f, -5f, 0f);
		Assert.Equal(new Vector3(-540f, -360f, 0f), MouseWebController.GetMousePositionByScreen());
	}
}
