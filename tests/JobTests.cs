/*
 * Plays the game through Program.Command as the console host would, with Console.Out captured so
 * ad, sound and link lines can be checked. The outcome is then read from Engine.objects,
 * Time.timeScale and PlayerPrefs. Every test starts from empty prefs, may set the values it needs,
 * then calls Program.Start with a build index from 0 (Splash) to 4 (GamePlay), which builds that
 * scene and runs its first frame. Each command ends with a frame, so checks made after Play see
 * that frame's effects. RCC_Settings is never reset between tests, so its values can carry over
 * from the test before.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

// One test a job, played through the example's scenes, then the rules they rest on.
public class JobTests {
	/// <summary>
	/// xUnit makes a new instance for each test, so this runs before each one: DeleteAll empties
	/// the prefs and rewrites PlayerPrefs.txt, so Coin, Level, CLevel, Car and Countrols all read
	/// 0.
	/// </summary>
	public JobTests () {
		PlayerPrefs.DeleteAll ();
	}

	// Plays the example's commands and returns what they print.
	static string Play (params string[] commands) {
		// Restoring the old writer in finally keeps a throwing command from leaving the output
		// captured.
		var output = new StringWriter ();
		var console = Console.Out;
		Console.SetOut (output);
		try {
			foreach (var command in commands) Program.Command (command);
		} finally {
			Console.SetOut (console);
		}
		return output.ToString ();
	}

	static GameObject Find (string name) {
		// Unlike Program's Find, this also matches hidden objects, so activeSelf can be checked on
		// them. It gives null where nothing matches and skips destroyed objects.
		return Engine.objects.FirstOrDefault (o => o && o.name == name);
	}

	static bool Shown (string name) {
		// activeInHierarchy makes a child of a hidden page or dialog count as hidden.
		return Find (name).activeInHierarchy;
	}

	static string Text (string name) {
		return Find (name).GetComponent<Text> ().text;
	}

	[Fact]
	public void SplashLoadsTheMainMenuAfterFiveSeconds () {
		Program.Start ();
		// Start's frame is the splash's first. wait 4.9 adds 246 frames, 4.92 s, still short of
		// five seconds, and wait 0.1 adds six more, reaching 5.04 s.
		Play ("wait 4.9");
		Assert.Equal (0, Application.loadedLevel);
		Play ("wait 0.1");
		Assert.Equal (1, Application.loadedLevel);
	}

	[Fact]
	public void PlayCallsAnAdShowsLoadingAndLoadsCarSelection () {
		Program.Start (1);
		// The reference outlives the load that the click triggers: Erase leaves activeSelf
		// readable, so the check after the click still sees it set.
		var loading = Find ("Loading");
		Assert.False (loading.activeSelf);
		Assert.Contains ("ad: chartboost", Play ("click PlayBtn"));
		Assert.True (loading.activeSelf);
		Assert.Equal (2, Application.loadedLevel);
	}

	[Fact]
	public void RateUsAndMoreGamesOpenTheirLinksAndEscapeQuits () {
		Program.Start (1);
		var output = Play ("click RateUs", "click MoreGame");
		Assert.Contains ("open: https://example.com/rate", output);
		Assert.Contains ("open: https://example.com/more-games", output);
		Assert.False (Engine.quit);
		Play ("key Escape");
		Assert.True (Engine.quit);
	}

	[Fact]
	public void BrowsingCarsTurnsTheCarAndMovesPriceLockButtonsAndArrows () {
		Program.Start (2);
		Play ("click RightClickMethod");
		Assert.False (Shown ("Car1"));
		Assert.True (Find ("Car2").transform.eulerAngles.y > 0);
		Assert.Equal ("250", Text ("LockInfo"));
		Assert.True (Shown ("LockImg") && Shown ("BuyBtn") && Shown ("LeftButton") && Shown ("RightButton"));
		Assert.False (Shown ("NextBtn"));
		Play ("click RightClickMethod");
		Assert.False (Shown ("RightButton"));
		Play ("click LeftClickMethod", "click LeftClickMethod");
		Assert.True (Shown ("Car1") && Shown ("NextBtn") && Shown ("RightButton"));
		Assert.False (Shown ("Car2") || Shown ("LockImg") || Shown ("BuyBtn") || Shown ("LeftButton"));
		Assert.Equal ("0", Text ("LockInfo"));
	}

	[Fact]
	public void BuyingUnlocksAndSavesOrShowsNotEnough () {
		// Prefs set before Start are what the scene reads; 300 less the 250 price leaves 50.
		PlayerPrefs.SetFloat ("Coin", 300);
		Program.Start (2);
		Play ("click RightClickMethod", "click Buy");
		Assert.Equal (50, PlayerPrefs.GetFloat ("Coin"));
		Assert.Equal (1, PlayerPrefs.GetInt ("Car2"));
		Assert.Equal ("50", Text ("CoinText"));
		Assert.True (Shown ("ConDia") && Shown ("NextBtn"));
		Assert.False (Shown ("LockImg") || Shown ("BuyBtn"));
		// The dialog is still up 3.92 s of frames after the buy and gone after 4.04 s.
		Play ("wait 3.9");
		Assert.True (Shown ("ConDia"));
		Play ("wait 0.1");
		Assert.False (Shown ("ConDia"));
		// Car3 costs 500 and only 50 coins are left.
		Play ("click RightClickMethod", "click Buy");
		Assert.True (Shown ("NotEDia"));
		Assert.Equal (0, PlayerPrefs.GetInt ("Car3"));
		// Ok is given the dialog to close as its argument.
		Play ("click Ok NotEDia");
		Assert.False (Shown ("NotEDia"));
	}

	[Fact]
	public void BuyingTakesExactlyThePrice () {
		PlayerPrefs.SetFloat ("Coin", 249);
		Program.Start (2);
		Play ("click RightClickMethod", "click Buy");
		Assert.True (Shown ("NotEDia"));
		Assert.Equal (249, PlayerPrefs.GetFloat ("Coin"));
		PlayerPrefs.SetFloat ("Coin", 250);
		// A second Start rebuilds the scene, so it reads the coins just saved.
		Program.Start (2);
		Play ("click RightClickMethod", "click Buy");
		Assert.False (Shown ("NotEDia"));
		Assert.Equal (1, PlayerPrefs.GetInt ("Car2"));
		Assert.Equal (0, PlayerPrefs.GetFloat ("Coin"));
	}

	[Fact]
	public void SelectSavesTheCarIndexAndBackGoesToTheMainMenu () {
		PlayerPrefs.SetInt ("Car2", 1);
		Program.Start (2);
		Play ("click RightClickMethod", "click SelectButton");
		Assert.Equal (1, PlayerPrefs.GetInt ("Car"));
		Assert.Equal (3, Application.loadedLevel);
		Program.Start (2);
		Play ("click BackBtn");
		Assert.Equal (1, Application.loadedLevel);
	}

	[Fact]
	public void LevelSelectionUnlocksUpToLevelTurnsPagesSelectsAndGoesBack () {
		// Level 2 unlocks the buttons up to Level3 and hides their locks; Level4 and later stay
		// locked.
		PlayerPrefs.SetInt ("Level", 2);
		Program.Start (3);
		Assert.True (Find ("Level3").GetComponent<Button> ().interactable);
		Assert.False (Find ("Level4").GetComponent<Button> ().interactable);
		Assert.False (Find ("Lock3").activeSelf);
		Assert.True (Find ("Lock4").activeSelf);
		Play ("click RightArrowMethod");
		Assert.True (Shown ("Page2") && Shown ("LeftArrow") && Shown ("RightArrow"));
		Assert.False (Shown ("Page1"));
		Play ("click RightArrowMethod");
		Assert.False (Shown ("RightArrow"));
		Play ("click LeftArrowMethod", "click LeftArrowMethod");
		Assert.True (Shown ("Page1"));
		Assert.False (Shown ("LeftArrow"));
		// CLevel is a zero-based index: SelectLevel 3 stores 3, which GamePlay shows as Level4,
		// just as CLevel 2 shows Level3 below.
		Play ("click SelectLevel 3");
		Assert.Equal (3, PlayerPrefs.GetInt ("CLevel"));
		Assert.Equal (4, Application.loadedLevel);
		Program.Start (3);
		Play ("click BackButton");
		Assert.Equal (2, Application.loadedLevel);
	}

	[Fact]
	public void LevelFourteenUnlocksAllFifteenButtons () {
		PlayerPrefs.SetInt ("Level", 14);
		Program.Start (3);
		// Objects without a Button give null, which is not true, so only the fifteen level buttons
		// can count.
		Assert.Equal (15, Engine.objects.Count (o => o.GetComponent<Button> ()?.interactable == true));
		Assert.DoesNotContain (Engine.objects, o => o.name.StartsWith ("Lock") && o.activeSelf);
	}

	[Fact]
	public void GamePlayShowsTheChosenLevelAndCarSetsSteeringAndStartsTheEngine () {
		PlayerPrefs.SetInt ("CLevel", 2);
		PlayerPrefs.SetInt ("Car", 1);
		// Countrols is the key the game reads. Mode 1 turns the accelerometer on and, since the
		// wheel was set just before, the check below shows it also turns the wheel off.
		PlayerPrefs.SetInt ("Countrols", 1);
		RCC_Settings.instance.useSteeringWheelForSteering = true;
		Program.Start (4);
		Assert.True (Shown ("Level3") && Shown ("Car2"));
		Assert.False (Shown ("Level1") || Shown ("Car1"));
		Assert.Equal ("0 / 3", Text ("HitText"));
		Assert.True (RCC_Settings.instance.useAccelerometerForSteering);
		Assert.False (RCC_Settings.instance.useSteeringWheelForSteering);
		Assert.True (Find ("Car2").GetComponent<RCC_CarControllerV3> ().engineRunning);
	}

	[Fact]
	public void HitsOnHTaggedObjectsCountAndTheLimitFails () {
		Program.Start (4);
		// Parking is not tagged H, so only the two Cone1 hits count.
		Play ("hit Cone1", "hit Parking", "hit Cone1");
		Assert.Equal ("2 / 3", Text ("HitText"));
		Assert.False (Shown ("FailDia"));
		Assert.Contains ("ad: interstitial", Play ("hit Cone2"));
		Assert.True (Shown ("FailDia"));
		Assert.Equal (0.0008f, Time.timeScale);
		// While the hits stay at the limit, the dialog and its interstitial come once.
		Assert.DoesNotContain ("ad: interstitial", Play ("wait 1"));
		// Two hits in one frame, from one below the limit to one above it, fail too.
		Program.Start (4);
		Play ("hit Cone1", "hit Cone2");
		// Sending directly skips the frame that a hit command runs, so Cone3 and the next Cone1
		// both land before the same Update, taking the count from 2 to 4.
		Engine.Send (Find ("Car1"), "OnCollisionEnter", new Collision { gameObject = Find ("Cone3") });
		Play ("hit Cone1");
		Assert.Equal ("4 / 3", Text ("HitText"));
		Assert.True (Shown ("FailDia"));
	}

	[Fact]
	public void StayingInTheSpotFillsTheBarAndCompletesTheLevel () {
		Program.Start (4);
		// Entering makes each physics step send OnTriggerStay. After the enter frame plus wait
		// 3.9, 3.94 s in the spot, the level is not complete; six frames later, at 4.06 s, it is.
		Play ("enter Parking");
		Assert.True (Shown ("FillBG"));
		Play ("wait 3.9");
		Assert.False (Shown ("CompleteDia"));
		Assert.Contains ("ad: interstitial", Play ("wait 0.1"));
		Assert.True (Shown ("CompleteDia"));
		// With CLevel 0 the pay is 100 and Level becomes 1.
		Assert.Equal (100, PlayerPrefs.GetFloat ("Coin"));
		Assert.Equal (1, PlayerPrefs.GetInt ("Level"));
		Assert.Equal (0.0008f, Time.timeScale);
	}

	[Fact]
	public void CompletingPaysCLevelTimesHundredAndOnlyTheHighestLevelUnlocksTheNext () {
		PlayerPrefs.SetInt ("CLevel", 5);
		PlayerPrefs.SetInt ("Level", 7);
		Program.Start (4);
		Play ("enter Parking", "wait 4.1");
		// CLevel 5 is below the stored Level 7, so Level stays 7.
		Assert.Equal (500, PlayerPrefs.GetFloat ("Coin"));
		Assert.Equal (7, PlayerPrefs.GetInt ("Level"));
		Play ("click Next");
		Assert.Equal (6, PlayerPrefs.GetInt ("CLevel"));
		PlayerPrefs.SetInt ("CLevel", 14);
		PlayerPrefs.SetInt ("Level", 14);
		Program.Start (4);
		Play ("enter Parking", "wait 4.1");
		// The prefs are not cleared in between, so the coins add up: 500 + 14 × 100 = 1900.
		Assert.Equal (1900, PlayerPrefs.GetFloat ("Coin"));
		Assert.Equal (14, PlayerPrefs.GetInt ("Level"));
		Play ("click Next");
		// CLevel 14 is the last level, so Next keeps it there.
		Assert.Equal (14, PlayerPrefs.GetInt ("CLevel"));
		Assert.True (Shown ("Level15"));
	}

	[Fact]
	public void LeavingTheSpotEarlyDrainsTheBarWithNoReward () {
		Program.Start (4);
		// The bar fills only while the contact lasts, about a second here, and drains once it
		// ends.
		Play ("enter Parking", "wait 1", "exit Parking");
		var fill = Find ("FillImg").GetComponent<Image> ();
		Assert.InRange (fill.fillAmount, 0.1f, 0.255f);
		Play ("wait 1");
		Assert.Equal (0, fill.fillAmount);
		Assert.False (Shown ("FillBG") || Shown ("CompleteDia"));
		Assert.Equal (0, PlayerPrefs.GetFloat ("Coin"));
	}

	[Fact]
	public void PauseAndResume () {
		Program.Start (4);
		Play ("click Pause");
		Assert.True (Shown ("PauseDia"));
		Assert.Equal (0.0008f, Time.timeScale);
		Play ("click Resume");
		Assert.False (Shown ("PauseDia"));
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void SettingsSetAndSaveTheControlMode () {
		Program.Start (4);
		Play ("click Setting");
		Assert.True (Shown ("SettingDia"));
		Assert.Equal (0.0008f, Time.timeScale);
		Play ("click Control 1");
		Assert.False (Shown ("SettingDia"));
		Assert.Equal (1, Time.timeScale);
		Assert.Equal (1, PlayerPrefs.GetInt ("Countrols"));
		Assert.True (RCC_Settings.instance.useAccelerometerForSteering);
		Play ("click Setting", "click Control 2");
		Assert.Equal (2, PlayerPrefs.GetInt ("Countrols"));
		Assert.False (RCC_Settings.instance.useAccelerometerForSteering);
		Assert.True (RCC_Settings.instance.useSteeringWheelForSteering);
		Play ("click Setting", "click Control 0");
		Assert.Equal (0, PlayerPrefs.GetInt ("Countrols"));
		Assert.False (RCC_Settings.instance.useSteeringWheelForSteering);
	}

	[Fact]
	public void AStoredControlModeOtherThanZeroToTwoLeavesTheSteeringAsItWas () {
		PlayerPrefs.SetInt ("Countrols", 3);
		RCC_Settings.instance.useAccelerometerForSteering = true;
		RCC_Settings.instance.useSteeringWheelForSteering = true;
		Program.Start (4);
		Assert.True (RCC_Settings.instance.useAccelerometerForSteering && RCC_Settings.instance.useSteeringWheelForSteering);
	}

	[Fact]
	public void RestartNextAndHome () {
		Program.Start (4);
		// Three hits reach the limit and lower timeScale; Restart reloads GamePlay and restores
		// it.
		Play ("hit Cone1", "hit Cone1", "hit Cone1", "click Restart");
		Assert.Equal (4, Application.loadedLevel);
		Assert.Equal (1, Time.timeScale);
		Assert.Equal ("0 / 3", Text ("HitText"));
		// click calls Next directly even though CompleteDia is hidden: from CLevel 0 it stores 1
		// and shows Level2.
		Play ("click Next");
		Assert.Equal (1, PlayerPrefs.GetInt ("CLevel"));
		Assert.True (Shown ("Level2"));
		Play ("click Home");
		Assert.Equal (1, Application.loadedLevel);
	}

	[Fact]
	public void TheCameraEasesToBehindAndAboveTheCar () {
		Program.Start (4);
		// Only the chosen car is shown, so the first active Camera is its follower; one frame in,
		// it has barely left the car.
		var camera = Engine.objects.First (o => o.name == "Camera" && o.activeInHierarchy).transform;
		Assert.InRange (camera.position.y, 0.1f, 1);
		Assert.InRange (camera.eulerAngles.y, 1, 30);
		Play ("wait 2");
		// The car faces +x, so behind it is -x.
		Assert.InRange (camera.position.x, -10, -9.9f);
		Assert.InRange (camera.position.y, 4.8f, 5);
	}

	[Fact]
	public void TimedObjectActivatorActivatesDeactivatesDestroysAndReloads () {
		Program.Start (4);
		// Objects made after Start join the loaded scene; the Timer gets Awake and Start on the
		// first frame of the wait.
		var hidden = new GameObject ("Hidden");
		hidden.SetActive (false);
		var doomed = new GameObject ("Doomed");
		new GameObject ("Timer").AddComponent<TimedObjectActivator> ().entries.entries = new[] {
			new TimedObjectActivator.Entry { target = hidden, action = TimedObjectActivator.Action.Activate, delay = 1 },
			new TimedObjectActivator.Entry { target = doomed, action = TimedObjectActivator.Action.Destroy, delay = 1 },
			new TimedObjectActivator.Entry { action = TimedObjectActivator.Action.ReloadLevel, delay = 4 }
		};
		Play ("wait 3");
		Assert.True (hidden.activeSelf);
		// A destroyed object is false as a bool.
		Assert.False (doomed);
		Assert.False (Shown ("Hint"));
		Play ("wait 1");
		// The reload at four seconds erased hidden, and the rebuilt scene's Hint is shown again.
		Assert.False (hidden);
		Assert.Equal (4, Application.loadedLevel);
		Assert.True (Shown ("Hint"));
	}

	[Fact]
	public void TimedObjectDestructorDestroysAfterItsTimeOutKeepingDetachedChildren () {
		Program.Start (4);
		Play ("wait 1.9");
		// Find skips destroyed objects, so Smoke turns from found to null once its two seconds
		// pass.
		Assert.NotNull (Find ("Smoke"));
		Play ("wait 0.1");
		Assert.Null (Find ("Smoke"));
		Assert.True (Shown ("Spark"));
	}

	[Fact]
	public void TimedObjectDestructorWithoutDetachingDestroysTheChildrenToo () {
		Program.Start (4);
		var ash = new GameObject ("Ash");
		var ember = new GameObject ("Ember", ash);
		ash.AddComponent<TimedObjectDestructor> ();
		Play ("wait 1");
		// Without detaching, erasing Ash erases its child Ember too.
		Assert.False (ash || ember);
	}
}
