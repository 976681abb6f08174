/*
 * Calls the method named by callback on mono every length seconds while running. Set supplies
 * these values and Start begins timing; Unity also calls Start itself on the first frame.
 */
using UnityEngine;

public class Intervalometer : MonoBehaviour
{
    MonoBehaviour mono;
    string callback;
    float start;
    float length;
    bool run = false;


    public void Set(float length, MonoBehaviour mono, string callback)
    {
        this.mono = mono;
        this.length = length;
        this.callback = callback;
    }

    public void Stop()
    {
        run = false;
    }

    public void Start()
    {
        start = Time.time;
        run = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (run && Time.time - start >= length)
        {
            start = Time.time;
            mono.Invoke(callback, 0);
        }
    }
}
