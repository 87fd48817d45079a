/*
 * A debug overlay that shows the gap between Photon server time and the local tick count, with a
 * button to refetch the server timestamp.
 */
using UnityEngine;
using System;


public class ServerTime : MonoBehaviour
{
    void OnGUI()
    {

        GUILayout.BeginArea(new Rect(Screen.width / 2 - 100, 0, 200, 30));
        GUILayout.Label(string.Format("Time Offset: {0}", PhotonNetwork.ServerTimestamp - Environment.TickCount));
        if (GUILayout.Button("fetch"))
        {
            PhotonNetwork.FetchServerTimestamp();
        }
        GUILayout.EndArea();
    }
}
