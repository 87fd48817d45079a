/****************************************************************
 * Name : Player
 * Type : Class
 *
 * Desc : A player at the table. Keeps the card that the player
 * lifted last.
 *
 * Date : 12-13-2026
 * 
 ***************************************************************/

using UnityEngine;

public class Player : MonoBehaviour
{
    /* The card this player lifted last */
    public GameObject lastDragged;

    /****************************************************************
     * Name : SetLastDragged
     * Type : Method
     *
     * Desc : Keeps the card that was lifted last
     *
     * Date : 12-13-2026
     *
     * Modf : (mm-dd-yyyy)
     * Auth : N/A
     * Desc : N/A
     *
     * Params:
     * - card is the card being lifted
     *
     * Return: void
     ***/
    public void SetLastDragged(GameObject card)
    {
        lastDragged = card;
    }
}
