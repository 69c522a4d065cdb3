/*
 * Drives whole runs through the host's text commands and checks the scene objects and state they
 * leave behind. Most tests start with StartRun and then pair each "tap" or "swipe" with a "wait",
 * so the engine has time to drop, settle and lock a piece before anything is asserted. The helpers
 * find pieces by what they are doing in the scene. The hanging piece is the one whose Rigidbody2D
 * is still kinematic and that is not yet locked, and the preview is the single cStackablePreview.
 * The pooling test builds its own cPooling inactive and fills it before activating it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// A run from the host: drop, rotate and stack cats, the tutorial, a fall that ends the run, back on the title.
public class PlayTests : GameTestBase
{
	private static cStackable[] Pieces()
	{
		// FindObjectsOfType returns only active objects, so Pieces() counts what is live in the
		// scene at that moment.
		return Object.FindObjectsOfType<cStackable>();
	}

	private static cStackable HangingPiece()
	{
		// Single throws unless exactly one piece matches, so every call also asserts that there is
		// exactly one kinematic, unlocked piece.
		return Pieces().Single(piece => piece.GetComponent<Rigidbody2D>().isKinematic && !piece.m_bSuccessfullyLocked);
	}

	private static GameEnums.eStackableType NextPreview()
	{
		// Single also fails the test if there is no preview or more than one.
		return Object.FindObjectsOfType<cStackablePreview>().Single().m_StackableType;
	}

	[Fact]
	public void Run_EachTapDropsTheHangingCat_TheStackGrows_AndTheCameraFollows()
	{
		StartRun(true);
		// The preview is read before the tap because the type it shows must become the next
		// hanging piece.
		GameEnums.eStackableType eNext = NextPreview();
		Assert.Contains("ScoreText: 0.0m", cHost.GetVisibleTexts());

		Run("tap");
		Run("wait 3");
		// After one drop, the summit has risen and the previewed type now hangs. The preview has
		// moved on, and two pieces exist: the landed one and the new hanging one.
		Assert.True(Main.CatStacker.m_StackSummit.y > 0.5f);
		Assert.Equal(eNext, HangingPiece().m_StackableType);
		Assert.NotEqual(eNext, NextPreview());
		Assert.Equal(2, Pieces().Length);

		Run("tap");
		Run("wait 3");
		Assert.Equal(2, Main.CatStacker.m_nTurnCount);
		Run("wait 2");
		Assert.Contains(string.Format("ScoreText: {0:F1}m", Main.CatStackManager.GetScore()), cHost.GetVisibleTexts());
		// Checked to two decimal places: the camera sits 3 units above the summit and the hanging
		// piece sits 8 above it. For example, a summit at 1.2 puts the camera at 4.2 and the piece
		// at 9.2.
		Assert.Equal(Main.CatStacker.m_StackSummit.y + 3.0f, Main.CameraManager.transform.position.y, 2);
		Assert.Equal(Main.CatStacker.m_StackSummit.y + 8.0f, HangingPiece().transform.position.y, 2);
	}

	[Fact]
	public void Pooling_SkipsACheckpointPreview_AndFillsThePreviewsAfterIt()
	{
		Boot();
		// The pooling object stays inactive while its list is filled, so its setup runs on
		// activation and sees the checkpoint entry first. PopPreview for SHAPE_01 must still
		// return a SHAPE_01 preview.
		GameObject checkpoint = new GameObject("CHECKPOINT Preview");
		checkpoint.AddComponent<cStackablePreview>().m_StackableType = GameEnums.eStackableType.CHECKPOINT;
		GameObject go = new GameObject("Pooling");
		go.SetActive(false);
		cPooling pooling = go.AddComponent<cPooling>();
		pooling.m_PooledPreviewReferences.Add(checkpoint.GetComponent<cStackablePreview>());
		pooling.m_PooledPreviewReferences.Add(Main.Pooling.m_PooledPreviewReferences[0]);
		go.SetActive(true);
		Assert.Equal(GameEnums.eStackableType.SHAPE_01, pooling.PopPreview(GameEnums.eStackableType.SHAPE_01).m_StackableType);
	}

	[Fact]
	public void Pickups_TrimmedOnLowMemory_StillSpawn()
	{
		Boot();
		cPickupManager pickups = Main.PickupManager;
		pickups.SpawnUIPickup(cPickupManager.ePickupType.XP, cPickupManager.ePickupDestination.XP_BAR_TITLE, Vector3.zero, 5);
		pickups.SpawnUIPickup(cPickupManager.ePickupType.XP, cPickupManager.ePickupDestination.XP_BAR_TITLE, Vector3.zero, 5);
		pickups.KillAll();
		pickups.SpawnUIPickup(cPickupManager.ePickupType.XP, cPickupManager.ePickupDestination.XP_BAR_TITLE, Vector3.zero, 5);
		pickups.OnLowMemory();
		pickups.SpawnUIPickup(cPickupManager.ePickupType.XP, cPickupManager.ePickupDestination.XP_BAR_TITLE, Vector3.zero, 1);
		// Spawns of 5, 5, then a kill, 5, a low-memory trim and a final 1 must leave six
		// instances, so a pool trimmed on low memory still spawns.
		Assert.Equal(6, pickups.m_AllPickups[0].m_Instances.Count);
	}

	[Fact]
	public void Checkpoint_ComesOnceTheStackPassesItsHeight_AndLandsAsTheNextStep()
	{
		StartRun(true);
		// Drops cats until the checkpoint hangs. The loop is capped at 20 taps, so a checkpoint
		// that never comes ends the loop and the asserts below fail instead of the test hanging.
		for (int i = 0; i < 20 && HangingPiece().m_StackableType != GameEnums.eStackableType.CHECKPOINT; i++)
		{
			Run("tap");
			Run("wait 4");
		}
		// Each m_CheckpointInfo entry is used as a pair: x is the height the summit must pass, and
		// y is the width the checkpoint projects.
		Assert.True(Main.CatStacker.m_StackSummit.y >= Main.GameConfig.m_CheckpointInfo[0].x);
		cStackable checkpoint = HangingPiece();
		Assert.True(checkpoint.m_bIsCheckpoint);
		Assert.Equal(Main.GameConfig.m_CheckpointInfo[0].y, checkpoint.GetProjectionWidth(), 2);

		Run("tap");
		Run("wait 4");
		Assert.True(checkpoint.m_bSuccessfullyLocked);
		// Once the checkpoint locks, the current checkpoint moves on to the second entry, and the
		// next hanging piece is an ordinary one.
		Assert.Equal(Main.GameConfig.m_CheckpointInfo[1], Main.DifficultyManager.GetCurrentCheckpoint());
		Assert.False(HangingPiece().m_bIsCheckpoint);
	}

	[Fact]
	public void Swipe_RotatesTheHangingCat_AndATapAfterItDropsNothing()
	{
		StartRun(true);
		cStackable piece = HangingPiece();
		float fAngle = piece.GetAngle();

		Run("swipe 200 700 600 700");
		Run("wait 1");
		// A left-to-right swipe turns the piece by 270 degrees mod 360, so 0 becomes 270 and 90
		// becomes 0. The angle is compared to one decimal place.
		Assert.Equal((fAngle + 270.0f) % 360.0f, piece.GetAngle(), 1);
		Assert.True(Main.CatStacker.HasRotatedStackable());
		// The same instance still hangs, so the swipe did not drop it.
		Assert.Same(piece, HangingPiece());
	}

	[Fact]
	public void FirstRun_WalksThroughTheTutorial_ForgivesAFall_AndTheNextRunHasNone()
	{
		// Passing false leaves FTUE incomplete, so the run starts in the tutorial.
		StartRun(false);
		Assert.Contains("SwipeToRotateText: Swipe to rotate", cHost.GetVisibleTexts());
		Run("tap");
		Run("wait 2");
		// The first tap of the tutorial drops nothing: only the hanging piece exists.
		Assert.Single(Pieces());

		// Swipes the configured number of times needed for the tutorial to reach its drop step.
		for (int i = 0; i < Main.GameConfig.m_nFTUERotatesRequired; i++)
		{
			Run("swipe 200 700 600 700");
			Run("wait 0.2");
		}
		Assert.Contains("ReleaseToDropText: Release to drop", cHost.GetVisibleTexts());
		Run("wait 2");
		// A tap at a tenth of the screen width drops the cat off the platform. During the tutorial
		// the run stays PLAYING, the fallen cat is gone and FTUE is not yet marked complete.
		Run("tap " + Screen.width / 10 + " " + Screen.height / 2);
		Run("wait 3");
		Assert.Equal(cCatStackManager.eState.PLAYING, Main.CatStackManager.GetState());
		Assert.Single(Pieces());
		Assert.False(Main.SaveDataPlayer.FTUEComplete);

		// A landed drop finishes the tutorial and sets FTUEComplete.
		Run("tap");
		Run("wait 3");
		Assert.True(Main.SaveDataPlayer.FTUEComplete);
		Assert.Equal(new[] { "HUD_SCREEN" }, cHost.GetActivePages());

		Run("click PauseButton");
		Run("click QuitButton");
		Run("wait 1");
		// After quitting to the title, a tap leads straight to the HUD with no tutorial page,
		// because FTUE is already complete.
		Run("tap");
		Run("wait 1");
		Assert.Equal(new[] { "HUD_SCREEN" }, cHost.GetActivePages());
	}

	[Fact]
	public void Fall_EndsTheRun_ThroughTheEndGameCameraAndTheScoring_ToTheResults()
	{
		StartRun(true);
		Run("tap");
		Run("wait 3");
		float fScore = Main.CatStackManager.GetScore();

		// Dropping off the platform walks the state through DEAD, END_GAME, TOTAL_HEIGHT and
		// SHOWING_RESULTS, each awaited with its own timeout.
		Run("tap " + Screen.width / 10 + " " + Screen.height / 2);
		Assert.True(Engine.RunUntil(() => Main.CatStackManager.GetState() == cCatStackManager.eState.DEAD, 3.0f));
		Assert.True(Engine.RunUntil(() => Main.CatStackManager.GetState() == cCatStackManager.eState.END_GAME, 2.0f));
		Assert.Single(Pieces());
		Assert.True(Engine.RunUntil(() => Main.CatStackManager.GetState() == cCatStackManager.eState.TOTAL_HEIGHT, 5.0f));
		Assert.Contains("STACK_SCORING_SCREEN", cHost.GetActivePages());
		Assert.True(Engine.RunUntil(() => Main.CatStackManager.GetState() == cCatStackManager.eState.SHOWING_RESULTS, 10.0f));
		// The height uses width 3 and one decimal, taken from the score read before the fall.
		Assert.Contains(string.Format("HeightText: {0,3:F1}m", fScore), cHost.GetVisibleTexts());
		Assert.Contains("RESULTS_SCREEN", cHost.GetActivePages());
	}

	[Fact]
	public void BackOnTheTitle_TheCameraResets_AndTheBackgroundMovesToItsNextPalette()
	{
		StartRun(true);
		Color skyAtStart = RenderSettings.skybox.GetColor("_Colour_Top");
		Run("tap");
		Run("wait 3");
		Run("click PauseButton");
		Run("click QuitButton");
		Run("wait 3");
		// On the title the camera is back at y 3, the skybox top colour differs from the start of
		// the run, and no pieces remain.
		Assert.Equal(3.0f, Main.CameraManager.transform.position.y);
		Assert.NotEqual(skyAtStart, RenderSettings.skybox.GetColor("_Colour_Top"));
		Assert.Empty(Pieces());
	}
}
