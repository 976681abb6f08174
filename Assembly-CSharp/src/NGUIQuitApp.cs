/*
 * Quits the application one second after this object is enabled.
 */
using UnityEngine;
using System.Collections;

public class NGUIQuitApp : MonoBehaviour
{
    void OnEnable()
    {
        StartCoroutine(WaitQuit());
    }

    IEnumerator WaitQuit()
    {
        yield return new WaitForSeconds(1f);

        Application.Quit();
    }
}
