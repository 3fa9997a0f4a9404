/*
 * Button handlers for a pause overlay: resuming destroys the overlay's whole hierarchy and
 * quitting closes the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnResume()
    {
        // Climbs to the root so the entire hierarchy is destroyed, not just the object with this
        // script.
        Transform firstPauseObjectTop = gameObject.transform;
        while (firstPauseObjectTop.parent != null)
        {
            firstPauseObjectTop = firstPauseObjectTop.parent;
        }
        
        Destroy(firstPauseObjectTop.gameObject);
    }

    public void OnQuit()
    {
        Application.Quit();
    }
}
