/****************************************************************
 * Name : PlayerInfoRef
 * Type : Class
 *
 * Desc : The references of one player's row in the room's
 * player list.
 *
 * Date : 12-13-2026
 * 
 ***************************************************************/

using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoRef : MonoBehaviour
{
    /* Reference to the player's name, level and status texts */
    public Text plrNameLbl, plrLvlLbl, statusLbl;
    /* Reference to the ready image, which holds the ready button */
    public Image readyImg;
}
