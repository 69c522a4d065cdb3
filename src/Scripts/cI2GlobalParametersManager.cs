/*
 * Supplies the HIGHSCORE value to localised text: Awake registers the component with the
 * localisation parameter managers, which then ask GetParameterValue for values by name.
 */
using UnityEngine;


/// <summary>
/// Class allowing the use of '{[HIGHSCORE]}' in localisation text
/// </summary>
public class cI2GlobalParametersManager : MonoBehaviour, I2.Loc.ILocalizationParamsManager
{
    //
    // Constructor
    //

    public cI2GlobalParametersManager()
    {
        return;
    }


    //
    // MonoBehaviour methods
    //

    void Awake()
    {
        // Only the first instance is stored in Main, but every instance still registers itself
        // below.
        if (Main.I2GlobalParameters == null)
            Main.I2GlobalParameters = this;

        I2.Loc.LocalizationManager.ParamManagers.Add(this);
        return;
    }


    //
    // cI2GlobalParametersManager methods
    //

    public string GetParameterValue(string Param)
    {
        // Uses the larger of the current and saved scores; for example, 120 and 95 give "120".
        if (Param == "HIGHSCORE")
            return Mathf.Max(Main.CatStackManager.GetScore(), Main.SaveDataPlayer.GetHighScore()).ToString("G7");

        Debug.LogErrorFormat("I2 Global Parameter Value not found: {0}!", Param);
        return null;
    }
}
