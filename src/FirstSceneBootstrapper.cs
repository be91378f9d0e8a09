/*
 * At Start, sets up exception reporting and log listening before requesting the welcome scene.
 */
using UnityEngine;

namespace PELNEZA {
    
    public class FirstSceneBootstrapper : MonoBehaviour {
        
        private void Start() {
            ExceptionReporter.Init();
            LogListener.Instance.StartListening();
            Loader.LoadScene(new WelcomeSceneRequest());
        }
    }
}
