/*
 * Loads scenes through a coroutine on a lazily created host object and shows a half-transparent
 * black overlay, with an optional spinner, during the load. LoadScene creates the host on first
 * use. ShowLoadingScreen builds the overlay under the first Canvas found, and HideLoadingScreen
 * queues the overlay's destruction on the main thread through UnityMainThreadDispatcher. The
 * static loadingScreen reference stops a second overlay from being built while one exists.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CustomSceneManager : MonoBehaviour
{
    private static CustomSceneManager current;
    private static Transform loadingScreen;

	public static void LoadScene (string sceneName, bool async = true, bool showLoadingIndicator = true) {
        // The host is not kept across scene loads, so after a load it is destroyed and compares
        // equal to null, and the next call builds a new one.
        if (current == null)
        {
            current = new GameObject().AddComponent<CustomSceneManager>();
        }
        
        current.LoadOnObject(sceneName, async, showLoadingIndicator);
    }

    private void LoadOnObject (string sceneName, bool async, bool showLoadingIndicator) {
        StartCoroutine(LoadScene_Async(sceneName, async, showLoadingIndicator));
    }

    IEnumerator LoadScene_Async(string sceneName, bool async, bool showLoadingIndicator)
    {     
        ShowLoadingScreen(showLoadingIndicator);
        yield return new WaitForFixedUpdate();

        if (async)
        {
            // The Application loads the Scene in the background as the current Scene runs.
     
            AsyncOperation ao = SceneManager.LoadSceneAsync(sceneName);
     
            // While the asynchronous operation to load the new scene is not yet complete, continue waiting until it's done.
            while (!ao.isDone) {
                yield return new WaitForEndOfFrame();
            }
        }
        else {
            SceneManager.LoadScene(sceneName);
        }
    } 

    public static void HideLoadingScreen () {
        // loadingScreen is never reset, but once the overlay is destroyed Unity's null check
        // treats it as null, so ShowLoadingScreen can build a new one.
        if (loadingScreen == null) return;

        UnityMainThreadDispatcher.Instance().Enqueue(() => {
            Destroy(loadingScreen.gameObject);
        });
    }

    public static void ShowLoadingScreen (bool showLoadingIndicator = true) {
        if (loadingScreen != null) return;

        Canvas parent = FindObjectOfType<Canvas>();

        GameObject bckg = new GameObject();
        bckg.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);
        bckg.transform.SetParent(parent.transform);
        bckg.transform.localScale = Vector3.one;

        RectTransform bckgRectTranform = bckg.GetComponent<RectTransform>();
        bckgRectTranform.anchorMin = Vector2.zero;
        bckgRectTranform.anchorMax = Vector2.one;
        bckgRectTranform.sizeDelta = Vector2.zero;
        bckgRectTranform.anchoredPosition = Vector2.zero;

        loadingScreen = bckg.transform;

        if (showLoadingIndicator)
        {
            Instantiate(Resources.Load<GameObject>("LoadingIndicator"), bckg.transform);
        }
    }
}
