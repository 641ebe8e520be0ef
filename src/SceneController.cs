/*
 * Loads the Main scene additively in the background with activation held back, and fills a slider
 * from the load progress.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class SceneController : MonoBehaviour
{
    AsyncOperation loadOperation;
    public GameObject someThing;
    public Slider slider;
    bool isCan;

    // Use this for initialization
    void Start ()
    {
        StartCoroutine(loadScene());
    }
   
	// Update is called once per frame
	void Update ()
    {
        // Unity stops progress at 0.9 while activation is held. Dividing by 0.8 reaches 1 once
        // progress hits 0.8, and the slider's maximum caps anything above that.
        slider.value = loadOperation.progress / 0.8f;
	}

    IEnumerator loadScene()
    {


        loadOperation = SceneManager.LoadSceneAsync("Main",LoadSceneMode.Additive);
        loadOperation.allowSceneActivation = false;
        // While activation is held, this wait lasts until AllowActive lets the scene activate;
        // only after that is someThing hidden.
        yield return loadOperation;
        someThing.SetActive(false);
    }

    void AllowActive()
    {
        loadOperation.allowSceneActivation = true;
    }
}
