/*
 * Draws a centred box each GUI pass with an animated "Connecting" label and Photon's detailed
 * connection state. It disables itself once the client is in a room.
 */
using UnityEngine;

public class ShowStatusWhenConnecting : MonoBehaviour
{
    public GUISkin Skin;

    private void OnGUI()
    {
        if (Skin != null)
        {
            GUI.skin = Skin;
        }

        float width = 400f;
        float height = 100f;

        var area = new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height);
        GUILayout.BeginArea(area, GUI.skin.box);
        GUILayout.Label("Connecting" + this.GetConnectingDots(), GUI.skin.customStyles[0]);

        GUILayout.Label("Status: " + PhotonNetwork.connectionStateDetailed);
        GUILayout.EndArea();

        if (PhotonNetwork.inRoom)
        {
            this.enabled = false;
        }
    }

    private string GetConnectingDots()
    {
        string str = string.Empty;
        // Cycles through 0 to 3 dots, three steps per second. At 1.5 s, 4.5 % 4 gives 0.5, which
        // floors to zero dots.
        int dots = Mathf.FloorToInt(Time.timeSinceLevelLoad * 3f % 4f);
        for (int i = 0; i < dots; i++)
        {
            str += " .";
        }
        return str;
    }
}
