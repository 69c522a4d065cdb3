using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Time Manager. Managers Resume and Save
/// </summary>
public class cTimeManager : MonoBehaviour
{
    //If save should be queued
    private bool m_SaveDirty = false;

    /// <summary>
    /// Scales only the delta passed to update components; Time.deltaTime itself and the elapsed
    /// time given on resume are not affected.
    /// </summary>
    [DebugMenuField("Time", "Time Multiplier", 1.0f)]
    public float m_TimeMultiplier = 1.0f;

    //List of components that have been registered
    private List<IResumeComponent> m_ResumeComponents = new List<IResumeComponent>();
    private List<IUpdateComponent> m_UpdateComponents = new List<IUpdateComponent>();
    private List<ISaveComponent> m_SaveComponents = new List<ISaveComponent>();

    //////////////////////////////////////////////////////////////////////////////////////////

    // -------------------
    // Startup Functions
    // -------------------

    /// <summary>
    /// Initial setup at very start of play. Disable for now..need to reenable when we start game...
    /// </summary>
    private void Awake()
    {
        // Called on every launch, before StartGame enables the manager.
        Main.SaveDataPlayer.CreateFirstSessionTimeStamp();

        //Register me
        Main.TimeManager = this;

        //Stop until explicit start
        this.enabled = false;
    }

    /// <summary>
    /// Startup...
    /// </summary>
    public void StartGame()
    {
        //Enable myself
        this.enabled = true;

        // Starting counts as a resume: components receive the seconds since the last saved
        // timestamp.
        ResumeGame();
    }

    //////////////////////////////////////////////////////////////////////////////////////////

    // -------------------
    // Save Game Calls
    // -------------------

    /// <summary>
    /// On Pause Game
    /// </summary>
    /// <param name="status"></param>
    private void OnApplicationPause(bool status)
    {
        //Only when enabled
        if (!this.enabled)
        {
            // Pause events before StartGame are ignored. OnApplicationQuit has no such check, so
            // it saves even if the game never started.
            return;
        }

        //Save Game
        if (!status)
        {
            // status false means the app is returning to the foreground; true means it is being
            // paused.
            ResumeGame();
        }
        else
        {
            SaveGame();
        }
    }

    /// <summary>
    /// On Exit Game
    /// </summary>
    private void OnApplicationQuit()
    {
        SaveGame();
    }

    //////////////////////////////////////////////////////////////////////////////////////////

    // -------------------
    // Update Call
    // -------------------

    /// <summary>
    /// Update...
    /// </summary>
    private void Update()
    {
        // Example: a 0.016 s frame with a multiplier of 2 reports 0.032 s.
        float fDeltaTime = Time.deltaTime * m_TimeMultiplier;

        // Count is read once, so a component registered during this loop is first updated next
        // frame.
        int count = m_UpdateComponents.Count;

        for (int c = 0; c < count; c++)
        {
            m_UpdateComponents[c].UpdateGame(fDeltaTime);
        }

        // Several MarkSaveDirty calls in one frame produce a single save, after all updates have
        // run.
        if (m_SaveDirty)
        {
            // Cleared before saving, so a MarkSaveDirty raised during the save queues another save
            // for the next frame.
            m_SaveDirty = false;
            SaveGame();
        }
    }

    //////////////////////////////////////////////////////////////////////////////////////////

    // -------------------
    // Resume Game Calls
    // -------------------

    /// <summary>
    /// On Resume Game...
    /// </summary>
    private void ResumeGame()
    {
        string timestampValue = Main.SaveDataPlayer.GetTimeStamp();

        // No stored timestamp yet: create one so the elapsed time is about zero instead of parsing
        // an empty value.
        if (string.IsNullOrEmpty(timestampValue))
        {
            Main.SaveDataPlayer.CreateTimeStamp();

            timestampValue = Main.SaveDataPlayer.GetTimeStamp();
        }

        // Throws FormatException if the stored text cannot be parsed in the current culture.
        DateTime dateTimeGameClosed = DateTime.Parse(timestampValue);

        // Local time; if the device clock was moved back, the span and the seconds passed on are
        // negative.
        TimeSpan timePassed = DateTime.Now.Subtract(dateTimeGameClosed);

        ProcessResume(timePassed);
    }

    /// <summary>
    /// Process Resume Game...
    /// </summary>
    private void ProcessResume(TimeSpan timePassed)
    {
        float fTotalSecondsPassed = (float)timePassed.TotalSeconds;

        int count = m_ResumeComponents.Count;

        for (int c = 0; c < count; c++)
        {
            m_ResumeComponents[c].ResumeGame(fTotalSecondsPassed);
        }
    }

    //////////////////////////////////////////////////////////////////////////////////////////

    // -------------------
    // Save Game Calls
    // -------------------

    /// <summary>
    /// Save game...
    /// </summary>
    private void SaveGame()
    {
        // Components write their state first, then the timestamp is taken, then everything is
        // persisted. ResumeGame measures elapsed time from this timestamp.
        int count = m_SaveComponents.Count;

        for (int c = 0; c < count; c++)
        {
            m_SaveComponents[c].SaveGame();
        }

        Main.SaveDataPlayer.CreateTimeStamp();
        Main.SaveDataManager.SaveGame();
    }

    //////////////////////////////////////////////////////////////////////////////////////////

    public void RegisterResumeComponent(IResumeComponent component)
    {
        // No duplicate check and no removal: a component added twice is called twice.
        m_ResumeComponents.Add(component);
    }

    public void RegisterUpdateComponent(IUpdateComponent component)
    {
        m_UpdateComponents.Add(component);
    }

    public void RegisterSaveComponent(ISaveComponent component)
    {
        m_SaveComponents.Add(component);
    }

    public void MarkSaveDirty()
    {
        m_SaveDirty = true;
    }
}
