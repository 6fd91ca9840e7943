/*
 * On startup, shows a loading screen whose bar fills over a fixed five seconds and then hides it.
 * Reload turns the selection panel off for one frame and back on, so its components get their
 * disable and enable callbacks again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CharacterScreenManager : MonoBehaviour
{
    public GameObject selectionPanel;
    public GameObject LoadingScreen;
    public Image loadingBar;
    AccountManager accountManager;
    public void Awake()
    {
        accountManager = GetComponent<AccountManager>();
        LoadingScreen.SetActive(true);
        StartCoroutine(Loading());
    }

    public void Reload()
    {
        StartCoroutine(Reloading());
    }

    IEnumerator Reloading()
    {
        selectionPanel.gameObject.SetActive(false);
        yield return null; // Wait for the next frame
        selectionPanel.gameObject.SetActive(true);
    }

    IEnumerator Loading()
    {
        float duration = 5f;
        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            // The fill is elapsed time over five seconds; for example, 2.5 s gives 0.5.
            loadingBar.fillAmount = elapsedTime / duration;
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        loadingBar.fillAmount = 1f;


        LoadingScreen.SetActive(false);
    }
}
