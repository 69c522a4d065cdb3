using System;
using System.IO;
using UnityEngine;
using Xunit;

// Each test boots the game as the host does (cHost.Boot) into its own data folder and drives it with the host's commands.
public abstract class GameTestBase : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance per test, so each test gets its own folder.
	/// </summary>
	protected readonly string m_sDataPath = Path.Combine(Path.GetTempPath(), "catstack-test-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter m_Output = new StringWriter();

	protected GameTestBase()
	{
		// Process-wide, which is why these tests must not run in parallel.
		Environment.SetEnvironmentVariable("CATSTACK_DATA", m_sDataPath);
	}

	public void Dispose()
	{
		Engine.Reset();
		Directory.Delete(m_sDataPath, true);
	}

	protected void Boot(params string[] options)
	{
		cHost.Boot(options);
		// Allows up to 10 seconds of engine time.
		Assert.True(Engine.RunUntil(() => cHost.GetActivePages().Contains("GENERIC_TITLE_SCREEN"), 10.0f), "the title page never showed");
		Run("wait 1");
	}

	protected void Run(string sCommand)
	{
		cHost.Execute(sCommand, m_Output);
	}

	protected void CompleteFTUEAndReboot()
	{
		// Saved before the reboot so the next boot reads the flag from disk.
		Main.SaveDataPlayer.FTUEComplete = true;
		Main.SaveDataManager.SaveGame();
		Boot();
	}

	protected void StartRun(bool bFTUEComplete)
	{
		Boot();
		Run("click AcceptButton");
		Run("wait 1");
		if (bFTUEComplete)
		{
			CompleteFTUEAndReboot();
		}
		Run("tap");
		Run("wait 2");
	}

	// Stacks that many cats at the centre, then drops one off the platform and waits for the results page
	protected void PlayRunToResults(int nCats)
	{
		for (int i = 0; i < nCats; i++)
		{
			Run("tap");
			Run("wait 4");
		}
		// A tenth of the way across drops the hanging cat beside the platform.
		Run("tap " + Screen.width / 10 + " " + Screen.height / 2);
		Assert.True(Engine.RunUntil(() => Main.CatStackManager.GetState() == cCatStackManager.eState.SHOWING_RESULTS, 20.0f), "the results never showed");
		Run("wait 3");
	}
}
