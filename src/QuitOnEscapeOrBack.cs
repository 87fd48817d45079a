/*
 * Quits the application when Escape, which is also Android's Back key, is pressed.
 */
using UnityEngine;

public class QuitOnEscapeOrBack : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
