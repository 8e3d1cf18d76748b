/*
 * Closes the running application when its public method is called.
 */
using UnityEngine;

public class QuitOnClick : MonoBehaviour {

    public void Quit()
    {
        Application.Quit();
    }
}
