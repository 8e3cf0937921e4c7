/*
 * Logging helpers that prefix each message with game time and send it to Crashlytics, writing it
 * to the Unity console only in debug builds.
 */
using System.Xml.Serialization;
using UnityEngine;
using lannebex.domain;
using Fabric.Crashlytics;

public class NortevikUtils : MonoBehaviour
{
	public static void NortevikDebugOut(object msg)
    {
         // Time 5.25 formats as 05.25.
         msg = Time.time.ToString("00.00") + " | " + msg;
        if( AppController.isDebugBuild ) {
			Debug.Log(msg);
		}
        Crashlytics.Log(msg.ToString ());
	}
	
	public static void NortevikDebugError(object msg)
	{   
         msg = Time.time.ToString("00.00") + " | " + msg;
        Crashlytics.Log (msg.ToString ());
		if( AppController.isDebugBuild ) {
			Debug.LogError(msg);
		}
	}
	
	public static void NortevikDebugWarning(object msg)
	{
		msg = Time.time.ToString("00.00") + " | " + msg;
		Crashlytics.Log (msg.ToString ());
		if( AppController.isDebugBuild ) {
			Debug.LogWarning(msg);
		}
	}
}
