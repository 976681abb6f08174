/*
 * Streams a movie from the static oggPath into a MovieTexture, shows it on the "Screen" UITexture
 * and plays its audio track through the attached AudioSource. Two sprites act as a progress bar:
 * the load pointer's width follows the download, and the play pointer's width follows playback,
 * each scaled up to pointerWidth. OnEnable or TouchPlayer start LoadMovieStream, which waits until
 * the movie is ready, connects the texture and audio, and then calls OnPlay. Playback position is
 * not read from the movie; it is worked out from Time.time, startTime and pauseTime, which OnPlay
 * and OnPause keep in step. OnDisable stops loading and drops the texture.
 */
using UnityEngine;
using System.Collections;

public class NGUIOggController : MonoBehaviour
{
    public	GameObject	containerController;

    public  static  string oggPath;
    /// <summary>
    /// Length in seconds, never assigned in this class; while it stays zero, Update leaves the play
    /// pointer unchanged.
    /// </summary>
    public  static  float oggLength = 0;
    public	GameObject	progressUI;

    private UISprite    loadPointer;
    private UISprite    playPointer;

	private	int			pointerHeight = 8;
	private	float		pointerWidth = 450;

    private	MovieTexture mt;
    private AudioSource	au;

    private UITexture   oggScreen;

    private WWW			wReadMovie;

    private	float		startTime = 0;
    private	float		playProgress = 0;
    private	float		pauseTime = 0;
	private	float       bgLenght  = 0;

    private	NGUIRenderListController		nguiRenderListController;
    void Update()
    {
        if (wReadMovie != null)
            loadPointer.SetDimensions((int)(wReadMovie.progress * pointerWidth), pointerHeight);
        if (mt != null && mt.isPlaying && oggLength != 0)
        {
            // Seconds since the last OnPlay plus the seconds played before the last pause.
            // Example: pause after 4 s (pauseTime = 4), resume at Time.time 20, and at Time.time
            // 23 the progress is 7.
            playProgress = Time.time - startTime + pauseTime;
            float value = Mathf.Min(1, playProgress / oggLength);
            playPointer.SetDimensions((int)(value * pointerWidth), pointerHeight);
            // The movie loops, so when the bar reaches the end the timers restart and the bar
            // starts again from zero on the next frame.
            if (value == 1)
            {
                pauseTime = 0;
                startTime = Time.time;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        au	    = GetComponent<AudioSource>();
        oggScreen  = transform.FindChild("Screen").GetComponent<UITexture>();
        
        loadPointer = progressUI.transform.FindChild("LoadPointer").GetComponent<UISprite>();
        playPointer = progressUI.transform.FindChild("PlayPointer").GetComponent<UISprite>();

        nguiRenderListController = (NGUIRenderListController)FindObjectOfType(typeof(NGUIRenderListController));
    }

    void OnEnable()
    {
        // In the "T" and "W" modes nothing plays on enable; playback starts only through
        // TouchPlayer.
        if (Database.isTouch == "T" || Database.isTouch == "W")
            return;

        pauseTime = 0;
        
        StartCoroutine(LoadMovieStream(oggPath));
    }

    IEnumerator LoadMovieStream(string path)
    {

        if (wReadMovie != null)
            wReadMovie.Dispose();
        wReadMovie = new WWW(path);
        MovieTexture mMovie = wReadMovie.movie;

        // Checks the movie once per frame until it can play; a movie that never becomes ready
        // keeps this coroutine waiting until OnDisable stops it.
        while (!mMovie.isReadyToPlay)
            yield return mMovie;

        oggScreen.mainTexture = mMovie;

        mt = mMovie;
        au.clip = mMovie.audioClip;

        mt.loop = true;
        au.loop = true;

        OnPlay();
    }
	
    public void OnPlay()
    {
        if (mt != null && au != null)
        {
            mt.Play();
            au.Play();

            // Resetting startTime on every play means only the time since this resume is added to
            // pauseTime.
            startTime = Time.time;
        }
    }

    public void OnPause()
    {
        if (mt != null && au != null)
        {
            mt.Pause();
            au.Pause();

            // Saves the progress reached so far; Update stops advancing the bar while the movie is
            // not playing.
            pauseTime = playProgress;
        }
    }

    public void OnSwitch(GameObject obj)
    {
        UIToggle toggle = obj.GetComponent<UIToggle>();
        if (toggle != null)
        {
            // A checked toggle means paused.
            if (toggle.value)
                OnPause();
            else
                OnPlay();
        }
    }

    public void ReturnToList()
    {
        // Stops any loading and clears the screen texture before the UI state changes.
        OnDisable();
        transform.root.GetComponent<NGUICommUIController>().SetState(NGUICommUIController.UIState.Normal);
        transform.root.GetComponent<NGUICommUIController>().SetState(NGUICommUIController.UIState.RenderBrowse);
    }

    public void OnDisable()
    {
        StopAllCoroutines();

        if (wReadMovie != null)
        {
            wReadMovie.Dispose();
            wReadMovie = null;
        }

        if (oggScreen != null)
            oggScreen.mainTexture = null;

        Resources.UnloadUnusedAssets();
    }

    public void TouchPlayer()
    {
        // An empty path hides the player container and sets the render list's noResult flag
        // instead of loading anything.
        if (!string.IsNullOrEmpty(oggPath))
        {
            NGUITools.SetActive(containerController, true);

            if (nguiRenderListController != null)
            {
                nguiRenderListController.noResult = false;
            }

            pauseTime = 0;

            StopAllCoroutines();

            StartCoroutine(LoadMovieStream(oggPath));
        }
        else
	    {
            NGUITools.SetActive(containerController, false);
            
            if (nguiRenderListController != null)
            {
                nguiRenderListController.noResult = true;
            }
	    }
    }
}
