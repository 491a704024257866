/*
 * Edits a list of strings shown as rows cloned from a template item. Every change goes through
 * UpdateELement, which destroys the previous rows and builds one row per element. Each row gets a
 * numbered label and buttons that call RemoveItem, DownItem and UpItem with its index.
 * UpdateELement then resizes this panel to fit and schedules canvas refreshes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ListEditor : MonoBehaviour
{
    public string item_prefix = "{0}: ";
    public InputField inputField;
    public GameObject item;
    public List<string> elements = new List<string>();

    void Start () {
        UpdateELement();
    }

    public void SetData (List<string> data) {
        // The list is stored by reference, so later edits here also change the caller's list.
        this.elements = data;
        UpdateELement();
    }

    public void SetData (string[] data) {
        this.elements = new List<string>(data);
        UpdateELement();
    }

    private void UpdateELement () {
        // The first two children are kept. Destroy is deferred to the end of the frame, so
        // childCount and the indexes stay stable during the loop.
        for (int i = 2; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        float height = inputField.GetComponent<RectTransform>().rect.height;
        
        for (int i = 0; i < elements.Count; i++)
        {
            GameObject instance = Instantiate(item, item.transform.parent);
            instance.SetActive(true);

            // item_prefix takes the 1-based position, so the third element reads "3: " followed by
            // its text.
            instance.GetComponentInChildren<Text>().text = string.Format(item_prefix, i+1) + elements[i];

            // A fresh copy per iteration lets each listener keep its own row index.
            int counter = i;
            Button[] buttons = instance.GetComponentsInChildren<Button>();

            buttons[0].onClick.AddListener(() => RemoveItem(counter));

            // The first row has no DownItem and the last row no UpItem, since neither has a
            // neighbour to swap with.
            if (i > 0)
            {
                buttons[1].onClick.AddListener(() => DownItem(counter));
            }
            else
            {
                buttons[1].interactable = false;
            }

            if (i < elements.Count-1)
            {
                buttons[2].onClick.AddListener(() => UpItem(counter));
            }
            else
            {
                buttons[2].interactable = false;
            }

            height += instance.GetComponent<RectTransform>().rect.height;
        }

        GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().rect.width, height);

        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(UpdateCanvasDelayed());
        }
    }

    IEnumerator UpdateCanvasDelayed () {
        yield return new WaitForEndOfFrame();
        Canvas.ForceUpdateCanvases();

        yield return new WaitForEndOfFrame();
        Canvas.ForceUpdateCanvases();

        yield return new WaitForEndOfFrame();
        Canvas.ForceUpdateCanvases();
    }

    public void AddItem () {
        if (inputField.text.Length == 0) return;

        AddItem(inputField.text);
        inputField.text = "";
        UpdateELement();
    }

    public void AddItem (string text) {
        elements.Add(text);
        UpdateELement();
    }

    public void RemoveItem (int i) {
        elements.RemoveAt(i);
        UpdateELement();
    }

    public void UpItem (int i) {
        if (i < elements.Count-1)
        {
            string tmp = elements[i];
            elements[i] = elements[i+1];
            elements[i+1] = tmp;
            UpdateELement();
        }
    }

    public void DownItem (int i) {
        if (i > 0)
        {
            string tmp = elements[i];
            elements[i] = elements[i-1];
            elements[i-1] = tmp;
            UpdateELement();
        }
    }
}
