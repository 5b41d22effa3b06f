using UnityEngine;

/// <summary>
/// Each static property maps to one PlayerPrefs key. A missing key reads as 0, 0f or an empty
/// string, so the bool flags read false until first set.
/// </summary>
public class PreferenceManager: MonoBehaviour {

    public PreferenceManager() {
    }

    //Return car name from preference
    //Set Car when new car is selected
    public static string SelectedCar {
        get {
            return PlayerPrefs.GetString("SelectedCar");
        }
        set {
            PlayerPrefs.SetString("SelectedCar", value);
        }
    }

    //Return speed unit from preference
    //Set speed when unit is changed
    public static string SpeedUnit {
        get {
            return PlayerPrefs.GetString("SpeedUnit");
        }
        set {
            PlayerPrefs.SetString("SpeedUnit", value);
        }
    }

    //Return car properties from preference
    //Set properties when properties are changed
    public static string CarProperties {
        // The key is the current value of SelectedCar, so this reads and writes the entry of
        // whichever car is selected. Set SelectedCar before touching this.
        get {
            return PlayerPrefs.GetString(SelectedCar);
        }
        set {
            PlayerPrefs.SetString(SelectedCar, value);
        }
    }

    //Return chapterCount from preference
    //Set chapterCount when properties are changed
    public static int chapterCount {
        get {
            return PlayerPrefs.GetInt("chapterCount");
        }
        set {
            PlayerPrefs.SetInt("chapterCount", value);
        }
    }

    //Return selectedChapter from preference
    //Set selectedChapter when properties are changed
    public static int selectedChapter {
        get {
            return PlayerPrefs.GetInt("selectedChapter");
        }
        set {
            PlayerPrefs.SetInt("selectedChapter", value);
        }
    }

    //Return lockScreenWallpaperID from preference
    //Set lockScreenWallpaperID when properties are changed
    public static int lockScreenWallpaperID {
        get {
            return PlayerPrefs.GetInt("lockScreenWallpaperID");
        }
        set {
            PlayerPrefs.SetInt("lockScreenWallpaperID", value);
        }
    }

    //Return selectedLevel from preference
    //Set selectedLevel when properties are changed
    public static int selectedLevel {
        get {
            return PlayerPrefs.GetInt("selectedLevel");
        }
        set {
            PlayerPrefs.SetInt("selectedLevel", value);
        }
    }

    //Return bank balance from preference
    //Set balance when balance is changed
    public static long bankBalance {
        // Stored through PlayerPrefsX because PlayerPrefs has no long getter or setter.
        get {
            return PlayerPrefsX.GetLong("bankBalance");
        }
        set {
            PlayerPrefsX.SetLong("bankBalance", value);
        }
    }

    //Return respect from preference
    //Set respect when respect are changed
    public static int respect {
        get {
            return PlayerPrefs.GetInt("respect");
        }
        set {
            PlayerPrefs.SetInt("respect", value);
        }
    }

    //Check if sound is enabled or not from preference
    //Set sound enabled flag in preference
    public static bool isSoundEnabled {
        get {
            // Any stored value other than 1, including a missing key, reads as false.
            if (PlayerPrefs.GetInt("isSoundEnabled") == 1) {
                return true;
            } else {
                return false;
            }
        }
        set {
            PlayerPrefs.SetInt("isSoundEnabled", (value == true) ? 1 : 0);
        }
    }

    //Check if tutorial needed to display in Single player race
    //Set showTutorial flag in preference
    public static bool showTutorial {
        get {
            if (PlayerPrefs.GetInt("showTutorial") == 1) {
                return true;
            } else {
                return false;
            }
        }
        set {
            PlayerPrefs.SetInt("showTutorial", (value == true) ? 1 : 0);
        }
    }

    //Check if storyLevel needed to display in Single player race
    //Set showStoryLevel flag in preference
    public static bool showStoryLevel {
        get {
            if (PlayerPrefs.GetInt("showStoryLevel") == 1) {
                return true;
            } else {
                return false;
            }
        }
        set {
            PlayerPrefs.SetInt("showStoryLevel", (value == true) ? 1 : 0);
        }
    }

    //Check if AdMob ads enabled or not from preference
    //Set Ads enabled flag in preference
    public static bool adsEnabled {
        get {
            if (PlayerPrefs.GetInt("adsEnabled") == 1) {
                return true;
            } else {
                return false;
            }
        }
        set {
            PlayerPrefs.SetInt("adsEnabled", (value == true) ? 1 : 0);
        }
    }

    //Return SFX audio volume value from preference
    //Set SFX audio volume when change is there
    public static float SFXVolume{
        get{
            return PlayerPrefs.GetFloat("SFXVolume");
        }
        set{
            PlayerPrefs.SetFloat("SFXVolume", value);
        }
    }

    //Return default time scale value from preference
    //Set default time scale when change is there
    public static float defaultTimeScale {
        get {
            return PlayerPrefs.GetFloat("defaultTimeScale");
        }
        set {
            PlayerPrefs.SetFloat("defaultTimeScale", value);
        }
    }

    //Return audio volume value from preference
    //Set audio volume when change is there
    public static float AudioVolume {
        get {
            return PlayerPrefs.GetFloat("AudioVolume");
        }
        set {
            PlayerPrefs.SetFloat("AudioVolume", value);
        }
    }

    //Return tilt sensitivity value from preference
    //Set tilt sensitvity when change is there
    public static float TiltSensitivity {
        get {
            return PlayerPrefs.GetFloat("TiltSensitivity");
        }
        set {
            // Values outside 0..1 are clamped before saving. For example, 1.4 is stored as 1 and
            // -0.2 as 0.
            value = Mathf.Clamp(value, 0, 1);
            PlayerPrefs.SetFloat("TiltSensitivity", value);
        }
    }

