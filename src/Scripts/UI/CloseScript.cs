using UnityEngine;
using UnityEngine.EventSystems;

public class CloseScript : MonoBehaviour
{
    public GameObject Trader;

    // Update is called once per frame
    void Update()
    {
        // If the key is Escape, close the trader menu
        if (Input.GetKeyDown(KeyCode.Escape))
            Close();
    }

    /// <summary>
    /// SetActive(false) on an already hidden Trader has no effect, so pressing Escape while it is
    /// closed changes nothing.
    /// </summary>
    public void Close()
    {
        Trader.SetActive(false);
    }
}
