using UnityEngine;

public class cQualityManager : MonoBehaviour {

    public enum eQuality                        //These are currently cheating by accessing Unitys StandardAssets QualitySettings - careful!
    {                                           //E.g We are offsetting into the unitys array by adding 3 to the TargetEnum for eQualityLevel accesses
        LOW     = 0,
        MEDIUM  = 1,
        HIGH    = 2,
    };

    private enum eQualitySettings              //Listing the enums in here as a reminder for which devices we are using
    {
        IOS_LOW     = 0,                        //We are currently mimicing this in our Quality Settings struct
        IOS_MEDIUM  = 1,
        IOS_HIGH    = 2,
        ANDROID_LOW = 3,
        ANDROID_MEDIUM  = 4,
        ANDROID_HIGH    = 5,
    };

    [DebugMenuField("Performance", "PerformanceScore")]
    public float                                m_fPerformanceScore;
    [HideInInspector]
    public bool                                 bDefaultRating = false;
    [HideInInspector]
    public Resolution                           m_OriginalResolution;
    [HideInInspector]
    public Resolution                           m_NativeResolution;

    private eQuality                            m_CurrentQuality = eQuality.HIGH;
    private float                               m_CurrentDefaultTimer = 0.0f;

    // Default loading timers per quality level.
    private float                               m_DefaultLowTimer = 24.0f;
    private float                               m_DefaultMediumTimer = 18.0f;
    private float                               m_DefaultHighTimer = 14.0f;

    /// <summary>
    /// //Currently only used for Android but should be scalable for IOS
    /// </summary>
    void Awake()
    {
        Main.QualityManager = this;

        //Seeding Unity's Random Number Generator
        System.DateTime NowDate = System.DateTime.Now;
        Random.InitState(NowDate.Millisecond);

        //Changing our resolution dynamically if we are on a higher performance device
        m_OriginalResolution = Screen.currentResolution;

#if UNITY_ANDROID
        //Getting the actual resolution size of the device and not the aspect ratio
        AndroidJavaObject ActivityObject    = ElneRex.RalsaTro_AndroidJava.GetCurrentActivity();
        AndroidJavaObject WindowObject      = ActivityObject.Call<AndroidJavaObject>("getWindow");
        AndroidJavaObject DisplayObject     = WindowObject.Call<AndroidJavaObject>("getDecorView");

        m_NativeResolution.width = DisplayObject.Call<int>("getWidth");
        m_NativeResolution.height = DisplayObject.Call<int>("getHeight");
#endif

        //Setting our default graphics quality based on the device
        if (!PlayerPrefs.HasKey(cGlobalData.PREF_KEY_QUALITY_LEVEL))
        {
            SetupDefaultQuality();
            bDefaultRating = true;
        }else{
        	SetQualityLevel((eQuality)Mathf.Clamp(PlayerPrefs.GetInt(cGlobalData.PREF_KEY_QUALITY_LEVEL), 0, 2));
        }

        // set current default timer based on quality (for battery saver)
        eQuality quality = Main.QualityManager.GetQualityLevel();
        if (quality == eQuality.LOW)
        {
            m_CurrentDefaultTimer = m_DefaultLowTimer;
        }
        else if (quality == eQuality.MEDIUM)
        {
            m_CurrentDefaultTimer = m_DefaultMediumTimer;
        }
        else if (quality == eQuality.HIGH)
        {
            m_CurrentDefaultTimer = m_DefaultHighTimer;
        }
    }

    private void SetupDefaultQuality()
    {
        SetQualityLevel(eQuality.MEDIUM);
    }

