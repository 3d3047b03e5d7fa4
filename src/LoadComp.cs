using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadComp : MonoBehaviour
{
    private Slider LoadingBar;

    // Use this for initialization
    void Start()
    {
        LoadingBar = transform.Find("Slider").GetComponent<Slider>();
        StartCoroutine(LoadScene());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator LoadScene()
    {
        int displayProgress = 0;
        int toProgress = 0;

        AsyncOperation op = SceneManager.LoadSceneAsync("GameScene");
        // Activation is held back so the bar can count up one percent per frame to 100 before the
        // scene switches.
        op.allowSceneActivation = false;

        // While activation is held back, Unity stops reporting progress at 0.9, so the wait ends
        // there instead of at 1.0.
        while (op.progress < 0.9f)
        {
            toProgress = (int)(op.progress * 100);

            while (displayProgress < toProgress)
            {
                displayProgress++;
                SetLoadingPercentage(displayProgress);
                yield return new WaitForEndOfFrame();
            }
            // Waits a frame for the load to go on, also when the bar has nothing to catch up.
            yield return null;
        }

        toProgress = 100;

        while (displayProgress < toProgress)
        {
            displayProgress++;
            SetLoadingPercentage(displayProgress);
            yield return new WaitForEndOfFrame();
        }

        op.allowSceneActivation = true;
    }

    private void SetLoadingPercentage(int progress)
    {
        // Maps 0 to 100 onto the slider's 0 to 1 range, e.g. 45 becomes 0.45.
        LoadingBar.value = progress / 100.0f;
    }
}
