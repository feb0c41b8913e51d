/*
 * Tests the NGUI helpers in WidgetsInitializationExtensions and a few tween components. Make
 * builds a named GameObject under an optional parent and adds one component. The widget tests set
 * a starting state, call a helper and check activeSelf and the text or UV rect that results. The
 * tween tests run engine frames and check that values land on their curve or reach their target.
 */
using System.Linq;
using Extensions;
using UnityEngine;
using Xunit;

public class NguiTests : GameTestBase
{
	/// <summary>
	/// The parent is set before the component is added, so the component's Awake already sees the
	/// hierarchy.
	/// </summary>
	static T Make<T>(string name, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	[Fact]
	public void LabelShowsTextAndHidesOnEmpty()
	{
		var label = Make<UILabel>("label");
		// The label starts inactive, so the assert proves that the helper activates it.
		label.gameObject.SetActive(false);

		WidgetsInitializationExtensions.InitializeLabelWithTextSafely(label, "Score");
		Assert.True(label.gameObject.activeSelf);
		Assert.Equal("Score", label.text);

		// An empty text hides the label and still writes "", so no old text remains.
		WidgetsInitializationExtensions.InitializeLabelWithTextSafely(label, "");
		Assert.False(label.gameObject.activeSelf);
		Assert.Equal("", label.text);
	}

	[Fact]
	public void ButtonShowsTextOnItsLabelAndHidesOnEmpty()
	{
		var button = Make<UIButton>("button");
		// The label is an inactive child of the button. The helper still finds it and writes its
		// text.
		var label = Make<UILabel>("title", button.transform);
		label.gameObject.SetActive(false);

		WidgetsInitializationExtensions.InitializeButtonWithTextSafely(button, "$0.99");
		Assert.True(button.gameObject.activeSelf);
		Assert.Equal("$0.99", label.text);

		// Null is handled like empty: the button is hidden and its label is cleared to "".
		WidgetsInitializationExtensions.InitializeButtonWithTextSafely(button, null);
		Assert.False(button.gameObject.activeSelf);
		Assert.Equal("", label.text);
	}

	[Fact]
	public void AtlasTexturesHideWithoutAnImageAndShowAgainWithOne()
	{
		var rect = new Rect(0f, 0f, 0.5f, 0.5f);
		var atlas = new Texture2DAtlas(new Material(new Shader()), new System.Collections.Generic.Dictionary<string, Rect> { ["coin"] = rect });
		var texture = Make<UITexture>("texture");
		// A name with no entry in the atlas hides the texture. "coin" shows it again and copies
		// that rect into uvRect.
		texture.SetAtlasWithUVRectName(atlas, "");
		Assert.False(texture.gameObject.activeSelf);
		texture.SetAtlasWithUVRectName(atlas, "coin");
		Assert.True(texture.gameObject.activeSelf);
		Assert.Equal(rect, texture.uvRect);

		var cell = Make<UICountableItemCell>("cell", Make<UIGridExt>("grid").transform);
		cell.iconTexture = Make<UITexture>("icon", cell.transform);
		cell.backgroundTexture = Make<UITexture>("background", cell.transform);
		var rects = new System.Collections.Generic.List<Rect> { rect };
		// A null atlas hides both textures of the grid's cell, and the real atlas shows both
		// again.
		WidgetsInitializationExtensions.InitializeGridWithAtlasAndRectsSafely(cell.transform.parent.GetComponent<UIGridExt>(), null, rects, rect);
		Assert.False(cell.iconTexture.gameObject.activeSelf || cell.backgroundTexture.gameObject.activeSelf);
		WidgetsInitializationExtensions.InitializeGridWithAtlasAndRectsSafely(cell.transform.parent.GetComponent<UIGridExt>(), atlas, rects, rect);
		Assert.True(cell.iconTexture.gameObject.activeSelf && cell.backgroundTexture.gameObject.activeSelf);
	}

	[Fact]
	public void TableListsSortsAndRemovesItsCells()
	{
		var table = Make<UITableExt>("table");
		foreach (var name in new[] { "c", "a", "hidden", "b" })
			new GameObject(name).transform.parent = table.transform;
		table.transform.Find("hidden").gameObject.SetActive(false);

		// GetCells keeps child order and skips inactive children while hideInactive is true.
		// GetSortedCells orders them by name.
		Assert.Equal(new[] { "c", "a", "b" }, table.GetCells().Select(g => g.name));
		Assert.Equal(new[] { "a", "b", "c" }, table.GetSortedCells().Select(g => g.name));
		table.hideInactive = false;
		Assert.Equal(4, table.GetCells().Count);

		var cell = table.GetCells()[0];
		// RemoveAllCells detaches the children at once, so childCount is 0. The objects are
		// destroyed only after the frame, and only then does Unity's overloaded == report null.
		table.RemoveAllCells();
		Assert.Equal(0, table.transform.childCount);
		Engine.Frame();
		Assert.True(cell == null);
	}

	[Fact]
	public void RandomTweenSampleSetsEveryTweenToAPointOfItsCurve()
	{
		var go = new GameObject("coin");
		// The starting values lie outside both tweens' ranges, so any value inside a range shows
		// that the sample set it.
		go.transform.localScale = new Vector3(5, 6, 7);
		go.transform.localPosition = new Vector3(-1, -1, -1);
		var scale = go.AddComponent<TweenScale>();
		scale.from = Vector3.zero;
		scale.to = Vector3.one;
		var move = go.AddComponent<TweenPosition>();
		move.to = new Vector3(10, 0, 0);
		// The tweens are disabled so that only RandomTweenSample moves them. TweenPosition.from
		// keeps its default, so y and z stay at 0 along the curve.
		scale.enabled = move.enabled = false;
		go.AddComponent<RandomTweenSample>();

		Engine.Frame();

		Vector3 s = go.transform.localScale, p = go.transform.localPosition;
		Assert.InRange(s.x, 0f, 1f);
		Assert.True(s.x == s.y && s.y == s.z);
		Assert.InRange(p.x, 0f, 10f);
		Assert.True(p.y == 0f && p.z == 0f);
	}

	[Fact]
	public void SpriteFillTweenReachesItsTargetOnRealTimeWhilePaused()
	{
		var sprite = Make<UISprite>("fill");
		var tween = UITweener.Begin<UISpriteFillTween>(sprite.gameObject, 0.5f);
		tween.from = 0f;
		tween.to = 0.8f;
		// With timeScale 0, progress can only come from real time. After 15 frames the fill is
		// part of the way to 0.8. After 35 frames it sits exactly at 0.8 and the tween has
		// disabled itself.
		Time.timeScale = 0f;

		Engine.Frames(15);
		Assert.InRange(sprite.fillAmount, 0.3f, 0.5f);
		Engine.Frames(20);
		Assert.Equal(0.8f, sprite.fillAmount);
		Assert.False(tween.enabled);
	}

	[Fact]
	public void RefreshLabelTextAnimatedShrinksSwapsTextAndGrowsBack()
	{
		var label = Make<UILabel>("label");
		label.text = "old";

		// The text stays "old" while the label shrinks, changes to "new" between the shrink and
		// the growth, and the scale ends back at exactly one.
		WidgetsInitializationExtensions.RefreshLabelTextAnimated(label, 0f, 0.2f, 0f, 0.2f, "new");
		Engine.Frames(6);
		Assert.Equal("old", label.text);
		Assert.InRange(label.transform.localScale.x, 0.01f, 0.99f);

		Engine.Frames(10);
		Assert.Equal("new", label.text);
		Engine.Frames(15);
		Assert.Equal(Vector3.one, label.transform.localScale);
	}

	[Fact]
	public void PasswordValidatorDropsSpacesAndOtherSymbols()
	{
		var input = Make<UIInput>("password");
		input.gameObject.AddComponent<PasswordSymbolInputValidator>();
		// This frame lets the validator start before any text is inserted.
		Engine.Frame();

		// The space and '#' are dropped, while letters, digits, '_' and '!' are kept.
		input.Insert("ab C1#_!");
		Assert.Equal("abC1_!", input.value);
	}
}