    public void AdjustQualityBasedOnDeviceScore( float fTotalScore )
    {
        m_fPerformanceScore = fTotalScore;

        //dont use high quality until boosted to high
        if (fTotalScore < Main.TweakablesManager.m_fAndroidLowDeviceScore)
        {
            SetQualityLevel(eQuality.LOW);
        }
        else if (fTotalScore > Main.TweakablesManager.m_fAndroidHighDeviceScore)
        {
            SetQualityLevel(eQuality.HIGH);
        }
        else
        {
            SetQualityLevel(eQuality.MEDIUM);
        }

        Debug.LogFormat("AdjustedQuality based on score: {0} Quality {1}", fTotalScore.ToString(), m_CurrentQuality.ToString());
    }

    public eQuality GetQualityLevel()
    {
        return m_CurrentQuality;
    }

    public void SetQualityLevel(eQuality newQuality)
    {
        m_CurrentQuality = newQuality;
        QualitySettings.SetQualityLevel(((int)newQuality) + 3, true);   //It is currently very important that our Low, Med, High value in our Enum stay at 0,1,2 respectively
                                                                        //Because of this + 3 Offset into Unity's Quality Settings
        ChangeResolutionBasedOnQuality();
        UpdateTargetFrameRate();

        PlayerPrefs.SetInt(cGlobalData.PREF_KEY_QUALITY_LEVEL, (int)newQuality);
        PlayerPrefs.Save();
        
        if (Main.UIManager != null)
        {
            Main.UIManager.RecalculateUIBorders(); //Modifying our UI Aspect ratio to suit different devices
        }
    }

    public void UpdateTargetFrameRate()
    {
        if (PlayerPrefs.HasKey(cGlobalData.PREF_KEY_BATTERY_SAVER) == false)
        {
            PlayerPrefs.SetInt(cGlobalData.PREF_KEY_BATTERY_SAVER, (m_CurrentQuality == eQuality.HIGH) ? 0 : 1);
        }

        bool bFrameLock = PlayerPrefs.GetInt(cGlobalData.PREF_KEY_BATTERY_SAVER) == 0 ? false : true;

        Application.targetFrameRate = (m_CurrentQuality == eQuality.HIGH && !bFrameLock) ? 60 : 30;
    }

    //Non-intruisive shit - Will break on resizing display however (Multi-window users / somehow?)
    void ChangeResolutionBasedOnQuality()
    {
        Resolution CurrentResolution = m_OriginalResolution;

        //For high resolution devices, we should initially start by changing
        //the current window size to a much smaller size - most devices seem to have a 20 pixel ratio orientation in regards to height and width;
        if(CurrentResolution.width > 1080){
            
            int Width20pixelRatio = CurrentResolution.width / 1080; 

            //First check if we are in one of those awkard ratios:
            if(Width20pixelRatio == 1) //Probably a resoultion/device ratio of 20:21
            {
                CurrentResolution.width = (int)(CurrentResolution.width * 0.75f);
                CurrentResolution.height = (int)(CurrentResolution.height * 0.75f);
            }else{
                CurrentResolution.width = CurrentResolution.width / 2;
                CurrentResolution.height = CurrentResolution.height / 2;
            }
        }

        if (m_CurrentQuality == eQuality.MEDIUM)
        {
            CurrentResolution.width = (int)(CurrentResolution.width * 0.75f);
            CurrentResolution.height = (int)(CurrentResolution.height * 0.75f);
        }
        else if (m_CurrentQuality == eQuality.LOW)
        {
            CurrentResolution.width = CurrentResolution.width / 2;
            CurrentResolution.height = CurrentResolution.height / 2;
        }

        Screen.SetResolution(CurrentResolution.width, CurrentResolution.height, true);
    }

    public float GetQualityDefaultTimer(eQuality quality)
    {
        if (quality == eQuality.LOW)
        {
            return m_DefaultLowTimer;
        }
        else if (quality == eQuality.MEDIUM)
        {
            return m_DefaultMediumTimer;
        }
        else if (quality == eQuality.HIGH)
        {
            return m_DefaultHighTimer;
        }

        return m_DefaultLowTimer; //never clamping on a false values
    }

    public float GetDefaultLoadingTimer()
    {
        return m_CurrentDefaultTimer;
    }
}
