/*
 * Tests the alert view controllers and the GameCenterManager wrapper over Social. Each alert test
 * shows an alert through its static ShowAlert, takes the single instance with ShownAlert, reads
 * its labels and buttons, then sends OnClick to a button and checks the index that reaches the
 * receiver. The GameCenter tests sign a local user in, count the manager's static events with
 * handlers, and remove those handlers before asserting. The alert prefabs are registered in the
 * constructor so that every test can show alerts, because xUnit builds a new instance for each
 * test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class InterfaceTests : GameTestBase
{
	/// <summary>
	/// Callback target for the alerts. The tests pass "OnAlert" as a string, so the method must
	/// keep this name and its int parameter. A value of -1 means no button has reached it yet.
	/// </summary>
	class AlertReceiver : MonoBehaviour
	{
		public int pressedIndex = -1;
		void OnAlert(int buttonIndex) { pressedIndex = buttonIndex; }
	}

	public InterfaceTests()
	{
		Host.HostPrefabs.RegisterAlertViews();
	}

	/// <summary>
	/// Assert.Single fails on zero views and on two or more, so this also checks that a newer alert
	/// replaced the older one.
	/// </summary>
	static T ShownAlert<T>() where T : UIAlertViewControllerBase
	{
		var views = Object.FindObjectsOfType<T>();
		Assert.Single(views);
		return views[0];
	}

	[Fact]
	public void MessageAlertShowsItsTextsAndPassesThePressedButtonToTheTarget()
	{
		var receiver = new GameObject("Receiver").AddComponent<AlertReceiver>();
		UIMessageAlertViewController.ShowAlert("Oops", "No connection", "Retry", new[] { "Cancel" }, receiver.gameObject, "OnAlert");
		var view = ShownAlert<UIMessageAlertViewController>();
		Assert.Equal(("Oops", "No connection", "Retry", "Cancel"), (view.titleLabel.text, view.messageLabel.text,
			view.confirmButton.GetComponentInChildren<UILabel>().text, view.otherButtons[0].GetComponentInChildren<UILabel>().text));
		Assert.True(view.titleIcon.activeSelf);

		// Other buttons are numbered from 1, and the confirm button is 0. Destroy only takes
		// effect at the end of a frame, so the view is still found until Engine.Frame has run.
		view.otherButtons[0].SendMessage("OnClick");
		Engine.Frame();

		Assert.Equal(1, receiver.pressedIndex);
		Assert.Empty(Object.FindObjectsOfType<UIMessageAlertViewController>());
	}

	[Fact]
	public void MessageAlertHidesTheButtonWithoutTitleAndANewAlertReplacesTheShownOne()
	{
		// Whitespace counts as a button title and null does not: the second alert keeps its " "
		// confirm button and hides the unused other button. The final false leaves the title icon
		// off.
		UIMessageAlertViewController.ShowAlert("First", "One", null, new[] { " " }, null, null, false);
		UIMessageAlertViewController.ShowAlert("Second", "Two", " ", null, null, null, false);
		// This frame lets the replaced first alert finish being destroyed, so ShownAlert sees only
		// the second one.
		Engine.Frame();

		var view = ShownAlert<UIMessageAlertViewController>();
		Assert.Equal("Second", view.titleLabel.text);
		Assert.False(view.titleIcon.activeSelf);
		Assert.True(view.confirmButton.gameObject.activeSelf);
		Assert.False(view.otherButtons[0].gameObject.activeSelf);
	}

	[Fact]
	public void NoAdvertiseAndNotificationsAlertsShowTheirLocalizedTexts()
	{
		var receiver = new GameObject("Receiver").AddComponent<AlertReceiver>();
		UINoAdvertiseAlertViewController.ShowAlert(receiver.gameObject, "OnAlert");
		var noAdvertise = ShownAlert<UINoAdvertiseAlertViewController>();
		Assert.Equal(("No videos", "There are no videos right now. Try again later."), (noAdvertise.titleLabel.text, noAdvertise.messageLabel.text));

		UINotificationsAlertController.ShowAlert(receiver.gameObject, "OnAlert");
		// Showing the notifications alert removed the no-advertise alert, and this frame completes
		// its destruction.
		Engine.Frame();
		var notifications = ShownAlert<UINotificationsAlertController>();
		Assert.Equal("Allow notifications to know when your free gift is ready.", notifications.titleLabel.text);
		Assert.Empty(Object.FindObjectsOfType<UINoAdvertiseAlertViewController>());

		// No frame is needed here, because the index is already set when the click returns.
		notifications.confirmButton.SendMessage("OnClick");
		Assert.Equal(0, receiver.pressedIndex);
	}
	/// <summary>
	/// Changes the one shared Social.localUser in place, so a second call switches the signed-in
	/// user instead of adding another.
	/// </summary>
	static Social.LocalUser SignIn(string id, string userName)
	{
		var user = (Social.LocalUser)Social.localUser;
		user.id = id;
		user.userName = userName;
		return user;
	}

	[Fact]
	public void GameCenterReportsTwoUsersScoresAndLoadsThemRanked()
	{
		int authenticated = 0, usersLoaded = 0;
		GameCenterManager.OnGameCenterEvent onAuthenticated = () => authenticated++, onUsersLoaded = () => usersLoaded++;
		GameCenterManager.onGameCenterAuthenticateCompleted += onAuthenticated;
		GameCenterManager.onGameCenterUsersLoaded += onUsersLoaded;

		SignIn("ann", "Ann");
		GameCenterManager.Init(true);
		GameCenterManager.ReportScore(120);
		SignIn("bob", "Bob");
		// Bob's lower second score does not replace his 300. The board keeps one entry per user,
		// highest first, with ranks starting at 1.
		GameCenterManager.ReportScore(300);
		GameCenterManager.ReportScore(200);
		GameCenterManager.LoadScores();
		GameCenterManager.LoadUsers();

		// The handlers are removed before the asserts so that a failing assert cannot leave them
		// attached to the static events for later tests.
		GameCenterManager.onGameCenterAuthenticateCompleted -= onAuthenticated;
		GameCenterManager.onGameCenterUsersLoaded -= onUsersLoaded;
		Assert.True(GameCenterManager.IsInited);
		Assert.Equal(1, authenticated);
		Assert.Equal(1, usersLoaded);
		Assert.Equal(new[] { ("bob", 300L, 1), ("ann", 120L, 2) }, GameCenterManager.LeaderBoard.Select(s => (s.userID, s.value, s.rank)));
		Assert.Equal("Ann", GameCenterManager.GetUserData("ann").userName);
		Assert.Equal(120, GameCenterManager.GetScoreData("ann").value);
	}

	[Fact]
	public void GameCenterReportAndLoadFailBeforeSignIn()
	{
		int errors = 0;
		GameCenterManager.OnGameCenterEvent onError = () => errors++;
		GameCenterManager.onGameCenterReportScoreError += onError;
		GameCenterManager.onGameCenterScoresLoadError += onError;

		GameCenterManager.ReportScore(50);
		GameCenterManager.LoadScores();

		GameCenterManager.onGameCenterReportScoreError -= onError;
		GameCenterManager.onGameCenterScoresLoadError -= onError;
		Assert.False(GameCenterManager.IsInited);
		Assert.Equal(2, errors);
	}
}
