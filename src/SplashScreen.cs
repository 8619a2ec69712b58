/*
 * Keeps a static handle to the most recently awakened splash screen and, each time DoUpdate is
 * called, copies the scene loader's progress into the progress bar's fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashScreen : MonoBehaviour
{
    private static SplashScreen instance;
    public static SplashScreen Instance{
        get{
            return instance;
        }
    }
    public Camera splashScreenCamera;
    public Canvas splashScreenCanvas;
    public Image progressbar;
    private AsyncOperation asyncLevelLoad;
    void Awake()
    {
        instance = this;
    }
    public void DoUpdate(){
        // With no progress bar image assigned, the update does nothing.
        if(progressbar){
            progressbar.fillAmount = SceneLoader.Instance.Progress;
        }
    }
}
