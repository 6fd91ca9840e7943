/*
 * Shows a UI Text object that starts hidden; ZeigeText hides it again after the given number of
 * seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AufrufText : MonoBehaviour
{
    [SerializeField] Text text;

    // Start is called before the first frame update
    void Start()
    {
        text.gameObject.SetActive(false);
    }

    public void Aufruf(string Text, float Anzeigedauer) 
    {
    }

    IEnumerator ZeigeText(float Anzeigedauer)
    {
        yield return new WaitForSeconds(Anzeigedauer);
        text.gameObject.SetActive(false);
    }
}
