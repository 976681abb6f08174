/*
 * 旧版 tk2d 下拉列表. CreateList builds one item under container for each entry (from itemPrefab,
 * its tk2dTextMesh showing the text, its tk2dButton choosing the entry). SelectChangeEvent picks an
 * entry: the label shows it, the list closes and the picked ListData is sent to target by the
 * message named in functionName (e.g. OnSelectRoomType).
 */
using System.Collections.Generic;
using UnityEngine;

public class DorpListController : MonoBehaviour
{
    /// <summary>
    /// 列表项的容器，打开时显示
    /// </summary>
    public GameObject container;
    public GameObject itemPrefab;
    public tk2dTextMesh label;

    public GameObject target;
    public string functionName;

    public float itemHeight = 20f;

    List<ListData> datas = new List<ListData>();

    public ListData selected;

    public void CreateList(ListDataCollection collection)
    {
        datas = collection != null ? collection.GetByPos(0, -1) : new List<ListData>();
        if (container == null || itemPrefab == null)
        {
            return;
        }
        foreach (Transform t in container.transform)
        {
            Destroy(t.gameObject);
        }
        for (int i = 0; i < datas.Count; i++)
        {
            GameObject item = (GameObject)Instantiate(itemPrefab);
            item.name = i.ToString();
            item.transform.parent = container.transform;
            item.transform.localPosition = new Vector3(0, -itemHeight * i, 0);
            tk2dTextMesh text = item.GetComponentInChildren<tk2dTextMesh>();
            if (text != null)
            {
                text.text = datas[i].content;
                text.ForceBuild();
            }
            tk2dButton button = item.GetComponent<tk2dButton>();
            if (button != null)
            {
                button.ButtonUpEvent += OnItemClick;
            }
        }
        Close();
    }

    void OnItemClick(tk2dButton source)
    {
        SelectChangeEvent(int.Parse(source.name));
    }

    /// <summary>
    /// 选择第 index 项；超出范围时不做任何事
    /// </summary>
    public void SelectChangeEvent(int index)
    {
        if (index < 0 || index >= datas.Count)
        {
            return;
        }
        selected = datas[index];
        if (label != null)
        {
            label.text = selected.content;
            label.ForceBuild();
        }
        Close();
        if (target != null && !string.IsNullOrEmpty(functionName))
        {
            target.SendMessage(functionName, selected, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void Close()
    {
        if (container != null)
        {
            container.SetActive(false);
        }
    }
}
