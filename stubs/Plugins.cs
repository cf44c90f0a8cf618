// Stand-ins for the device and service plug-ins that Init uses, none of which runs here:
// Prime31's native Android alert (EtceteraAndroid), the Cardboard viewer (GvrViewer, GvrHead),
// Google Analytics (GoogleAnalyticsV3, EventHitBuilder), the gaze input module of the VR UI
// (LookInputModule), the bloom asset's demo globals (SENBDLGlobal) and the namespace of Unity's
// standard camera assets. They hold what they are given; the alert is answered by the host.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Prime31
{
    public static class EtceteraAndroid
    {
        /// <summary>The alert on screen (title, message, buttons), or null.</summary>
        public static string[] openAlert;

        static EtceteraAndroid() { Engine.OnReset += () => openAlert = null; }

        public static void showAlert(string title, string message, string positiveButton, string negativeButton)
        {
            openAlert = new[] { title, message, positiveButton, negativeButton };
            Debug.Log("Alert: " + title + " - " + message + " [" + positiveButton + "/" + negativeButton + "]");
        }
    }

    public static class EtceteraAndroidManager
    {
        public static event Action<string> alertButtonClickedEvent;

        static EtceteraAndroidManager() { Engine.OnReset += () => alertButtonClickedEvent = null; }

        /// <summary>Host: the visitor presses a button of the open alert.</summary>
        public static void Answer(string button)
        {
            if (EtceteraAndroid.openAlert == null) return;
            EtceteraAndroid.openAlert = null;
            if (alertButtonClickedEvent != null) alertButtonClickedEvent(button);
        }
    }
}

public class GvrViewer : MonoBehaviour
{
    public enum BackButtonModes { Off }
    public static GvrViewer Instance { get; private set; }
    public bool EnableAlignmentMarker { get; set; }
    public BackButtonModes BackButtonMode { get; set; }

    void Awake() { Instance = this; }
}

public class GvrHead : MonoBehaviour
{
    public bool trackRotation = true;
    public bool trackPosition = true;
}

public class EventHitBuilder
{
    public string category, action, label;
    public EventHitBuilder SetEventCategory(string value) { category = value; return this; }
    public EventHitBuilder SetEventAction(string value) { action = value; return this; }
    public EventHitBuilder SetEventLabel(string value) { label = value; return this; }
}

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public static GoogleAnalyticsV3 instance;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LogEvent(EventHitBuilder builder)
    {
        Debug.Log("Analytics event: " + builder.category + " / " + builder.action + " / " + builder.label);
    }
}

public class LookInputModule : BaseInputModule { }

public static class SENBDLGlobal
{
    public static SENBDLMainCube mainCube;
}

public class SENBDLMainCube : MonoBehaviour
{
    public Color glowColor = Color.white;

    void Awake() { SENBDLGlobal.mainCube = this; }
}

namespace UnityStandardAssets.Cameras
{
    public static class StandardCameras { }
}
