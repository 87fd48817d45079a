/****************************************************************
 * Name : RoomInfoRef
 * Type : Class
 *
 * Desc : The references of one room's row in the room list.
 *
 * Date : 12-13-2026
 * 
 ***************************************************************/

using UnityEngine;
using UnityEngine.UI;

public class RoomInfoRef : MonoBehaviour
{
    /* Reference to the player count and room name texts */
    public Text plrCountLbl, roomNameLbl;
    /* Reference to the button that joins the room */
    public Button joinBut;
}
