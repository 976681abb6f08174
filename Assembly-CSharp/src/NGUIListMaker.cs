/*
 * Base for paged server lists: it finds the JSonManager on the root object, posts search forms to
 * Database.jsonURL, and has JSonManager call GetComplete by name when a reply arrives. Subclasses
 * override GetComplete to build their items, and disabling clears both the items and the page
 * buttons.
 */
using UnityEngine;
using HomeTypeCore;

public class NGUIListMaker : MonoBehaviour
{
    public GameObject listContainer;
    public GameObject pageContainer;

    protected JSonManager jsonManager;
    protected NGUIPageCodeMaker pageController;

    void Awake()
    {
        jsonManager = transform.root.GetComponent<JSonManager>();
        // Page buttons call OnPageClick on this component by name.
        pageController = new NGUIPageCodeMaker(pageContainer, this, "OnPageClick", 3);
    }

    public void ClearContainer()
    {
        int childCount = listContainer.transform.childCount;
        // The count is read once and child 0 is destroyed each time, because DestroyImmediate
        // removes it from the hierarchy at once.
        for (int i = 0; i < childCount; i++)
        {
            DestroyImmediate(listContainer.transform.GetChild(0).gameObject);
        }

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    public void ConditionSearchForm(WWWForm form)
    {
        if (jsonManager != null)
        {
            StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "GetComplete"));
        }
    }

    /// <summary>
    /// Called by name through SendRequest once jsonManager holds the reply; the base does nothing.
    /// </summary>
    public virtual void GetComplete()
    {
    }

    void OnDisable()
    {
        ClearContainer();
        pageController.ClearPageCodeObj();

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
