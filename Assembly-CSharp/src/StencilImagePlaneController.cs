/*
 * Turns a textured reference plane into a stencil the user can select, drag, scale with the wheel
 * and delete while the design view is in stencil mode, tinting its material to show the state.
 * Mouse-down stores a grab offset that the drag then reuses, and every move or rescale is copied
 * into Database.stencilPosition and Database.stencilScale. Input is ignored whenever a popup
 * window is open or NGUI has taken the event.
 */
using UnityEngine;

public class StencilImagePlaneController : MonoBehaviour
{
    public Material mat = null;

    private StencilState state;

    /// <summary>
    /// The setter stores the state only when a material is present, so any assignment made before
    /// Start fills mat is dropped.
    /// </summary>
    public StencilState State
    {
        set
        {
            if (mat != null)
            {
                state = value;
                SetState(value);
            }
        }
        get 
        {
            return state;
        }
    }

    /// <summary>
    /// mat comes from the renderer's shared material, so the tint applies to every object that uses
    /// that material.
    /// </summary>
    private void SetState(StencilState value)
    {
        if (mat == null)
            return;

        if (value == StencilState.Selected)
        {
            mat.color = new Color(0.94140625f, 0.7265625f, 0.14453125f);
        }
        else if(value == StencilState.DetermineSize)
        {
            mat.color = new Color(0.93359375f, 0.765625f, 0.95703125f);
        }
        else 
        {
            mat.color = Color.white;
        }
    }

    public enum StencilState
    { 
        Empty = 0,
        Selected,
        DetermineSize,
    }

    // Use this for initialization
    void Start()
    {
        mat = renderer.sharedMaterial;
                               
            this.State = StencilState.Empty;

            // The design camera converts mouse positions to world points for dragging.
            camera = GameObject.Find("CameraDesign").camera;

            this.State = StencilState.Empty;
    }

    void OnMouseUp()
    {
        if (CameraDesignController.currentOperate !=HomeTypeCore.DesginOps.Stencil)
            return;
        if (Database.isScreenWindowPop)
            return;
        if (Database.nguiEventIntercept)
            return;

        // Selecting the stencil clears any element selection in the design controller, so only one
        // thing is selected at a time.
        State = StencilState.Selected;

        FindObjectOfType<CameraDesignController>().CancelSelectElement();
    }
    Vector3 offset;
    Camera camera;
    void OnMouseDown()
    {
        if (Database.isScreenWindowPop)
            return;
        if (Database.nguiEventIntercept)
            return;
        // The offset between the plane and the cursor's world point keeps the grabbed spot under
        // the cursor during the drag, instead of snapping the plane's centre to it.
        offset = this.transform.position - camera.ScreenToWorldPoint(Input.mousePosition);
    }

    void OnMouseDrag()
    {
        if (state != StencilState.Selected)
            return;

        if (CameraDesignController.currentOperate != HomeTypeCore.DesginOps.Stencil)
            return;

        if (Database.isScreenWindowPop)
            return;
        if (Database.nguiEventIntercept)
            return;

        this.transform.position = camera.ScreenToWorldPoint(Input.mousePosition) + offset;
        Database.stencilPosition = this.transform.position;
    }

    public void CancelSelect()
    {
        State = StencilState.Empty;
    }

    // Update is called once per frame
    void Update()
    {
        
        if (Database.isScreenWindowPop)
            return;
        if (Database.nguiEventIntercept)
            return;
        // A right-button release is polled every frame, so it deselects the stencil wherever the
        // pointer is.
        if (Input.GetMouseButtonUp(1))
        {
            State = StencilState.Empty;
        }

        if (state != StencilState.Selected)
            return;

        if (Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            // Example: a wheel value of 0.1 multiplies the scale by 0.9, or by 0.999 with Left
            // Shift held; a negative value enlarges the plane instead.
            float factor = 1f;
            if (Input.GetKey(KeyCode.LeftShift))
            {
                factor = 0.01f;
            }

            this.transform.localScale = (1f - Input.GetAxis("Mouse ScrollWheel") * factor) * this.transform.localScale;

            Database.stencilScale = this.transform.localScale;
        }

        if (Input.GetKeyUp ( KeyCode.Delete))
        {
            Delete();

        }
    }

    public void Delete()
    {
        if (state == StencilState.Empty)
            return;

        // Clearing the texture is what the toggling OnShowHide in StencilManager checks, so a
        // deleted stencil cannot be shown again until a new picture is loaded.
        mat.mainTexture = null;
        state = StencilState.Empty;
        this.gameObject.SetActive(false);
        var controller = FindObjectOfType<CameraDesignController>();
        if (controller != null)
        {
            controller.showGrid = true;
        }
        Database.stencilFileName = string.Empty;

        NGUITools.SetActive(FindObjectOfType<CameraDesignController>().accurateZoomUI, false); 
    }

    /// <summary>
    /// Rescales so a length measured on the plane matches a known length. Example: fixLength 3000
    /// and setLength 1.5 give realLength 3 and a factor of 2, doubling the current scale; a
    /// setLength of zero yields an infinite factor.
    /// </summary>
    public void AccurateZoom(int fixLength,float setLength)
    {
        var realLength = fixLength / 1000f;
        var scale = realLength / setLength;

        transform.localScale *= scale;
        Debug.Log("HHH" + scale.ToString("f5"));
        Database.stencilScale = this.transform.localScale;
    }
}
