/*
 * Button handlers that forward to scene objects: picture import goes to NGUICommUIController when
 * one exists, and the stencil toggle goes to StencilManager.
 */
using System;
using HomeTypeCore;
using System.Windows.Forms;

using Color = UnityEngine.Color;
using Random = UnityEngine.Random;
using LitJson;

public class NGUIDesign : UnityEngine.MonoBehaviour
{
    public void ImportPicture(){
        NGUICommUIController ctr = FindObjectOfType<NGUICommUIController>();
        if (ctr != null) {
            ctr.ImportPicture();
        }
    }


    public void OnShowHideStencil()
    {
        
        StencilManager imgOper2DM = FindObjectOfType<StencilManager>();

        imgOper2DM.OnShowHide();
    }
}