    //Check if touchcontrol is enabled or not from preference
    //Set touchcontrol flag in preference
    public static bool isTouchControl {
        get {
            if (PlayerPrefs.GetInt("isTouchControl") == 1) {
                return true;
            } else {
                return false;
            }
        }
        set {
            PlayerPrefs.SetInt("isTouchControl", (value == true) ? 1 : 0);
        }
    }

    //Check if useCustomizedPallet purchased or not from preference
    //Set customcolorPalletPurchased flag in preference
    public static bool customcolorPalletPurchased {
        get {
            if (PlayerPrefs.GetInt("customcolorPalletPurchased") == 1) {
                return true;
            } else {
                return false;
            }
        }
        set {
            PlayerPrefs.SetInt("customcolorPalletPurchased", (value == true) ? 1 : 0);
        }
    }

    //Return playerName from preference
    //Set playerName when name is enterred
    public static string playerName {
        get {
            return PlayerPrefs.GetString("playerName");
        }
        set {
            PlayerPrefs.SetString("playerName", value);
        }
    }

    //Return control scheme from preference
    //Set control scheme in preference
    public static string controlScheme {
        get {
            return PlayerPrefs.GetString("controlScheme");
        }
        set {
            PlayerPrefs.SetString("controlScheme", value);
        }
    }

    /// <summary>
    /// Runs in Awake so the defaults exist before any Start in the scene reads them.
    /// </summary>
    void Awake() {
        SetupGamePreferenceOnFirstLaunch();
    }

    //Cclear all keys and setup initial preference
    void SetupGamePreferenceOnFirstLaunch() {
        // The first-launch marker is the key "1" holding the value 1. If it is absent, this is
        // treated as a first launch.
        int isNotFirstLaunch = 1;
        if (!PlayerPrefs.HasKey(isNotFirstLaunch.ToString())) {
            // Wipes every key, including those written by other scripts. This only happens when
            // the marker is missing.
            PlayerPrefs.DeleteAll();  //Cclear all key
            // Saving here persists the wipe before the marker and the defaults are written.
            PlayerPrefs.Save();
            PlayerPrefs.SetInt(isNotFirstLaunch.ToString(), isNotFirstLaunch);   // Mark first launch

            //Actual Setup
            SelectedCar = "Mustang_Boss";
            // Each pair sets SelectedCar first, so the properties string that follows is stored
            // under that car's name. Swapping the lines of a pair files the string under the
            // previous car.
            CarProperties = "1|1|1|1|1|1|1|1|1|1|1|1|0|0|0|0|0|ff9933|bebebe|2b2b2b|1|000000|3";
            SelectedCar = "Merc_SL65_AMG";
            // All strings share the same 23-field '|' layout. Keep the field count when editing
            // one.
            CarProperties = "1|1|1|1|1|1|1|1|1|1|1|1|0|0|0|0|0|ffffff|000000|2b2b2b|1|000000|3";
            SelectedCar = "Chevrolet_Corvette_ZR1";
            CarProperties = "1|1|1|1|1|1|1|1|1|1|1|1|0|0|0|0|0|CA0000|bebebe|2b2b2b|1|000000|3";
            SelectedCar = "McLaren_M4_12C";
            CarProperties = "1|1|1|1|1|1|1|1|1|1|1|1|0|0|0|0|0|ffff00|cc3333|320000|1|000000|3";
            SelectedCar = "Lamborghini_Aventador_LP_700_4";
            CarProperties = "1|1|1|1|1|1|1|1|1|1|1|1|0|0|0|0|0|ff9933|bebebe|2b2b2b|1|000000|3";
            SelectedCar = "Chevrolet_Camaro_ZL1";
            CarProperties = "1|1|1|1|1|1|1|1|1|1|1|1|0|0|0|0|0|CB0000|bebebe|2b2b2b|1|000000|3";
            SelectedCar = "Porsche_911_997_GT2_RS";
            CarProperties = "1|1|1|1|1|1|1|1|1|1|1|1|0|0|0|0|0|009999|cc3333|320000|1|ff0000|3";
            SelectedCar = "Audi_R8_GT_Spyder";
            CarProperties = "1|1|1|1|1|1|1|1|1|1|1|1|0|0|0|0|0|000000|bebebe|2b2b2b|1|ffffff|3";
            SelectedCar = "Marussia_B2";
            CarProperties = "1|1|1|1|1|1|1|1|1|1|1|1|0|0|0|0|0|ff9933|bebebe|2b2b2b|1|000000|3";
            SelectedCar = "BMW_M3_E92_Coupe";
            // This is the last car assigned, so it stays as SelectedCar after first launch.
            CarProperties = "1|1|1|1|1|1|1|1|1|1|1|1|0|0|0|0|0|3078FF|FFFFFF|2b2b2b|1|ffffff|3";
            isSoundEnabled = true;
            AudioVolume = 0.75f;
            SFXVolume = 0.75f;
            SpeedUnit = "Kmh";
            playerName = "GUEST";
            // Written directly, with no matching property in this class.
            PlayerPrefs.SetInt("PlayerNameSetOnce",0);
            isTouchControl = true;
            // Goes through the clamping setter, so this default must stay within 0..1.
            TiltSensitivity = 0.5f;
            bankBalance = 1000;
            respect = 0;
            chapterCount = 0;
            defaultTimeScale = 1.5f;
            lockScreenWallpaperID = 1;
            showTutorial = false;
            showStoryLevel = false;
            customcolorPalletPurchased = false;
            adsEnabled = true;
            controlScheme = EControlScheme.Joystick.ToString();
            // Flushes the defaults to disk now instead of waiting for PlayerPrefs to save on quit.
            PlayerPrefs.Save();
        }
    }

}
