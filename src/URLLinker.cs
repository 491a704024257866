/*
 * Makes the attached Button open target_url. An empty or null URL removes this component, and no
 * listener is added.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class URLLinker : MonoBehaviour {
    public string target_url = "";

    void Start() {
        if(target_url == null || target_url.Length == 0) {
            Destroy(this);
            return;
        }

        var button = GetComponent<Button>();
        button.onClick.AddListener(() => Application.OpenURL(target_url));
    }
}
