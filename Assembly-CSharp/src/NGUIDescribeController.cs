/*
 * Shows a product info panel after a delay and hides it after another delay unless the pointer
 * comes back. Open and Stop share the isEnable flag. Open sets it, waits openDelay, and shows the
 * panel only if nothing cleared it meanwhile. Stop clears it, and Close then hides the panel only
 * if the flag is still clear.
 */
using UnityEngine;
using System.Collections;

public class NGUIDescribeController : MonoBehaviour
{

    public GameObject panel;
    public Camera m_camera;
    public float openDelay;

    [SerializeField]
    private float cloasDelay;

    private bool isEnable = false;

    private string last;

    private HomeTypeCore.ImageData currentida;

    private Vector3 currentpos;

    /// <summary>
    /// 最近一次 Open 的位置
    /// </summary>
    public Vector3 pos
    {
        get { return currentpos; }
    }

    private string gotoURL;

    public void Stop()
    {
        isEnable = false;
        StartCoroutine(Close());
    }

    /// <summary>
    /// A later Open replaces currentida, so an earlier call still waiting shows the panel only if
    /// the newer item has the same model URL.
    /// </summary>
    public IEnumerator Open(HomeTypeCore.ImageData ida, Vector3 pos)
    {
        isEnable = true;

        NGUITools.SetActive(panel, false);

        currentida = ida;
        currentpos = pos;

        yield return new WaitForSeconds(openDelay);
        if (ida.popDescribe && isEnable && currentida.modelURL == ida.modelURL)
        {
            SetPosition(pos);
            NGUITools.SetActive(panel, true);

            UILabel title = panel.transform.FindChild("Title").GetComponent<UILabel>();
            title.text = currentida.title;

            UILabel price = panel.transform.FindChild("Price").GetComponent<UILabel>();
            price.text = currentida.describe_price;

            UILabel spec = panel.transform.FindChild("Spec").GetComponent<UILabel>();
            spec.text = currentida.describe_spec;

            UILabel describe = panel.transform.FindChild("Describe").GetComponent<UILabel>();
            describe.text = currentida.describe;

            // Button1 is always hidden; Button2 is shown only when there is a link, which OnBuy
            // then opens.
            UIButton b1 = panel.transform.FindChild("Button1").GetComponent<UIButton>();
            NGUITools.SetActive(b1.gameObject, false);

            UIButton b2 = panel.transform.FindChild("Button2").GetComponent<UIButton>();
            if(currentida.gotoURL != string.Empty)
            {
                NGUITools.SetActive(b2.gameObject, true);
                this.gotoURL = currentida.gotoURL;
            }
            else
            {
                NGUITools.SetActive(b2.gameObject, false);
            }
        }


    }

    public IEnumerator Close()
    {
        yield return new WaitForSeconds(cloasDelay);
        if (!isEnable)
        {
            NGUITools.SetActive(panel, false);
        }
    }

    /// <summary>
    /// Hovering the panel sets the flag again, so a pending Close leaves it open.
    /// </summary>
    public void OnHoverOver()
    {
        isEnable = true;
    }

    public void OnHoverOut()
    {
        Stop();
    }

    /// <summary>
    /// Places the panel at the last touch or mouse screen position mapped through m_camera.
    /// </summary>
    private void SetPosition(Vector3 pos)
    {
        Vector2 sp = UICamera.lastTouchPosition;

        Vector3 wp = m_camera.ScreenToWorldPoint(sp);

        panel.transform.position = wp;
    }

    public void OnBuy()
    {
        Application.OpenURL(this.gotoURL);
    }

    public void OnViewDetailedInformation()
    {

    }
}
