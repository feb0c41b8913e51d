using System.Collections;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{

    private GoogleAnalyticsV4 googleAnalytics;

    static AnalyticsManager instance = null;


    #region PUBLIC

    public static void LogStartGame()
    {		
        LogEvent("Event","start game");
        AppsFlyerManager.TrackStartLevelEvent ();
    }

    public static void LogEndGameTime(int lifetime)
    {		
        LogEvent("Event","end game:lifetime",lifetime.ToString());
        AppsFlyerManager.TrackEndGameEventTime (lifetime);
    }

    public static void LogEndGameScore(int score)
    {       
        LogEvent("Event","end game:score",score.ToString());
        AppsFlyerManager.TrackEndGameEventScore (score);
    }

    public static void OnKilledZombie(int count){
        LogEvent("Event", count + " zombies");
    }

    public static void OnPlayedGames(int count){
        LogEvent("Event",count+" games");
    }

    public static void OnAppStarted(){
        LogEvent("Event","start app");
    }

    /// <summary>
    /// Google Analytics always receives the event with value 0. AppMetrica receives the bare action
    /// when param is empty, and otherwise a table with the single key "param".
    /// </summary>
    private static void LogEvent (string category, string action,string param="")
    {    
        Debug.Log ("Log: "+category+"  action:"+action+"  param:"+param);
        if (instance != null)
        {
            instance.googleAnalytics.LogEvent (category, action,param, 0);
            if (string.IsNullOrEmpty (param))
            {
                AppMetrica.Instance.ReportEvent (action);
            } else {
                AppMetrica.Instance.ReportEvent (action, new Hashtable{ { "param", param } });
            }
        }
    }

    /// <summary>
    /// Works like LogEvent with the fixed category "ButtonClick", and also reports the action to
    /// AppsFlyerManager, but only once Init has created the instance.
    /// </summary>
    public static void LogButtonClick (string action,string param="")
    { 
        Debug.Log ("log LogButtonClick "+action +"  "+param);
        if (instance != null) {
            instance.googleAnalytics.LogEvent ("ButtonClick", action, param, 0);
            if (string.IsNullOrEmpty (param))
            {
                AppMetrica.Instance.ReportEvent (action);
            } else {
                AppMetrica.Instance.ReportEvent (action, new Hashtable{ { "param", param } });
            }
            AppsFlyerManager.TrackButtonClickEvent (action);
        }
    }

    public static void LogScreen (string screenName)
    {
        if (instance != null)
        {
            instance.googleAnalytics.LogScreen (screenName);
            AppMetrica.Instance.ReportEvent (screenName);
            AppsFlyerManager.TrackScreenEvent (screenName);
        }
    }

    private static bool isInit = false;

    /// <summary>
    /// AddComponent runs Awake at once, so googleAnalytics is set before any logging call can use
    /// instance.
    /// </summary>
    public static void Init ()
    {
        if (!isInit)
        {
            GameObject go = new GameObject("_GoogleAnalyticsManager");
            instance = go.AddComponent(typeof(AnalyticsManager)) as AnalyticsManager;
            AppMetrica.Instance.SetTrackLocationEnabled (false);
            AppsFlyerManager.Init ();
            DontDestroyOnLoad(go);
            isInit = true;
        }
    }

    #endregion

    #region PRIVATE

    void Awake ()
    {
        // Loaded by name from a Resources folder. The clone is parented to this object, so
        // DontDestroyOnLoad in Init keeps it too.
        GameObject prefabGameAnalyticsV4 = (GameObject)Resources.Load ("GAv4");       

        GameObject clone = GameObject.Instantiate (
            prefabGameAnalyticsV4);
        clone.transform.parent = this.transform;
        googleAnalytics = clone.GetComponent<GoogleAnalyticsV4> ();
    }

    #endregion
}
