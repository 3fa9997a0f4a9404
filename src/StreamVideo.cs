/*
 * Plays an intro video once per run of the game, showing it on a RawImage once it is prepared.
 * When the video ends, or at once if it already played, it hides the image, disables the player
 * and destroys both the player object and the background image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class StreamVideo : MonoBehaviour {
    public RawImage rawImage;
    public VideoPlayer videoPlayer;
    public Image HackBGImage;

    /// <summary>
    /// Static, so it survives scene reloads within one run but not a restart.
    /// </summary>
    public static bool PLAYED_VIDEO = false;

    void Start () {
        if (!PLAYED_VIDEO) {
            StartCoroutine (PlayVideo ());
        }
        else {
            // Called directly with a null source; the handler does not use it.
            VideoPlayer_loopPointReached(null);
        }
    }

    IEnumerator PlayVideo () {
        // Preparation is polled every 0.5 s of scaled game time.
        videoPlayer.Prepare ();
        WaitForSeconds videoPrepareWait = new WaitForSeconds (0.5f);

        while (!videoPlayer.isPrepared) {
            yield return videoPrepareWait;
        }

        rawImage.enabled = true;
        rawImage.color = Color.white;
        rawImage.texture = videoPlayer.texture;
        videoPlayer.Play ();
        // Subscribed after Play; it runs when the end of the video is reached.
        videoPlayer.loopPointReached += VideoPlayer_loopPointReached;
    }

    void VideoPlayer_loopPointReached (VideoPlayer source) {
        if (rawImage) {
            rawImage.enabled = false;

        }

        if ( videoPlayer) {
            videoPlayer.enabled = false;
            videoPlayer.gameObject.SetActive (false);
        }

        PLAYED_VIDEO = true;
        Destroy(HackBGImage);
        Destroy (videoPlayer.gameObject);

    }
}
